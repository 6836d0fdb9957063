/*
 * Sets up the stage-1 tutorial by listening to GameLogic status changes. At Init it loads a fixed
 * board and disables buttons. At Playing it re-enables them, spawns the tutorial panel and writes
 * a PlayerPrefs flag. Once that flag is set, the first stage-1 status change destroys this object
 * instead.
 */
using NorneFen.GGame;
using PopStarArcade;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject TutorialPanel;

    public GameLogic gameLogic = null;

    void Start()
    {
		if (gameLogic) {
			// The handler is added only when gameLogic is assigned; OnDestroy removes the same
			// handler under the same check.
			gameLogic.onChangeStatus.Add(OnChangeGameStatus);
		}
    }

    void OnDestroy()
    {
		if (gameLogic) {
			gameLogic.onChangeStatus.Remove(OnChangeGameStatus);
		}
    }
	
    protected void OnChangeGameStatus(GameLogicStatus prevStatus, GameLogicStatus nextStatus)
	{
		// Status changes in any stage other than 1 are ignored.
		if (StageLogic.instance.stage != 1)
			return ;
		
		if (ReadSkip())
		{
			Destroy(this.gameObject, 1.0f);
			return ;
		}
		
		if (nextStatus == GameLogicStatus.Init)
		{
			// At Init the stage-1 board takes its values from tutorialCellInfo.
			PSALogic.instance.cellInfoValues = tutorialCellInfo;
            PSALogic.bEnableButton = false;// 튜토리얼 시작 이전 제어?
		}
		else if (nextStatus == GameLogicStatus.Playing)
		{	
			PSALogic.bEnableButton = true;// 튜토리얼 시작 이전의 제어 해제
			InitTutorial();
			// The flag is written as soon as the panel spawns, not when the tutorial ends. So the
			// scene reload from EndTutorial, or any later stage-1 start, finds it set and skips
			// the tutorial.
			WriteSkip();
			
			Destroy(this.gameObject, 1.0f);
		}
	}

    bool ReadSkip()
    {
        // GetString returns an empty string when the key is absent, so a first run reads false.
        string readText = PlayerPrefs.GetString("TutorialSkip");

        if (readText == "Yes")
            return true;
        else
            return false;
    }

    void WriteSkip()
    {
        PlayerPrefs.SetString("TutorialSkip","Yes");
    }

    void InitTutorial()
    {
        if (TutorialPanel != null)
        {
            GameObject panel = Instantiate(TutorialPanel);
            // Assigning parent keeps world position and scale, so both are reset to place the
            // panel at the UI root's origin at unit scale. If UI Root(2D) is missing, the Find
            // makes .transform throw.
            panel.transform.parent = GameObject.Find("UI Root(2D)").transform;
            panel.transform.localPosition = new Vector3(0, 0, 0);
            panel.transform.localScale = new Vector3(1, 1, 1);

        }
    }



    /// <summary>
    /// Fixed board description assigned to PSALogic.cellInfoValues at Init.
    /// </summary>
    private 		string 	tutorialCellInfo = "0:-1/5:5 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:5 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:3 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:5 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:3 | 0:-1/5:5 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:5 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:5 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:5 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:3 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:3 | 0:-1/5:3 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:2 | 0:-1/5:5 | 0:-1/5:3 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:3 | 0:-1/5:5 |";
}
