/*
 * Typed front end to UIManager in which a dialog enum value is the index of its prefab in
 * dialogPrefabs. RebuildDialogPrefabs lays the list out to match the enum, and the OpenDialog
 * overloads resolve a value or a prefab and open it through Generic.OpenDialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NorneFen.UI
{
	public class UIManagerBase<DialogEnum> : UIManager where DialogEnum : struct, IComparable, IFormattable, IConvertible
	{
		/// <summary>
		/// The shared UIManager singleton cast to this type; null if it is some other UIManager.
		/// </summary>
		public static UIManagerBase<DialogEnum> instance
		{
			get
			{
				return ManagerBase<UIManager>.instance as UIManagerBase<DialogEnum>;
			}
		}

		protected virtual void LateUpdate(){}

		public virtual UIDialogBase GetDialog(DialogEnum dialogType)
		{
			// The enum value numbered 2 picks dialogPrefabs[2]; a number outside the list logs a
			// warning and gives null.
			int index = Convert.ToInt32(dialogType);
			if(index < 0 || index >= dialogPrefabs.Count)
			{
				Logger.LogWarning("UIManager.GetDialog() warning : invalid index '" + dialogType + "' (" + index + ") !!!");
				return null;
			}
			return dialogPrefabs[index].dialog;
		}

		public T OpenDialog<T>(DialogEnum dialogType) where T : UIDialogBase
		{
			return OpenDialog(dialogType) as T;
		}

		public UIDialogBase OpenDialog(DialogEnum dialogType)
		{
			UIDialogBase dialogPrefab = GetDialog(dialogType);
			if(!dialogPrefab)
			{
				Logger.LogWarning("UIManager.OpenDialog() warning : dialog '" + dialogType.ToString() + "' not exists !!!");
				return null;
			}
			return NorneFen.Util.Generic.OpenDialog<UIDialogBase>(dialogPrefab);
		}

		public UIDialogBase OpenDialog(UIDialogBase dialogPrefab)
		{
			return NorneFen.Util.Generic.OpenDialog<UIDialogBase>(dialogPrefab);
		}

		/// <summary>
		/// Builds one entry per enum value in Enum.GetValues order, keeping a prefab whose stored
		/// dialogType equals the value's name. For example, old [Shop→X] with enum {Main, Shop}
		/// becomes [Main→null, Shop→X]; names no longer in the enum are dropped.
		/// </summary>
		public override void RebuildDialogPrefabs()
		{
			List<UIDialogData> newDialogs = new List<UIDialogData>();
			int index = 0;
			foreach(DialogEnum value in Convert.ChangeType(Enum.GetValues(typeof(DialogEnum)), typeof(DialogEnum[])) as DialogEnum[])
			{
				string key = value.ToString();
				newDialogs.Add(UIDialogData.New(key, null));
				foreach(UIDialogData data in dialogPrefabs)
				{
					if(key == data.dialogType)
					{
						newDialogs[index].dialog = data.dialog;
						break;
					}
				}

				index++;
			}
			dialogPrefabs = newDialogs;
		}
	}
}
