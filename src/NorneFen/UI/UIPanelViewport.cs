/*
 * Sets the panel's clip region to the rectangle between two marker transforms, topLeft and
 * bottomRight. It computes the region in Awake and again whenever either marker's local position
 * changes. Without both markers the component disables itself.
 */
using UnityEngine;
using NorneFen.Util;

namespace NorneFen.UI
{
	[RequireComponent(typeof(UIPanel))]
	public class UIPanelViewport : MonoBehaviour
	{
		public Transform topLeft;
		public Transform bottomRight;

		private UIPanel mPanel;
		private Transform mTransform;

		private Vector3 mTopLeftPosition;
		private Vector3 mBottomRightPosition;

		private Vector3 mTopLeftLocalPosition;
		private Vector3 mBottomRightLocalPosition;

		private Vector3 mOriginPosition;
		private Vector4 mOriginClipping;

		void Awake()
		{
			mPanel = GetComponent<UIPanel>();
			mTransform = transform;

			mOriginPosition = mTransform.localPosition;
			mOriginClipping = mPanel.baseClipRegion;

			if(!topLeft || !bottomRight)
			{
				enabled = false;
				return;
			}

			Refresh();
		}

		void Update()
		{
			// Only the markers' own local positions are compared, so moving their parents does not
			// trigger a refresh.
			if(mTopLeftLocalPosition == topLeft.localPosition && mBottomRightLocalPosition == bottomRight.localPosition) return;
			Refresh();
		}

		private void Refresh()
		{
			// Restoring the position and clipping saved in Awake means each refresh measures from
			// the same panel frame.
			mTransform.localPosition = mOriginPosition;
			mPanel.baseClipRegion = mOriginClipping;
			mPanel.clipOffset = Vector2.zero;

			mTopLeftLocalPosition = topLeft.localPosition;
			mBottomRightLocalPosition = bottomRight.localPosition;

			mTopLeftPosition = topLeft.position;
			mBottomRightPosition = bottomRight.position;

			Vector3 p1 = mTransform.InverseTransformPoint(mTopLeftPosition);
			Vector3 p2 = mTransform.InverseTransformPoint(mBottomRightPosition);
			Vector2 pc = new Vector2(mTransform.InverseTransformPoint((mTopLeftPosition + mBottomRightPosition) / 2f).x, mTransform.InverseTransformPoint((mTopLeftPosition + mBottomRightPosition) / 2f).y);

			Vector2 pd = new Vector2(p1.x - p2.x, p1.y - p2.y);

			// In panel space, p1 (-100, 50) and p2 (100, -50) give centre (0, 0), pd (-200, 100)
			// and a region of (0, 0, 200, 100).
			mPanel.baseClipRegion = new Vector4(pc.x, pc.y, - pd.x, pd.y);
		}
	}
}
