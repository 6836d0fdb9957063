/*
 * Base for ranking rows. It fills in the score, the stage and the self and app-friend markers from
 * the friend data, and shows a rank sprite chosen by row index. InitItem calls RefreshItem, which
 * ends with RefreshRank, and OnReplaced also calls RefreshRank after the base class handles the
 * move.
 */
using UnityEngine;

using NorneFen;
using NorneFen.SNS;
using NorneFen.UI;

namespace PopStarArcade
{
	public class RankItemBase : UISNSFriendListItem 
	{	
		public UILabel labelScore;
		
		public UILabel[] labelStage = new UILabel[0];
		
		public UISprite spriteRank;		
		public GameObject objectSelf;
		public GameObject objectAppFriend;
		public GameObject objectNoAppFriend;

		public string[] rankSprite = new string[0];
		
		protected override void InitItem()
		{
			base.InitItem();			

			RefreshItem();
		}
		
		public override void OnReplaced (int row, int col)
		{
			base.OnReplaced (row, col);

			RefreshRank();
		}
		
		public virtual void RefreshRank()
		{			
			if (spriteRank)
			{
				// Rows past the end of rankSprite hide the sprite. For example, with three
				// sprites, index 3 and above show none.
				if (index < rankSprite.Length)
				{
					spriteRank.gameObject.SetActive(true);
					spriteRank.spriteName = rankSprite[index];

				}
				else
				{					
					spriteRank.gameObject.SetActive(false);
				}
			}
		}
		
		public virtual void RefreshItem ()
		{
			if (labelScore) 
			{
				// The grid is cast to RankBase here. The "N0" format adds group separators, so in
				// cultures that use commas 12345 shows as 12,345.
				labelScore.text = (mGrid as RankBase).GetFriendValue (friend).ToString("N0");
			}
			
			foreach(UILabel label in labelStage)
			{
				if (label)
				{
					label.text = LocalizationManager.instance.Get("Word/Stage") + ":" + friend[PSADataManager.instance.gameData.keyMaxStage].number.ToString("N0");
				}
			}

			if (objectSelf && objectSelf.activeSelf != friend.selfUser)
			{
				objectSelf.SetActive(friend.selfUser);
			}
			
			if (objectAppFriend && objectAppFriend.activeSelf != friend.appFriend)
			{
				objectAppFriend.SetActive(friend.appFriend);
			}

			// The check uses == because this object shows the opposite of appFriend, so it changes
			// only when it is out of step.
			if (objectNoAppFriend && objectNoAppFriend.activeSelf == friend.appFriend)
			{
				objectNoAppFriend.SetActive(!friend.appFriend);
			}

			RefreshRank();
		}
	}
}
