using NorneFen.SNS;
using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// Tells the player a friend has been passed: selfRank is the new rank, otherUser the friend now at
	/// otherRank (name and picture).
	/// </summary>
	public class UIDlgBoast : UIDialogBase
	{
		public UILabel labelSelfRank;
		public UILabel labelOtherRank;
		public UILabel labelOtherName;
		public UITexture textureOther;

		public int selfRank { set { if (labelSelfRank) labelSelfRank.text = value.ToString(); } }
		public int otherRank { set { if (labelOtherRank) labelOtherRank.text = value.ToString(); } }

		public SNSUser otherUser
		{
			set
			{
				if (labelOtherName) labelOtherName.text = value.name;
				if (textureOther) UIManager.instance.LoadTexture(value.pictureURL, textureOther, null);
			}
		}
	}
}
