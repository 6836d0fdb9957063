/*
 * Drives one visible cell of a grid. It binds to a UIGridItemData and its UIGrid, rests at the
 * grid's origin position for its row and column, and turns press, click and drag events into
 * offsets from that rest point. While dragging, it adds up pointer travel, can lock motion to one
 * axis and one cell, and reports to the grid. When the data's row or column changes, OnReplaced
 * rebases the offset onto the new cell. Moves back to rest run through iTween or a SpringPosition,
 * and isMoving stays true until one of them reports completion.
 */
using UnityEngine;
using System.Collections.Generic;

using EaseType = iTween.EaseType;

namespace NorneFen.UI
{

//****************************************************************************
//****************************************************************************
//****************************************************************************

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SpringPosition))]
[RequireComponent(typeof(UIDragCamera2))]
public class UIGridItem : DataContainer
{
	/// <summary>
	/// Unit steps indexed by (int)Direction, so None maps to zero. Screen y points up, which is why
	/// DragDirection subtracts y from row: Up, (0,1), targets row-1, and Right, (1,0), targets
	/// column+1.
	/// </summary>
	public static Vector2[] directions = 
	{ 
		new Vector2(0, 0),
		new Vector2(0, 1),
		new Vector2(1, 0),
		new Vector2(0, -1),
		new Vector2(-1, 0),
	};

	/// <summary>
	/// The order must match directions. Max has no matching entry in that array, so it cannot serve
	/// as an index there.
	/// </summary>
	public enum Direction
	{
		None,
		Up,
		Right,
		Down,
		Left,
		Max,
	}

	public bool draggable = true;
	public bool dragSnap = false;
	/// <summary>
	/// While isDragging, dragZ replaces normalZ as the z offset in SetPosition and in the spring
	/// target. Movers also carry dragZ in their rest position.
	/// </summary>
	public float normalZ = 0f;
	public float dragZ = -1f;

	/// <summary>
	/// Axis picked from the current drag offset. DragDirection sets it back to None when
	/// IsDraggableTo rejects the neighbouring cell.
	/// </summary>
	private Direction mDirection = Direction.None;

	/// <summary>
	/// Pointer travel since the drag began, measured from mOriginPosition and rebased by OnReplaced
	/// whenever the cell changes.
	/// </summary>
	protected Vector2 mDraggingOffset;
	/// <summary>
	/// The part of the offset actually applied to the position, after axis locking and clamping.
	/// </summary>
	protected Vector3 mDraggingMove;
	/// <summary>
	/// Travel held back after a snapped cell change in OnReplaced. CalcDragBuffer pays it off from
	/// later pointer movement.
	/// </summary>
	protected Vector2 mDraggingBuffer;
	public Direction direction { get { return mDirection; } }

	// post buffer on drag item, left, right, top, bottom
	public Vector2 draggingOffset { get { return mDraggingOffset - mDraggingBuffer; } }

	/// <summary>
	/// When set, MoveToPosition tweens with a random duration between iTweenTime.x and iTweenTime.y
	/// instead of using the spring.
	/// </summary>
	public bool iTweenMove = false;
	public Vector2 iTweenTime = new Vector2(0.2f, 0.3f);
	public EaseType iTweenEaseType = EaseType.easeInOutBack;

	/// <summary>
	/// Rest position in grid-local space for the current cell, with dragZ added for movers. Drag
	/// offsets are measured from it.
	/// </summary>
	protected Vector3 mOriginPosition;
	public Vector3 originPosition { get { return mOriginPosition; } }
	/// <summary>
	/// Movers follow the pointer across cells and rewrite their own row and column as they pass.
	/// Other items report their drags to the grid instead.
	/// </summary>
	public bool mover = false;

	/// <summary>
	/// Set by EndDrag so that further OnDrag calls are ignored until the release in OnPress clears
	/// it.
	/// </summary>
	protected bool mEndDragging = false;

	private bool mIsDragging;
	public bool isDragging { get { return mIsDragging; } }

	private bool mInvulnerable;
	public bool invulnerable { get { return mInvulnerable; } set { mInvulnerable = value; } }

	protected BoxCollider mBoxCollider;
	protected UIDragCamera2 mDragCamera;
	protected SpringPosition mSpring;
	protected Transform mTransform;

	protected UIGrid mGrid;
	protected UIGridItemData mItemData;

	public BoxCollider boxCollider { get { return mBoxCollider; } }
	public SpringPosition spring { get { return mSpring; } }
	public Transform cachedTransform
	{
		get
		{
			if (!mTransform)
			{
				mTransform = transform;
			}
			return mTransform;
		}
	}

