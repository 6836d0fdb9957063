/*
 * Runs a tutorial of steps 0 to 14 over the game board. Most StepN methods place marker object N
 * from m_vTutorialMission, adjust the tip and reward sprites, and then call SetNextStep.
 * SetNextStep records the step, shows the matching tip and moves the cursor onto that marker.
 * Steps advance from touches in Update (steps 0 and 1), from four button handlers that each act at
 * one step number, from the Wait1 coroutine, or from public StepN calls. Cells a step highlights
 * are lifted under Anchor with ShowCell and later put back under "Cells" with ResetCell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.GGame;
using PopStarArcade;
using UnityEngine.SceneManagement;

public class DialogTutorialPanel : MonoBehaviour
{
    /// <summary>
    /// Indexed by step number: SetNextStep(i) reads element i, so the list needs an entry for every
    /// step up to 14.
    /// </summary>
    public List<GameObject> m_vTutorialMission = new List<GameObject>();      //커서가 이동할객체의 Vecter3
    public GameObject Tutorial_Option;      // 보상 스파라이트 : 옵션버튼
    public GameObject Tutorial_Reward1;      // 보상 스파라이트 : 찰흙칠하기
    public GameObject Tutorial_Reward2;      // 보상 스파라이트 : 얼리기 버튼
    public GameObject Tutorial_Exit; // 튜토리얼 종료 스파라이트
    public GameObject Tutorial_TipText; // 튜토리얼 팁
    public GameObject Tutorial_Painter;      // 찰흙을 오브젝트로 만든 스파라이트
    public GameObject Tutorial_WindowBack;//  튜토리얼중에 나오는 패널창
    public GameObject mCursor;      // 움직이는 커서
    public GameObject Btn_Jump; //점프 버튼 
    public GameObject Btn_Option; //옵션 버튼  
    public GameObject Btn_Painter; //찰흙 버튼  
    public GameObject Btn_Weather; //조각상 얼리기 버튼  
    public GameObject Anchor;
    /// <summary>
    /// Global flag that stays true from StartTutorial until EndTutorial or until the panel is gone.
    /// </summary>
    static public bool bTutorial = false;

    /// <summary>
    /// Holds the step number that Update and every button handler compare against; SetNextStep is
    /// the only method here that writes it.
    /// </summary>
    public TutorialMission mTutorialMission = new TutorialMission();

    /// <summary>
    /// Set in Start; OnDestroy compares against it so that destroying an older panel does not clear
    /// bTutorial while a newer panel runs.
    /// </summary>
    static public DialogTutorialPanel mInstance = null;
    void OnDestroy() { if (mInstance == this) bTutorial = false; }
    void Start()
    {
        mInstance = this;

        UIEventListener.Get(Btn_Jump).onClick = OnBtnJump;
        UIEventListener.Get(Btn_Option).onClick = OnBtnOption;
        UIEventListener.Get(Btn_Painter).onClick = OnBtnPainter;
        UIEventListener.Get(Btn_Weather).onClick = OnBtnWeather;

        // Called after the button hooks are set; it reaches TipText.instance through
        // SetNextStep(0), so TipText's Awake must already have run.
        StartTutorial();
    }

    void OnBtnJump(GameObject btn)
    {
        // The exit sprite appears at any step. At step 13 the first active object named
        // Cell.Snow(Clone) is also moved to y = -2000.
        Tutorial_Exit.SetActive(true);
        if (mTutorialMission.m_iTutorialStep == 13)
        {
            GameObject go = GameObject.Find("Cell.Snow(Clone)");
            if (go != null)
            {
                go.transform.position = new Vector3(0, -2000.0f, 0);
            }
        }
    }
    void OnBtnOption(GameObject btn)
    {
        // Presses at any step other than 4 do nothing here.
        if (mTutorialMission.m_iTutorialStep == 4)
        {
            Tutorial_Option.SetActive(true);
            Step5();
        }
    }
    void OnBtnPainter(GameObject btn)
    {
        if (mTutorialMission.m_iTutorialStep == 10)
        {
            Tutorial_Painter.SetActive(true);
            Step11();
            Btn_Painter.SetActive(false);
        }
    }
    void OnBtnWeather(GameObject btn)
    {
        if (mTutorialMission.m_iTutorialStep == 12)
        {
            // Hiding the button first means a second press cannot reach this handler again.
            Btn_Weather.SetActive(false);
            Step13();
        }
    }

    public void StartTutorial()
    {
        Teldafen.TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Tutorial", "Started");

        bTutorial = true;

        mCursor.SetActive(true);

        StopCoroutine(TutorialThread());
        PSALogic.bDoubleClick = true;// 2번 클릭해야 터지게 해줌

        // Step 0 places no marker, so the cursor goes to marker 0's scene position; the first
        // touch in Update then moves to Step1.
        SetNextStep(0);
    }

    public void EndTutorial(bool skipped)
    {
        if (skipped)
        {
            Teldafen.TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Tutorial", "Skipped");
        }
        else
        {
            Teldafen.TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Tutorial", "End");
        }

        // The flag is cleared at once instead of waiting for OnDestroy. The panel is destroyed one
        // second later, and the scene is reloaded.
        bTutorial = false;

        Destroy(this.gameObject, 1.0f);

        NewGame();
        
    }

    public void NewGame()
    {
        // Reloading recreates the scene's objects, but static fields such as bTutorial and
        // PSALogic.bDoubleClick keep their values across the reload.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void SetNextStep(int i)
    {
        // For i = 7 this logs "Step 7", stores step 7 marked Process, and shows tip index 7, which
        // is key Tut/08.
        Teldafen.TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Tutorial", string.Format("Step {0}", i.ToString()));
        mTutorialMission.m_iTutorialStep = i;
        mTutorialMission.m_TutorialType = TutorialMission.TutorialType.Process;
        TipText.instance.ShowTip(i);

        // StartCoroutine runs TutorialThread synchronously up to its first yield. So the cursor
        // has already moved and the type is Wait when this returns, which is why each StepN places
        // its marker before calling here.
        StartCoroutine(TutorialThread());
    }

    IEnumerator TutorialThread()
    {
        if (mTutorialMission == null)
        {
            yield return null;
        }

        mCursor.transform.position = m_vTutorialMission[mTutorialMission.m_iTutorialStep].transform.position;

        mTutorialMission.m_TutorialType = TutorialMission.TutorialType.Wait;

        yield return new WaitForSeconds(0.02f);
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began && mTutorialMission.m_iTutorialStep == 0)
            {
                Step1();
                // Returning keeps the same touch from also passing the step-1 check below. Without
                // it, Step2 would run in the same frame, because Step1 has just set the step to 1.
                return;
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began && mTutorialMission.m_iTutorialStep ==1)
            {
                Step2();
                return;
            }
        }
    }


    public void ShowCell(int x, int y)
    {
        // With `as`, a missing cell or an item that is not a GameCellInfo becomes null and throws.
        GameCellInfo cellInfo = PSALogic.instance.gameGrid.GetItemData(x, y) as GameCellInfo;
        if (cellInfo == null)
            throw new System.Exception("TutorialLogic.ShowTouchCell() error : no such cell (" + x + "," + y + ") !!!");

		
        // Each cell shown here is put back by ResetCell later: (3,4), (3,5) and column 4 rows 4 to
        // 7 in Wait1, (3,3) in Step12, and column 5 rows 3 to 5 in Wait2.
        cellInfo.gameCell.gameObject.transform.parent = Anchor.transform;
        NGUITools.SetLayer(cellInfo.gameCell.gameObject, Anchor.layer);

        UIWidget[] uiWidgets = cellInfo.gameCell.gameObject.transform.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget uiWidget in uiWidgets)
        {
            // Makes each NGUI widget re-check which UIPanel it belongs to after the reparenting.
            uiWidget.ParentHasChanged();
        }
    }

    public void ShowObject(GameObject obj)
    {
        obj.transform.parent = Anchor.transform;
        NGUITools.SetLayer(obj, Anchor.layer);

        UIWidget[] uiWidgets = obj.transform.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget uiWidget in uiWidgets)
        {
            uiWidget.ParentHasChanged();
        }
    }

    public void ResetCell(int x, int y)
    {
        GameCellInfo cellInfo = PSALogic.instance.gameGrid.GetItemData(x, y) as GameCellInfo;
        if (cellInfo == null)
            throw new System.Exception("TutorialLogic.ShowTouchCell() error : no such cell (" + x + "," + y + ") !!!");

       

        GameObject gameObj = cellInfo.gameCell.gameObject;

        // GameObject.Find sees only active objects; if Cells is missing, the .transform access
        // throws.
        Transform cells = GameObject.Find("Cells").transform;

        gameObj.transform.parent = cells;
        NGUITools.SetLayer(gameObj, cells.gameObject.layer);

        UIWidget[] uiWidgets = gameObj.transform.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget uiWidget in uiWidgets)
        {
            uiWidget.ParentHasChanged();
        }
    }

    public GameObject GetCell(int x, int y)
    {
        GameCellInfo cellInfo = PSALogic.instance.gameGrid.GetItemData(x, y) as GameCellInfo;
        if (cellInfo == null)
            throw new System.Exception("TutorialLogic.ShowTouchCell() error : no such cell (" + x + "," + y + ") !!!");


     

        return cellInfo.gameCell.gameObject;
    }

    public void Step1()
    {

        m_vTutorialMission[1].transform.position = gameObject.transform.position;
        // The localPosition assignment overrides the world position set just above, so marker 1
        // ends at its parent's origin.
        m_vTutorialMission[1].transform.localPosition = new Vector3(0,0,0);

        Tutorial_TipText.transform.localPosition = new Vector3(-100, 100, 0);
        
        SetNextStep(1);
    }

    public void Step2()
    {
        Tutorial_TipText.transform.localPosition = new Vector3(-100,100, 0);

        ShowCell(3, 4);
        ShowCell(3, 5);

        // Step3 does not move marker 3, so step 3's cursor position relies on this placement on
        // cell (3,5).
        m_vTutorialMission[2].transform.position = GetCell(3, 4).transform.position;
        m_vTutorialMission[3].transform.position = GetCell(3, 5).transform.position;

        SetNextStep(2);
    }

    public void Step3()
    {
        Tutorial_TipText.transform.localPosition = new Vector3(-100, 100, 0);

        SetNextStep(3);
    }

    public void Step4()
    {
        // The named object must be active or Find returns null and .transform throws. The same
        // holds for the names looked up in Step5, Step6 and Step10.
        m_vTutorialMission[4].transform.position = GameObject.Find("Sprite(Button)_Pos4").transform.position;

        Tutorial_TipText.transform.localPosition = new Vector3(50, 400, 0);

        // Step 4 is the only step at which OnBtnOption acts; Step5 sets the alpha back to 0 once
        // Tutorial_Option is shown.
        SetOptionBtnAlpha(255);

        SetNextStep(4);
    }

    public void Step5()
    {
        m_vTutorialMission[5].transform.position = GameObject.Find("Sprite(Single)_Pos5").transform.position;

        Tutorial_TipText.transform.localPosition = new Vector3(-100, 350, 0);

        SetOptionBtnAlpha(0);

        SetNextStep(5);
    }

    public void Step6()
    {
        m_vTutorialMission[6].transform.position = GameObject.Find("Button (Close)_Pos6").transform.position;

        Tutorial_TipText.transform.localPosition = new Vector3(-100, 350, 0);

        SetNextStep(6);
    }

    public void Step7()
    {

        m_vTutorialMission[7].transform.position = GetCell(4, 6).transform.position;

        Tutorial_TipText.transform.localPosition = new Vector3(0, 50, 0);
        // Reverses the double-tap requirement set in StartTutorial, so from step 7 on a single tap
        // is enough.
        PSALogic.bDoubleClick = false;
        ShowCell(4, 4);
        ShowCell(4, 5);
        ShowCell(4, 6);
        ShowCell(4, 7);

        SetNextStep(7);
    }

    public void Step8()
    {
        m_vTutorialMission[8].transform.position = gameObject.transform.position;

        Tutorial_TipText.transform.localPosition = new Vector3(0, 100, 0);
        SetNextStep(8);

        // SetNextStep has already moved the cursor, so it is hidden in place. Wait1 then continues
        // to Step9 on its own after 2.5 seconds.
        mCursor.SetActive(false);
        StartCoroutine(Wait1());
        
    }
    IEnumerator Wait1()
    {
        yield return new WaitForSeconds(2.5f);
      

        // Returns all six cells lifted in Step2 and Step7 before Step9 shows Tutorial_Reward1.
        ResetCell(3, 4);
        ResetCell(3, 5);

        ResetCell(4, 4);
        ResetCell(4, 5);
        ResetCell(4, 6);
        ResetCell(4, 7);

        Step9();
    }

    public void Step9()
    {
        m_vTutorialMission[9].transform.position = gameObject.transform.position;

        mCursor.SetActive(false);
        Tutorial_TipText.SetActive(false);
        Tutorial_Reward1.SetActive(true);

        SetNextStep(9);
    }

    public void Step10()
    {
        Tutorial_Reward1.SetActive(false);
        Tutorial_TipText.SetActive(true);
        Tutorial_TipText.transform.localPosition = new Vector3(0, 300, 0);

        GameObject uiItem = GameObject.Find("UIInventoryItem (0,2)");
        // Only x and y come from the inventory item; the button keeps its own z.
        Btn_Painter.transform.position = new Vector3(uiItem.transform.position.x, uiItem.transform.position.y, Btn_Painter.transform.position.z);
        Btn_Painter.SetActive(true);
        
        m_vTutorialMission[10].transform.position =uiItem.transform.position;
        mCursor.SetActive(true);

        SetNextStep(10);
    }

    public void Step11()
    {
        Tutorial_TipText.transform.localPosition = new Vector3(-100, 200, 0);

        ShowCell(3, 3);

        PSACellInfo cellInfo = PSALogic.instance.gameGrid.GetCellInfo(3, 3);
        // With no info for (3,3), the method returns before SetNextStep, so the step stays 10 even
        // though ShowCell has already lifted the cell.
        if (cellInfo == null)
            return;

        PSACellInfo cellInfo1 = PSALogic.instance.gameGrid.GetCellInfo(0, 0);
        PSACellInfo cellInfo2 = PSALogic.instance.gameGrid.GetCellInfo(1, 0);
        // One cell spacing is measured between cells (0,0) and (1,0). The painter sprite then sits
        // 1.5 spacings above cell (3,3): with spacing 80 and the cell at y = 100, it lands at y =
        // 220.
        float f = Mathf.Abs( Vector3.Distance(cellInfo1.cell.gameObject.transform.position, cellInfo2.cell.gameObject.transform.position));
        Tutorial_Painter.transform.position = new Vector3(cellInfo.gameCell.gameObject.transform.position.x, cellInfo.gameCell.gameObject.transform.position.y + f * 1.5f, cellInfo.gameCell.gameObject.transform.position.z);
        m_vTutorialMission[11].transform.position = Tutorial_Painter.transform.position;

        SetNextStep(11);
    }

    public void Step12()
    {

        ResetCell(3, 3);

        // If WeatherButton is not found, Btn_Weather keeps its current state, and marker 12 still
        // takes its position.
        GameObject goButton = GameObject.Find("WeatherButton");
        if (goButton != null)
        {
            Btn_Weather.SetActive(true);
            Btn_Weather.transform.position = new Vector3(goButton.transform.position.x, goButton.transform.position.y, Btn_Weather.transform.position.z);
         }
        m_vTutorialMission[12].transform.position = Btn_Weather.transform.position;
        Tutorial_TipText.transform.localPosition = new Vector3(0, 300, 0);
        SetNextStep(12);
    }

    public void Step13()
    {
        Tutorial_TipText.transform.localPosition = new Vector3(0, 0, 0);
        PSACellInfo cellInfo = PSALogic.instance.gameGrid.GetCellInfo(5, 4);
        if (cellInfo == null)
            return;

        // Cell (5,4) becomes a snow weather cell, the cursor targets (5,5), and cells (5,3) to
        // (5,5) are lifted. A missing cell returns before SetNextStep, so the step stays 12.
        cellInfo.weather = WeatherEffect.Snow;
        cellInfo.cellType = GameCellType.Weather;
        PSACellInfo PSACellInfo = PSALogic.instance.gameGrid.GetCellInfo(5, 5);
        if (PSACellInfo == null)
            return;

		m_vTutorialMission[13].transform.position = PSACellInfo.gameCell.gameObject.transform.position;

        ShowCell(5, 3);
        ShowCell(5, 4);
        ShowCell(5, 5);

        SetNextStep(13);
    }

    public void Step14()
    {
        m_vTutorialMission[1].transform.position = gameObject.transform.position;

        SetNextStep(14);

        Tutorial_TipText.SetActive(false);
        mCursor.SetActive(false);
        Tutorial_WindowBack.SetActive(false);
        Btn_Jump.SetActive(false);

        StartCoroutine(Wait2());
    }

    IEnumerator Wait2()
    {
        yield return new WaitForSeconds(5f);
        Tutorial_TipText.transform.localPosition = new Vector3(0, 0, 0);
        mCursor.SetActive(false);
        Tutorial_TipText.SetActive(false);

        // Five seconds after Step14, column 5's cells go back under Cells, and Tutorial_Reward2
        // appears over the restored back window.
        ResetCell(5, 3);
        ResetCell(5, 4);
        ResetCell(5, 5);

        Tutorial_WindowBack.SetActive(true);
        Tutorial_Reward2.SetActive(true);
    }


    public void SetOptionBtnAlpha(int a)
    {
        UIWidget[] uiWidgets = Btn_Option.transform.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget uiWidget in uiWidgets)
        {
            // Only alpha differs between calls; every widget under Btn_Option gets this same
            // color, replacing any tint it had.
            uiWidget.color = new Color(255, 255, 255,a);
        }
    }
}
