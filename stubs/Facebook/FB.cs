// Stand-in for the Facebook SDK for Unity (Facebook.Unity), the members src/ calls (not Facebook's code). Init completes
// at once; sign-in is not available, so logins, Graph API calls, invites and token refreshes answer with an error and
// there is no access token. App events and purchases are kept in sentEvents (stand-in only) instead of being sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, POST }

	public interface IResult { bool Cancelled { get; } string Error { get; } IDictionary<string, object> ResultDictionary { get; } }
	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IAccessTokenRefreshResult : IResult { }

	class Unavailable : IGraphResult, ILoginResult, IAppInviteResult, IAccessTokenRefreshResult
	{
		public bool Cancelled { get { return false; } }
		public string Error { get { return "Facebook is not available"; } }
		public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object>(); } }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get { return null; } }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}

	public class FacebookSettings : ScriptableObject { public static string AppId { get { return "0"; } } }

	public static class Utilities
	{
		public static string ToCommaSeparateList(this IEnumerable<string> list) { return string.Join(",", list); }
	}

	public static class FB
	{
		public static readonly List<string> sentEvents = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { IsInitialized = true; onInitComplete(); }
		public static void ActivateApp() { }
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { sentEvents.Add(logEvent); }
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { sentEvents.Add("Purchase " + logPurchase + " " + currency); }
		public static void LogOut() { }
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { callback(new Unavailable()); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { callback(new Unavailable()); }
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) { if (callback != null) callback(new Unavailable()); }
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) { if (callback != null) callback(new Unavailable()); }

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { callback(new Unavailable()); }
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback) { callback(new Unavailable()); }
		}
	}
}
