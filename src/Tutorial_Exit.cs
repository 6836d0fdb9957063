/*
 * Confirmation dialog: OK hides it and ends the tutorial with true, while Cancel just hides it.
 */
using UnityEngine;

public class Tutorial_Exit : MonoBehaviour {
	
	public GameObject BtnOK;
	public GameObject BtnCancel;
	
	void Start () {
		UIEventListener.Get(BtnOK).onClick = this.OnBtnOK;
		UIEventListener.Get(BtnCancel).onClick = this.OnBtnCancel;
	}
	
	void OnBtnOK (GameObject btn) {
		this.gameObject.SetActive(false);
		DialogTutorialPanel.mInstance.EndTutorial(true);
	}
	
	void OnBtnCancel (GameObject btn) {
		this.gameObject.SetActive(false);
		
		// At step 13, Cancel also puts the cloned snow cell, found by name, back at its parent's
		// origin, if one exists.
		if (DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 13)
		{
			GameObject go = GameObject.Find("Cell.Snow(Clone)");
			if(go != null)
			{
				go.transform.localPosition = new Vector3(0f, 0f, 0f);				
			}			
		}	
	}
}
