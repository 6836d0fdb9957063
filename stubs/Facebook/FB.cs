// Stand-in for the Facebook SDK for Unity (Facebook.Unity), the members src/ calls (not Facebook's code). Init completes
// at once. A login signs in one stand-in user at once (no dialog) and holds an access token until LogOut; Graph API GET
// requests are answered from that user's own data: its node ("me" or its id) with the fields asked for, its picture
// being the blank image file Facebook/picture.png beside this assembly, and its friends (none). Other requests,
// publishing permissions, invites and token refreshes answer with an error. App events and purchases are kept in sentEvents (stand-in only)
// instead of being sent.
using System;
using System.Collections.Generic;
using System.IO;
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

	class Result : IGraphResult, ILoginResult, IAppInviteResult, IAccessTokenRefreshResult
	{
		public Result(string error, Dictionary<string, object> result) { Error = error; ResultDictionary = result ?? new Dictionary<string, object>(); }
		public bool Cancelled { get { return false; } }
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public DateTime ExpirationTime { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public class FacebookSettings : ScriptableObject { public static string AppId { get { return "0"; } } }

	public static class Utilities
	{
		public static string ToCommaSeparateList(this IEnumerable<string> list) { return string.Join(",", list); }
	}

	public static class FB
	{
		public static readonly List<string> sentEvents = new List<string>();
		const string userId = "100000000000001", userName = "Stand-in User";
		static readonly Result unavailable = new Result("Facebook is not available", null);

		public static bool IsInitialized { get; private set; }
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { IsInitialized = true; onInitComplete(); }
		public static void ActivateApp() { }
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { sentEvents.Add(logEvent); }
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { sentEvents.Add("Purchase " + logPurchase + " " + currency); }
		public static void LogOut() { AccessToken.CurrentAccessToken = null; }
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.CurrentAccessToken = new AccessToken { ExpirationTime = DateTime.UtcNow.AddDays(60), Permissions = new List<string>(permissions ?? new string[0]) };
			callback(new Result(null, null));
		}
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { callback(unavailable); }
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) { if (callback != null) callback(method == HttpMethod.GET ? Get(query) : unavailable); }
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) { if (callback != null) callback(unavailable); }

		// "node[/edge][?fields=a,b.modifier(...)]" for the signed-in user's node and its friends.
		static Result Get(string query)
		{
			if (AccessToken.CurrentAccessToken == null) return new Result("An active access token must be used to query information about the current user.", null);
			string[] pathAndQuery = query.Split('?');
			string[] path = pathAndQuery[0].Split('/');
			if (path[0] != "me" && path[0] != userId) return new Result("Unsupported get request: " + query, null);
			if (path.Length == 2 && path[1] == "friends") return new Result(null, new Dictionary<string, object> { { "data", new List<object>() } });
			if (path.Length != 1) return new Result("Unsupported get request: " + query, null);
			string fields = "id,name";
			foreach (string parameter in (pathAndQuery.Length > 1 ? pathAndQuery[1] : "").Split('&'))
				if (parameter.StartsWith("fields=")) fields = parameter.Substring(7);
			Dictionary<string, object> node = new Dictionary<string, object>();
			foreach (string field in fields.Split(','))
			{
				string name = field.Split('.')[0];
				if (name == "id") node[name] = userId;
				else if (name == "name") node[name] = userName;
				else if (name == "picture")
					node[name] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", new Uri(Path.Combine(AppContext.BaseDirectory, "Facebook", "picture.png")).AbsoluteUri } } } };
			}
			return new Result(null, node);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { callback(unavailable); }
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback) { callback(unavailable); }
		}
	}
}
