using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Fills a sprite from 0 to 1 of its full width.
	/// </summary>
	[RequireComponent(typeof(UISprite))]
	public class UISpriteGauge : MonoBehaviour
	{
		private UISprite mSprite;
		private int mFullWidth;
		private float mValue = 1f;

		public float value
		{
			get { return mValue; }
			set
			{
				if(!mSprite)
				{
					mSprite = GetComponent<UISprite>();
					mFullWidth = mSprite.width;
				}
				mValue = Mathf.Clamp01(value);
				mSprite.width = Mathf.RoundToInt(mFullWidth * mValue);
			}
		}
	}
}
