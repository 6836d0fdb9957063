using System;
using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Button of a UIDlgCommon: a click runs onStaticClick, then the dialog's OnClickDialogButton.
	/// </summary>
	public class UIDialogButton : MonoBehaviour
	{
		public static EventDelegates1<UIDialogButton> onStaticClick = new EventDelegates1<UIDialogButton>();

		public UILabel label;
		public bool closeOnClick = false;

		[NonSerialized]
		public object clickArg;
		[NonSerialized]
		public EventDelegates2<UIDialogBase, object> onClick = new EventDelegates2<UIDialogBase, object>();

		protected virtual void OnClick()
		{
			onStaticClick.Invoke(this);

			UIDlgCommon dialog = GetComponentInParent<UIDlgCommon>();
			if(dialog) dialog._OnClickDialogButton(this);
		}
	}
}
