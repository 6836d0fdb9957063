/*
 * Item purchase dialog that builds one button per coin product in PurchaseManager's list by
 * cloning a hidden template button, then lays the clones out two per row. A click passes the
 * product's purchase ID to PurchaseManager.PurchaseItem and closes the dialog. The template stays
 * inactive and serves only as the source and layout origin for the clones. In the GamePlay scene,
 * Start also forces a RefreshItem.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using Teldafen;
using NorneFen;
using NorneFen.UI;
using NorneFen.Util;
using NorneFen.Network;

namespace PopStarArcade
{
	public class UIDlgPurchaseItem : UIDlgItem
	{
		protected List<UIDlgPurchaseButton> mPurchaseButtons = new List<UIDlgPurchaseButton>();
		
		public Action<UIDialogBase, object, ItemSaleData> onPurchaseItem;
		
		public UIDlgPurchaseButton purchaseButton;
		
		public float purchaseButtonGap = 10f;
		
		public UISprite spriteItem;
		
		protected ItemSaleData[] saleData;
		
		protected override void Start()
		{
			base.Start();
			
			if (purchaseButton)
			{
				purchaseButton.gameObject.SetActive(false);
				
				if(SceneManager.GetActiveScene().name == "GamePlay")
				{
					RefreshItem();
					Debug.Log("Forcing RefreshItem");
				}
			}

		}
		
		protected override void RefreshItem()
		{
			base.RefreshItem();
			
			if (purchaseButton)
			{
				if (PurchaseManager.instance.mProductList.Length > 0)
				{
					// 구입 버튼 갯수만큼 반복문으로 출력함.
					foreach(PurchaseManager.CoinPurchase iterData in PurchaseManager.instance.mProductList)
					{
						AddPurchaseButton(iterData);
					}
				}
			}
		}
		
		/// <summary>
		/// Clones the template and fills it from the product: the coin amount becomes the count and
		/// the store price string becomes the price. The product itself is stored as the click
		/// argument so OnClickPurchase can read its purchase ID. Layout is redone after every
		/// addition.
		/// </summary>
		public UIDlgPurchaseButton AddPurchaseButton(PurchaseManager.CoinPurchase _item)
		{
			UIDlgPurchaseButton comp = NorneFen.Util.Generic.Instantiate<UIDlgPurchaseButton>(purchaseButton);
			comp.useCoin = false;
			comp.spriteItem.spriteName = "Item_Icon_Shop_Continue";
			comp.spriteItem.MakePixelPerfect ();
			comp.count = _item.coinAmount;
			comp.price = _item.purchaseItem.price_string;
			comp.comment = string.Empty;
			comp.clickArg = _item;
			comp.onClick.Add(OnClickPurchase);
			
			mPurchaseButtons.Add(comp);
			AlignPurchaseButtons();
			
			return comp;
		}
		
		private void OnClickPurchase(UIDialogBase dlg, object arg)
		{
			PurchaseManager.CoinPurchase data = arg as PurchaseManager.CoinPurchase;
			PurchaseSaleData(data);
		}
		
		private void PurchaseSaleData(PurchaseManager.CoinPurchase _item)
		{
			PurchaseProduct( _item.purchaseID );
		}
		
		void PurchaseProduct( string productId )
		{
			Debug.Log(" --- ATTEMPTING TO BUY " + productId + " --- ");
			
			PurchaseManager.instance.PurchaseItem( productId );
			
			CloseDialog();
		}
		
		public void OnClickPurchaseSNS()
		{
			PurchaseProduct( itemTemplate.productId );
			
			if( SceneManager.GetActiveScene().name != "GamePlay" && SceneManager.GetActiveScene().name != "SingleGame" )
				CloseDialog();
		}

		/// <summary>
		/// Pairs buttons into rows: even indexes sit at the current origin, and odd ones sit one
		/// width plus the gap to the right. After each odd button the origin drops by the height
		/// plus twice the gap. With the 210×141 fallback and a gap of 10, buttons 0 and 1 sit at x
		/// 0 and x 220 from the template, and button 2 sits 161 lower.
		/// </summary>
		public virtual void AlignPurchaseButtons()
		{
			Vector2 size = NGUIMath.CalculateRelativeWidgetBounds(purchaseButton.transform).size;
			// Falls back to a fixed size when the measured width is zero or negative.
			if (size.x <= 0)
				size = new Vector2(210, 141);
			
			Vector3 pos = purchaseButton.transform.localPosition;
			for (int i = 0; i < mPurchaseButtons.Count; i++)
			{
				if (i % 2 == 0)
				{
					mPurchaseButtons[i].transform.localPosition = pos;
				}
				else
				{
					mPurchaseButtons[i].transform.localPosition = pos + new Vector3(size.x + purchaseButtonGap, 0);
					pos.y -= size.y + 2 * purchaseButtonGap;
				}
				mPurchaseButtons[i].gameObject.SetActive(true);
			}
		}

	}
}
