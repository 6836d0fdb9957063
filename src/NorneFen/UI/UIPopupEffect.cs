/*
 * Floating popup. On Start it copies the tween's transitionTime into duration and begins the
 * transform tween. Each frame it then fades every widget on the object from startColor to endColor
 * along colorCurve, and returns the object to the ObjectCacheManager pool when time runs out.
 */
using UnityEngine;

namespace NorneFen.UI
{
	[RequireComponent(typeof(UIWidget))]
	public class UIPopupEffect : TweenTransform
	{
		public Color startColor = Color.white;
		public Color endColor = new Color(1f, 1f, 1f, 0f);
		public AnimationCurve colorCurve = new AnimationCurve (
			new Keyframe(0f, 0f, 0f, 1f),
			new Keyframe(1f, 1f, 1f, 0f));
		public Vector3 endScale = new Vector3(2f, 2f, 2f);
		public float duration = 1f;

		public UILabel label;
		public UIFont[] fonts = null;
		
		private float mRemain;
		private Vector3 mStartScale;
		protected UIWidget[] mWidgets;

		protected override void Start()
		{
			mWidgets = GetComponents<UIWidget>();

			duration = transitionTime;
			mRemain = duration;
			base.Start();

			Begin(true);
		}
		
		protected override void Update()
		{
			// A popup taken out of the object cache again plays anew, as Start ran on its first use
			// only.
			if(mRemain <= 0f) Start();
			mRemain = Mathf.Max(0f, mRemain - Time.deltaTime);

			// value is the curve at the remaining fraction: 1 at the start gives startColor, and 0
			// at the end gives endColor.
			float value = colorCurve.Evaluate(mRemain / duration);
			Color color = Color.Lerp(endColor, startColor, value);
			foreach(UIWidget widget in mWidgets)
			{
				widget.color = color;
			}
			
			if(mRemain <= 0f)
			{
				ManagerBase<ObjectCacheManager>.instance.Return(gameObject);
			}
		}

		public void SetText(string text, int font)
		{
			if(!label) return;
			label.text = text;
			// The font index is capped at the last entry, so index 5 with three fonts picks
			// fonts[2].
			if(fonts != null) label.bitmapFont = fonts[Mathf.Min(fonts.Length - 1, font)];
		}
	}
}
