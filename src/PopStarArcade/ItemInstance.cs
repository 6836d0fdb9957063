using System.Collections.Generic;
using UnityEngine;
using NorneFen;
using NorneFen.GGame;

namespace PopStarArcade
{
	/// <summary>
	/// The player's stock of one game item; its count is kept in PlayerPrefs.
	/// </summary>
	public class ItemInstance : NorneFen.ItemInstance
	{
		public ItemInstance(ItemTemplate it) : base(it)
		{
		}

		public GameItem gameItem
		{
			get { return template as GameItem; }
		}

		public string prefsKey
		{
			get { return "Item/" + template.itemName; }
		}

		/// <summary>
		/// Uses the item: Undo takes back the last move, Shuffle deals the stars' colours anew and
		/// Hammer pops the one cell it is used on (the painter does Paint's work).
		/// </summary>
		public void UseItem(PSACellInfo cellInfo)
		{
			PSALogic logic = PSALogic.instance;
			switch (gameItem.itemFunction)
			{
				case GameItemFunction.Undo:
					logic.UndoGameActions();
					break;
				case GameItemFunction.Shuffle:
					List<PSACellInfo> stars = new List<PSACellInfo>();
					foreach (PSACellInfo cell in logic.gameGrid.dataArray)
						if (cell.isStar && cell.cellType == GameCellType.Star)
							stars.Add(cell);
					for (int i = stars.Count - 1; i > 0; i--)
					{
						int j = Random.Range(0, i + 1);
						int starType = stars[i].starType;
						stars[i].starType = stars[j].starType;
						stars[j].starType = starType;
					}
					logic.checkGameEnd = true;
					break;
				case GameItemFunction.Hammer:
					if (cellInfo != null)
						logic.StartCoroutine(logic.ProcessPopCells(cellInfo, true));
					break;
			}
			OnUseItem();
		}

		public void UpdateUsable()
		{
			UpdateData("isUsable");
		}

		protected override void OnChangeItemCount()
		{
			PlayerPrefs.SetInt(prefsKey, itemCount);
		}
	}
}
