// Stand-ins for UnityEngine.Advertisements and UnityEngine.SocialPlatforms (not Unity's code). Ads: none is ever
// ready, and showing one fails. Social: the local user signs in at once, with no friends, achievements or scores.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

	public static class Advertisement
	{
		public static string gameId { get { return null; } }
		public static bool isInitialized { get { return false; } }
		public static bool isShowing { get { return false; } }
		public static bool IsReady() { return false; }
		public static bool IsReady(string placementId) { return false; }
		public static void Show(string placementId, ShowOptions options) { if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile { string userName { get; } string id { get; } Texture2D image { get; } }
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
	}
	public interface IAchievement { string id { get; } }
	public interface IAchievementDescription { }
	public interface IScore { }

	class LocalUser : ILocalUser
	{
		public string userName { get { return "Local User"; } }
		public string id { get { return "0"; } }
		public Texture2D image { get { return null; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public bool authenticated { get; private set; }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		public void LoadFriends(Action<bool> callback) { callback(true); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static readonly LocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { callback(new IUserProfile[0]); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback(new IAchievementDescription[0]); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(new IScore[0]); }
		public static void ReportScore(long score, string board, Action<bool> callback) { callback(true); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}
}
