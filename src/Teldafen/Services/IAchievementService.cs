/*
 * Achievement queries, each answered through a callback rather than a return value, plus a call
 * that shows the achievement UI.
 */
using UnityEngine.SocialPlatforms;

namespace Teldafen.Services
{
	public interface IAchievementService
	{
		void GetAchievements(System.Action<IAchievement[]> callback);
		void GetAchievementDescriptions(System.Action<IAchievementDescription[]> callback);
		void GetAchievementByID(string id, System.Action<IAchievement> callback);
		void ShowAchievementUI();
	}
}
