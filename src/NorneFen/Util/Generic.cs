using System.Collections.Generic;
using UnityEngine;
using NorneFen.UI;

namespace NorneFen.Util
{
	/// <summary>
	/// Static helpers; the dialog helpers live here too.
	/// </summary>
	public static class Generic
	{
		/// <summary>
		/// Open dialogs, the newest last.
		/// </summary>
		private static List<UIDialogBase> mDialogs = new List<UIDialogBase>();

		/// <summary>
		/// The newest dialog still open; null when none. Dialogs destroyed without CloseDialog (by a
		/// scene load) drop off here.
		/// </summary>
		public static UIDialogBase topDialog
		{
			get
			{
				mDialogs.RemoveAll(delegate(UIDialogBase x) { return !x; });
				return mDialogs.Count == 0 ? null : mDialogs[mDialogs.Count - 1];
			}
		}

		/// <summary>
		/// Clones the prefab as the new top dialog on UIManager.dialogLayer; input goes to it alone.
		/// </summary>
		public static T OpenDialog<T>(UIDialogBase prefab) where T : UIDialogBase
		{
			EnableCameras(false);

			UIDialogBase dialog = Object.Instantiate(prefab);
			if(ManagerBase<UIManager>.instance) NGUITools.SetLayer(dialog.gameObject, ManagerBase<UIManager>.instance.dialogLayer);
			dialog.openedTime = Time.time;
			mDialogs.Add(dialog);
			EnableDialogCameras(dialog, true);

			return dialog as T;
		}

		/// <summary>
		/// Takes a closing dialog off the stack and gives input back to the new top dialog, or to the
		/// scene when none is left.
		/// </summary>
		public static void RemoveDialog(UIDialogBase dialog)
		{
			mDialogs.Remove(dialog);

			UIDialogBase top = topDialog;
			if(top) EnableDialogCameras(top, true);
			else EnableCameras(true);
		}

		public static void CloseAllDialogs()
		{
			UIDialogBase[] dialogs = mDialogs.ToArray();
			for(int i = dialogs.Length - 1; i >= 0; i--)
			{
				if(dialogs[i]) dialogs[i].CloseDialog();
			}
		}

		/// <summary>
		/// Turns the input of every UI camera on or off.
		/// </summary>
		public static void EnableCameras(bool enable)
		{
			foreach(UICamera camera in Object.FindObjectsOfType<UICamera>())
			{
				camera.enabled = enable;
			}
		}

		private static void EnableDialogCameras(UIDialogBase dialog, bool enable)
		{
			foreach(UICamera camera in dialog.GetComponentsInChildren<UICamera>())
			{
				camera.enabled = enable;
			}
			foreach(Camera camera in dialog.subCameras)
			{
				UICamera uiCamera = camera ? camera.GetComponent<UICamera>() : null;
				if(uiCamera) uiCamera.enabled = enable;
			}
		}

		/// <summary>
		/// Makes self the singleton instance, or destroys it when another lives; a root instance outlives scene loads.
		/// </summary>
		public static void KeepFirst<T>(ref T instance, T self) where T : MonoBehaviour
		{
			if(instance && instance != self)
			{
				Object.Destroy(self.gameObject);
				return;
			}
			instance = self;
			if(self.transform.parent == null) Object.DontDestroyOnLoad(self.gameObject);
		}

		/// <summary>
		/// Clones original beside it: same parent and the same local position, rotation and scale.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Component
		{
			Transform source = original.transform;
			T clone = Object.Instantiate(original);
			Transform target = clone.transform;
			target.parent = source.parent;
			target.localPosition = source.localPosition;
			target.localRotation = source.localRotation;
			target.localScale = source.localScale;
			return clone;
		}

		/// <summary>
		/// Draws a renderer that NGUI does not manage in the panel's render queue plus offset.
		/// </summary>
		public static void SetUIMaterial(Renderer renderer, UIPanel panel, int offset)
		{
			renderer.material.renderQueue = panel.startingRenderQueue + offset;
		}

		public static void SetUIMaterial(GameObject go, UIPanel panel, int offset)
		{
			foreach(Renderer renderer in go.GetComponentsInChildren<Renderer>())
			{
				SetUIMaterial(renderer, panel, offset);
			}
		}
	}
}
