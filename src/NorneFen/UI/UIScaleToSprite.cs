/*
 * Sets this transform's scale from the sprite's size times baseScale each time the component is
 * enabled.
 */
using UnityEngine;

namespace NorneFen.UI
{
	public class UIScaleToSprite : MonoBehaviour
	{
		public UISprite sprite;
		public Vector2 baseScale = new Vector2(1f, 1f);
		public bool useXZ = false;

		protected Transform mTransform;
		protected Transform mSpriteTransform;

		void Awake()
		{
			mSpriteTransform = sprite ? sprite.transform : null;
			mTransform = transform;
		}

		void OnEnable()
		{
			RefreshScale();
		}

		public void RefreshScale()
		{
			// A 64×32 sprite with baseScale 0.01 gives (0.64, 0.32, 1), or (0.64, 1, 0.32) with
			// useXZ.
			Vector3 scale = new Vector3(sprite.width * baseScale.x, useXZ ? 1f : sprite.height * baseScale.y, useXZ ? sprite.height * baseScale.y : 1f);
			mTransform.localScale = scale;
		}
	}
}
