/*
 * Template kind that is never consumed and keeps a purchased flag in a private, unserialized
 * field.
 */
using UnityEngine;

namespace NorneFen
{
	public class ItemNonConsumable : ItemTemplate
	{
		public override bool isConsumable {
			get { return false; }
		}
		
		private bool mIsPurchased = false;
		public override bool isPurchased {
			get {
				return mIsPurchased;

			}
			set {
				mIsPurchased = value;
			}
		}
	}
}
