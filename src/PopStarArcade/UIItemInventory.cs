/*
 * Runs the in-game item bar. It lists the visible game items in one row; a click on an item opens
 * the coin purchase dialog when none are owned, and otherwise makes that item the pending item.
 * While an item is pending, the BGM is ducked, a static cursor marks a target cell, and grid taps
 * are intercepted through PSALogic's pre-open hook. Shuffle is used at once, Hammer stays pending
 * until a tap confirms it, and Paint shows the painter dialog above the cursor. Both
 * ConfirmUseItem and CancelUseItem stop the effects, clear the pending item and remove the cursor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.FX;
using NorneFen.GGame;
using NorneFen.UI;
using NorneFen.Util;
using Teldafen;

namespace PopStarArcade
{
////////////////////////////////////////////////////////////////////////////////////////

public class UIItemInventory : NorneFen.UI.UIItemStorage
{
	public UnityEngine.GameObject useItemConfirm;
	public GameObject[] useItemObjects = new GameObject[0];
	bool mIsPlaying;
	/// <summary>
	/// BGM volume factor applied by PlayPendingFX while an item is pending; clearing pendingUseItem
	/// sets it back to 1.0.
	/// </summary>
	public float volumeScale = 0.3f;
	/// <summary>
	/// When true, a tap on the cursor cell does not confirm and a null cell does not cancel, and
	/// the effects attach to useItemConfirm instead of the clicked button.
	/// </summary>
	public bool needConfirm = false;
	/// <summary>
	/// When true, PlayPendingFX neither sets up nor plays loopFX, though Confirm and Cancel still
	/// stop it.
	/// </summary>
	public bool isLoopFX = false;

	protected ItemInstance mPendingUseItem;
	/// <summary>
	/// Static, so every inventory shares one cursor: SpawnCursor sets it, and Confirm and Cancel
	/// remove it from the grid and null it.
	/// </summary>
	protected static PSACellCursor mCursor;
	public GameObject mPainter;

	/// <summary>
	/// Filled in Awake and emptied in OnDestroy; instance holds whichever inventory awoke last.
	/// </summary>
	public static HashSet<UIItemInventory> instances = new HashSet<UIItemInventory>();
	public static UIItemInventory instance = null;

	[DataObservable]
	public ItemInstance pendingUseItem
	{
		get { return mPendingUseItem; }
		set
		{
			mPendingUseItem = value;
			// Clearing restores full BGM volume, undoing the ducking that PlayPendingFX applied.
			if (mPendingUseItem != null)
				UpdateData();
			else
				SoundManager.instance.ScaleVolume(SoundType.BGM, 1.0f);

  			// Objects with an iTweenDebut are always activated and then hidden by their tween when
  			// nothing is pending; objects without one are simply active only while an item is
  			// pending.
  			if (useItemObjects.Length > 0)
			{
				foreach (GameObject obj in useItemObjects)
				{
					iTweenDebut debut = obj.GetComponent<iTweenDebut>();
					if (debut)
					{
						if (!obj.activeSelf) obj.SetActive(true);
						debut.enabled = true;
						if (mPendingUseItem == null) debut.Hide();
					}
					else obj.SetActive(mPendingUseItem != null);
				}
			}
		}
	}
	
	public static void UpdateUsables()
	{
		// The Unity bool test skips entries whose objects have already been destroyed.
		foreach (UIItemInventory inv in instances)
			if (inv) inv.UpdateUsable();
	}
	
	protected override void Awake()
	{
		instance = this;
		instances.Add(this);
		base.Awake();

		// Looked up by scene path, so it may be null; CancelUseItem checks for that before hiding
		// it.
		mPainter = UnityEngine.GameObject.Find("UI Root(2D)/Dialog(Painter)");
	}

	protected override void Start()
	{
		base.Start();
		RefreshItems();
		foreach (UnityEngine.GameObject obj in useItemObjects)
			obj.SetActive(false);
		if (useItemConfirm)
			useItemConfirm.SetActive(false);

		// Used by the click, confirm and cancel paths to ignore input while the bar's own tween is
		// showing or hiding.
		mDebutThis = GetComponent<iTweenDebut>();

		EventManager.instance.RegisterHandler(EventType.InventoryUpdate, OnUpdateInventory);
		PSALogic.instance.onPreOpenCell.Add(OnPreOpenCell);
		PSALogic.instance.onChangeStatus.Add(OnChangeLogicStatus);
	}

	protected override void OnDestroy()
	{
		instances.Remove(this);
		base.OnDestroy();

  		// Each manager is checked first, since it may already be gone during teardown.
  		if (EventManager.instance)
			EventManager.instance.UnregisterHandler(EventType.InventoryUpdate, OnUpdateInventory);
		if (PSALogic.instance)
		{
			PSALogic.instance.onPreOpenCell.Remove(OnPreOpenCell);
			PSALogic.instance.onChangeStatus.Remove(OnChangeLogicStatus);
		}
	}

	public void UpdateCursor()
	{
	}

	void OnUpdateInventory(EventType eventType, object arg)
	{
		if (eventType == EventType.InventoryUpdate)
			RefreshItems();
	}

	public void ConfirmUseItem(bool checkCoin)
	{
		Debug.Log("ConfirmUseItem() : " + (pendingUseItem != null ? pendingUseItem.template.itemName : "null"));

		// Buttons are enabled again even when the method returns early below.
		PSALogic.bEnableButton = true;

		// Without a pending item or during the panel tween nothing is used and nothing is
		// consumed.
		if (pendingUseItem == null || mDebutThis.hiding || mDebutThis.showing)
		{
			Debug.Log("RETURN ?????");
			return;
		}

		pendingUseItem.gameItem.useFX.Stop();
		pendingUseItem.gameItem.loopFX.Stop();
		if (pendingUseItem.gameItem.loopFX.particleSystem2)
			pendingUseItem.gameItem.loopFX.particleSystem2.Clear();

		// The item receives the cell under the shared cursor, or null when no cursor was spawned,
		// as for a Shuffle without needCell.
		pendingUseItem.UseItem(mCursor ? PSALogic.instance.GetCellInfo(mCursor.row, mCursor.column) : null);

		// Assigning through the property runs the setter, which restores BGM and hides the use
		// objects.
		pendingUseItem = null;
		if (mCursor)
		{
			PSALogic.instance.gameGrid.RemoveMover(mCursor);
			mCursor = null;
		}
	}

	public void TrueConfirmUseItem()
	{
		ConfirmUseItem(true);
	}

	void OnResponseCheckCoin(DiamondCountRequest request, DiamondCountResponse response)
	{
		if (response.errorCode == CommonErrorCode.Success)
		{
			if (response.ResultDiff == 0)
			{
				return;
			}

			ConfirmUseItem(false);
		}
		else
		{
			CancelUseItem();
			var win = UIManager.instance.OpenErrorDialog();
			win.title = "Dialog/Error/CheckDiamond/Title";
			win.text = "Dialog/Error/CheckDiamond/Content";
		}
	}

	public void CancelUseItem()
	{
		PSALogic.bEnableButton = true;

		if (HideDialogScript.giftBagUI)
			HideDialogScript.cancelUI = true;
		// The same early-return guard as ConfirmUseItem, so a cancel during a tween leaves the
		// item pending.
		if (pendingUseItem == null || mDebutThis.hiding || mDebutThis.showing)
		{
			return;
		}
		Debug.Log("OLD\t CancelUseItem() : " + pendingUseItem.template.itemName);

		// The hammer was taken when it was chosen; a cancelled hammer goes back.
		if (pendingUseItem.gameItem.itemFunction == GameItemFunction.Hammer)
		{
			InventoryManager.instance.SetPlayerHammers(1);
			InventoryManager.instance.UpdateInventoryLabels();
		}

		pendingUseItem.gameItem.useFX.Stop();
		pendingUseItem.gameItem.loopFX.Stop();
		if (pendingUseItem.gameItem.loopFX.particleSystem2)
			pendingUseItem.gameItem.loopFX.particleSystem2.Clear();

		pendingUseItem = null;
		if (mCursor)
		{
			PSALogic.instance.gameGrid.RemoveMover(mCursor);
			mCursor = null;
		}

		if( mPainter!= null )
		{
			UIDlgPainter pt = mPainter.GetComponent<UIDlgPainter>();
			if( pt !=null )
				pt.OnHide();
		}
	}

	public void UpdateUsable()
	{
		foreach (ItemInstance item in mItemInstances)
			item.UpdateUsable();
	}

	void OnChangeLogicStatus(GameLogicStatus prevStatus, GameLogicStatus nextStatus)
	{
		UpdateUsable();
	}

	void OnPreOpenCell(PSACellInfo cellInfo, ref bool open)
	{
		// A null cell cancels the pending item unless confirmation is required.
		if (cellInfo == null)
		{
			if (!needConfirm && pendingUseItem != null)
				CancelUseItem();
			return;
		}

		if (pendingUseItem == null) return;

		// Blocks the normal cell opening while an item is pending; the tap can only confirm the
		// use when it hits the cursor cell.
		open = false;
		if (mCursor)
		{
			if (!needConfirm && mCursor.row == cellInfo.row && mCursor.column == cellInfo.column)
				ConfirmUseItem(true);
		}
	}

	void RefreshItems()
	{
		// Builds a one-row grid with one column per visible game template, reusing the ItemManager
		// instance or creating a new one, then rebuilds the list UI.
		ItemTemplate[] items = ItemManager.instance.GetItemTemplates(ItemType.Game);
		var sorted = new List<GameItem>();
		foreach (GameItem item in items)
		{
			if (item == null || item.hidden) continue;
			sorted.Add(item);
		}
		// The labels are refreshed a second later, after the list has been rebuilt.
		StartCoroutine(ExecuteAfterTime(1.0f));
		rows = 1;
		columns = sorted.Count;
		{
			this.mItemInstances = new ItemInstance[1, sorted.Count];
			for (int column = 0; column < sorted.Count; column++)
			{
				this.mItemInstances[0, column] = ItemManager.instance.GetItem(sorted[column]);
				if (this.mItemInstances[0, column] == null)
					this.mItemInstances[0, column] = new ItemInstance(sorted[column]);
			}
		}
		ClearList();
		InitList();
	}

	IEnumerator ExecuteAfterTime(float time)
	{
		yield return new WaitForSeconds(time);
		InventoryManager.instance.UpdateInventoryLabels();
	}

	public override void OnClickItem(UIStorageItem item)
	{
		ItemInstance itemInstance = item.itemInstance as ItemInstance;
		if (ItemManager.instance.ignoreItemInput)
			return;

		if (PSALogic.instance.status != GameLogicStatus.Playing ||
			PSALogic.instance.isPopping ||
			PSALogic.instance.gameGrid.isBusy) {
			return;
		}

		// A click on any item while one is pending only cancels the pending item; a second click
		// is needed to choose another.
		if (pendingUseItem != null)
		{
			CancelUseItem();
			return;
		}

		if (mDebutThis.hiding || mDebutThis.showing)
			return;

		Debug.Log("OnClickItem() : " + item.itemInstance.template.itemName);

		mClickedItem = item;

		if (!itemInstance.isUsable)
			return;

		// Stays at -1 for functions not listed here, so such items also take the purchase path
		// below.
		int ownedCount = -1;
		switch (itemInstance.gameItem.itemFunction)
		{
			case GameItemFunction.Shuffle: ownedCount = InventoryManager.instance.GetPlayerShuffles(); break;
			case GameItemFunction.Hammer: ownedCount = InventoryManager.instance.GetPlayerHammers(); break;
			case GameItemFunction.Paint: ownedCount = InventoryManager.instance.GetPlayerBrushes(); break;
		}

		//check if we have that item to pass the level
		if (ownedCount <= 0)
		{
			Debug.Log("Not Enought Items To Use -- Opening Purchase Screen");
			HideDialogScript.isCloseUI = false;//誤ってダイヤル配布画面を閉じれないようにする
			// Runs on ItemManager and yields each frame while Generic.topDialog is set.
			ItemManager.instance.StartCoroutine(ProcessPurchase());
		}
		else
		{
			Debug.Log("Have Item in Inventory -- Using");
			// Buttons are disabled once the item is pending and enabled again when it is used or
			// cancelled.
			PSALogic.bEnableButton = false;
			pendingUseItem = itemInstance;
			InventoryManager.instance.HideInventoryLabels();
			SwitchFunction();
		}
	}

	/// <summary>
	/// Shuffle is consumed and used at once; Hammer is consumed and left pending for a cell tap;
	/// Paint positions and shows the painter dialog over the cursor.
	/// </summary>
	void SwitchFunction()
	{
		Debug.Log("SwitchFunction()");

		Dictionary<string, object> paramMap = new Dictionary<string, object>(); 
		paramMap.Add("Level",StageLogic.instance.stage);

		switch (pendingUseItem.gameItem.itemFunction)
		{
			case GameItemFunction.Shuffle:
				TeldafenServiceStack.instance.sharedAnalytics.LogEvent ("Gameplay", "UseGhostTrap",paramMap);
				
				PlayPendingFX();
				
				InventoryManager.instance.SetPlayerShuffles(-1);
				InventoryManager.instance.UpdateInventoryLabels();
				ConfirmUseItem(true);
				
				break;
			case GameItemFunction.Hammer:
				TeldafenServiceStack.instance.sharedAnalytics.LogEvent ("Gameplay", "UseZapper",paramMap);
				
				PlayPendingFX();
				
				InventoryManager.instance.SetPlayerHammers(-1);
				InventoryManager.instance.UpdateInventoryLabels();
				break;
			case GameItemFunction.Paint:
				TeldafenServiceStack.instance.sharedAnalytics.LogEvent ("Gameplay", "UseScrambler",paramMap);
				
				PlayPendingFX();
				
				PSACellCursor cursor = GetCursor();
				if ( cursor == null )
					return;
				
				PSACellInfo cellInfo = PSALogic.instance.gameGrid.GetCellInfo(cursor.row, cursor.column);
				if (cellInfo == null)
					return;
				
				mPainter.GetComponent<UIDlgPainter>().SetColor(cellInfo.subType);

				// The painter anchor column is clamped to 2..7, e.g. cursor column 9 gives 7 and
				// column 0 gives 2, while the row is kept.
				int row = cursor.row;
				int col = cursor.column;
				if (cursor.column<2)
					col=2;
				if(cursor.column>7)
					col=7;
				cellInfo = PSALogic.instance.gameGrid.GetCellInfo(row, col);
				if( mPainter!= null )
				{
					mPainter.transform.position = new Vector3(cellInfo.cell.transform.position.x , cellInfo.cell.transform.position.y + 0.3f , cellInfo.cell.transform.position.z);

					UIDlgPainter pt = mPainter.GetComponent<UIDlgPainter>();
					if( pt !=null )
						pt.OnShow();
				}
				break;
		}
		// Refreshes the counts a second after the immediate UpdateInventoryLabels calls above.
		StartCoroutine(UpdateLabelsAfterTime(1.0f));
		

	}

	IEnumerator UpdateLabelsAfterTime(float time)
	{
		yield return new WaitForSeconds(time);
		InventoryManager.instance.UpdateInventoryLabels();
	}

	IEnumerator ProcessPurchase()
	{
		var dialog = UIManager.instance.OpenDialog<UIDlgPurchaseCoin>(DialogType.PurchaseCoin);

		while (Generic.topDialog) yield return null;
	}

	void OnClosePurchase(UIDialogBase dlg)
	{
		dlg.CloseDialog();
	}

	UIStorageItem mClickedItem;
	private iTweenDebut mDebutThis;
	/// <summary>
	/// Needs pendingUseItem set first; the effects go to the cell FX panel, with the second
	/// particle parent being the confirm object or the clicked button.
	/// </summary>
	void PlayPendingFX()
	{
		if (pendingUseItem == null)
			return;

		SoundManager.instance.ScaleVolume(SoundType.BGM, volumeScale);

		pendingUseItem.gameItem.useFX.parent = GameFXManager.instance.fxPanelCell.transform;
		pendingUseItem.gameItem.useFX.fxPanel = GameFXManager.instance.fxPanelCell;
		pendingUseItem.gameItem.useFX.psParent2 = needConfirm && useItemConfirm ? useItemConfirm.transform : mClickedItem.transform;
		pendingUseItem.gameItem.useFX.psPanel2 = GameFXManager.instance.fxPanelCell;
		if (!isLoopFX)
		{
			pendingUseItem.gameItem.loopFX.parent = GameFXManager.instance.fxPanelCell.transform;
			pendingUseItem.gameItem.loopFX.fxPanel = GameFXManager.instance.fxPanelCell;
			pendingUseItem.gameItem.loopFX.psParent2 = needConfirm && useItemConfirm ? useItemConfirm.transform : mClickedItem.transform;
			pendingUseItem.gameItem.loopFX.psPanel2 = GameFXManager.instance.fxPanelCell;
			pendingUseItem.gameItem.loopFX.Play(GameFXManager.instance);
		}
		// A cursor is spawned only for items that need a cell and have a cursor template.
		if (pendingUseItem.gameItem.needCell && pendingUseItem.gameItem.cursor)
			SpawnCursor(pendingUseItem.gameItem.cursor);
	}

	void GetCursorCell(ref int row, ref int col)
	{
		PSAGrid grid = PSALogic.instance.gameGrid;
		PSACellInfo bestCell = null;
		int closestDist = int.MaxValue;
		for (int r = 0; r < grid.rows; r++)
			for (int c = 0; c < grid.columns; c++)
			{
				PSACellInfo cell = grid.GetCellInfo(r, c);
				if (cell == null || cell.cellStatus != GameCellStatus.Normal || !cell.isStar)
					continue;
				// Manhattan distance: from (9,0) to a star at (7,2) it is 2+2=4; ties keep the
				// first cell scanned.
				int manDist = Mathf.Abs(row - cell.row) + Mathf.Abs(col - cell.column);
				if (bestCell == null || closestDist > manDist)
				{
					bestCell = cell;
					closestDist = manDist;
				}
			}
		row = bestCell.row;
		col = bestCell.column;
	}

	bool checkCellType(PSACellInfo cell)
	{
		if (cell == null || cell.cellStatus != GameCellStatus.Normal || !cell.isStar)
			return false;
		return true;
	}

	void GetCurrentBestCell(ref int row, ref int col)
	{
		PSAGrid grid = PSALogic.instance.gameGrid;
		PSACellInfo bestCell = null;
		int most = -1;
		// Starts at row 1 because every candidate is compared with the cell above it.
		for (int r = 1; r < grid.rows; r++)
			for (int c = 0; c < grid.columns; c++)
			{
				PSACellInfo cell = grid.GetCellInfo(r, c);
				if (cell == null || cell.cellStatus != GameCellStatus.Normal || !cell.isStar)
					continue;

				// Only plain stars with at most one same-colour neighbour are scored.
				if (cell.neighborCount > 1 || cell.cellType != GameCellType.Star)
					continue;

				int count = 0;

				PSACellInfo cellUp = grid.GetCellInfo(cell.row -1, cell.column);
				if (!checkCellType(cellUp))
					continue;

				// The star above sets the target colour; a candidate matching it is skipped.
				int targetStarType = cellUp.starType;
				if(targetStarType==cell.starType)
					continue;

				PSACellInfo cellLeft = grid.GetCellInfo(cell.row, cell.column -1);
				if (checkCellType(cellLeft))
				{
					// Each of left, right and down adds 1 when it has the target colour or is a
					// Weather or Letter cell, e.g. left target and down Weather give 2.
					if(cellLeft.starType == targetStarType || cellLeft.cellType == GameCellType.Weather || cellLeft.cellType == GameCellType.Letter)
						count++;
				}
				PSACellInfo cellRight = grid.GetCellInfo(cell.row, cell.column +1);
				if (checkCellType(cellRight))
				{
					if(cellRight.starType == targetStarType || cellRight.cellType == GameCellType.Weather || cellRight.cellType == GameCellType.Letter)
						count++;
				}
				PSACellInfo cellDown = grid.GetCellInfo(cell.row+1, cell.column);
				if (checkCellType(cellDown))
				{
					if(cellDown.starType == targetStarType || cellDown.cellType == GameCellType.Weather || cellDown.cellType == GameCellType.Letter)
						count++;
				}

				// Strict comparison keeps the first cell found with the highest score.
				if (bestCell == null || count > most)
				{
					bestCell = cell;
					most = count;
				}
			}
		// With no candidate, row and col keep the caller's defaults.
		if (bestCell != null)
		{
			row = bestCell.row;
			col = bestCell.column;
		}
	}

	void SpawnCursor(UIGridItem cursorTemplate)
	{
		PSAGrid grid = PSALogic.instance.gameGrid;
		// The defaults row 9, column 0 are used when GetCurrentBestCell finds no candidate.
		int row = 9;
		int col = 0;
		GetCurrentBestCell(ref row, ref col);
		mCursor = grid.SpawnMover(cursorTemplate, row, col) as PSACellCursor;
		Generic.SetUIMaterial(mCursor.gameObject, GameFXManager.instance.fxPanelCell, 0);
	}

	public static PSACellCursor GetCursor()
	{
		return mCursor;
	}
}

//////////////////////////////////////////////////////////////
}
