/*
 * Keeps the object's world rotation independent of its parent: with a rotator set it copies that
 * transform's world rotation every LateUpdate, otherwise it undoes each frame's change in the
 * parent's rotation. Without a rotator and without a parent the component disables itself in
 * Start.
 */
using UnityEngine;

namespace NorneFen.Util
{
	public class AbsoluteRotator : MonoBehaviour
	{
		#region variables
		public Transform rotator;
		#endregion

		// Use this for initialization
		void Start ()
		{
			mTransform = transform;
			if (!rotator)
			{
				if (!mTransform.parent)
				{
					enabled = false;
					return;
				}
				mParentRotation = mTransform.parent.rotation;
			}
		}

		// Update is called once per frame
		void LateUpdate ()
		{
			if (rotator)
			{
				mTransform.rotation = rotator.rotation;
				return;
			}

			var newParentRotation = mTransform.parent.rotation;
			// Removes the parent's rotation change since the last frame: world = P0 * P1⁻¹ * (P1 *
			// L) = P0 * L, so the world rotation stays what it was.
			mTransform.rotation = mParentRotation * Quaternion.Inverse (newParentRotation) * mTransform.rotation;
			mParentRotation = newParentRotation;
		}

		Transform mTransform;
		Quaternion mParentRotation;
	}
}
