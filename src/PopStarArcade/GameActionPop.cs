using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorneFen.FX;
using NorneFen.GGame;

namespace PopStarArcade
{
	/// <summary>
	/// A pop, recorded for undo: the popped cells, where every cell of the board was before the pop
	/// and the cells the pop turned into letters. Undoing puts every cell back where it was, brings
	/// the popped cells back, turns those letters back into stars and takes the pop's score off. The
	/// cells are kept by their data, which moves with them, so undoing the pops in reverse order holds.
	/// </summary>
	public class GameActionPop : GameAction
	{
		public override GameActionType actionType
		{
			get { return GameActionType.Pop; }
		}

		/// <summary>
		/// Nothing here reads precomputed fall times: the grid moves the cells itself.
		/// </summary>
		public static void SimulateCellMovement(PSACellInfo.Settings settings, float cellHeight)
		{
		}

		private List<PSACellInfo> mPopCells = new List<PSACellInfo>();
		private List<PSACellInfo> mLetterCells = new List<PSACellInfo>();
		private Dictionary<PSACellInfo, int> mSlots = new Dictionary<PSACellInfo, int>();

		public void AddCellInfo(PSACellInfo cellInfo)
		{
			mPopCells.Add(cellInfo);
		}

		public void AddLetterCell(PSACellInfo cellInfo)
		{
			mLetterCells.Add(cellInfo);
		}

		/// <summary>
		/// Notes where each cell is before the pop moves them.
		/// </summary>
		public void CompleteAction()
		{
			foreach (PSACellInfo cellInfo in grid.dataArray)
				mSlots[cellInfo] = cellInfo.GetIndex();
		}

		public override IEnumerator ProcessUndo(AudioClip audioClip)
		{
			var logic = PSALogic.instance;

			while (logic.isPopping || grid.isBusy)
				yield return null;
			if (audioClip)
				SoundManager.instance.PlaySound(audioClip, SoundType.FX);
			logic.ClearSelection();

			foreach (var slot in mSlots) {
				var cellInfo = GetCell(slot.Value);
				if (cellInfo != slot.Key)
					grid.SwapCells(slot.Key, cellInfo);
			}
			foreach (var cellInfo in mLetterCells)
				cellInfo.cellType = GameCellType.Star;
			foreach (var cellInfo in mPopCells)
				cellInfo.cellStatus = GameCellStatus.Normal;

			int score = PSALogic.CalculateScore(mPopCells.Count, false);
			logic.gameFactors.AddScore(-score, PSAScoreType.Pop);
			logic.gameFactors.AddScore(-score, PSAScoreType.Pop, false);
			grid.RefreshPositions(false);
			logic.checkGameEnd = true;

			while (grid.isBusy)
				yield return null;
		}

		/// <summary>
		/// The cells by where they are now: "cells" and "letters" list their places, "slots" gives for
		/// each place where its cell was before the pop.
		/// </summary>
		public override void MakeJson(Dictionary<string, object> actionDict)
		{
			var slots = new List<object>();

			foreach (PSACellInfo cellInfo in grid.dataArray)
				slots.Add(mSlots[cellInfo]);
			actionDict.Add("cells", mPopCells.ConvertAll(cellInfo => (object)cellInfo.GetIndex()));
			actionDict.Add("letters", mLetterCells.ConvertAll(cellInfo => (object)cellInfo.GetIndex()));
			actionDict.Add("slots", slots);
		}

		public override bool ParseJson(Dictionary<string, object> actionDict)
		{
			object cells, letters, slots;

			if (!actionDict.TryGetValue("cells", out cells) || !actionDict.TryGetValue("letters", out letters) || !actionDict.TryGetValue("slots", out slots))
				return false;
			mPopCells = ((List<object>)cells).ConvertAll(GetCell);
			mLetterCells = ((List<object>)letters).ConvertAll(GetCell);
			var slotList = (List<object>)slots;
			for (int i = 0; i < slotList.Count; i++)
				mSlots[GetCell(i)] = Convert.ToInt32(slotList[i]);
			return true;
		}

		private static PSAGrid grid
		{
			get { return PSALogic.instance.gameGrid; }
		}

		private static PSACellInfo GetCell(object index)
		{
			int i = Convert.ToInt32(index);
			return grid.GetCellInfo(i / grid.columns, i % grid.columns);
		}
	}
}
