using NorneFen.SNS;
using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// The ranking of the player and the friends by their best score.
	/// </summary>
	public class Rank : RankBase
	{
		public override double GetFriendValue(SNSUser friend)
		{
			return friend[PSADataManager.instance.gameData.keyMaxScore].number;
		}
	}
}
