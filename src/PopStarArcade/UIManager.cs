using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// The game's UI manager: dialogs by DialogType, the common and error dialogs, and the common
	/// dialog type "Quit".
	/// </summary>
	public class UIManager : UIManagerBase<DialogType>
	{
		protected override void Awake()
		{
			base.Awake();
			mCommonDialogs["Quit"] = typeof(UIDlgQuit);
		}

		public override UIDlgCommon OpenCommonDialog()
		{
			return OpenDialog<UIDlgCommon>(DialogType.Common);
		}

		/// <summary>
		/// A common dialog with the error title and an OK button; the caller sets the text.
		/// </summary>
		public override UIDlgCommon OpenErrorDialog()
		{
			UIDlgCommon dialog = OpenCommonDialog();
			if(!dialog) return null;
			dialog.title = "Dialog/Error/Title";
			dialog.AddLabelButton("Button/OK", true, null);
			return dialog;
		}
	}
}
