using NorneFen.UI;

namespace NorneFen.GGame
{
	/// <summary>
	/// The board: a grid whose cells come from cellManager. While paused nothing on it moves.
	/// </summary>
	public class GameGrid : UIGrid
	{
		public GameCellManager cellManager;

		private bool mPaused;

		public bool paused
		{
			get { return mPaused; }
		}

		public void PauseGame(bool pause)
		{
			mPaused = pause;
		}

		protected override UIGridItemData CreateItemData(int row, int col)
		{
			return cellManager.CreateRandomCellInfo();
		}

		public int CellCount(GameCellStatus cellStatus, GameCellType cellType)
		{
			int count = 0;

			if (dataArray == null)
				return 0;
			foreach (GameCellInfoBase<GameCellStatus, GameCellType> cellInfo in dataArray) {
				if (cellInfo.cellStatus == cellStatus && cellInfo.cellType == cellType)
					count++;
			}
			return count;
		}
	}
}
