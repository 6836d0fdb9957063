/*
 * Wraps Unity's Social API for login, user lookup, achievements and leaderboards. Achievements are
 * loaded once, then served from _cachedAchievements and looked up by id through _achievementMap,
 * which GetAchievementByID fills by calling GetAchievements when it is still null. Achievement and
 * leaderboard ids pass through the optional mapping databases before they reach the platform, so
 * callers can use the game's own ids.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace Teldafen.Services
{	
	// NOTE: This is specifically made for iOS and GameCenter for now 
	[PlatformSupport(RuntimePlatform.IPhonePlayer, RuntimePlatform.OSXEditor, RuntimePlatform.WindowsEditor)]
	public class UnitySocialService : TeldafenService, IAchievementService, ILeaderboardService, ISocialService
	{
		/// <summary>
		/// Set only inside Login after authentication and the friend load, so it stays null until
		/// then.
		/// </summary>
		protected UnitySocialUser	_me;
		/// <summary>
		/// Once set it is returned on every later GetAchievements call, and nothing in this class
		/// clears it, so later progress is not reloaded.
		/// </summary>
		protected IAchievement[]	_cachedAchievements;
		// Dictionary to easily find achievements by id
		protected Dictionary<string, IAchievement> _achievementMap;
		
		/// <summary>
		/// Turns a game id into the service's id through GetServiceIdentifier; a null or empty
		/// result leaves the id unchanged.
		/// </summary>
		public Teldafen.Services.Data.IdentifierMappingDatabase	achievementMappingDatabase;
		// Mapping database for leaderboards
		public Teldafen.Services.Data.IdentifierMappingDatabase	leaderboardMappingDatabase;
		
		
		public UnitySocialService() {}
		
		/// <summary>
		/// Returns true whatever base.Setup reports.
		/// </summary>
		public override bool Setup(GameObject hostGO)
		{
			base.Setup(hostGO);
			
			return true;
		}
		
		#region Login
		/// <summary>
		/// Reads the platform's local user directly, not _me.
		/// </summary>
		public bool isLoggedIn 	{ get { return Social.localUser.authenticated; } }
		public ISocialUser localUser { get { return _me; } }
		
		public virtual void Login(LoginCallback callback)
		{
			// On success the callback waits for LoadFriends, and its flag is the friend-load
			// result, so an authenticated user whose friends fail to load still gets _me but
			// false.
			Social.localUser.Authenticate((bool authenticationSuccess) => {
				if (authenticationSuccess)
				{
					Social.localUser.LoadFriends((bool loadFriendsSuccess) => {
						_me = new UnitySocialUser(Social.localUser);
						callback(this, _me, loadFriendsSuccess);
					});
				}
				else
				{
					callback(this, null, false);
				}
			});
		}
		
		public virtual void Logout()
		{
		}
		#endregion
		
		public void RequestUsersInfo(string[] userIDs, UsersCallback callback)
		{
			// A null profile array gives an empty array, so the callback never receives null.
			Social.LoadUsers(userIDs, (IUserProfile[] userProfiles) => 
			{
                if(userProfiles != null)
                {
    				int count = userProfiles.Length;
    				UnitySocialUser[] users = new UnitySocialUser[count];
    				
    				for (int i = 0; i < count; ++i)
    				{
    					users[i] = new UnitySocialUser (userProfiles[i]);			
    				}
    				
    				callback(users);
                }else
                {
                  callback(new UnitySocialUser[0]);
                }
            });
		}
		
		#region ISocialService
		public void AppInvite(System.Action<bool> callback)
		{
		}
		
		public void ShareImage(Texture2D texture, string message, System.Action<bool> callback)
		{
		}
		#endregion
		
		#region Achievements
		
		public void GetAchievements(System.Action<IAchievement[]> callback)
		{
			// Dont call Social load because it will check if just one achievement is available (rather than all)
			if (_cachedAchievements != null)
			{
				callback(_cachedAchievements);
			}
			else
			{			
				// Dictionary.Add throws if two achievements share an id; the map and cache are
				// rebuilt together so they stay in step.
				Social.LoadAchievements((achievements) => {
					int count = achievements.Length; 
					
					Debug.Log ("Loaded " + count.ToString () + " Achievements");
					
					// Create Dictionary to easily find achievement by id
					_achievementMap = new Dictionary<string, IAchievement>();
					for (int i = 0; i < count; ++i)
					{
						_achievementMap.Add (achievements[i].id, achievements[i]);
					} 
					
					_cachedAchievements = achievements;
					callback(achievements);
				});			
			}
		}
		
		public void GetAchievementDescriptions(System.Action<IAchievementDescription[]> callback)
		{
			
			// Both branches pass the same array; only the log line differs, so an empty result
			// reaches the callback as an empty array.
			Social.LoadAchievementDescriptions((descriptions) => 
			{
					// With no descriptions the result is logged and the callback gets the empty array.
					if (descriptions.Length > 0)
					{
						Debug.Log ("Got " + descriptions.Length + " achievement descriptions");
						callback(descriptions);
					}
					else
					{
						Debug.Log ("Failed to load achievement descriptions");
						callback(descriptions);
					}
			});
		}
		
		public void GetAchievementByID(string id, System.Action<IAchievement> callback)
		{
			// The id is mapped before the lookup, so the map is keyed by service ids.
			if (achievementMappingDatabase != null)
			{
				string mappedIdentifier = achievementMappingDatabase.GetServiceIdentifier(this, id);
				if (!string.IsNullOrEmpty(mappedIdentifier))
				{
					id = mappedIdentifier;
				}
			}
			
			// An id not in the map (no progress yet) gives null.
			if (_achievementMap != null)
			{
				// Much faster!
			    IAchievement achievement = _achievementMap.ContainsKey(id) ? _achievementMap[id] : null;
				callback(achievement);
			}
			else
			{
				// we have to fetch the achievmenets from GameCenter
				GetAchievements((IAchievement[] achievements)=>
				{
				    // GetAchievements fills _achievementMap before calling back, so it is non-null
				    // here.
				    IAchievement achievement = _achievementMap.ContainsKey(id) ? _achievementMap[id] : null;
				    callback(achievement);
				});
			}
		}
		
		public void ShowAchievementUI()
		{
			Social.ShowAchievementsUI();
		}
		
		#endregion
		
		
		#region Leaderboards
		
		/// <summary>
		/// Always true, since Social.ShowLeaderboardUI is available.
		/// </summary>
		public bool hasLeaderboardUI
		{
			get { return true; }
		}
		
		public void GetLeaderboard(string leaderboardID, System.Action<IScore[]> callback)
		{
			if (leaderboardMappingDatabase != null)
			{
				string mappedIdentifier = leaderboardMappingDatabase.GetServiceIdentifier(this, leaderboardID);
				if (!string.IsNullOrEmpty(mappedIdentifier))
				{
					leaderboardID = mappedIdentifier;
				}
			}
			Debug.Log("LB IDDDDDDD: "+leaderboardID);
			// The caller's callback goes straight to Social.LoadScores with the mapped id.
			Social.LoadScores(leaderboardID, callback);
		}
		
		public void ReportScore(long scoreValue, string leaderboardID, System.Action<bool> callback)
		{
			if (leaderboardMappingDatabase != null)
			{
				// An empty mapped id leaves the id unchanged, as in GetLeaderboard.
				string mappedIdentifier = leaderboardMappingDatabase.GetServiceIdentifier(this, leaderboardID);
				// An empty mapped id (none set) leaves the id unchanged, as in GetLeaderboard.
				if (!string.IsNullOrEmpty(mappedIdentifier))
				{
					leaderboardID = mappedIdentifier;
				}
			}
			
			Social.ReportScore(scoreValue, leaderboardID, callback);
		}
		
		public void ShowLeaderboardUI()
		{
			Social.ShowLeaderboardUI();
		}
		
		#endregion
	}
}
