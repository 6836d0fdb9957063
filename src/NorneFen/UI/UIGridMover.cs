/*
 * Grid item the player drags freely across cells. Its drag handler skips the grid's ignoreInput
 * and itemDraggable checks. After each move it takes over whatever cell lies under its position
 * and reports the move to the grid. MoveTo sets a new rest position and either jumps there or
 * animates.
 */
using UnityEngine;

using EaseType = iTween.EaseType;

namespace NorneFen.UI
{
//****************************************************************************
//****************************************************************************
//****************************************************************************

public class UIGridMover : UIGridItem
{
	protected override void OnDrag(Vector2 delta)
	{
		if(!draggable || mEndDragging) return;

		OnDragItem(mGrid.CalcScreenPoint(delta));
	}

	protected override void OnPostDragItem(Vector2 delta)
	{
		int r, c;
		UIGridItemData data;
		// Updates the data before OnReplaced so the new rest point comes from the new cell.
		if(mGrid.GetItemData(mTransform.localPosition, out r, out c, out data))
		{
			if(row != r || column != c)
			{
				int oldRow = row;
				int oldCol = column;
			
				itemData.row = r;
				itemData.column = c;

				OnReplaced(oldRow, oldCol);
				mGrid.MoverMoved(this, oldRow, oldCol);
			}
		}

		mGrid.OnDragMover(this, delta);
	}

	public void MoveTo(int row, int col, bool immediate)
	{
		// Sets the rest point only. Row and column in the data stay as they were, and no dragZ is
		// added.
		mOriginPosition = mGrid.GetOriginPosition(row, col);

		if(immediate)
		{
			SetPosition(mOriginPosition);
		}
		else
		{
			MoveToPosition(mOriginPosition);
		}
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
