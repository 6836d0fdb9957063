using System;
using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Common dialog whose buttons form a column, one per action.
	/// </summary>
	public class UIDlgActionList : UIDlgCommon
	{
		/// <summary>
		/// icon, when given, names the sprite shown on the action's button.
		/// </summary>
		public void AddAction(string icon, string labelKey, bool closeOnClick, Action<UIDialogBase, object> onClick)
		{
			UIDialogButton button = AddLabelButton(labelKey, closeOnClick, onClick);
			UISprite sprite = button.GetComponentInChildren<UISprite>();
			if(sprite && !string.IsNullOrEmpty(icon)) sprite.spriteName = icon;
		}

		protected override void AlignButtons()
		{
			Vector3 position = buttonTemplate.transform.localPosition;
			for(int i = 0; i < mButtons.Count; i++)
			{
				mButtons[i].transform.localPosition = position - new Vector3(0f, i * buttonSpacing, 0f);
			}
		}
	}
}
