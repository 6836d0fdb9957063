/*
 * Tutorial overlay that shows at most one of its text boxes at a time, chosen by index and placed
 * at an offset from the layout position recorded in Awake. Active boxes can be switched to a
 * touch-prompt state. A tutorial camera can be parented to a base camera and made to match it, and
 * when the dialog is destroyed the camera is also destroyed if it sits outside the dialog's
 * hierarchy. A click clears tutorialLogic.waitForTouch.
 */
using UnityEngine;
using UnityEngine;

namespace NorneFen.UI
{
	public class UITutorialDialog : UIDialogBase
	{
		public NorneFen.GGame.TutorialLogic tutorialLogic;
		public UIPanel boardPanel;
		public UIPanel cellPanel;
		
		public UITutorialDialogText[] tutorialTexts = new UITutorialDialogText[0];
		public Camera tutorialCamera;
		
		private Vector3[] mTextPositions;
		
		protected override void Awake()
		{
			// Positions are recorded once, before base.Awake. ShowText always adds its offset to
			// these stored positions, so repeated calls do not accumulate.
			mTextPositions = new Vector3[tutorialTexts.Length];
			
			for (int i = 0; i < tutorialTexts.Length; i++)
			{
				mTextPositions[i] = tutorialTexts[i].transform.localPosition;
			}
			
			base.Awake();
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			// A camera still under this dialog is destroyed along with it; after AlignCamera has
			// moved it under another camera, it has to be destroyed here explicitly.
			if (tutorialCamera && !NGUITools.IsChild(transform, tutorialCamera.transform))
			{
				GameObject.Destroy(tutorialCamera.gameObject);
			}
		}
		
		public void AlignCamera(Camera baseCamera)
		{
			if (!tutorialCamera) {
				return;
			}
			tutorialCamera.transform.parent = baseCamera.transform;
			tutorialCamera.transform.localPosition = Vector3.zero;
			
			// Copying rect, orthographic size and aspect makes both cameras frame the scene the
			// same way.
			tutorialCamera.rect = baseCamera.rect;
			tutorialCamera.orthographicSize = baseCamera.orthographicSize;
			tutorialCamera.aspect = baseCamera.aspect;
		}
		
		public void ShowText(string text, int textType, Vector3 offset, Color color)
		{
			for (int i = 0; i < tutorialTexts.Length; i++)
			{
				// A textType outside the array, or empty text, hides every box. With textType 1,
				// box 1 is shown and the others are hidden.
				if (textType == i && !string.IsNullOrEmpty(text))
				{
					tutorialTexts[i].gameObject.SetActive(true);
					tutorialTexts[i].ShowText(text, color);
					tutorialTexts[i].transform.localPosition = mTextPositions[i] + offset;
				} else {
					tutorialTexts[i].gameObject.SetActive(false);
				}
			}
		}
		
		public void WaitForTouch()
		{
			for (int i = 0; i < tutorialTexts.Length; i++)
			{
				if (tutorialTexts[i].gameObject.activeSelf) {
					tutorialTexts[i].WaitForTouch();
				}
			}
		}
		
	    private void OnClick()
	    {
			// Lets the tutorial logic move on once the player taps the dialog.
			tutorialLogic.waitForTouch = false;
	    }	
	}
}
