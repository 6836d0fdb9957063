/*
 * Model for one grid cell. It holds the current row and column, the cell it started at, and a link
 * to the UIGridItem that shows it. _InitItem sets both the current and origin cells, then runs the
 * InitItem and UpdateItem hooks. ResetOrigin later moves the origin to the current cell. index is
 * derived from the current cell and the grid's column count.
 */
using UnityEngine;

using NorneFen.Util;

namespace NorneFen.UI
{
//****************************************************************************
//****************************************************************************
//****************************************************************************

[System.Serializable]
public class UIGridItemData
{
	private bool mInvulnerable = false;
	public bool invulnerable { get { return mInvulnerable; } set { mInvulnerable = value; } }

	protected UIGrid mGrid = null;
	protected UIGridItem mGridItem = null;

	public int row;
	public int column;

	protected int mOriginRow;

	protected int mOriginColumn;

	public UIGridItem gridItem { get { return mGridItem; } set { mGridItem = value; } }

	[JSONField("0")]
	public int originRow { get { return mOriginRow; } }

	[JSONField("0")]
	public int originColumn { get { return mOriginColumn; } }

	public int index { get { return GetIndex(); } }

	public bool mover = false;

	protected virtual void InitItem()
	{
	}

	protected virtual void UpdateItem()
	{
	}

	protected virtual void ReleaseItem()
	{
	}

	public virtual bool IsDraggableTo(int row, int col)
	{
		return true;
	}

	public virtual void OnReplaced(int row, int col)
	{
	}

	public void _InitItem(UIGrid grid, int row, int column)
	{
		mGrid = grid;
		this.row = mOriginRow = row;
		this.column = mOriginColumn = column;

		InitItem();
		UpdateItem();
	}

	public void _ReleaseItem()
	{
		ReleaseItem();
	}

	public void ResetOrigin()
	{
		mOriginRow = row;
		mOriginColumn = column;
	}

	public int GetIndex()
	{
		// Row-major order: with 5 columns, row 2 column 3 gives 13. mGrid is null until _InitItem
		// runs.
		return row * mGrid.columns + column;
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
