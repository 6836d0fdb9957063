/*
 * Tutorial options panel: picking Single shows its sprite, hides the Double one and calls Step6,
 * while Close only works in one tutorial state.
 */
using UnityEngine;

public class Tutorial_Option : MonoBehaviour {
	
	public GameObject BtnClose;
	public GameObject BtnSingle;
	
	public GameObject Sprite_Single;
	public GameObject Sprite_Double;
	
	void Start () {
		UIEventListener.Get(BtnClose).onClick = this.OnBtnCloseClick;
		UIEventListener.Get(BtnSingle).onClick = this.OnBtnSingleClick;
	}

	void OnBtnCloseClick (GameObject btn) {
		// Outside step 6 in the Wait phase, Close clicks are ignored and the panel stays visible.
		if(DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 6
		   && DialogTutorialPanel.mInstance.mTutorialMission.m_TutorialType == TutorialMission.TutorialType.Wait)
		{
			this.gameObject.SetActive(false);
			DialogTutorialPanel.mInstance.Step7();
		}
	}
	
	void OnBtnSingleClick (GameObject btn) {
		Sprite_Single.SetActive(true);
		Sprite_Double.SetActive(false);
		DialogTutorialPanel.mInstance.Step6();
	}
}
