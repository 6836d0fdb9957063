// Stand-ins for UnityEngine.Advertisements and UnityEngine.SocialPlatforms (not Unity's code). Ads: an ad is always
// ready (a test's own call, Advertisement.Unready, may take a placement's away); showing one plays it at once, and it
// ends Finished the next frame (a test's own call, Advertisement.LoadAd, may give the next one another result). Social:
// the local user signs in at once (a test's own call, Social.RefuseSignIn, makes the next sign-in fail), with no
// friends or achievements; the best score reported to each leaderboard is kept for the run and loaded back.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

	public static class Advertisement
	{
		static readonly System.Collections.Generic.Queue<ShowResult> loaded = new System.Collections.Generic.Queue<ShowResult>();
		static readonly System.Collections.Generic.HashSet<string> unready = new System.Collections.Generic.HashSet<string>();
		static bool showing;

		// Stand-in only (not Unity API): the next ad shown ends with this result. Only tests call it.
		public static void LoadAd(ShowResult result) { loaded.Enqueue(result); }
		// Stand-in only (not Unity API): the placement has no ad ready until the engine is reset. Only tests call it.
		public static void Unready(string placementId) { unready.Add(placementId); }

		internal static void ResetStandIn() { loaded.Clear(); unready.Clear(); showing = false; }

		public static string gameId { get { return null; } }
		public static bool isInitialized { get { return false; } }
		public static bool isShowing { get { return showing; } }
		public static bool IsReady() { return true; }
		public static bool IsReady(string placementId) { return !unready.Contains(placementId); }

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = loaded.Count > 0 ? loaded.Dequeue() : ShowResult.Finished;
			showing = result != ShowResult.Failed;
			EngineHost.later.Add(() => { showing = false; if (options != null && options.resultCallback != null) options.resultCallback(result); });
		}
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

	class Score : IScore { public long value; }

	class LocalUser : ILocalUser
	{
		public string userName { get { return "Local User"; } }
		public string id { get { return "0"; } }
		public Texture2D image { get { return null; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public bool authenticated { get; private set; }
		public void Authenticate(Action<bool> callback) { authenticated = !Social.refuseSignIn; Social.refuseSignIn = false; callback(authenticated); }
		public void LoadFriends(Action<bool> callback) { callback(true); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static readonly LocalUser user = new LocalUser();
		internal static readonly System.Collections.Generic.Dictionary<string, Score> best = new System.Collections.Generic.Dictionary<string, Score>();
		internal static bool refuseSignIn;
		// Stand-in only (not Unity API): the next sign-in fails, as a cancelled one. Only tests call it.
		public static void RefuseSignIn() { refuseSignIn = true; }
		public static ILocalUser localUser { get { return user; } }
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { callback(new IUserProfile[0]); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback(new IAchievementDescription[0]); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(best.ContainsKey(leaderboardID) ? new IScore[] { best[leaderboardID] } : new IScore[0]); }
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!best.ContainsKey(board) || best[board].value < score) best[board] = new Score { value = score };
			callback(true);
		}
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}
}
