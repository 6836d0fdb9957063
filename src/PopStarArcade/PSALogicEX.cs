/*
 * RankEffectLogic and StageLogic are status machines built on LogicStatusBase, and each publishes
 * itself through a static instance that is set in Awake and cleared in OnDestroy. StageLogic
 * drives a play session: Init picks new, resume or load, either from GameManager flags or from an
 * action-list dialog; Ready prepares the stage; PlayGame is handed to the registered PSALogic; and
 * StageResult branches on gameSuccess to GameResult or WaitRetry. The score at the start of each
 * stage is written to Setting, and a used retry item reads it back, so a retried stage restarts
 * from that score. GameResult hands off to RankEffectLogic's ChangeInResult status, which opens
 * one boast dialog per friend the player passed, and waits for that status to end before
 * navigating back. PSABackground reports empty-area presses to PSALogic and moves an optional
 * finger collider to the last UI hit point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.FX;
using NorneFen.UI;
using NorneFen.SNS;
using NorneFen.IAP;
using NorneFen.GGame;
using NorneFen.Logic;
using NorneFen.Util;
using Item = NorneFen.IAP.IAP<PopStarArcade.PSAItemInfo>.Item;
using Store = NorneFen.IAP.IAP<PopStarArcade.PSAItemInfo>;

namespace PopStarArcade
{
/// <summary>
/// 순위 계산 및 효과
/// </summary>
public class RankEffectLogic : LogicStatusBase<RankEffectLogicStatus> {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it holds the most recently awakened instance and
    /// is null after destruction; StageLogic checks it before handing off rank effects.
    /// </summary>
    static public RankEffectLogic mInstance;
    static public RankEffectLogic instance { get { return mInstance; } }

    /// <summary>
    /// 현 순위 구하기
    /// </summary>
    static public int GetSelfRank(out List<SNSUser> rankUsers) {
        // Rank is 1-based, and the player takes the first sorted slot whose friend score is at or
        // below weekMaxScore, so ties place the player above the friend. Example: sorted scores
        // 900, 500, 300 with weekMaxScore 500 give rank 2; weekMaxScore 100 gives 4 (Count + 1);
        // an empty list gives 1.
        var keyMaxScore = PSADataManager.instance.gameData.keyMaxScore;
        var weekMaxScore = PSADataManager.instance.gameData.weekMaxScore;

        // The list is sorted in place and handed back through rankUsers, so callers can index the
        // friend holding rank r as rankUsers[r - 1].
        rankUsers = SNSManager.instance.CloneFriendsList(false, true, false);
        rankUsers.Sort(CompareFriends);
        
        for (int i = 0; i < rankUsers.Count; i++) {
            if (weekMaxScore >= (int)rankUsers[i][keyMaxScore].number) {
                return i + 1;
            }
        }
        
        return rankUsers.Count + 1;
    }
    
    /// <summary>
    /// Sort comparison that orders friends by descending score under keyMaxScore: 900 against 500
    /// gives 500 - 900 = -400, so the 900 user sorts first.
    /// </summary>
    static protected int CompareFriends(SNSUser user1, SNSUser user2) {
        var keyMaxScore = PSADataManager.instance.gameData.keyMaxScore;
        int value1 = (int)user1[keyMaxScore].number;
        int value2 = (int)user2[keyMaxScore].number;
        return value2 - value1;
    }

    /// <summary>
    /// 시작 딜레이
    /// </summary>
    public float initDelay = 1f;
    /// <summary>
    /// Pause between consecutive boast dialogs in ProcessChangeInResult; it is not applied after
    /// the last one.
    /// </summary>
    public float boastDelay = 0.5f;

    /// <summary>
    /// 자랑이 필요하면 true
    /// </summary>
    [System.NonSerialized] public bool testBoast;

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mInstance = this;
    }
    
    /// <summary>
    /// 끝내기
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        mInstance = null;
    }

    /// <summary>
    /// 시작
    /// </summary>
    protected override void Start() {
        base.Start();
        EnterLogic();
    }
	
    /// <summary>
    /// 다음 상태 변환
    /// </summary>
    public override RankEffectLogicStatus GetNextStatus(RankEffectLogicStatus status) {
        // Both change statuses lead to Wait, which idles until another EnterStatus call; all other
        // statuses follow the base ordering.
        if (status == RankEffectLogicStatus.ChangeInGame) {
            return RankEffectLogicStatus.Wait;
        } else if (status == RankEffectLogicStatus.ChangeInResult) {
            return RankEffectLogicStatus.Wait;
        }
        
        return base.GetNextStatus(status);
    }

    /// <summary>
    /// 대기
    /// </summary>
    protected virtual IEnumerator ProcessWait() {
        while(true) yield return null;
    }
    
    /// <summary>
    /// 게임상태에서 순위 변경
    /// </summary>
    protected virtual IEnumerator ProcessChangeInGame() {
        while(Generic.topDialog) yield return null;
    }
    
    /// <summary>
    /// 시상식에서 순위 변경
    /// </summary>
    protected virtual IEnumerator ProcessChangeInResult() {
        // Ranks come from the list saved in the game log, and are recomputed through GetSelfRank
        // only when that list is missing or empty.
        yield return new WaitForSeconds(initDelay);

        // 영웅의 어깨 다이얼로그 띄우기
        List<SNSUser> rankUsers = PSADataManager.instance.gameData.gameLog.rankUsers;
        if (rankUsers == null || rankUsers.Count == 0) {
            GetSelfRank(out rankUsers);
        }

        // Both ranks are clamped into 1..Count so that rankUsers[rank - 1] below stays in range; a
        // list of one or fewer entries exits at the check below.
        int startRank = Mathf.Clamp(PSADataManager.instance.gameData.gameLog.startRank, 1, rankUsers.Count);
        int endRank = Mathf.Clamp(PSADataManager.instance.gameData.gameLog.endRank, 1, rankUsers.Count);
        var selfUser = SNSManager.instance.selfUser;
        
        // When testBoast is set, an improvement of two ranks is forced: endRank moves two above
        // startRank if that stays at 1 or higher; otherwise startRank is pushed two below endRank.
        // Example: start 5 gives end 3; start 2 with end 2 gives start 4.
        if (testBoast) {
            if (startRank - 2 >= 1) {
                endRank = startRank - 2;
            } else {
                startRank = endRank + 2;
            }
        }
        
        // Nothing is shown without a self user, without an improvement (a lower number is a better
        // rank), or with at most one ranked user.
        if (selfUser == null || startRank <= endRank || rankUsers.Count <= 1) {
            yield break;
        }
        
        // One dialog is shown per friend passed, walking upward from the rank just above
        // startRank. Example: startRank 5 and endRank 3 first show rank 4 against rankUsers[3] at
        // 5, then rank 3 against rankUsers[2] at 4. Each dialog is awaited until it is gone or
        // closing.
        for (int rank = startRank - 1; rank >= endRank; --rank) {
            var dialog = UIManager.instance.OpenDialog<UIDlgBoast>(DialogType.Boast);
            dialog.selfRank = rank;
            dialog.otherRank = rank + 1;
            dialog.otherUser = rankUsers[rank - 1];

            while(dialog && !dialog.closeCalled) yield return null;

            // Skipped after the final dialog, so the coroutine ends as soon as the last dialog
            // closes.
            if (rank - 1 >= endRank) {
                yield return new WaitForSeconds(boastDelay);
            }
        }
    }
}

/// <summary>
/// 스테이지 관리용 로직
/// </summary>
public class StageLogic : LogicStatusBase<StageLogicStatus> {
    static public StageLogic mInstance;
    static public StageLogic instance { get { return mInstance; } }
    /// <summary>
    /// Registered as the PlayGame sub-logic in Start; GetNextStatus reads its gameSuccess at
    /// StageResult, so it must be assigned by then.
    /// </summary>
    public PSALogic gameLogic;
    public UnityEngine.GameObject WeatherBtn;
	
    /// <summary>
    /// Backing field for stage, starting at 1; the value is written only through the stage
    /// property.
    /// </summary>
    [System.NonSerialized] 
    int mStage = 1;
    /// <summary>
    /// The setter stores the value and then reports it under the key "stage" through UpdateData, so
    /// both stage++ in OnEnterNextStage and the reset in OnEnterNewGame send that update.
    /// </summary>
    [DataSerializable(new string[] { "Play" })]
    [DataObservable]
    public int stage {
        set { 
            mStage = value; 
            UpdateData("stage", stage);
        }
        get { return mStage; } 
    }
    
    /// <summary>
    /// 디뷰할 UI들
    /// </summary>
    public iTweenDebut[] debutUIs = new iTweenDebut[0];
    /// <summary>
    /// When true, Awake hides every debutUIs entry, and ProcessReady shows them again after
    /// debutDelay; when false, the entries are left as they are.
    /// </summary>
    public bool enabeDebut;
	
    /// <summary>
    /// 디뷰 딜레이
    /// </summary>
    public float debutDelay = 1f;
    
    /// <summary>
    /// 준비 딜레이
    /// </summary>
    public float readyDelay = 0.5f;
    
    /// <summary>
    /// 단계 결과 보여줌?
    /// </summary>
    public bool showStageResult = true;
    
    /// <summary>
    /// 게임 결과 보여줌?
    /// </summary>
    public bool showGameResult = true;
    
    /// <summary>
    /// 게임 오버 사운드
    /// </summary>
    public AudioClip[] audioGameOver = new AudioClip[] {};
    
    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mInstance = this;
        
        // 디뷰할 UI 숨기기
        if (enabeDebut) {
            foreach(var debutUI in debutUIs) {
                debutUI.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// 끝내기
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        mInstance = null;
    }

    /// <summary>
    /// 시작
    /// </summary>
    protected override void Start() {
        base.Start();
        // Registered before EnterLogic, so PlayGame already has its sub-logic when the machine
        // starts; without gameLogic nothing is registered.
        if (gameLogic) RegisterSubLogic(StageLogicStatus.PlayGame, gameLogic);
        EnterLogic();
    }
    
    /// <summary>
    /// 다음 상태 변환
    /// </summary>
    public override StageLogicStatus GetNextStatus(StageLogicStatus status) {
        // A successful StageResult goes to GameResult and a failed one to WaitRetry; NextStage
        // always returns to Ready, and WaitInput leads back to itself.
        if (status == StageLogicStatus.StageResult) {
            return gameLogic.gameSuccess ? StageLogicStatus.GameResult : StageLogicStatus.WaitRetry;
        } else if (status == StageLogicStatus.NextStage) {
            return StageLogicStatus.Ready;
        } else if (status == StageLogicStatus.WaitInput) {
            return StageLogicStatus.WaitInput;
        }
        
        return base.GetNextStatus(status);
    }
    
    /// <summary>
    /// 인트로 처리
    /// </summary>
    protected virtual IEnumerator ProcessIntro() {
        while(Generic.topDialog) yield return null;
    }
    
    /// <summary>
    /// 초기화 로직 처리
    /// </summary>
    protected virtual IEnumerator ProcessInit() {
        // Achievements collected by the mission start are passed to the FX manager only when
        // StartGame returns true.
        List<MissionData> achievements = new List<MissionData>();
        if (MissionManager.instance.StartGame(achievements)) {
            GameFXManager.instance.AddAchievement(achievements);
        }
        

        // Without the choose-game flag, the mode comes straight from GameManager: loadGame is
        // checked before resumeGame, and NewGame is the fallback.
        if(GameManager.instance.chooseGame == false){
            if(GameManager.instance.loadGame) {
                EnterStatus(StageLogicStatus.LoadGame);
            } else if (GameManager.instance.resumeGame) {
                EnterStatus(StageLogicStatus.ResumeGame);
            } else {
                EnterStatus(StageLogicStatus.NewGame);
            }
            yield break;
        }
       
        // playData backs Resume and saveData backs Load; when neither has saved data, the resume
        // flag is cleared and play goes straight to Ready.
        var hasPlayData = PSADataManager.instance.playData.HasSavedData();
        var hasSaveData = PSADataManager.instance.saveData.HasSavedData();
        
        if (!hasPlayData && !hasSaveData) {
            GameManager.instance.resumeGame = false;
            EnterStatus(StageLogicStatus.Ready);
            yield break;
        }

        // 재시작 또는 불러오기 대화상자
        var dialog = UIManager.instance.OpenDialog<UIDlgActionList>(DialogType.ActionList);
        // With no close button, one of the actions is the only way out. New Game is always
        // offered, while Resume and Load appear only when their data exists. The endless loop
        // below keeps Init active until a callback calls EnterStatus.
        dialog.showCloseButton = false;
        dialog.title = LocalizationManager.instance.Get("Dialog/Play/Title");
        dialog.AddAction(string.Empty, "Buton/NewGame", true, OnNewGame);
        if (hasPlayData) dialog.AddAction(string.Empty, "Buton/ResumeGame", true, OnResumeGame);
        if (hasSaveData) dialog.AddAction(string.Empty, "Buton/LoadGame", true, OnLoadGame);

        while(true) yield return null;
    }
    
    /// <summary>
    /// 새로운 게임을 시작할 경우
    /// </summary>
    protected void OnNewGame(UIDialogBase dialog, object arg) {
        // Each of these callbacks only switches status and ignores its dialog and argument.
        EnterStatus(StageLogicStatus.NewGame);
    }
    
    /// <summary>
    /// 재시작할 경우
    /// </summary>
    protected void OnResumeGame(UIDialogBase dialog, object arg) {
        EnterStatus(StageLogicStatus.ResumeGame);
    }
    
    /// <summary>
    /// 불러올 경우
    /// </summary>
    protected void OnLoadGame(UIDialogBase dialog, object arg) {
        EnterStatus(StageLogicStatus.LoadGame);
    }
    

    /// <summary>
    /// 준비 상태로 들어 갈 때
    /// </summary>
    protected virtual void OnEnterReady() {
        // Closes every dialog, including the action-list or retry dialog that led here.
        Generic.CloseAllDialogs();
        var gameFactors = gameLogic.gameFactors;
        // On a retry, LoadStage and the Setting write are skipped, so the restored score and the
        // current board stay. Otherwise the stage is loaded and its starting score becomes the new
        // retry score. mRetry is reset here, so the next entry loads normally.
        if (!mRetry) {
            gameLogic.gameSerializer.LoadStage(stage);
            Setting.instance.Write(gameFactors.score);	// the gate score a retry of this stage restores
        }
        mRetry = false;
        mStartScore = gameFactors.score;
        // The level is the stage number as text; stage 3 gives "3".
        gameLogic.level = stage.ToString();
    }
    
    /// <summary>
    /// 준비 로직 처리
    /// </summary>
    protected virtual IEnumerator ProcessReady() {
        // Debut UIs appear only when debut is enabled and the array is non-empty, after
        // debutDelay; readyDelay always follows.
        if (enabeDebut && debutUIs.Length > 0) {
            yield return new WaitForSeconds(debutDelay);

            foreach(var debut in debutUIs) {
                debut.gameObject.SetActive(true);
            }
        }
        
        yield return new WaitForSeconds(readyDelay);
    }
    protected int mStartScore;
    
    /// <summary>
    /// 다음 단계로 들어갈 때
    /// </summary>
    /// 
    protected int mGateScore;
    /// <summary>
    /// Clears the grid, advances stage through the reporting setter, stores the current score as
    /// the gate score, and resets the per-stage weather and coin-scale values on PSALogic.
    /// </summary>
    protected virtual void OnEnterNextStage() {
        // 단계 변경시 현재 그리드 초기화
        gameLogic.gameGrid.ClearList();
        stage++;
        
        mGateScore = gameLogic.gameFactors.score;
        Setting.instance.Write(mGateScore);
        
        PSALogic.instance.weatherCell = 0;
        PSAWeather.bSingleWeather = false;
        PSALogic.instance.isUseWeatherTool = false;
        PSALogic.iCoinScale = 1;
        
        // Logs the new stage number, so leaving stage 3 logs "Start Stage 4".
        Teldafen.TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Gameplay", string.Format("Start Stage {0}", stage));
    }
    
    /// <summary>
    /// 단계 결과 로직 처리
    /// </summary>
    /// 
    [System.NonSerialized]
    public bool isGameResult = false;

    /// <summary>
    /// Exits at once on failure or when showStageResult is off; otherwise it clears isGameResult
    /// before opening the result dialog.
    /// </summary>
    protected virtual IEnumerator ProcessStageResult() {
        // 성공하지 못했으면 그냥 나간다
        if (!gameLogic.gameSuccess) yield break;

        // 단계 결과 보여줌?
        if(showStageResult == false) yield break;

        isGameResult = false;		

        // Any exception in this block is logged and does not stop the stage result dialog from
        // opening.
        try{
			Debug.LogWarning("ALVARA CODE REACHED");
			if(PlayerPrefs.GetString("level") == ""){
			   var levelObj = GameObject.FindGameObjectWithTag("levelNum");
			   var levelLabel = levelObj.GetComponent<UILabel>();
				string level = levelLabel.text;
				Debug.LogWarning("ALVARA CODE REACHED");
				PlayerPrefs.SetString("level", "finish");
			}	
		} catch(System.Exception e){
			Debug.LogException(e);
		}
		

        UIManager.instance.OpenDialog<UIDlgStageResult>(DialogType.StageResult);
        // Waits until no dialog is on top, so any dialog opened from the result dialog also holds
        // this status.
        while (Generic.topDialog) {
            yield return null;
        }
    }
    
    /// <summary>
    /// 실패해서 재시작을 기다릴 때
    /// </summary>
    protected virtual IEnumerator ProcessWaitRetry() {
        // A failure in EndGame is only logged, so the resurrection dialog still opens.
        try{
            PSADataManager.instance.gameData.EndGame(true);
        } catch(System.Exception e){
            Debug.LogException(e);
        }
        UIManager.instance.OpenDialog<UIDlgResurrection>(DialogType.Resurrection);

        while(Generic.topDialog) yield return null;
    }
    
    /// <summary>
    /// 아이템 사용될 때 재시작 다이얼로그 열기
    /// </summary>
    public UIDialogBase OpenRetryDialog(bool resurrect) {
        Debug.Log("StageLogic.OpenRetryDialog()");
        // resurrect selects the resurrect item and records true in isGameResult; false selects the
        // retry item and records false.
        isGameResult = resurrect;
        
        var dialog = UIManager.instance.OpenDialog<UIDlgUseItem>(DialogType.UseItem);
        dialog.itemInstance = resurrect ? ItemManager.instance.resurrectItem.itemInstance : ItemManager.instance.retryItem.itemInstance;
        dialog.text = "Dialog/Retry/Content";
        // onCancelItem is a list and receives an empty handler, while onUseItem is a single
        // delegate.
        dialog.onCancelItem.Add(OnCancelRetryItem);
        dialog.onUseItem = OnUseRetryItem;

        return dialog;
    }
    
    /// <summary>
    /// 취소했을 경우
    /// </summary>
    public void OnCancelRetryItem(UIDlgUseItem dialog) {
    }
    
    /// <summary>
    /// 아이템을 사용했을 경우
    /// </summary>
    public bool OnUseRetryItem(UIDlgUseItem dialog) {
        // Restores the score saved at the last stage start and sets mRetry, so OnEnterReady keeps
        // that score and the current board. Example: the stage began at 1200 and the player failed
        // at 1500, so the score returns to 1200.
        mGateScore = Setting.instance.Read();
        gameLogic.gameFactors.SetScore(mGateScore);
        
        mRetry = true;
        EnterStatus(StageLogicStatus.Ready);
        return true;
	}
    protected bool mRetry = false;
    
    /// <summary>
    /// 세이브 다이얼로그 열기
    /// </summary>
    public UIDialogBase OpenSaveDialog() {
        // Same dialog as the retry dialog, but tied to the save item and the save callbacks.
        var dialog = UIManager.instance.OpenDialog<UIDlgUseItem>(DialogType.UseItem);
        dialog.itemInstance = ItemManager.instance.saveItem.itemInstance;
        dialog.text = "Dialog/Save/Content";
        dialog.onCancelItem.Add(OnCancelSaveItem);
        dialog.onUseItem = OnUseSaveItem;

        return dialog;
    }
    
    /// <summary>
    /// 취소했을 경우
    /// </summary>
    void OnCancelSaveItem(UIDlgUseItem dialog) {
    }
    
    void OnClickTest(UIDialogBase dlg, object arg) {
    }

    /// <summary>
    /// 아이템을 사용했을 경우
    /// </summary>
    bool OnUseSaveItem(UIDlgUseItem dialog) {
        string levelString = GameObject.FindGameObjectWithTag("levelNum").GetComponent<UILabel>().text;
        
        // Writes the save data that Init and OnEnterLoadGame check and read.
        PSADataManager.instance.saveData.SaveData();
        
        return true;
    }
    
    /// <summary>
    /// 새로운 게임 시작 로직 처리
    /// </summary>
    public virtual void OnEnterNewGame() {
        // Clears both mode flags and resets stage and game factors before starting the game-data
        // record; a failure there is logged and does not stop the move to Ready.
        GameManager.instance.resumeGame = false;
        GameManager.instance.loadGame = false;

        stage = 1;
        PSALogic.instance.gameFactors.Reset();	//Init GameFactor

        try{
            PSADataManager.instance.gameData.NewGame();
        } catch(System.Exception e) {
            Logger.LogException(e);
        }
        
        EnterStatus(StageLogicStatus.Ready);
        
        PlayerPrefs.SetInt("PastStageNumber", 1);
        PSALogic.iCoinScale = 1;
    }
    
    /// <summary>
    /// 재시작 로직 처리
    /// </summary>
    protected virtual void OnEnterResumeGame() {
        // Falls back to NewGame when no play data exists; otherwise it loads the play data,
        // logging any failure, and sets the resume flag before Ready.
        if (!PSADataManager.instance.playData.HasSavedData()) {
            EnterStatus(StageLogicStatus.NewGame);
            return;
        }
        
        try{
            PSADataManager.instance.playData.LoadData(false);
        } catch(System.Exception e) {
            Logger.LogException(e);
        }
        GameManager.instance.resumeGame = true;
        GameManager.instance.loadGame = false;
        
        PSADataManager.instance.gameData.StartGame();
            
        EnterStatus(StageLogicStatus.Ready);
    }
    
    /// <summary>
    /// 불러오기 로직 처리
    /// </summary>
    protected virtual void OnEnterLoadGame() {
        // Falls back to NewGame without save data. Otherwise, after loading, play goes through
        // NextStage, which GetNextStatus maps to Ready, so the stage-advance steps run before
        // play.
        if (!PSADataManager.instance.saveData.HasSavedData()) {
            EnterStatus(StageLogicStatus.NewGame);
            return;
        }
        
        try{
            PSADataManager.instance.saveData.LoadData();
        } catch(System.Exception e) {
            Logger.LogException(e);
        }
        PSADataManager.instance.gameData.StartGame();
        
        GameManager.instance.resumeGame = false;
        GameManager.instance.loadGame = true;
        
        EnterStatus(StageLogicStatus.NextStage);
    }
    
    /// <summary>
    /// 게임 결과 로직 처리
    /// </summary>
    protected virtual IEnumerator ProcessGameResult() {
        // Records the end of the game, starts every game-over clip, and passes mission
        // achievements to the FX manager before a one-second pause.
        PSADataManager.instance.gameData.EndGame(false);
        foreach(var clip in audioGameOver) {
            ManagerBase<SoundManager>.instance.PlaySound(clip);
        }

        List<MissionData> achievements = new List<MissionData>();
        if (MissionManager.instance.EndGame(achievements)) {
            GameFXManager.instance.AddAchievement(achievements);
        }
        
        yield return new WaitForSeconds(1.0f);

        // Waits for all dialogs to close, then hands off to RankEffectLogic and polls until its
        // status leaves ChangeInResult; without that instance, rank effects are skipped.
        if (showGameResult) {
            UIManager.instance.OpenDialog<UIDlgGameResult>(DialogType.GameResult);
            while(Generic.topDialog) yield return null;
            
            // 랭크 효과 처리기
            if (RankEffectLogic.instance) {
                RankEffectLogic.instance.EnterStatus(RankEffectLogicStatus.ChangeInResult);
                while(RankEffectLogic.instance.status == RankEffectLogicStatus.ChangeInResult) yield return null;
            }
        }
        
        // Runs in every case, after the results and rank effects when showGameResult is on.
        Navigation.instance.GoBack();
		
    }
}

/// <summary>
/// 배경 컨트롤러
/// </summary>
public class PSABackground : MonoBehaviour {
    /// <summary>
    /// Optional; hidden in Awake and shown only while a press is held.
    /// </summary>
    public Transform colliderFinger;

    /// <summary>
    /// 초기화
    /// </summary>
    protected void Awake() {
        if (colliderFinger) colliderFinger.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// 손가락 터치됐을 때 처리
    /// </summary>
    protected void OnPress(bool pressed) {
        // Only a press-down is reported to PSALogic. Both press and release toggle the collider,
        // and OnDrag(Vector2.zero) moves it to the touch point at once.
        if (pressed) {
            PSALogic.instance.OnPressEmpty();
        }

        if (colliderFinger) {
            colliderFinger.gameObject.SetActive(pressed);
            OnDrag(Vector2.zero);
        }
    }
    
    /// <summary>
    /// 손가락 드래그됐을 때 처리
    /// </summary>
    protected void OnDrag(Vector2 delta) {
        if (colliderFinger) {
            // The collider follows UICamera.lastHit in x and y and keeps its own z, so its depth
            // never changes.
            Vector3 pos = UICamera.lastHit.point;
            pos.z = this.colliderFinger.position.z;
            this.colliderFinger.position = pos;
        }
    }
}
}
