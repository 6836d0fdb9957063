/*
 * Debug helpers that act directly on the running game: they read and write the coin count, turn
 * selected star cells into letters, flip weather cells between rain and snow, set the stage and
 * replay a rank change. Each method works alone on the singletons it touches.
 */
using System.Collections.Generic;

using UnityEngine;

using NorneFen.GGame;

namespace PopStarArcade
{
	public class AdminTool : MonoBehaviour
	{
        public RankInGame   rank;

        #region Property

        /// <summary>
        /// Reads and writes the coin item's count directly, with no clamping.
        /// </summary>
        public int coin
        {
            get { return ItemManager.instance.coinItem.itemCount; }
            set { ItemManager.instance.coinItem.itemCount = value; }
        }

        #endregion

		public void SelectedToLetter()
		{
			// The loop walks a copy of the selection, and foreach casts each entry to PSACellInfo.
			var candidateCellList = new List<GameCellInfoBase<GameCellStatus, GameCellType>>(PSALogic.instance.gameGrid.selectedCells);
			
			foreach (PSACellInfo cellInfo in candidateCellList)
			{
				if (cellInfo.cellType != GameCellType.Star)
				{
					continue;
				}
				
				// Random.Range with ints excludes the upper bound, so the index runs from 0 to
				// letters.Length - 1.
				cellInfo.SetLetter(Random.Range(0, PSALogic.instance.letters.Length));
			}
		}

		public void ChangeWeather()
		{
			var dataArray = PSALogic.instance.gameGrid.dataArray;
			int row = dataArray.GetLength(0);
			int col = dataArray.GetLength(1);
			for (int r = 0; r < row; r++)
			{
				for (int c = 0; c < col; c++)
				{
					var cellInfo = (PSACellInfo)dataArray[r, c];

					if (cellInfo.cellStatus != GameCellStatus.Normal || cellInfo.cellType != GameCellType.Weather)
					{
						continue;
					}

					// Rain becomes Snow, and any other weather becomes Rain.
					if (cellInfo.weather == WeatherEffect.Rain)
					{
						cellInfo.weather = WeatherEffect.Snow;
					}
					else
					{
						cellInfo.weather = WeatherEffect.Rain;
					}
					cellInfo.cell.UpdateWeather();
				}
			}
		}

		public void ChangeStage(int stage)
		{
            StageLogic.instance.stage = stage;
		}

        public void ChangeRank()
        {
            // Stops if rank is unset or destroyed, or if the own entry is at index 0.
            if (!rank || rank.selfItem.index == 0)
                return;

            rank.PlayChangeRank(rank.selfItem.index);
        }
	}
}
