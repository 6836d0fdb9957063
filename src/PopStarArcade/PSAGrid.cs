using System.Collections.Generic;
using UnityEngine;
using NorneFen.FX;
using NorneFen.GGame;
using NorneFen.UI;

namespace PopStarArcade
{
	using GameCellInfo = NorneFen.GGame.GameCellInfoBase<GameCellStatus, GameCellType>;

	/// <summary>
	/// The star board. Data moves at once; the views follow in Update: a cell waits for the pop it
	/// fell for (waitingPopId), falls, and once nothing pops or falls any more the columns slide left.
	/// </summary>
	public class PSAGrid : GameGrid
	{
		public PSACellInfo.Settings cellSettings = new PSACellInfo.Settings();

		public HashSet<GameCellInfo> selectedCells = new HashSet<GameCellInfo>();
		private List<GameCellInfo> mSelectedCellList = new List<GameCellInfo>();
		private int mLeftingColumn = -1;

		public int dirtyCells { get; set; }

		/// <summary>
		/// The last pop whose last cell has popped; cells waiting for it may fall.
		/// </summary>
		public int poppedId { get; set; }

		public int leftingColumn
		{
			get { return mLeftingColumn; }
		}

		public bool isBusy
		{
			get { return dirtyCells > 0; }
		}

		public IEnumerable<GameCellInfo> selectedCellList
		{
			get { return mSelectedCellList; }
		}

		protected override void OnPreInitList()
		{
			base.OnPreInitList();
			ClearSelection();
			dirtyCells = 0;
			poppedId = 0;
			mLeftingColumn = -1;
		}

		protected override UIGridItemData CreateItemData(int row, int col)
		{
			var cellInfo = (PSACellInfo)base.CreateItemData(row, col);
			cellInfo.upCell = GetCellInfo(row - 1, col);
			return cellInfo;
		}

		public PSACellInfo GetCellInfo(int row, int column)
		{
			return GetItemData(row, column) as PSACellInfo;
		}

		public PSACellInfo GetRandomCellInfo()
		{
			var stars = new List<PSACellInfo>();

			if (dataArray != null) {
				foreach (PSACellInfo cellInfo in dataArray) {
					if (cellInfo.isStar)
						stars.Add(cellInfo);
				}
			}
			return stars.Count == 0 ? null : stars[Random.Range(0, stars.Count)];
		}

		public void ClearSelection()
		{
			foreach (PSACellInfo cellInfo in selectedCells) {
				cellInfo.isSelected = false;
				cellInfo.text = string.Empty;
			}
			selectedCells.Clear();
			mSelectedCellList.Clear();
		}

		/// <summary>
		/// Orders the selection for popping: outward from the first selected (tapped) cell.
		/// </summary>
		public void SortSelection()
		{
			mSelectedCellList.Clear();
			mSelectedCellList.AddRange(selectedCells);
			if (mSelectedCellList.Count == 0)
				return;

			var first = mSelectedCellList[0];

			mSelectedCellList.Sort((c1, c2) => {
				int d1 = Mathf.Abs(c1.row - first.row) + Mathf.Abs(c1.column - first.column);
				int d2 = Mathf.Abs(c2.row - first.row) + Mathf.Abs(c2.column - first.column);
				return d1 != d2 ? d1 - d2 : c1.row != c2.row ? c1.row - c2.row : c1.column - c2.column;
			});
		}

		public void ProcessedInput(bool popped, PSACellInfo cellInfo)
		{
		}

		/// <summary>
		/// Turns count random stars into weather cells of one random weather, which it returns.
		/// </summary>
		public WeatherEffect SetWeatherCell(int count)
		{
			var weather = count > 0 ? (WeatherEffect)Random.Range(1, (int)WeatherEffect.Max) : WeatherEffect.None;

			foreach (var cellInfo in PickStars(count)) {
				cellInfo.weather = weather;
				cellInfo.cellType = GameCellType.Weather;
			}
			return weather;
		}

		/// <summary>
		/// Turns each star into a letter cell with the chance rate.
		/// </summary>
		public void SetLetterCell(float rate)
		{
			foreach (var cellInfo in PickStars(rows * columns)) {
				if (Random.Range(0f, 1f) < rate)
					cellInfo.SetLetter(Random.Range(0, PSALogic.instance.letters.Length));
			}
		}

		/// <summary>
		/// Turns count random stars into letter cells, their letters flying in from from, and records
		/// them with the pop actionSeq made them (its undo turns them back).
		/// </summary>
		public void MakeLetterCell(int count, Transform from, int actionSeq)
		{
			foreach (var cellInfo in PickStars(count)) {
				cellInfo.SetLetter(Random.Range(0, PSALogic.instance.letters.Length));
				if (cellInfo.cell && cellInfo.cell.letter)
					cellInfo.cell.letter.PlayMake(from);
				PSALogic.instance.AddGameActionLetter(cellInfo, actionSeq);
			}
		}

		/// <summary>
		/// Up to count plain stars on the board (not popping), in random order.
		/// </summary>
		private List<PSACellInfo> PickStars(int count)
		{
			var stars = new List<PSACellInfo>();
			var picked = new List<PSACellInfo>();

			foreach (PSACellInfo cellInfo in dataArray) {
				if (cellInfo.isStar && !cellInfo.isPopping && cellInfo.cellType == GameCellType.Star)
					stars.Add(cellInfo);
			}
			while (picked.Count < count && stars.Count > 0) {
				int index = Random.Range(0, stars.Count);
				picked.Add(stars[index]);
				stars.RemoveAt(index);
			}
			return picked;
		}

