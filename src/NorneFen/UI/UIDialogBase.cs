using UnityEngine;
using NorneFen.Util;

namespace NorneFen.UI
{
	/// <summary>
	/// Base of every dialog. A dialog prefab holds its own UIRoot and camera; Generic.OpenDialog puts a
	/// clone on top of the dialog stack and CloseDialog takes it off at once.
	/// </summary>
	public class UIDialogBase : DataContainer
	{
		public bool closeOnEscape = true;
		/// <summary>
		/// Extra cameras whose UICamera input follows this dialog's.
		/// </summary>
		public Camera[] subCameras = new Camera[0];

		[System.NonSerialized]
		public float openedTime;
		[System.NonSerialized]
		public EventDelegates1<UIDialogBase> onCloseDialog = new EventDelegates1<UIDialogBase>();

		private bool mCloseCalled = false;
		public bool closeCalled { get { return mCloseCalled; } }

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Only the first call counts; the object itself is destroyed at the end of the frame.
		/// </summary>
		public void CloseDialog()
		{
			if(mCloseCalled) return;
			mCloseCalled = true;

			Generic.RemoveDialog(this);
			onCloseDialog.Invoke(this);
			Destroy(gameObject);
		}
	}
}
