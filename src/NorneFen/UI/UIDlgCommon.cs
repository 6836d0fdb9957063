using System;
using System.Collections.Generic;
using UnityEngine;
using NorneFen.Util;

namespace NorneFen.UI
{
	/// <summary>
	/// Dialog with a title, a text and buttons cloned from buttonTemplate. Titles, texts and button
	/// labels take localization keys or plain text.
	/// </summary>
	public class UIDlgCommon : UIDialogBase
	{
		public UILabel labelTitle;
		public UILabel labelText;
		public GameObject objectTitle;
		public GameObject closeButton;
		public UIDialogButton buttonTemplate;
		public float buttonSpacing = 240f;

		protected List<UIDialogButton> mButtons = new List<UIDialogButton>();

		public string title { set { SetLabel(labelTitle, value); } }
		public string text { set { SetLabel(labelText, value); } }
		public bool showTitle { set { if(objectTitle) objectTitle.SetActive(value); } }
		public bool showCloseButton { set { if(closeButton) closeButton.SetActive(value); } }

		/// <summary>
		/// A key without a text stays as it is, so plain text passes through.
		/// </summary>
		private static string Localize(string key)
		{
			if(string.IsNullOrEmpty(key) || !LocalizationManager.instance) return key;
			return LocalizationManager.instance.Get(key);
		}

		private static void SetLabel(UILabel label, string value)
		{
			if(label) label.text = Localize(value);
		}

		public UIDialogButton AddLabelButton(string labelKey, bool closeOnClick, Action<UIDialogBase, object> onClick)
		{
			return AddLabelButton(labelKey, null, closeOnClick, onClick);
		}

		/// <summary>
		/// style names an entry of UIManager.buttonSprites, e.g. "Blue", for the button's sprite.
		/// </summary>
		public UIDialogButton AddLabelButton(string labelKey, string style, bool closeOnClick, Action<UIDialogBase, object> onClick)
		{
			UIDialogButton button = Generic.Instantiate(buttonTemplate);
			button.name = buttonTemplate.name + mButtons.Count;
			if(button.label) button.label.text = Localize(labelKey);

			UISprite sprite = button.GetComponent<UISprite>();
			if(sprite && !string.IsNullOrEmpty(style) && UIManager.instance) sprite.spriteName = UIManager.instance.GetSpriteName(style);

			button.closeOnClick = closeOnClick;
			if(onClick != null) button.onClick.Add(onClick);
			button.gameObject.SetActive(true);

			mButtons.Add(button);
			AlignButtons();
			return button;
		}

		public void ClearButtons()
		{
			foreach(UIDialogButton button in mButtons)
			{
				if(!button) continue;
				button.gameObject.SetActive(false);
				Destroy(button.gameObject);
			}
			mButtons.Clear();
		}

		/// <summary>
		/// One row centred on the template, e.g. two buttons at -120 and +120 with spacing 240.
		/// </summary>
		protected virtual void AlignButtons()
		{
			Vector3 position = buttonTemplate.transform.localPosition;
			for(int i = 0; i < mButtons.Count; i++)
			{
				mButtons[i].transform.localPosition = position + new Vector3((i - (mButtons.Count - 1) * 0.5f) * buttonSpacing, 0f, 0f);
			}
		}

		public void _OnClickDialogButton(UIDialogButton button)
		{
			OnClickDialogButton(button);
		}

		/// <summary>
		/// Runs the button's callbacks with its clickArg, then closes when the button says so.
		/// </summary>
		protected virtual void OnClickDialogButton(UIDialogButton button)
		{
			button.onClick.Invoke(this, button.clickArg);
			if(button.closeOnClick) CloseDialog();
		}
	}
}