	/// <summary>
	/// Children present at Awake. ClearChildren keeps these and hands every other child to the
	/// object cache.
	/// </summary>
	protected HashSet<Transform> mOriginChildren = new HashSet<Transform>();

	public UIGrid grid { get { return mGrid; } }
	public UIGridItemData itemData { get { return mItemData; } }

	/// <summary>
	/// Reads the bound data with no null check, unlike index, so it is only valid after _InitItem.
	/// </summary>
	public int row { get { return mItemData.row; } }
	public int column { get { return mItemData.column; } }

	public int originRow { get { return mItemData.originRow; } }
	public int originColumn { get { return mItemData.originColumn; } }

	[DataObservable]
	public int index { get { return mItemData==null ? 0 : mItemData.index; } }

	private bool mInitialized = false;
	public bool initialized { get { return mInitialized; } }

	//--------------------------------------------------------------------------

	protected bool mSetup = false;

	/// <summary>
	/// Caches components and disables the spring so it does not pull the item until MoveToPosition
	/// enables it. It runs from Awake, or from _InitItem if binding happens before Awake.
	/// </summary>
	protected void Setup()
	{
		mBoxCollider = GetComponent<BoxCollider>();
		mDragCamera = GetComponent<UIDragCamera2>();

		mSpring = GetComponent<SpringPosition>();
		if(mSpring != null)
		{
			mSpring.enabled = false;
		}

		mTransform = transform;

		mSetup = true;
	}

	protected virtual void Awake()
	{
		Setup();

		// Taken once, so any child parented later counts as removable content.
		foreach(Transform child in mTransform)
		{
			mOriginChildren.Add(child);
		}
	}

	protected virtual void OnDestroy()
	{
		if(mSpring)
		{
			// Detaches the completion handler that MoveToPosition attached to the spring.
			mSpring.onFinished -= OnMoveCompleteSpring;
		}
	}

	//--------------------------------------------------------------------------
	// initialize & release
	//--------------------------------------------------------------------------

	public void _InitItem(UIGrid list, UIGridItemData itemData)
	{
		// Binding can come before Awake, so components are cached here if Setup has not run yet.
		if(!mSetup)
		{
			Setup();
		}

		mGrid = list;
		mItemData = itemData;

		// Back-link from the data to this view, cleared again in _ReleaseItem.
		itemData.gridItem = this;

		mOriginPosition = mGrid.GetOriginPosition(row, column);
		if(mover) mOriginPosition.z += dragZ;
		SetPosition(mOriginPosition);

		gameObject.name = this.GetType().ToString() + " (" + row.ToString() + "," + column.ToString() + ")";
		// Collider size is in local space, so dividing by scale makes the hit area match itemSize.
		// For example, itemSize.x 100 with scale.x 2 gives size.x 50.
		mBoxCollider.size = new Vector3(mGrid.itemSize.x / mTransform.localScale.x, mGrid.itemSize.y / mTransform.localScale.y, mBoxCollider.size.z);

		// A press passes to the grid's camera only for a non-draggable item on a grid without
		// scrollOnlyPad. Otherwise the camera link is null.
		mDragCamera.draggableCamera = draggable || mGrid.scrollOnlyPad ? null :mGrid.draggableCamera;

		// Removes content left from a previous binding before the InitItem hook builds new
		// children.
		ClearChildren();

		// The InitItem hook runs, then UpdateItem, and only after both does initialized turn true.
		InitItem();
		UpdateItem();
		mInitialized = true;
	}

	public void _ReleaseItem()
	{
		// Subclass cleanup runs while children and the data link still exist.
		ReleaseItem();
		ClearChildren();

		mItemData.gridItem = null;
		mInitialized = false;
	}

	public void ClearChildren()
	{
		foreach(Transform child in mTransform)
		{
			if(!mOriginChildren.Contains(child))
			{
				// Only children added after Awake are handed to ObjectCacheManager.
				ManagerBase<ObjectCacheManager>.instance.Return(child.gameObject);
			}
		}
	}

	//--------------------------------------------------------------------------
	// position
	//--------------------------------------------------------------------------

	public void SetPosition(Vector3 position)
	{
		// Stops spring and iTween motion first so neither overwrites the jump.
		if(mSpring)
		{
			mSpring.enabled = false;
		}

		iTween.Stop(gameObject);

		// Completes here so isMoving is cleared even though the stopped motion may not report on
		// its own.
		if(mIsMoving)
		{
			OnMoveComplete();
		}

		mTransform.localPosition = position + new Vector3(0, 0, isDragging ? dragZ : normalZ);
	}

