using UnityEngine;

namespace NorneFen.GGame
{
	/// <summary>
	/// Makes the data of new cells: the random type set by SetRandomCellTypes with a subType drawn from its range.
	/// </summary>
	public class GameCellManager : MonoBehaviour
	{
		protected GameCellType mRandomType = GameCellType.Star;
		protected int mMinSubType = 1;
		protected int mMaxSubType = 1;

		public void SetRandomCellTypes(GameCellType cellType, int minSubType, int maxSubType)
		{
			mRandomType = cellType;
			mMinSubType = minSubType;
			mMaxSubType = maxSubType;
		}

		public GameCellInfoBase<GameCellStatus, GameCellType> CreateRandomCellInfo()
		{
			var cellInfo = NewCellInfo();
			cellInfo.cellType = mRandomType;
			cellInfo.subType = Random.Range(mMinSubType, mMaxSubType + 1);
			return cellInfo;
		}

		protected virtual GameCellInfoBase<GameCellStatus, GameCellType> NewCellInfo()
		{
			return new GameCellInfoBase<GameCellStatus, GameCellType>();
		}
	}
}
