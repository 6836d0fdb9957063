using System.Collections.Generic;
using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// The company grid list: rows x columns items cloned from itemTemplate, each bound to one
	/// UIGridItemData of dataArray. The clones are siblings of the template; cell (0,0) sits at the
	/// template's local position, columns run right and rows run down by itemSize.
	/// </summary>
	public class UIGrid : DataContainer
	{
		public int rows = 1;
		public int columns = 1;
		public Vector2 itemSize = new Vector2(100f, 100f);
		public UIGridItem itemTemplate;
		/// <summary>
		/// When set, each cell also gets a clone of it behind its item.
		/// </summary>
		public UIGridItemBack itemBackTemplate;
		public UIDraggableCamera2 draggableCamera;

		public bool ignoreInput = false;
		public bool itemDraggable = false;
		public bool dragFree = false;
		public bool dragInList = false;
		public bool scrollOnlyPad = false;

		protected UIGridItemData[,] mDataArray;
		protected List<UIGridItem> mMovers = new List<UIGridItem>();
		protected List<UIGridItemBack> mBacks = new List<UIGridItemBack>();
		private Bounds mGridBounds;

		public UIGridItemData[,] dataArray { get { return mDataArray; } }
		/// <summary>
		/// Spans the centres of the first and the last cell.
		/// </summary>
		public Bounds gridBounds { get { return mGridBounds; } }

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		//--------------------------------------------------------------------------
		// list
		//--------------------------------------------------------------------------

		protected virtual void OnPreInitList()
		{
		}

		/// <summary>
		/// The data of one cell; subclasses return their own data type.
		/// </summary>
		protected virtual UIGridItemData CreateItemData(int row, int col)
		{
			return new UIGridItemData();
		}

		public void InitList()
		{
			OnPreInitList();
			ClearList();

			mDataArray = new UIGridItemData[rows, columns];
			mGridBounds = new Bounds(GetOriginPosition(0, 0), Vector3.zero);
			mGridBounds.Encapsulate(GetOriginPosition(rows - 1, columns - 1));

			for(int row = 0; row < rows; row++)
			{
				for(int col = 0; col < columns; col++)
				{
					UIGridItemData data = CreateItemData(row, col);
					mDataArray[row, col] = data;
					data._InitItem(this, row, col);
				}
			}

			foreach(UIGridItemData data in mDataArray)
			{
				if(itemBackTemplate) SpawnBack(data.row, data.column);
				SpawnItem(itemTemplate, data);
			}
		}

		private void SpawnBack(int row, int col)
		{
			UIGridItemBack back = Instantiate(itemBackTemplate);
			back.transform.parent = itemBackTemplate.transform.parent;
			back.transform.localScale = itemBackTemplate.transform.localScale;
			Vector3 position = GetOriginPosition(row, col);
			position.z = itemBackTemplate.transform.localPosition.z;
			back.transform.localPosition = position;
			back.gameObject.SetActive(true);
			back._InitBack(this, row, col);
			mBacks.Add(back);
		}

		public void ClearList()
		{
			foreach(UIGridItem mover in mMovers.ToArray())
			{
				RemoveMover(mover);
			}
			foreach(UIGridItemBack back in mBacks)
			{
				if(back) Destroy(back.gameObject);
			}
			mBacks.Clear();

			if(mDataArray == null) return;
			foreach(UIGridItemData data in mDataArray)
			{
				if(data == null) continue;
				if(data.gridItem) DestroyItem(data.gridItem);
				data._ReleaseItem();
			}
			mDataArray = null;
		}

		protected UIGridItem SpawnItem(UIGridItem template, UIGridItemData data)
		{
			Transform templateTransform = template.transform;
			UIGridItem item = Instantiate(template);
			item.transform.parent = templateTransform.parent;
			item.transform.localRotation = templateTransform.localRotation;
			item.transform.localScale = templateTransform.localScale;
			item.mover = data.mover;
			item.gameObject.SetActive(true);

			item._InitItem(this, data);
			item.name = template.name + " (" + data.row + "," + data.column + ")";
			return item;
		}

		private void DestroyItem(UIGridItem item)
		{
			item._ReleaseItem();
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}

		//--------------------------------------------------------------------------
		// cells
		//--------------------------------------------------------------------------

		public Vector3 GetOriginPosition(int row, int col)
		{
			return itemTemplate.transform.localPosition + new Vector3(col * itemSize.x, -row * itemSize.y, 0f);
		}

		public UIGridItemData GetItemData(int row, int col)
		{
			if(mDataArray == null || row < 0 || col < 0 || row >= mDataArray.GetLength(0) || col >= mDataArray.GetLength(1)) return null;
			return mDataArray[row, col];
		}

		/// <summary>
		/// The cell under a position local to the items' parent, e.g. (x0 + 120, y0 - 40) with cells of
		/// 100 is row 0, column 1. False outside the grid.
		/// </summary>
		public bool GetItemData(Vector3 localPos, out int row, out int col, out UIGridItemData data)
		{
			Vector3 origin = GetOriginPosition(0, 0);
			col = Mathf.RoundToInt((localPos.x - origin.x) / itemSize.x);
			row = Mathf.RoundToInt((origin.y - localPos.y) / itemSize.y);
			data = GetItemData(row, col);
			return data != null;
		}

		/// <summary>
		/// Null when the cell holds no item.
		/// </summary>
		public UIGridItem GetItem(int row, int col)
		{
			UIGridItemData data = GetItemData(row, col);
			return data != null ? data.gridItem : null;
		}

		/// <summary>
		/// Moves each item to the cell its data now names.
		/// </summary>
		public void RefreshPositions(bool immediate)
		{
			if(mDataArray == null) return;
			foreach(UIGridItemData data in mDataArray)
			{
				if(data == null || !data.gridItem) continue;
				Vector3 position = GetOriginPosition(data.row, data.column);
				if(immediate) data.gridItem.SetPosition(position);
				else data.gridItem.MoveToPosition(position);
			}
		}

		/// <summary>
		/// A screen drag delta in the units of the items' parent.
		/// </summary>
		public Vector2 CalcScreenPoint(Vector2 screenDelta)
		{
			UIRoot root = GetComponentInParent<UIRoot>();
			Vector3 rootScale = root ? root.transform.lossyScale : Vector3.one;
			Vector3 scale = itemTemplate.transform.parent.lossyScale;
			return new Vector2(screenDelta.x * rootScale.x / scale.x, screenDelta.y * rootScale.y / scale.y);
		}

		//--------------------------------------------------------------------------
		// movers
		//--------------------------------------------------------------------------

		/// <summary>
		/// A mover (cursor) over the cell; it has its own data and leaves dataArray alone.
		/// </summary>
		public UIGridItem SpawnMover(UIGridItem template, int row, int col)
		{
			UIGridItemData data = new UIGridItemData();
			data.mover = true;
			data._InitItem(this, row, col);

			UIGridItem mover = SpawnItem(template, data);
			mMovers.Add(mover);
			return mover;
		}

		public void RemoveMover(UIGridItem mover)
		{
			if(!mMovers.Remove(mover) || !mover) return;
			DestroyItem(mover);
		}

		//--------------------------------------------------------------------------
		// item callbacks
		//--------------------------------------------------------------------------

		public virtual void OnDragItem(UIGridItem item, Vector2 delta)
		{
		}

		/// <summary>
		/// A dropped item springs back to its cell.
		/// </summary>
		public virtual void OnDropItem(UIGridItem item, UIGridItem target)
		{
			item.MoveToPosition(item.originPosition);
		}

		public virtual void OnScrollEnd(UIGridItem item)
		{
		}

		public virtual void OnDragMover(UIGridItem mover, Vector2 delta)
		{
		}

		public virtual void MoverMoved(UIGridItem mover, int oldRow, int oldCol)
		{
		}
	}
}
