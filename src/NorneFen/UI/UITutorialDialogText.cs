/*
 * One tutorial text box with a long and a short label. ShowText puts the localized text in the
 * long label and hides the touch prompt. WaitForTouch then copies that text and color into the
 * short label and shows the prompt.
 */
using UnityEngine;
using NorneFen;

namespace NorneFen.UI
{
	public class UITutorialDialogText : MonoBehaviour
	{
		public UILabel labelShort;
		public UILabel labelLong;
		public GameObject touch;
		
		public virtual void ShowText(string text, Color color)
		{
			labelShort.gameObject.SetActive(false);
			labelLong.gameObject.SetActive(true);
			labelLong.text = LocalizationManager.instance.Get(text);
			labelLong.color = color;
			touch.SetActive(false);
		}
		
		public void WaitForTouch()
		{
			labelLong.gameObject.SetActive(false);
			labelShort.gameObject.SetActive(true);
			// Copies the text that ShowText already localized, so ShowText must have run first.
			labelShort.text = labelLong.text;
			labelShort.color = labelLong.color;
			touch.SetActive(true);
		}
	}
}
