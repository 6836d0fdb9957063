/*
 * Configures the UIDlgCommon on the same object as a quit confirmation with localized title and
 * text keys. Cancel gets no handler, and OK calls Application.Quit.
 */
using UnityEngine;
using NorneFen.UI;

namespace PopStarArcade {
	[RequireComponent(typeof(UIDlgCommon))]
	public class UIDlgQuit : MonoBehaviour {

		UIDlgCommon mDialog;

		protected virtual void Start() {
			mDialog = GetComponent<UIDlgCommon> ();
			mDialog.showTitle = true;
			mDialog.title = "Dialog/Quit/Title";
			mDialog.text = "Dialog/Quit/Content";
			mDialog.AddLabelButton ("Button/Cancel", true, null);
			mDialog.AddLabelButton ("Button/OK", true, OnQuitGame);
		}

		public void OnQuitGame (UIDialogBase dlg, object arg) {
			Debug.LogWarning("ALVARA CODE REACHED");
			Debug.Log ("UIDlgQuit ------ OnQuitGame");
			Application.Quit ();
		}

	}
}