	/// <summary>
	/// A mover first takes over the target cell in its data and tells the grid, then animates to
	/// that cell's position plus dragZ. strength is passed on to the spring.
	/// </summary>
	public void MoveToItem(int row, int col, int strength)
	{
		if(mover)
		{
			MoverMoved(row, col);
		}

		Vector3 position = mGrid.GetOriginPosition(row, col);
		if(mover) position.z += dragZ;

		MoveToPosition(position, strength);
	}

	public void MoveToPosition(Vector3 position)
	{
		MoveToPosition(position, 0);
	}

	/// <summary>
	/// A strength of 0 keeps the spring's current strength. With iTweenMove off and no spring,
	/// nothing moves and isMoving stays unchanged.
	/// </summary>
	public void MoveToPosition(Vector3 position, int strength)
	{
		if(iTweenMove)
		{
			mIsMoving = true;
			iTween.Stop(gameObject, "move");
			iTween.MoveTo(gameObject, iTween.Hash("position", position, "islocal", true, "time", Random.Range(iTweenTime.x, iTweenTime.y), "easeType", iTweenEaseType.ToString(), "oncomplete", "OnMoveComplete", "oncompletetarget", gameObject));
		}
		else if(mSpring)
		{
			mIsMoving = true;
			// Uses the same z offset rule as SetPosition.
			mSpring.target = position + new Vector3(0, 0, isDragging ? dragZ : normalZ);
			mSpring.enabled = true;

			if(strength != 0)
			{
				mSpring.strength = strength;
			}

			// Removing the handler before adding it leaves exactly one subscription, however often
			// this runs.
			mSpring.onFinished -= OnMoveCompleteSpring;
			mSpring.onFinished += OnMoveCompleteSpring;
		}
	}

	void OnMoveCompleteSpring()
	{
		OnMoveComplete();
	}

	protected bool mIsMoving = false;
	public bool isMoving { get { return mIsMoving; } }

	/// <summary>
	/// Overrides need to call base, or isMoving stays true.
	/// </summary>
	protected virtual void OnMoveComplete()
	{
		mIsMoving = false;
	}

	//--------------------------------------------------------------------------
	// mouse input
	//--------------------------------------------------------------------------

	protected virtual void OnPressItem(bool pressed)
	{
	}

	/// <summary>
	/// On release, an active drag ends by dropping with a null target, and a press without a drag
	/// reports scroll end to the grid. Both paths clear mEndDragging so the next drag can start.
	/// OnPressItem runs on both press and release.
	/// </summary>
	protected virtual void OnPress(bool pressed)
	{
		if(mGrid.ignoreInput) return;

		if(!pressed)
		{
			if(mIsDragging)
			{
				mIsDragging = false;
				mGrid.OnDropItem(this, null);
			}
			else
			{
				mGrid.OnScrollEnd(this);
			}
			mEndDragging = false;
		}
		OnPressItem(pressed);
	}

	protected virtual void OnClickItem()
	{
	}

	protected virtual void OnClick()
	{
		if(mGrid.ignoreInput)
		{
			return;
		}

		OnClickItem();
	}

	/// <summary>
	/// Non-movers also need the grid's itemDraggable. The raw delta goes through CalcScreenPoint
	/// before it is used.
	/// </summary>
	protected virtual void OnDrag(Vector2 delta)
	{
		if(mGrid.ignoreInput) return;

		if(mGrid == null || !draggable || mEndDragging) return;
		if(!mover && !mGrid.itemDraggable) return;

		OnDragItem(mGrid.CalcScreenPoint(delta));
	}

