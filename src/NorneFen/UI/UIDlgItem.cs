namespace NorneFen.UI
{
	/// <summary>
	/// Common dialog about one item: its icon and name are filled by RefreshItem when it starts.
	/// </summary>
	public class UIDlgItem : UIDlgCommon
	{
		public UISprite spriteIcon;
		public UILabel labelItemName;

		protected ItemTemplate mItemTemplate;
		public ItemTemplate itemTemplate { get { return mItemTemplate; } }

		protected override void Start()
		{
			base.Start();
			RefreshItem();
		}

		protected virtual void RefreshItem()
		{
			if(!mItemTemplate) return;
			if(spriteIcon) spriteIcon.spriteName = mItemTemplate.iconName;
			if(labelItemName) labelItemName.text = mItemTemplate.itemName;
		}
	}
}