		/// <summary>
		/// Puts the two cells in each other's slot.
		/// </summary>
		public void SwapCells(PSACellInfo cell1, PSACellInfo cell2)
		{
			int row = cell1.row, column = cell1.column;

			dataArray[cell2.row, cell2.column] = cell1;
			dataArray[row, column] = cell2;
			cell1.row = cell2.row;
			cell1.column = cell2.column;
			cell2.row = row;
			cell2.column = column;
			LinkColumn(cell1.column);
			if (cell2.column != cell1.column)
				LinkColumn(cell2.column);
		}

		private void LinkColumn(int column)
		{
			for (int row = 0; row < rows; row++)
				GetCellInfo(row, column).upCell = GetCellInfo(row - 1, column);
		}

		/// <summary>
		/// Places the views where their data is at once, or marks those elsewhere to move there.
		/// </summary>
		public new void RefreshPositions(bool immediate)
		{
			if (dataArray == null)
				return;
			foreach (PSACellInfo cellInfo in dataArray) {
				var cell = cellInfo.cell;
				if (!cell)
					continue;
				Vector3 target = GetOriginPosition(cellInfo.row, cellInfo.column);
				Vector3 position = cell.transform.localPosition;
				if (immediate) {
					cell.SetPosition(target);
					cellInfo.dirty = false;
				} else if (position.x != target.x || position.y != target.y) {
					cellInfo.dirty = true;
				}
			}
		}

		public void CheckShiftLeft()
		{
			RefreshPositions(false);
		}

		/// <summary>
		/// Drops the new board in: every cell starts above its place, bottom rows and left columns first.
		/// </summary>
		public void PlayCellIntro()
		{
			var settings = PSALogic.instance.cellIntroSetting;

			foreach (PSACellInfo cellInfo in dataArray) {
				var cell = cellInfo.cell;
				if (!cell || cellInfo.isEmpty)
					continue;
				cell.transform.localPosition = GetOriginPosition(cellInfo.row, cellInfo.column) + new Vector3(0f, settings.height, 0f);
				cell.moveSpeed = 0f;
				cell.moveStartTime = Time.time + (rows - 1 - cellInfo.row) * settings.rowDelay + cellInfo.column * settings.columnDelay;
				cellInfo.dirty = true;
			}
		}

		protected virtual void Update()
		{
			if (paused || dataArray == null || dirtyCells == 0) {
				mLeftingColumn = -1;
				return;
			}

			bool settling = false;
			int lefting = -1;

			foreach (PSACellInfo cellInfo in dataArray) {
				if (cellInfo.isPopping && !cellInfo.isEmpty)
					settling = true;
			}

			foreach (PSACellInfo cellInfo in dataArray) {
				var cell = cellInfo.cell;
				if (!cellInfo.dirty)
					continue;
				if (!cell || cellInfo.isEmpty) {
					Land(cellInfo);
					continue;
				}
				if (cellInfo.isPopping || cellInfo.waitingPopId > poppedId || Time.time < cell.moveStartTime) {
					settling = true;
					continue;
				}

				Vector3 target = GetOriginPosition(cellInfo.row, cellInfo.column);
				Vector3 position = cell.transform.localPosition;

				if (position.y != target.y) {
					settling = true;
					cell.moving = true;
					cell.moveSpeed = Mathf.Min(cell.moveSpeed + cellSettings.gravity * Time.deltaTime, cellSettings.maxFallSpeed);
					position.y = MoveTowards(position.y, target.y, cell.moveSpeed * Time.deltaTime);
					cell.transform.localPosition = position;
					if (position.y == target.y) {
						cell.moveSpeed = 0f;
						SoundManager.instance.PlaySound(cell.audioLanding);
					}
				}
				if (position.y == target.y && position.x == target.x)
					Land(cellInfo);
				else if (position.y == target.y)
					lefting = lefting < 0 ? cellInfo.column : Mathf.Min(lefting, cellInfo.column);
			}

			mLeftingColumn = lefting;
			if (settling || lefting < 0)
				return;

			foreach (PSACellInfo cellInfo in dataArray) {
				if (!cellInfo.dirty)
					continue;
				var cell = cellInfo.cell;
				Vector3 target = GetOriginPosition(cellInfo.row, cellInfo.column);
				Vector3 position = cell.transform.localPosition;

				cell.moving = true;
				position.x = MoveTowards(position.x, target.x, cellSettings.shiftSpeed * Time.deltaTime);
				cell.transform.localPosition = position;
				if (position.x == target.x)
					Land(cellInfo);
			}
		}

		private static float MoveTowards(float current, float target, float maxDelta)
		{
			return Mathf.Abs(target - current) <= maxDelta ? target : current + Mathf.Sign(target - current) * maxDelta;
		}

		private void Land(PSACellInfo cellInfo)
		{
			var cell = cellInfo.cell;

			if (cell) {
				cell.SetPosition(GetOriginPosition(cellInfo.row, cellInfo.column));
				cell.moving = false;
			}
			cellInfo.dirty = false;
		}
	}
}
