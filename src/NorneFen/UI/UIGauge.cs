using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// A value counting down by deltaPerSecond to 0 (e.g. seconds left), shown as a bar filled from
	/// the last value set and as whole seconds.
	/// </summary>
	public class UIGauge : MonoBehaviour
	{
		public UIProgressBar progressBar;
		public UILabel label;
		public float deltaPerSecond = -1f;

		private float mValue;
		private float mMaxValue;

		public float value
		{
			get { return mValue; }
			set
			{
				mValue = Mathf.Max(0f, value);
				mMaxValue = mValue;
				Refresh();
			}
		}

		void Update()
		{
			if(mValue <= 0f) return;
			mValue = Mathf.Clamp(mValue + deltaPerSecond * Time.deltaTime, 0f, mMaxValue);
			Refresh();
		}

		private void Refresh()
		{
			if(progressBar) progressBar.value = mMaxValue > 0f ? mValue / mMaxValue : 0f;
			if(label) label.text = Mathf.CeilToInt(mValue).ToString();
		}
	}
}
