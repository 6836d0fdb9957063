/*
 * Background tile for one grid cell. _InitBack records the grid and a fixed row and column,
 * fetches the data at that cell from the grid, names the object after the cell and then calls the
 * InitBack hook for subclasses. ColorAllWidgets tints every widget in the inspector-filled list.
 */
using UnityEngine;
using System.Collections.Generic;

using EaseType = iTween.EaseType;

namespace NorneFen.UI
{

//****************************************************************************
//****************************************************************************
//****************************************************************************

public class UIGridItemBack : MonoBehaviour
{
	protected UIGrid mGrid;

	public UIGridItemData itemData;

	private int mRow;
	private int mColumn;

	public List<UIWidget> widgets = new List<UIWidget>();

	public int row { get { return mRow; } }
	public int column { get { return mColumn; } }

	protected virtual void InitBack()
	{
	}

	public void _InitBack(UIGrid grid, int row, int column)
	{
		mGrid = grid;
		mRow = row;
		mColumn = column;
		// Fetched once, and mRow and mColumn never change afterwards.
		itemData = mGrid.GetItemData(row, column);

		gameObject.name = this.GetType().ToString() + " (" + row.ToString() + "," + column.ToString() + ")";

		InitBack();
	}

	public void ColorAllWidgets(Color color)
	{
		foreach(UIWidget widget in widgets)
		{
			widget.color = color;
		}
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
