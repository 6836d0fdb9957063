/*
 * Ranking dialog holding a Rank and an invitation flag; the flag's setter pushes every change to
 * bound views through UpdateData.
 */
using UnityEngine;
using NorneFen;
using NorneFen.UI;

namespace PopStarArcade
{
	public class UIDlgRanking : UIDialogBase
	{
		public Rank rank;
		
		private bool mInvitation = false;
		
		[DataObservable]
		public bool invitation
		{
			get
			{
				return mInvitation;
			}
			set
			{
				mInvitation = value;
				UpdateData("invitation", value);
			}
		}
	}
}
