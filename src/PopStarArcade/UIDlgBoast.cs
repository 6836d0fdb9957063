using System;
using NorneFen.SNS;
using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// Tells the player a friend has been passed: selfRank is the new rank, otherUser the friend now at
	/// otherRank.
	/// </summary>
	public class UIDlgBoast : UIDialogBase
	{
		[NonSerialized] public int selfRank;
		[NonSerialized] public int otherRank;
		[NonSerialized] public SNSUser otherUser;
	}
}
