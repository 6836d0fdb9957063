/*
 * Drives the in-game paint palette. While the inventory cursor exists and the primary mouse button
 * is held, Update raycasts under the pointer. A hit on a "Painter"-tagged object counts as a
 * palette choice; otherwise the cursor moves onto the non-empty grid cell under the last NGUI hit,
 * the buttons are refilled with the other colours, and the palette floats above the cursor.
 * OnBtnClick maps the chosen sprite to a colour code 1–5 for PSALogic.SetStarColor and then spends
 * one brush, while any other sprite acts as cancel. Awake sets the static instance, so the last
 * palette to awaken is the one reachable through it.
 */
using UnityEngine;
using NorneFen.UI;

namespace PopStarArcade {
	public class UIDlgPainter : MonoBehaviour {
	
		/// <summary>
		/// Palette buttons whose UISprite name decides the colour OnBtnClick applies; SetColor
		/// rewrites btn1 to btn4.
		/// </summary>
		public GameObject btn1;
		public GameObject btn2;
		public GameObject btn3;
		public GameObject btn4;
		public GameObject btn5;
		
		/// <summary>
		/// OnShow and OnHide toggle only this object, not the component's own GameObject.
		/// </summary>
		public GameObject Dlg;
		
		public static UIDlgPainter instance;
		
		void Awake()
		{
			instance = this;
		}
		
		void OnBtnClick (GameObject btn)
		{
			// Buttons are re-enabled before any branch is chosen, so cancel re-enables them too.
			PSALogic.bEnableButton = true;
			
			Debug.Log("UIDlgPainter -> OnBtnClick" + btn.name);
			string spriteName = btn.GetComponent<UISprite>().spriteName;
			
			// Colour codes match SetColor's cases: blue 1, green 2, purple 3, red 4, yellow 5.
			if (spriteName == "block_blue")
			{
				PSALogic.instance.SetStarColor(1);
			}
			
			else if (spriteName == "block_green")
			{
				PSALogic.instance.SetStarColor(2);
			}
			
			else if (spriteName == "block_purple")
			{
				PSALogic.instance.SetStarColor(3);
			}
			
			else if (spriteName == "block_red")
			{
				PSALogic.instance.SetStarColor(4);
			}
			
			else if(spriteName == "block_yellow")
			{
				PSALogic.instance.SetStarColor(5);
			}
			else
			{
				// Any sprite outside the five colours is cancel: the game-end check runs first,
				// then the palette hides and the moving cursor is taken off the grid without
				// painting.
				if (PSALogic.instance.CheckGameEnd())
				{
					PSALogic.instance.mGameEnded = true;
				}
				
				gameObject.GetComponent<UIDlgPainter>().OnHide();
				
				// 이동되는 커서 무시 ...
				PSACellCursor cursor = UIItemInventory.GetCursor();
				
				if (cursor != null)
				{
					PSALogic.instance.gameGrid.RemoveMover(cursor);
					cursor = null;
				}
				
				// Returning here skips the brush charge below, so cancelling costs nothing.
				return;
			}
			
			// Only a real colour choice reaches this point; it costs one brush, and the in-game
			// inventory labels are redrawn to show the new count.
			InventoryManager.instance.SetPlayerBrushes(-1);
			InventoryManager.instance.UpdateInventoryLabels((int)ZPLAYUIType.InGame);
		}
		
