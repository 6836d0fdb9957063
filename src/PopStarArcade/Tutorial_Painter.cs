/*
 * Lets the player pick one of four star colours for the grid cell at (3, 3) during the tutorial.
 * Awake publishes the component through the static instance and wires four buttons to handlers.
 * Each handler writes its colour number into that cell and then checks whether the tutorial should
 * advance.
 */
using UnityEngine;

namespace PopStarArcade{
public class Tutorial_Painter : MonoBehaviour {
	public GameObject btn1;
	public GameObject btn2;
	public GameObject btn3;
	public GameObject btn4;
	public GameObject btn5;
	
	public static Tutorial_Painter instance;
	
	void Awake()
	{	
		instance = this;
		UIEventListener.Get(btn1).onClick = this.OnBtnClick1;
		UIEventListener.Get(btn2).onClick = this.OnBtnClick2;
		UIEventListener.Get(btn3).onClick = this.OnBtnClick3;
		UIEventListener.Get(btn4).onClick = this.OnBtnClick4;
	}
	
	void OnBtnClick1 (GameObject btn) {
		SetColor(1);
		OnBtnClick();
	}
	
	void OnBtnClick2 (GameObject btn) {
		SetColor(2);
		OnBtnClick();
	}
	
	void OnBtnClick3 (GameObject btn) {
		SetColor(3);
		OnBtnClick();
	}
	
	void OnBtnClick4 (GameObject btn) {
		SetColor(4);
		OnBtnClick();
	}
	
	void OnBtnClick()
	{
	    // Colour changes always apply, but only step 11 of an active tutorial hides this panel and
	    // goes on to step 12.
	    if(DialogTutorialPanel.bTutorial
			&& DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 11)
		{
			this.gameObject.SetActive(false);
			DialogTutorialPanel.mInstance.Step12();
		}
	}
	
	void SetColor(int starType)
	{
		// If the cell is missing, nothing is written, but the caller still runs the step check, so
		// step 11 can advance even though no colour changed.
		PSACellInfo cellInfo = PSALogic.instance.gameGrid.GetCellInfo(3, 3);
		if (cellInfo == null)
		{
			return;
		}
		cellInfo.starType = starType;
	}
	
}
}
