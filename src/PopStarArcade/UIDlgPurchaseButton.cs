/*
 * Purchase button for shop dialogs that shows an item's count, price, comment and payment mode
 * through optional NGUI widgets; each setter skips any widget left unassigned.
 */
using UnityEngine;
using NorneFen.UI;
using NorneFen.Util;

namespace PopStarArcade
{
	public class UIDlgPurchaseButton : UIDialogButton
	{
		/// <summary>
		/// Write-only. True shows the coin view and hides the cash view; either way the coin sprite
		/// is set to the coin item's small shop icon.
		/// </summary>
		public bool useCoin
		{
			set
			{
				if (byCash)
					byCash.SetActive(value == false);
				if (byCoin)
					byCoin.SetActive(value == true);
				if (spriteCoin)
					spriteCoin.spriteName = ItemManager.instance.coinItem.itemTemplate.shopSmallIconName;
			}
		}
		
		public GameObject byCash;
		
		public GameObject byCoin;
		
		public UISprite spriteItem;
		
		public UISprite spriteCoin;
		
		public UILabel labelCount;
		
		public UILabel labelComment;
		
		public GameObject spriteRed;
		
		private int mCount;
		
		public UILabel[] labelPrice = new UILabel[0];
		
		public int count
		{
			get
			{
				return mCount;
			}
			set
			{
				mCount = value;
				if (labelCount)
					labelCount.text = value.ToString();
			}
		}
		
		public string price
		{
			get
			{
				// Reads only the first label, since the setter writes the same text to all of
				// them.
				return labelPrice.Length > 0 ? labelPrice[0].text : string.Empty;
			}
			set
			{
				foreach (UILabel iter in labelPrice)
					iter.text = value;
			}
		}
		
		public string comment
		{
			get
			{
				return labelComment ? labelComment.text : string.Empty;
			}
			set
			{
				if (labelComment)
				{
					labelComment.text = value;
				}
			}
		}
		
		void Start()
		{
			// Runs once at start, so a comment set later does not bring the red marker back.
			if(labelComment.text == string.Empty)
			{
				spriteRed.SetActive(false);
			}
		}
	}
}
