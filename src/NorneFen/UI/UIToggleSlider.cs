using System;
using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// On/off switch: a click flips it and raises onChangeValue; setting isOn from code raises nothing.
	/// </summary>
	public class UIToggleSlider : MonoBehaviour
	{
		public GameObject objectOn;
		public GameObject objectOff;

		[NonSerialized]
		public EventDelegates1<bool> onChangeValue = new EventDelegates1<bool>();

		private bool mIsOn = false;

		public bool isOn
		{
			get { return mIsOn; }
			set
			{
				mIsOn = value;
				if(objectOn) objectOn.SetActive(value);
				if(objectOff) objectOff.SetActive(!value);
			}
		}

		void OnClick()
		{
			isOn = !isOn;
			onChangeValue.Invoke(isOn);
		}
	}
}
