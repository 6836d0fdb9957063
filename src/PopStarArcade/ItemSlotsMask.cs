using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// A collider over the item slots: while it is on, taps on the slots are blocked.
	/// </summary>
	public class ItemSlotsMask : MonoBehaviour
	{
		public static ItemSlotsMask instanceMask;

		private Collider mCollider;

		void Awake()
		{
			instanceMask = this;
			mCollider = GetComponent<Collider>();
			ChangeCollider(false);
		}

		public void ChangeCollider(bool on)
		{
			if (mCollider)
				mCollider.enabled = on;
		}
	}
}
