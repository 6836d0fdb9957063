/*
 * Fetches and reports leaderboard scores through callbacks; ReportScore's callback receives a
 * bool.
 */
using UnityEngine.SocialPlatforms;

namespace Teldafen.Services
{
	public interface ILeaderboardService
	{
		bool hasLeaderboardUI { get; }
		void GetLeaderboard(string leaderboardID, System.Action<IScore[]> callback);
		void ReportScore(long scoreValue, string leaderboardID, System.Action<bool> callback);
		void ShowLeaderboardUI();
	}
}
