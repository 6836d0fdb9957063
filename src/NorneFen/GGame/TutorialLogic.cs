using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorneFen.UI;

namespace NorneFen.GGame
{
	/// <summary>
	/// Level tutorials: once the game logic is Playing it runs the coroutine "ProcessTutorial_Level_" + level
	/// of the subclass, if there is one, and marks the level's tutorial seen when it ends. Shown cells are
	/// raised into the tutorial dialog's cellPanel; a press on one (or, with mWaitForAllInputs, a touch on
	/// the dialog) turns a waited Press into Signal.
	/// </summary>
	public class TutorialLogic : MonoBehaviour
	{
		public GameLogic gameLogic;
		public GameObject objectPointer;
		public bool waitForTouch = true;

		protected bool mWaitForAllInputs;
		protected TutorialInputType mWaitingInput = TutorialInputType.Signal;

		private List<GameObject> mShownCells = new List<GameObject>();
		private UITutorialDialog mDialog;

		private UITutorialDialog dialog
		{
			get
			{
				if (!mDialog) mDialog = FindObjectOfType<UITutorialDialog>();
				return mDialog;
			}
		}

		protected virtual void Start()
		{
			if (gameLogic) gameLogic.onChangeStatus.Add(OnChangeGameStatus);
		}

		protected virtual void OnDestroy()
		{
			if (gameLogic) gameLogic.onChangeStatus.Remove(OnChangeGameStatus);
		}

		protected virtual void OnChangeGameStatus(GameLogicStatus prevStatus, GameLogicStatus nextStatus)
		{
			if (nextStatus == GameLogicStatus.Playing) StartCoroutine(ProcessTutorial(gameLogic.level));
		}

		public bool IsLevelTutorialSkip(string level)
		{
			return PlayerPrefs.GetInt("TutorialSkip_" + level) == 1;
		}

		private IEnumerator ProcessTutorial(string level)
		{
			var method = GetType().GetMethod("ProcessTutorial_Level_" + level, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (method == null) yield break;
			yield return StartCoroutine((IEnumerator)method.Invoke(this, null));
			HideAll();
			PlayerPrefs.SetInt("TutorialSkip_" + level, 1);
		}

		void Update()
		{
			// A touch on the dialog clears waitForTouch; it answers a waited Press when every input counts.
			if (waitForTouch) return;
			waitForTouch = true;
			if (mWaitForAllInputs && mWaitingInput == TutorialInputType.Press) mWaitingInput = TutorialInputType.Signal;
		}

		public void ShowTouchCell(int row, int col)
		{
			ShowTouchCell(row, col, false);
		}

		/// <summary>
		/// Raises the cell above the dim overlay; with pointer, the pointer points at it.
		/// </summary>
		public void ShowTouchCell(int row, int col, bool pointer)
		{
			GameCellInfo cellInfo = gameLogic.gameGrid.GetItemData(row, col) as GameCellInfo;
			if (cellInfo == null || !cellInfo.gameCell)
				throw new System.Exception("TutorialLogic.ShowTouchCell() error : no such cell (" + row + "," + col + ") !!!");

			GameObject cell = cellInfo.gameCell.gameObject;
			if (dialog && dialog.cellPanel) MoveTo(cell, dialog.cellPanel.transform);
			UIEventListener.Get(cell).onPress = OnPressCell;
			mShownCells.Add(cell);

			if (pointer && objectPointer)
			{
				objectPointer.SetActive(true);
				objectPointer.transform.position = cell.transform.position;
			}
		}

		public void ShowText(string localizationKey)
		{
			if (dialog) dialog.ShowText(localizationKey, 0, Vector3.zero, Color.white);
		}

		/// <summary>
		/// Puts the shown cells back on the board and hides the texts and the pointer.
		/// </summary>
		public void HideAll()
		{
			foreach (GameObject cell in mShownCells)
			{
				if (!cell) continue;
				UIEventListener.Get(cell).onPress = null;
				MoveTo(cell, gameLogic.gameGrid.transform);
			}
			mShownCells.Clear();
			if (dialog) dialog.ShowText(null, 0, Vector3.zero, Color.white);
			if (objectPointer) objectPointer.SetActive(false);
		}

		private void OnPressCell(GameObject cell, bool pressed)
		{
			if (pressed && mWaitingInput == TutorialInputType.Press) mWaitingInput = TutorialInputType.Signal;
		}

		private static void MoveTo(GameObject cell, Transform parent)
		{
			cell.transform.parent = parent;
			NGUITools.SetLayer(cell, parent.gameObject.layer);
			foreach (UIWidget widget in cell.GetComponentsInChildren<UIWidget>()) widget.ParentHasChanged();
		}
	}
}