		public void Update()
		{
			PSACellCursor cursor = UIItemInventory.GetCursor();
			
			if (cursor == null)
			{
				return;
			}
			
			// GetMouseButton is true on every frame the button is held, so dragging keeps moving
			// the cursor and the palette.
			if (Input.GetMouseButton(0) == true)
			{
				Vector3 mousePosition = Input.mousePosition;
				
				// 백그라운드에서 작동 방지 용.
				Ray ray = Camera.main.ScreenPointToRay(mousePosition);
				RaycastHit rhit;
				Physics.Raycast(ray, out rhit, 1000f);
				
				// When the ray hits nothing, rhit keeps its default value with a null collider,
				// which sends the frame into the grid branch.
				if (rhit.collider != null && rhit.collider.gameObject.tag == "Painter")
				{
					OnBtnClick(rhit.collider.gameObject);
				}
				else // 아무것도 아닌경우.
				{
					// Converts the last NGUI hit point into the space of the grid items' parent,
					// so GetItemData can find the row and column under the pointer.
					Vector3 localPos = PSALogic.instance.gameGrid.itemTemplate.transform.parent.InverseTransformPoint(UICamera.lastHit.point) ;
					int row, col;
					UIGridItemData data;
					
					// Empty cells are skipped, so the cursor stays on its last occupied cell while
					// the pointer is over a gap.
					if ( PSALogic.instance.gameGrid.GetItemData(localPos, out row,out col, out data) && (data as PSACellInfo).isEmpty == false)
					{
						cursor.MoveToItem(row, col);
					}
					
					
					PSACellInfo info = PSALogic.instance.gameGrid.GetCellInfo(cursor.row, cursor.column);
					
					// Offers every colour except the one already in the cell under the cursor.
					gameObject.GetComponent<UIDlgPainter>().SetColor(info.subType);
					
					int attachCol = cursor.column;
					int attachRow = cursor.row;
					
					// Clamps the anchor column to the range 2 to 7. For example, a cursor in
					// column 0 anchors the palette at column 2, and a cursor in column 9 anchors
					// it at column 7.
					if (attachCol < 2)
					{
						attachCol = 2;
					}
					if (attachCol > 7)
					{
						attachCol = 7;
					}
					
					PSACellInfo attachCell = PSALogic.instance.gameGrid.GetCellInfo(attachRow, attachCol);
					
					// Row spacing is the world distance between cells (0,0) and (1,0); the palette
					// is placed 1.5 rows above the anchor cell.
					float rowSpacing = Mathf.Abs(Vector3.Distance(PSALogic.instance.gameGrid.GetCellInfo(0, 0).cell.gameObject.transform.position, PSALogic.instance.gameGrid.GetCellInfo(1, 0).cell.gameObject.transform.position));
					
					gameObject.transform.position =
						new Vector3(attachCell.cell.transform.position.x,
						            attachCell.cell.transform.position.y + rowSpacing*1.5f,
						            attachCell.cell.transform.position.z);
				}
			}
		}
		
		
		
		public void OnShow()
		{
			Dlg.SetActive(true);
		}
		
		/// <summary>
		/// Clears the pending item use on every UIItemInventory instance, not only on the one that
		/// opened the palette.
		/// </summary>
		public void OnHide()
		{
			// ItemUse pending 강제 취소함. (클릭할때마다 브러쉬값이 차감되는 현상 해결)
			foreach (UIItemInventory iterInv in UIItemInventory.instances)
			{
				if (iterInv.pendingUseItem != null)
				{
					iterInv.pendingUseItem = null;
				}
			}
			
			Dlg.SetActive(false);
		}
		
		/// <summary>
		/// Takes a cell colour code from 1 to 5 and fills btn1 to btn4 with the four other colours,
		/// in the order blue, green, purple, red, yellow. Any other code leaves the buttons
		/// unchanged. For example, 3 (purple) gives blue, green, red, yellow.
		/// </summary>
		public void SetColor(int color)
		{
			switch (color)
			{
				case 1:
					btn1.GetComponent<UISprite>().spriteName = "block_green";
					btn2.GetComponent<UISprite>().spriteName = "block_purple";
					btn3.GetComponent<UISprite>().spriteName = "block_red";
					btn4.GetComponent<UISprite>().spriteName = "block_yellow";
					break;
				case 2:
					btn1.GetComponent<UISprite>().spriteName = "block_blue";
					btn2.GetComponent<UISprite>().spriteName = "block_purple";
					btn3.GetComponent<UISprite>().spriteName = "block_red";
					btn4.GetComponent<UISprite>().spriteName = "block_yellow";
					break;
				case 3:
					btn1.GetComponent<UISprite>().spriteName = "block_blue";
					btn2.GetComponent<UISprite>().spriteName = "block_green";
					btn3.GetComponent<UISprite>().spriteName = "block_red";
					btn4.GetComponent<UISprite>().spriteName = "block_yellow";
					break;
				case 4:
					btn1.GetComponent<UISprite>().spriteName = "block_blue";
					btn2.GetComponent<UISprite>().spriteName = "block_green";
					btn3.GetComponent<UISprite>().spriteName = "block_purple";
					btn4.GetComponent<UISprite>().spriteName = "block_yellow";
					break;
				case 5:
					btn1.GetComponent<UISprite>().spriteName = "block_blue";
					btn2.GetComponent<UISprite>().spriteName = "block_green";
					btn3.GetComponent<UISprite>().spriteName = "block_purple";
					btn4.GetComponent<UISprite>().spriteName = "block_red";
					break;
			}
		}
	}
}
