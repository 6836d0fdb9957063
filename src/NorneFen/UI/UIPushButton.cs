/*
 * Toggle button built on UIButtonColor: each click flips isPushed, and the resting colour is
 * pushColor while pushed and defaultColor otherwise.
 */
using UnityEngine;

namespace NorneFen.UI
{
	[AddComponentMenu("NorneFen/UI/PushButton")]
	public class UIPushButton : UIButtonColor
	{
		public Color pushColor = Color.red;
		protected bool mIsPushed = false;

		public bool isPushed
		{
			get
			{
				return mIsPushed;
			}
			set
			{
				mIsPushed = value;
				UpdateColor(true, true);
			}
		}

		/// <summary>
		/// A button that is not enabled skips the base setup and shows disabledColor at once.
		/// </summary>
		protected override void OnEnable()
		{
			if (isEnabled)
			{
				base.OnEnable();
			}
			else
			{
				UpdateColor(false, true);
			}
		}

		protected override void OnHover(bool isOver)
		{
			if (!isEnabled || !enabled) return;
			
			// Hover shows the hover colour; leaving restores the pushed or default colour instead
			// of the base class's colour.
			TweenColor.Begin(tweenTarget, duration, isOver ? hover : (isPushed ? pushColor : defaultColor));
		}

		protected override void OnPress(bool isPressed)
		{
			if(isEnabled) base.OnPress(isPressed);
		}

		protected virtual void OnClick()
		{
			isPushed = !isPushed;
		}
		
		/// <summary>
		/// Tweens to the pushed, default or disabled colour over 0.15 seconds.
		/// </summary>
		public void UpdateColor (bool shouldBeEnabled, bool immediate)
		{
			if (tweenTarget)
			{
				Color c = shouldBeEnabled ? (isPushed ? pushColor : defaultColor) : disabledColor;
				TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
				// Setting the target colour and disabling the tween right after Begin leaves the
				// widget at it instantly.
				if (immediate)
				{
					tc.value = c;
					tc.enabled = false;
				}
			}
		}
	}
}