	/// <summary>
	/// Picks the dominant axis. Ties go horizontal and a zero vector gives Left. For example,
	/// (3,-5) gives Down.
	/// </summary>
	Direction GetDirection(Vector2 delta)
	{
		if(Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
		{
			if(delta.x > 0)
			{
				return Direction.Right;
			}
			else
			{
				return Direction.Left;
			}
		}
		else
		{
			if(delta.y > 0)
			{
				return Direction.Up;
			}
			else
			{
				return Direction.Down;
			}
		}
	}

	/// <summary>
	/// Reports a direction once the offset passes half a cell, checking x before y. For example,
	/// with itemSize.x 100 an offset.x of 60 gives Right. On false, dir is left untouched.
	/// </summary>
	protected bool GetReplaceDirection(ref Direction dir)
	{
		if(mDraggingOffset.x > mGrid.itemSize.x / 2.0f)
		{
			dir = Direction.Right;
		}
		else if(mDraggingOffset.x < -mGrid.itemSize.x / 2.0f)
		{
			dir = Direction.Left;
		}
		else if(mDraggingOffset.y > mGrid.itemSize.y / 2.0f)
		{
			dir = Direction.Up;
		}
		else if(mDraggingOffset.y < -mGrid.itemSize.y / 2.0f)
		{
			dir = Direction.Down;
		}
		else
		{
			return false;
		}

		return true;
	}

	public void SetDraggable(bool drag)
	{
		draggable = drag;
		// Only movers refresh the camera link here. Other items keep the link set in _InitItem.
		if(mover)
		{
			mDragCamera.draggableCamera = draggable || mGrid.scrollOnlyPad ? null : mGrid.draggableCamera;
		}
	}
	//--------------------------------------------------------------------------
	// drag item
	//--------------------------------------------------------------------------

	void DragDirection()
	{
		// Locks the move to one axis and at most one cell. If the neighbour fails IsDraggableTo,
		// the direction becomes None and the item stays at its origin.
		if(mDirection == Direction.None)
		{
			mDirection = GetDirection(mDraggingOffset);
		}
		Vector2 dragDir = directions[(int)mDirection];

		// A row goes down as y goes up, so Up, with y=1, checks row-1.
		if(!IsDraggableTo(row - (int)(dragDir.y), column + (int)(dragDir.x)))
		{
			mDirection = Direction.None;
		}

		mDraggingMove = mDraggingOffset;
		if(mDirection == Direction.Up || mDirection == Direction.Down)
		{
			mDraggingMove.x = 0;
			// Caps travel at one cell. For example, with itemSize.y 80 an offset.y of 130 becomes
			// 80.
			mDraggingMove.y = Mathf.Clamp(mDraggingMove.y, -mGrid.itemSize.y, mGrid.itemSize.y);
		}
		else if(mDirection == Direction.Left || mDirection == Direction.Right)
		{
			mDraggingMove.y = 0;
			mDraggingMove.x = Mathf.Clamp(mDraggingMove.x, -mGrid.itemSize.x, mGrid.itemSize.x);
		}
		else
		{
			mDraggingMove = Vector3.zero;
		}
	}

	/// <summary>
	/// Pays held-back travel out of the offset, axis by axis. With buffer 30 and offset 10, the
	/// offset becomes 0 and the buffer 20. With buffer 30 and offset 50, the offset becomes 20 and
	/// the buffer 0. If the pointer reverses, buffer 30 and offset -10 give offset -40 and buffer
	/// 0.
	/// </summary>
	void CalcDragBuffer()
	{
		if(mDraggingBuffer.x * mDraggingOffset.x < 0)
		{
			mDraggingOffset.x -= mDraggingBuffer.x;
			mDraggingBuffer.x = 0;
		}
		else if(mDraggingBuffer.x != 0)
		{
			float offset = mDraggingBuffer.x - mDraggingOffset.x;
			float minValue = Mathf.Min(0, offset);
			float maxValue = Mathf.Max(0, offset);

			mDraggingOffset.x = -(mDraggingBuffer.x > 0 ? minValue : maxValue);
			mDraggingBuffer.x = mDraggingBuffer.x > 0 ? maxValue : minValue;
		}

		if(mDraggingBuffer.y * mDraggingOffset.y < 0)
		{
			mDraggingOffset.y -= mDraggingBuffer.y;
			mDraggingBuffer.y = 0;
		}
		else if(mDraggingBuffer.y != 0)
		{
			float offset = mDraggingBuffer.y - mDraggingOffset.y;
			float minValue = Mathf.Min(0, offset);
			float maxValue = Mathf.Max(0, offset);

			mDraggingOffset.y = -(mDraggingBuffer.y > 0 ? minValue : maxValue);
			mDraggingBuffer.y = mDraggingBuffer.y > 0 ? maxValue : minValue;
		}
	}

	/// <summary>
	/// The first delta of a drag resets the offset and the buffer. The steps run in order: add the
	/// delta, pick a direction, pay off the buffer, constrain unless dragFree, place the item,
	/// clamp it to gridBounds when dragInList, then notify.
	/// </summary>
	public virtual void OnDragItem(Vector2 delta)
	{
		if(!mIsDragging)
		{
			mIsDragging = true;

			mDraggingOffset = Vector2.zero;
			mDraggingBuffer = Vector2.zero;
		}

		mDraggingOffset += delta;
		mDirection = GetDirection(mDraggingOffset);
		CalcDragBuffer();

		if(!mGrid.dragFree)
		{
			DragDirection();
		}
		else
		{
			mDraggingMove = mDraggingOffset;
		}

		if(!mover)
		{
			// Movers already carry dragZ in mOriginPosition, so only non-movers add it here.
			mDraggingMove.z += dragZ;
		}

		mTransform.localPosition = mOriginPosition + mDraggingMove;
		if(mGrid.dragInList)
		{
			mTransform.localPosition = new Vector3
				(
				 Mathf.Clamp(mTransform.localPosition.x, mGrid.gridBounds.min.x, mGrid.gridBounds.max.x),
				 Mathf.Clamp(mTransform.localPosition.y, mGrid.gridBounds.min.y, mGrid.gridBounds.max.y),
				 mTransform.localPosition.z
				);
		}

		OnPostDragItem(delta);
	}

	/// <summary>
	/// Non-movers hand the drag to the grid. Movers look up the cell under their current position,
	/// take it over if it differs, and then report to the grid.
	/// </summary>
	protected virtual void OnPostDragItem(Vector2 delta)
	{
		if(!mover)
		{
			mGrid.OnDragItem(this, delta);
		}
		else
		{
			int r, c;
			UIGridItemData data;
			if(mGrid.GetItemData(mTransform.localPosition, out r, out c, out data))
			{
				if(row != r || column != c)
				{
					MoverMoved(r, c);
				}
			}

			mGrid.OnDragMover(this, delta);
		}
	}

	/// <summary>
	/// Writes the new cell into the data before OnReplaced, which reads row and column to find the
	/// new rest point. The grid then gets the old cell.
	/// </summary>
	protected virtual void MoverMoved(int r, int c)
	{
		if(row != r || column != c)
		{
			int oldRow = row;
			int oldCol = column;
		
			// 데이터의 재정렬을 지원하지 않으므로 데이터를 보관한채 루틴을 수행하고
			// 마지막에 데이터를 스왑한다.
			itemData.row = r;
			itemData.column = c;

			OnReplaced(oldRow, oldCol);
			mGrid.MoverMoved(this, oldRow, oldCol);
		}
	}

	/// <summary>
	/// Acts only mid-drag. It sets mEndDragging so OnDrag ignores the rest of this press. It clears
	/// mIsDragging before moving so the spring target uses normalZ.
	/// </summary>
	public void EndDrag()
	{
		if(mIsDragging)
		{
			mEndDragging = true;
			mIsDragging = false;

			MoveToPosition(mOriginPosition);
		}
	}

	public virtual void OnReplaced(int row, int col)
	{
		// By now row and column already hold the new cell, so newPos is where the tile should rest
		// from now on.
		Vector3 newPos = mGrid.GetOriginPosition(this.row, column);
		if(mover) newPos.z += dragZ;

		if(isDragging)
		{
			// Without dragSnap, a running spring is stopped so it does not fight the pointer.
			if(!dragSnap && mSpring && mSpring.enabled)
			{
				mSpring.enabled = false;
			}

			// Rebases the offset so the item does not jump. For example, with the origin moving
			// from x 0 to 100, an offset of 120 becomes 20.
			mDraggingOffset.x -= newPos.x - mOriginPosition.x;
			mDraggingOffset.y -= newPos.y - mOriginPosition.y;

			// With dragSnap, the rest of the locked axis' offset moves into the buffer. This snaps
			// the item onto the new cell, and CalcDragBuffer then absorbs that much further
			// travel.
			if(dragSnap)
			{
				if(mDirection == Direction.Up || mDirection == Direction.Down)
				{
					mDraggingBuffer.y += -mDraggingOffset.y;
					mDraggingOffset.y = 0;
				}
				else if(mDirection == Direction.Left || mDirection == Direction.Right)
				{
					mDraggingBuffer.x += -mDraggingOffset.x;
					mDraggingOffset.x = 0;
				}
			}
		}

		mOriginPosition = newPos;
	}
	//--------------------------------------------------------------------------
	// update
	//--------------------------------------------------------------------------

	protected virtual void UpdateItem()
	{
		UpdateData();
	}

	//--------------------------------------------------------------------------
	// something
	//--------------------------------------------------------------------------

	protected virtual void InitItem()
	{
	}

	protected virtual void ReleaseItem()
	{
	}

	/// <summary>
	/// The default allows every neighbour. DragDirection consults this when axis locking is on.
	/// </summary>
	public virtual bool IsDraggableTo(int row, int col)
	{
		return true;
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
