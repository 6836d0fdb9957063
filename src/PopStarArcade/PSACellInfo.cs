using System;
using System.Collections.Generic;
using NorneFen.GGame;

namespace PopStarArcade
{
	using GameCellInfo = NorneFen.GGame.GameCellInfoBase<GameCellStatus, GameCellType>;

	/// <summary>
	/// Data of one star slot. Row 0 is the top. A slot whose status left Normal is empty; every slot
	/// keeps a link to the slot above it, so a column can be moved as a whole.
	/// </summary>
	[Serializable]
	public class PSACellInfo : GameCellInfoBase<GameCellStatus, GameCellType>
	{
		public enum Direction
		{
			None,
			Up,
			Right,
			Down,
			Left,
		}

		/// <summary>
		/// Movement of the views, in grid units per second.
		/// </summary>
		[Serializable]
		public class Settings
		{
			public float gravity = 3000f;
			public float maxFallSpeed = 1500f;
			public float shiftSpeed = 800f;
		}

		[NonSerialized] public PSACellInfo upCell;
		[NonSerialized] public bool isPopping;
		[NonSerialized] public bool lastPop;
		[NonSerialized] public int popId;
		[NonSerialized] public int waitingPopId;
		[NonSerialized] public int popNumber;
		[NonSerialized] public int cellScore;
		[NonSerialized] public float checkTime = -1f;
		[NonSerialized] public int neighborCount;
		[NonSerialized] public bool debug;
		public char letter;
		public WeatherEffect weather;
		[NonSerialized] public WeatherEffect affectedWeather;

		private bool mDirty;
		private bool mSelected;
		private string mText = string.Empty;

		public PSACell cell
		{
			get { return gridItem as PSACell; }
		}

		public PSAGrid grid
		{
			get { return mGrid as PSAGrid; }
		}

		public int starType
		{
			get { return subType; }
			set
			{
				subType = value;
				RefreshCell();
			}
		}

		public bool isEmpty
		{
			get { return cellStatus != GameCellStatus.Normal; }
		}

		public bool isStar
		{
			get { return !isEmpty; }
		}

		/// <summary>
		/// Set while the view is not yet settled where the data is.
		/// </summary>
		public bool dirty
		{
			get { return mDirty; }
			set
			{
				if (mDirty == value)
					return;
				mDirty = value;
				if (grid)
					grid.dirtyCells += value ? 1 : -1;
			}
		}

		public bool isSelected
		{
			get { return mSelected; }
			set
			{
				mSelected = value;
				RefreshCell();
			}
		}

		public string text
		{
			get { return mText; }
			set
			{
				mText = value;
				RefreshCell();
			}
		}

		/// <summary>
		/// Makes this a letter cell showing letters[index] of PSALogic ("STAYPUF").
		/// </summary>
		public void SetLetter(int index)
		{
			letter = PSALogic.instance.letters[index];
			cellType = GameCellType.Letter;
		}

		/// <summary>
		/// After a board check: a debug cell shows the size of its group.
		/// </summary>
		public void CompleteCheck(HashSet<GameCellInfo> cellInfos, float checkTime)
		{
			if (debug)
				text = neighborCount.ToString();
		}

		/// <summary>
		/// The farthest slot this cell can move to in the direction, over empty slots (and popping ones
		/// with ignorePopping); null when it cannot move.
		/// </summary>
		public GameCellInfo GetDropCell(Direction direction, bool ignorePopping)
		{
			int dRow = direction == Direction.Down ? 1 : direction == Direction.Up ? -1 : 0;
			int dColumn = direction == Direction.Right ? 1 : direction == Direction.Left ? -1 : 0;
			PSACellInfo dropCell = null;

			for (var next = grid.GetCellInfo(row + dRow, column + dColumn); next != null; next = grid.GetCellInfo(next.row + dRow, next.column + dColumn)) {
				if (!next.isEmpty && !(ignorePopping && next.isPopping))
					break;
				dropCell = next;
			}
			return dropCell;
		}

		/// <summary>
		/// Swaps this cell with the slot target; the view follows once the grid lets it move.
		/// </summary>
		public void MoveTo(Direction direction, PSACellInfo target)
		{
			if (target == null || target == this)
				return;
			grid.SwapCells(this, target);
			dirty = true;
			target.dirty = true;
		}

		protected override void OnChangeStatus()
		{
			if (cellStatus == GameCellStatus.Pop && lastPop && grid)
				grid.poppedId = Math.Max(grid.poppedId, popId);
			if (cell)
				cell.OnChangeStatus();
		}

		protected override void OnChangeType()
		{
			RefreshCell();
		}

		private void RefreshCell()
		{
			if (cell)
				cell.UpdateCell();
		}
	}
}
