/*
 * Runs one stage of a tap-to-pop grid game as a coroutine state machine on top of GameLogic: intro
 * and init build or restore the grid, the playing loop watches for the end of moves, scoring
 * awards the leftover-star bonus, and checkout picks success or failure. Taps reach OnPressCell,
 * which flood-fills same-colored neighbors through GetNeighborCells and CheckCell and passes the
 * group to ProcessPopCells. That coroutine records an undo action, drops the cells above through
 * PositionCells and scores each cell. It then raises the mNeedSave and mCheckGameEnd flags that
 * ProcessPlaying picks up on a later frame. The grid is written through the play data object after
 * init, after each pop, after an undo, and on destroy or quit while playing. Static fields
 * (instance, bDoubleClick, bEnableButton, iCoinScale) are shared with other scripts and outlive a
 * single stage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.FX;
using NorneFen.UI;
using NorneFen.Util;
using NorneFen.GGame;

namespace PopStarArcade
{
	using GameCellInfo = NorneFen.GGame.GameCellInfoBase<GameCellStatus, GameCellType>;

	/// <summary>
	/// Assigns itself to the static instance in Awake and clears it in OnDestroy, so only one logic
	/// object is expected to be live at a time.
	/// </summary>
	public class PSALogic : GameLogic
	{
		/// <summary>
		/// Lets listeners veto a press: each callback receives the pressed cell, or null for a
		/// press on empty space, and can set open to false to stop any further handling.
		/// </summary>
		public delegate void OnPreOpenCell(PSACellInfo cellInfo, ref bool open);

		/// <summary>
		/// Applied to the grid in OnEnterInit before the base init runs. The SingleCount
		/// bookkeeping in CheckGameEnd assumes 100 cells, which matches the default 10 by 10.
		/// </summary>
		public int gameRows = 10;
		public int gameColumns = 10;

		public AudioClip[] bgmClips = new AudioClip[0];
		public float bgmVolume = 0.5f;

		public float levelInfoDelay = 0.6f;
		public float levelInfoCloseDelay = 0.25f;
		public float selectionDelay = 2.0f;

		public GameObject[] objectMission = new GameObject[0];

		/// Cells Settings

		public int[] starTypeOrder = new int[] {4, 5, 2, 1, 3};
		[DataSerializable(new string[] { })]
		public int maxStarTypes = 5;
		[DataSerializable(new string[] { })]
		public int weatherCell = 1;
		[DataSerializable(new string[] { })]
		public float letterCellRate = 0.01f;
		public string letters = "STAYPUF";

		// Bonus
		public int maxBonus = 2000;
		public int allClearBonus = 2500;
		public int bonusPenalty = 200;
		public float bonusDelay = 0.3f;
		public float bonusDisplay = 1.5f;

		// Weather
		public Vector2 weatherCellRange = new Vector2(2, 30);
		public Vector2 weatherTimeRange = new Vector2(2, 30);

		// Flashing
		public float endFlashDuration = 1.2f;
		public float endFlashLoopTime = 0.1f;

		// Letter
		public int letterPopStart = 5;
		public float letterRate = 0.25f;

		// Cell Destroy Time
		public float cellDestroyDelay = 0.1f;
		public float cellDestroyDelayDelta = 0.03f;
		public Vector2 cellDestroyDelayRange = new Vector2(0.12f, 0.20f);

		/// <summary>
		/// When true, tapping a letter or weather cell cycles its color instead of selecting it.
		/// CheckGameEnd then also treats any such cell as a move still available.
		/// </summary>
		public float weatherAffectTime = 0.05f;
		public bool canChangeStarLetter = true;
		public bool canChangeStarWeather = true;

		public PSACellIntroSettings cellIntroSetting = new PSACellIntroSettings();

		// Store Process
		[NonSerialized]public int maxPopStarType;

		// Switch cell selection method
		public static bool bDoubleClick;

		/// GUI Components
		public UIMissionItem missionItem;
		/// <summary>
		/// Loaded from stored text in Start and written as text by HideLetterMessage.
		/// </summary>
		private bool mShowLetterMessage = true;
		public UIDlgLevelInfo levelInfoDialog;
		public UILabel labelSelection;
		public GameCellScore popScoreFX;
		public GameObject objectScore;
		public GameObject objectBonus;
		public UILabel labelBonus;
		public UISprite[] spriteLettersOpened = new UISprite[0];
		public float lettersShowDuration = 3.0f;
		public TweenAlpha letterMessage;
		public GameObject letterObject;

		/// Sounds
		public AudioClip audioSelect;
		public AudioClip audioNoSelect;
		public AudioClip audioUndo;
		public AudioClip audioStage;
		public AudioClip audioScore;
		public AudioClip audioMission;
		public AudioClip audioCellIntro;
		public AudioClip[] audioStageFailed;

		/// Data Enviroment
		[NonSerialized]public int maxPopCount;
		/// <summary>
		/// Size of the most recent pop. It is set before the first yield of ProcessPopCells, so
		/// OnPressCell can read it right after starting that coroutine.
		/// </summary>
		[NonSerialized]public int lastPopCount;
		/// <summary>
		/// Normal cells of type Star only. Letter and weather cells are not included, so they may
		/// still be on the grid when this reaches zero.
		/// </summary>
		[NonSerialized]public int restCellCount;
		public HashSet<GameCellInfo> weatherCells = new HashSet<GameCellInfo>();
		/// <summary>
		/// Scratch set that CheckGameEnd clears and refills for each group it examines.
		/// </summary>
		public HashSet<GameCellInfo> hintCells = new HashSet<GameCellInfo>();
		[NonSerialized]public WeatherEffect stageWeather;
		[NonSerialized]public float weatherDuration;
		protected float mActionTime;
		/// <summary>
		/// Undo stack of pop actions. Its count doubles as the 1-based sequence returned by
		/// AddGameAction.
		/// </summary>
		protected List<GameAction> mGameActions = new List<GameAction>();

		/// Settings
		public GameObject returnItem;
		public GameObject stageSuccessDialog;
		private bool isShowReturnUI;
		/// <summary>
		/// Coin cost multiplier for SetStarColor. It grows by one per use up to 3 and, being
		/// static, keeps its value beyond one stage.
		/// </summary>
		public static int iCoinScale = 1;
		/// <summary>
		/// Cleared while a pop starts and set again when the pop ends and once more a second later
		/// by WaitEnableButton.
		/// </summary>
		public static bool bEnableButton = true;
		public bool debug;
		public PSAFactors gameFactors;
		public PSASerializer gameSerializer;

		public List<OnPreOpenCell> onPreOpenCell = new List<OnPreOpenCell>();

		private int mCurrentBgm = -1;

		// Game Enviroment
		private PSAGameData mGameData;
		private PSAPlayData mPlayData;
		private PSASaveData mSaveData;
		private bool mNeedSave;

		public bool mGameEnded;
		private bool mWaitingForWeather;
		private bool mCheckGameEnd;
		private bool mFlashingCells;

		public bool isUseWeatherTool; // Weather check
		/// <summary>
		/// ProcessPlaying enters scoring only when this is zero and no weather is running.
		/// CheckFoolsCount resets it to zero once enough end checks have happened.
		/// </summary>
		public int waitGameEnd = 0; // ForceScore check
		private bool mAllClear;

		/// Process
		private int mPoppingId;
		/// <summary>
		/// Number of pop coroutines currently running; mPoppingId instead counts every pop ever
		/// started and stamps the cells of each one.
		/// </summary>
		private int mPopping;

		private bool mUndoing;
		private bool mProcessingDisplay;

		[Multiline]
		public string cellInfoValues;

		/// Achievement
		private int foolsCount; // For Achievement
		/// <summary>
		/// Stars removed since the previous CheckGameEnd call, derived from the drop in the star
		/// count against RecordCount.
		/// </summary>
		private int SingleCount;
		private int RecordCount;
		private int LetterCount;
		/// <summary>
		/// Set by a single-click press and consumed by the next CheckGameEnd, which runs the
		/// weather grant roll.
		/// </summary>
		private bool singleClickPressed;

		private int pastStageNum;

		/// <summary>
		/// With onlyOneCell false, this gives the total for a group, n squared times 5: 4 cells
		/// give 80, and a lone cell gives 0. With onlyOneCell true, it gives the share of the nth
		/// cell, (n² − (n−1)²) × 5: the 4th cell gives 35. The shares 5+15+25+35 add up to the same
		/// 80.
		/// </summary>
		public static int CalculateScore(int popCellCount, bool onlyOneCell)
		{
			if (popCellCount == 1 && !onlyOneCell) {
				return 0;
			}

			if (!onlyOneCell) {
				return (int)(Mathf.Pow(popCellCount, 2) * 5f);
			}

			return ((int)Mathf.Pow(popCellCount, 2) - (int)Mathf.Pow(popCellCount - 1, 2)) * 5;
		}

		/// <summary>
		/// A cleared board earns allClearBonus; otherwise 2000 − r²×200 with the defaults: 1 left
		/// gives 1800, 3 left give 200, and 4 or more give 0 because of the Max.
		/// </summary>
		public int CalculateBonus(int restCellCount)
		{
			if (restCellCount == 0) {
				return allClearBonus;
			}

			return Mathf.Max(0, maxBonus - restCellCount * restCellCount * bonusPenalty);
		}

		protected override void Awake()
		{
			base.Awake();

			// Set before any other startup work, so the static instance is available to other
			// scripts' Start methods and to the recursive weather calls.
			mInstance = this;

			// A missing preference is stored as 0, so single-click mode is the default.
			if (!PlayerPrefs.HasKey("IsSingleClick")) {
				PlayerPrefs.SetInt("IsSingleClick", 0);
			}

			if (PlayerPrefs.GetInt("IsSingleClick") == 0) {
				bDoubleClick = false;
			} else {
				bDoubleClick = true;
			}

			mGameData = ManagerBase<PSADataManager>.instance.gameData;
			mPlayData = ManagerBase<PSADataManager>.instance.playData;
			mSaveData = ManagerBase<PSADataManager>.instance.saveData;

			ShowStageMission(false);

			if (letterMessage) {
				letterMessage.gameObject.SetActive(false);
			}
		}

		protected override void Start()
		{
			base.Start();
			// Runs in parallel with Start; it only seeds PastStageNumber after half a second when
			// the key has never been written.
			StartCoroutine(PastStage());

			if (gameFactors) {
				gameFactors.onScoreGoaled.Add(OnScoreGoal);
			}

			var cell = gameGrid.itemTemplate as PSACell;
			// Limits how often the landing sound of the cell template can replay.
			SoundManager.instance.SetMinInterval(cell.audioLanding, 0.05f); // Cell drop SFX adjusted to not have about 50ms overlap

			if (labelSelection) {
				labelSelection.gameObject.SetActive(false);
			}

			// Disable all stars
			foreach (var star in spriteLettersOpened) {
				star.gameObject.SetActive(false);
			}

			GameActionPop.SimulateCellMovement(new PSACellInfo.Settings(), gameGrid.itemSize.y);

			if (objectBonus) {
				objectBonus.SetActive(false);
			}

			// bool.TryParse writes false into the field when the stored text does not parse, so an
			// unreadable value turns the message off.
			var showLetterMessage = ManagerBase<DataStorageManager>.instance.LoadString("ShowLetterMSG");

			if (showLetterMessage.isValid) {
				bool.TryParse(showLetterMessage.parsed, out mShowLetterMessage);
			}

			UpdateLetters();
		}

		private IEnumerator PastStage()
		{
			yield return new WaitForSeconds(0.5f);
			// Recorded once only. ProcessPlaying reads it back and overwrites it at stage end.
			int currentStageNum = StageLogic.instance.stage;
			if (!PlayerPrefs.HasKey("PastStageNumber")) {
				PlayerPrefs.SetInt("PastStageNumber", currentStageNum);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Save the cell grid to disk on game quit
			if (status == GameLogicStatus.Playing) {
				mPlayData.SaveData();
			}

			mInstance = null;

			if (gameFactors) {
				gameFactors.onScoreGoaled.Remove(OnScoreGoal);
			}
		}

		protected virtual void OnApplicationQuit()
		{
			// Save the cell grid to disk on game quit
			if (status == GameLogicStatus.Playing) {
				mPlayData.SaveData();
			}
		}

		protected override void OnEnterIntro()
		{
			PlayRandomBGM();

			// The undo history and the weather state of the previous stage are reset before the
			// mission and the grid are set up.
			ClearGameAction();
			gameFactors.StartStage();
			maxPopCount = 0;
			stageWeather = WeatherEffect.None;
			weatherDuration = 0.0f;

			ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Stage_Intro);
			gameGrid.cellManager.SetRandomCellTypes(GameCellType.Star, 1, maxStarTypes);

			// Hidden first and shown again only after the new mission is assigned.
			// ShowStageMission keeps it hidden while the mission is null.
			ShowStageMission(false);
			// A resumed game reloads the play data and its saved mission; a fresh one generates a
			// new mission.
			if (ManagerBase<GameManager>.instance.resumeGame) {
				ManagerBase<PSADataManager>.instance.playData.LoadData(false);
				ManagerBase<MissionManager>.instance.SetupStageMission();
			} else {
				ManagerBase<MissionManager>.instance.MakeStageMission();
			}

			missionItem.mission = ManagerBase<MissionManager>.instance.stageMission;
			ShowStageMission(true);

			base.OnEnterIntro();
		}

		/// <summary>
		/// Plays the level info dialog and pulses the score and each mission object in turn,
		/// waiting levelInfoDelay after each step. With the defaults and two mission objects, this
		/// takes 0.6×4 + 0.25 = 2.65 seconds before the dialog closes. The base intro then runs
		/// inside this coroutine.
		/// </summary>
		protected override IEnumerator ProcessIntro()
		{
			if (levelInfoDialog) {
				var dialog = Generic.Instantiate<UIDlgLevelInfo>(levelInfoDialog);
				dialog.gameObject.SetActive(true);

				if (audioStage) {
					SoundManager.instance.PlaySound(audioStage, SoundType.FX);
				}

				yield return new WaitForSeconds(levelInfoDelay);

				if (audioScore) {
					SoundManager.instance.PlaySound(audioScore, SoundType.FX);
				}

				iTween.PunchScale(objectScore, new Vector3(0.3f, 0.3f, 0), 0.75f);
				var colorScore = objectScore.GetComponent<TweenColor>();

				if (colorScore) {
					colorScore.enabled = true;
				}

				yield return new WaitForSeconds(levelInfoDelay);

				if (colorScore) {
					colorScore.value = Color.white;
					colorScore.enabled = false;
				}

				foreach (var go in objectMission) {
					if (audioMission) {
						SoundManager.instance.PlaySound(audioMission, SoundType.FX);
					}

					iTween.PunchScale(go, new Vector3(0.3f, 0.3f, 0), 0.75f);
					var colorMission = go.GetComponent<TweenColor>();

					if (colorMission) {
						colorMission.enabled = true;
					}

					yield return new WaitForSeconds(levelInfoDelay);

					if (colorMission) {
						colorMission.value = Color.white;
						colorMission.enabled = false;
					}
				}

				yield return new WaitForSeconds(levelInfoCloseDelay);
				dialog.CloseDialog();
			}

			// A resumed grid already carries score and cell state, so the score goals are
			// re-evaluated and cell listeners are notified before play starts.
			if (ManagerBase<GameManager>.instance.resumeGame) {
				gameFactors.CheckScore();
				GameFXManager.instance.PostCellChanged();
			}

			// The base iterator comes from a plain helper method and is stepped by hand, so its
			// yields pass through this coroutine.
			var baseEnum = BaseProcessIntro();

			while (baseEnum.MoveNext()) {
				yield return baseEnum.Current;
			}
		}

		private IEnumerator BaseProcessIntro()
		{
			return base.ProcessIntro();
		}

		public void StartGame()
		{
		}

		public void SetWeather()
		{
			stageWeather = gameGrid.SetWeatherCell(weatherCell);
		}

		protected override void OnEnterInit()
		{
			// Rows and columns must be set before the base init builds the grid.
			gameGrid.rows = gameRows;
			gameGrid.columns = gameColumns;
			base.OnEnterInit();

			mPoppingId = 0;

			// The grid comes from one of three sources: the saved play data, the cellInfoValues
			// text, or a random layout that adds weather and letter cells in every mode except
			// Simple.
			if (ManagerBase<GameManager>.instance.resumeGame) {
				mPlayData.LoadData(true);
			} else if (!string.IsNullOrEmpty(cellInfoValues)) {
				mPlayData.ParseCellString(cellInfoValues);
			} else {
				gameGrid.RefreshPositions(false);

				if (ManagerBase<GameManager>.instance.gameMode != GameMode.Simple) {
					stageWeather = gameGrid.SetWeatherCell(weatherCell);
					gameGrid.SetLetterCell(letterCellRate);
				}
			}

			// Counted after whichever source filled the grid, so it reflects saved, parsed or
			// generated layouts alike.
			restCellCount = gameGrid.CellCount(GameCellStatus.Normal, GameCellType.Star);
			cellInfoValues = string.Empty;

			if (audioCellIntro) {
				SoundManager.instance.PlaySound(audioCellIntro, SoundType.FX);
			}

			gameGrid.PlayCellIntro();

			ShowStageMission(true);
		}

		protected override IEnumerator ProcessInit()
		{
			var baseIter = BaseProcessInit();

			while (baseIter.MoveNext()) {
				yield return baseIter.Current;
			}

			// One frame passes before dirtyCells is polled, and the loop then waits until every
			// cell has settled, so the save captures final positions.
			yield return null;

			while (gameGrid.dirtyCells != 0) {
				yield return null;
			}

			// Save the whole cell grid to disk for later load.
			mPlayData.SaveData(true);

			// NewStage runs only for a fresh stage. The resume flag is cleared last because
			// OnEnterIntro and OnEnterInit read it earlier.
			if (!ManagerBase<GameManager>.instance.resumeGame) {
				mGameData.NewStage();
			}

			ManagerBase<GameManager>.instance.resumeGame = false;
		}

		private IEnumerator BaseProcessInit()
		{
			return base.ProcessInit();
		}

		protected override void OnEnterPlaying()
		{
			base.OnEnterPlaying();

			// Forces an end check on the first loop of ProcessPlaying, which covers a restored
			// grid that has no moves left.
			mCheckGameEnd = true;
			mGameEnded = false;
			mWaitingForWeather = false;
			ItemManager.instance.ignoreCountItemInput = 0;
		}

		/// <summary>
		/// Main play loop. Each frame it does nothing while the grid is busy. Otherwise it either
		/// handles the end of the stage or writes a pending save. The end path runs again every
		/// frame while mGameEnded stays true, until scoring can start.
		/// </summary>
		protected override IEnumerator ProcessPlaying()
		{
			while (true) {
				if (gameGrid.isBusy || mProcessingDisplay) {
					yield return null;
					continue;
				}

				if (mGameEnded || mCheckGameEnd) {
					mCheckGameEnd = false;

					if (mGameEnded || CheckGameEnd()) {
						mGameEnded = true;
						ItemSlotsMask.instanceMask.ChangeCollider(true);

						int currentStageNum = StageLogic.instance.stage;
						// Read before the achievement coroutines and before this stage's own write
						// below, so it holds the value stored by an earlier end of stage.
						pastStageNum = PlayerPrefs.GetInt("PastStageNumber");

						// Achievement Process
						yield return StartCoroutine(CheckRestStarColor());
						// Achievement Process
						yield return StartCoroutine(CheckFoolsCount());

						// CheckRestStarColor sets isShowReturnUI when some color still has two or
						// more stars, so only an end without such groups advances the stored stage
						// number.
						if (!isShowReturnUI) {
							PlayerPrefs.SetInt("PastStageNumber", currentStageNum + 1);
						}

						// Shows the success or return dialog and clears mGameEnded. mCheckGameEnd
						// is already false, so the loop goes back to idling until something
						// requests a new check.
						if (isShowReturnUI == true && mGameEnded == true && pastStageNum == currentStageNum) {
							GameObject dialog = gameFactors.score >= gameFactors.targetScore ? stageSuccessDialog : returnItem;
							StageReturnUI(dialog);
							mGameEnded = false;
							continue;
						} else {
							isShowReturnUI = false;
						}

						// The flash and the input block are applied only once, even though this
						// branch repeats every frame while waiting.
						if (!mFlashingCells) {
							mFlashingCells = true;
							ItemManager.instance.ignoreCountItemInput += 1;
							FlashCells(new Color(1, 1, 1, 0), endFlashLoopTime, endFlashDuration);
						}

						// Scoring waits until waitGameEnd is zero and no weather is playing; the
						// grid is saved and foolsCount reset first.
						if (waitGameEnd == 0 && GameFXManager.instance.weather == WeatherEffect.None) {
							mPlayData.SaveData(true);
							foolsCount = 0;

							while (gameGrid && gameGrid.paused) {
								yield return null;
							}

							EnterStatus(GameLogicStatus.Scoring);
							break;
						}

						// Any running weather is stopped once. The loop then keeps coming back
						// here until the weather reports None.
						if (!mWaitingForWeather && GameFXManager.instance.weather != WeatherEffect.None) {
							mWaitingForWeather = true;
							GameFXManager.instance.StopWeather();
							yield return null;
							continue;
						}
					}
				}

				// A pending save from the last pop is written only when no end check is due.
				if (mNeedSave) {
					mNeedSave = false;
					mPlayData.SaveData(true);
					yield return null;
					continue;
				}

				yield return null;
			}
		}

		/// <summary>
		/// The copy is reparented under the scene's UIRoot. SetParent keeps world position by
		/// default, so the prefab's local position, rotation and scale are copied in afterwards.
		/// </summary>
		public void StageReturnUI(GameObject prefab)
		{
			UIRoot uiRoot = null;

			uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
			GameObject dialog = UnityEngine.Object.Instantiate(prefab);

			dialog.transform.SetParent(uiRoot.transform);
			dialog.transform.localPosition = prefab.transform.localPosition;
			dialog.transform.localRotation = prefab.transform.localRotation;
			dialog.transform.localScale = prefab.transform.localScale;
			dialog.SetActive(true);
		}

		/// <summary>
		/// After half a second, a count above 2 forces waitGameEnd to zero: the third end check
		/// since the last reset lets scoring begin.
		/// </summary>
		private IEnumerator CheckFoolsCount()
		{
			yield return new WaitForSeconds(0.5f);

			if (foolsCount > 2) {
				waitGameEnd = 0;
				Debug.Log("Forcing Score!");
			}
		}

		/// <summary>
		/// Counts Normal star cells per color by sprite name, yielding one frame per counted cell.
		/// Names outside the five listed are ignored. It then bumps foolsCount and sets
		/// isShowReturnUI if any color has at least two stars left.
		/// </summary>
		private IEnumerator CheckRestStarColor()
		{
			int[] starColor = new int[5];

			for (int i = 0; i < gameGrid.rows; i++) {
				for (int j = 0; j < gameGrid.columns; j++) {
					var cellInfo = GetCellInfo(i, j);

					if (cellInfo == null || cellInfo.cellStatus != GameCellStatus.Normal || !cellInfo.isStar) {
						continue;
					}

					string nameSprite = cellInfo.cell.cellSprite.spriteName;                    

					switch (nameSprite) {
					case "block_purple" : 
						starColor[0] += 1;
						break;
					case "block_green" : 
						starColor[1] += 1;
						break;
					case "block_red" : 
						starColor[2] += 1;
						break;
					case "block_yellow" : 
						starColor[3] += 1;
						break;
					case "block_blue" : 
						starColor[4] += 1;
						break;
					}

					yield return null;
				}
			}

			foolsCount += 1;

			foreach (int colorNum in starColor) {
				if (colorNum >= 2 && !isShowReturnUI) {
					isShowReturnUI = true;
					yield return null;
				}
			}
		}

		/// <summary>
		/// Awards the end bonus. On a full clear, the remaining cells turn into Bonus and
		/// allClearBonus is added after the clear effect. Otherwise, each leftover star lowers the
		/// shown bonus through CalculateBonus, and whatever is left is added. The coroutine then
		/// waits for the bonus object to hide and runs the stage-clear effect.
		/// </summary>
		protected override IEnumerator ProcessScoring()
		{

			ItemSlotsMask.instanceMask.ChangeCollider(false);
			var bonus = maxBonus;
			var cellCount = 0;

			// restCellCount ignores letter and weather cells, so a full clear can still leave such
			// cells for this loop to convert. Letters are opened before conversion.
			if (mAllClear) {
				yield return new WaitForSeconds(endFlashDuration);

				mFlashingCells = false;

				for (int i = 0; i < gameGrid.rows; i++) {
					for (int j = 0; j < gameGrid.columns; j++) {
						var cellInfo = GetCellInfo(i, j);

						if (cellInfo == null || cellInfo.cellStatus != GameCellStatus.Normal || !cellInfo.isStar) {
							continue;
						}

						if (cellInfo.cellType == GameCellType.Letter) {
							OpenLetter(cellInfo);
						}

						cellInfo.cellStatus = GameCellStatus.Bonus;
						yield return new WaitForSeconds(bonusDelay);
					}
				}

				var allClear = GameFXManager.instance.ProcessAllClear();

				while (allClear.MoveNext()) {
					yield return allClear.Current;
				}

				bonus = allClearBonus;

				if (labelBonus) {
					labelBonus.text = bonus.ToString("N0");
				}

				if (objectBonus) {
					objectBonus.SetActive(true);
				}

				yield return new WaitForSeconds(0.5f);

				if (labelBonus) {
					// With a label, the score is added with its default display and a Bonus_Score
					// event is raised. Without one, the overload with false is used and no event
					// is raised.
					gameFactors.AddScore(bonus, PSAScoreType.ClearBonus);
					ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Bonus_Score, bonus);
				} else {
					gameFactors.AddScore(bonus, PSAScoreType.ClearBonus, false);
				}

			} else {
				if (objectBonus) {
					objectBonus.SetActive(true);
				}

				if (labelBonus) {
					labelBonus.text = bonus.ToString("N0");
				}

				FlashCells(new Color(1, 1, 1, 0), endFlashLoopTime, endFlashDuration);
				yield return new WaitForSeconds(endFlashDuration);

				mFlashingCells = false;

				// The wait per cell shrinks by 0.015 down to 0.08. From 0.3 it reaches the floor
				// after 15 cells. The shown bonus with the defaults goes 1800, 1200, 200, 0. Once
				// it hits 0, the remaining cells convert without waiting.
				var tempBonusDelay = bonusDelay;

				for (int i = 0; i < gameGrid.rows; i++) {
					for (int j = 0; j < gameGrid.columns; j++) {
						var cellInfo = GetCellInfo(i, j);

						if (cellInfo == null || cellInfo.cellStatus != GameCellStatus.Normal || !cellInfo.isStar) {
							continue;
						}

						cellInfo.cellStatus = GameCellStatus.Bonus;
						cellCount += 1;
						bonus = CalculateBonus(cellCount);

						tempBonusDelay -= 0.015f;
						tempBonusDelay = Math.Max(0.08f, tempBonusDelay);

						if (labelBonus) {
							labelBonus.text = bonus.ToString("N0");
							iTween.PunchScale(labelBonus.gameObject, new Vector3(0.5f, 0.5f, 0), tempBonusDelay - 0.05f);
						}

						if (bonus > 0) {
							yield return new WaitForSeconds(tempBonusDelay);
						}
					}
				}

				if (bonus > 0) {
					yield return new WaitForSeconds(0.5f);

					if (labelBonus) {
						gameFactors.AddScore(bonus, PSAScoreType.ClearBonus);
						ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Bonus_Score, bonus);
					} else {
						gameFactors.AddScore(bonus, PSAScoreType.ClearBonus, false);
					}
				} else {
					// A bonus of zero is never added; the panel is simply hidden.
					if (objectBonus) {
						objectBonus.SetActive(false);
					}
				}
			}

			GameCellScore.ClearInstances();

			// The bonus panel is expected to be hidden elsewhere. Scoring does not continue while
			// it stays active.
			while (objectBonus && objectBonus.activeSelf) {
				yield return null;
			}

			var stageClear = GameFXManager.instance.ProcessClearStage(true);

			while (stageClear.MoveNext()) {
				yield return stageClear.Current;
			}

			// A mismatch between the real score and the predicted final score is logged, and the
			// final score is reset to the real one.
			if (gameFactors.score != gameFactors.finalScore) {
				Debug.LogError("PSALogic.ProcessScoring() error : scores not matched (real : " + gameFactors.score + " / predicted : " + gameFactors.finalScore);
				gameFactors.SetScore(gameFactors.score);
			}

			while (gameGrid && gameGrid.paused) {
				yield return null;
			}
		}

		protected override IEnumerator ProcessCheckout()
		{
			mGameData.EndStage();
			var achievements = new List<MissionData>();

			// Stage missions are finalized here, and any achievements they produce are queued for
			// display.
			if (ManagerBase<MissionManager>.instance.EndStage(achievements)) {
				GameFXManager.instance.AddAchievement(achievements);
			}

			// Stop any process while UI dialog is opened
			while (gameGrid && gameGrid.paused) {
				yield return null;
			}

			// The outcome depends only on reaching the target score. A failure also logs a
			// Gameplay End event to the shared analytics service, carrying the stage number.
			if (gameFactors.score >= gameFactors.targetScore) {
				EnterStatus(GameLogicStatus.Success);
			} else {
				var analyticsDict = new Dictionary<string, object>();

				analyticsDict.Add("Level", StageLogic.instance.stage);
				Teldafen.TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Gameplay", "End", analyticsDict);

				EnterStatus(GameLogicStatus.Failure);
			}
		}

		protected override void OnEnterSuccess()
		{
			ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Stage_Success);
			base.OnEnterSuccess();
		}

		protected override IEnumerator ProcessSuccess()
		{
			var baseProcess = BaseProcessSuccess();

			while (baseProcess.MoveNext()) {
				yield return baseProcess.Current;
			}

			EndProcessing();
		}

		private IEnumerator BaseProcessSuccess()
		{
			return base.ProcessSuccess();
		}

		protected override void OnEnterFailure()
		{
			// Clearing mCurrentBgm lets the next PlayRandomBGM pick any clip, including the one
			// that was just stopped.
			if (bgmClips.Length > 0) {
				mCurrentBgm = -1;
				SoundManager.instance.ChangeSound(null, SoundType.BGM, 1.0f, 1.0f, 1.0f);
			}

			// All failure clips start at the same time.
			foreach (var audioClip in audioStageFailed) {
				SoundManager.instance.PlaySound(audioClip, SoundType.FX);
			}

			ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Stage_Failure);
			base.OnEnterFailure();

			EndProcessing();
			// The stored grid of the failed stage is discarded after processing ends.
			mPlayData.ClearData();
		}

		public void PlayRandomBGM()
		{
			if (bgmClips.Length == 0) {
				return;
			}

			// Rerolls until the index differs from the current track when there are at least two
			// clips. With three clips and track 1 playing, only 0 or 2 can result. With one clip
			// already playing, the early return keeps it from restarting.
			var index = UnityEngine.Random.Range(0, bgmClips.Length);

			while (index == mCurrentBgm && bgmClips.Length > 1) {
				index = UnityEngine.Random.Range(0, bgmClips.Length);
			}

			if (mCurrentBgm == index) {
				return;
			}

			mCurrentBgm = index;
			var clip = bgmClips[index];
			SoundManager.instance.ChangeSound(clip, SoundType.BGM, 1.0f, bgmVolume);            
		}

		public PSACellInfo GetCellInfo(int row, int column)
		{
			return gameGrid.GetCellInfo(row, column);
		}

		public PSACellInfo GetRandomCellInfo()
		{
			return gameGrid.GetRandomCellInfo();
		}

		public void ClearSelection()
		{
			// Returning early when nothing is selected keeps the selection label coroutine from
			// being restarted.
			if (gameGrid.selectedCells.Count == 0) {
				return;
			}

			gameGrid.ClearSelection();
            
			UpdateSelection();
		}

		/// <summary>
		/// Records a pop as a GameActionPop and returns the new stack size. That size is the
		/// 1-based sequence that AddGameActionLetter uses to attach letters. The undo item is
		/// refreshed only when the stack goes from empty to one.
		/// </summary>
		public int AddGameAction(List<GameCellInfo> selectedCellList)
		{
			var gameAction = new GameActionPop();

			foreach (PSACellInfo cell in selectedCellList) {
				gameAction.AddCellInfo(cell);
			}

			gameAction.CompleteAction();

			mGameActions.Add(gameAction);

			if (mGameActions.Count == 1 && ItemManager.instance.undoItem != null) {
				ItemManager.instance.undoItem.UpdateUsable();
			}

			return mGameActions.Count;
		}

		public void AddGameActionLetter(PSACellInfo cellInfo, int actionSeq)
		{
			// A sequence past the end of the stack, such as one whose action was already undone,
			// is ignored.
			if (mGameActions.Count < actionSeq) {
				return;
			}

			var gameAction = mGameActions[actionSeq - 1] as GameActionPop;

			if (gameAction == null) {
				return;
			}

			gameAction.AddLetterCell(cellInfo);
		}

		public void ClearGameAction()
		{
			mActionTime = 0.0f;
			mGameActions.Clear();

			if (ItemManager.instance.undoItem != null) {
				ItemManager.instance.undoItem.UpdateUsable();
			}
		}

		/// <summary>
		/// Returns false while an undo runs or the stack is empty. StartCoroutine runs
		/// ProcessUndoActions up to its first yield, and the action is removed before that yield,
		/// so the count checked right after already reflects the removal.
		/// </summary>
		public bool UndoGameActions()
		{
			if (mUndoing || mGameActions.Count == 0) {
				return false;
			}

			StartCoroutine(ProcessUndoActions());

			if (mGameActions.Count == 0 && ItemManager.instance.undoItem != null) {
				ItemManager.instance.undoItem.UpdateUsable();
			}

			return true;
		}

		private IEnumerator ProcessUndoActions()
		{
			if (mGameActions.Count == 0) {
				yield break;
			}

			mUndoing = true;
			// Paired with the decrement after the undo finishes, so item input stays counted as
			// blocked for the whole replay.
			ItemManager.instance.ignoreCountItemInput += 1;
			var lastAction = mGameActions[mGameActions.Count - 1];
			mGameActions.RemoveAt(mGameActions.Count - 1);

			var action = lastAction.ProcessUndo(audioUndo);

			while (action.MoveNext()) {
				yield return action.Current;
			}

			ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Game_UndoFinished);
			ItemManager.instance.ignoreCountItemInput -= 1;
			mUndoing = false;

			// The grid is saved after the undo so that a resume restores the undone state.
			mPlayData.SaveData(true);
		}

		/// <summary>
		/// Shows one slot per letter that the game data reports as opened. It checks only as many
		/// slots as both the letter text and the sprite array provide. When every checked letter is
		/// open, ResetLetter clears the set and calls this method again to redraw.
		/// </summary>
		public void UpdateLetters()
		{
			var completed = true;

			for (int i = 0; i < letters.Length && i < spriteLettersOpened.Length; i++) {
				var opened = mGameData.IsLetterOpened(i);

				if (!opened) {
					completed = false;
				}

				spriteLettersOpened[i].gameObject.SetActive(opened);
			}

			if (completed) {
				ResetLetter();
			}
		}

		/// <summary>
		/// Returns true when no move is left. That is the case when no group of two or more
		/// same-colored stars exists and no letter or weather cell can be recolored, or when no
		/// Star-type cell remains. While scanning, each cell is stamped with the size of its group
		/// for the hint display.
		/// </summary>
		public bool CheckGameEnd()
		{
			if (undoing) {
				return false;
			}

			var scoreEnded = true;
			// Time.time acts as a stamp for this pass: cells already covered by a group found
			// earlier in the same call have checkTime equal to it and are skipped.
			var checkTime = Time.time;
			int RestCell = 0;

			for (int row = 0; row < gameGrid.rows; row++) {
				for (int column = 0; column < gameGrid.columns; column++) {
					var cellInfo = GetCellInfo(row, column);

					if (cellInfo == null) {
						continue;
					}

					// Cells that cannot take part in a group get their count text and neighbor
					// count cleared.
					if (cellInfo.cellStatus != GameCellStatus.Normal || !cellInfo.isStar) {
						cellInfo.text = string.Empty;
						cellInfo.neighborCount = 0;
						continue;
					}
					
					if (cellInfo.cellType == GameCellType.Star) {
						RestCell++;
					}

					if (cellInfo.checkTime == checkTime) { // If already checked
						continue;
					}

					if ((canChangeStarLetter && cellInfo.cellType == GameCellType.Letter) 
					    || (canChangeStarWeather && cellInfo.cellType == GameCellType.Weather)) {
						scoreEnded = false;
					}

					hintCells.Clear();
					GetNeighborCells(cellInfo, false, 0, hintCells);

					// An empty result means the cell cannot start a group at all (dirty or
					// colorless), so only that cell is stamped with zero.
					if (hintCells.Count == 0) {
						cellInfo.checkTime = checkTime;
						cellInfo.neighborCount = 0;
						cellInfo.CompleteCheck(hintCells, checkTime);
					} else {
						foreach (PSACellInfo neighbor in hintCells) {
							neighbor.checkTime = checkTime;
							neighbor.neighborCount = hintCells.Count;
							neighbor.CompleteCheck(hintCells, checkTime);
						}
					}

					if (hintCells.Count > 1) {
						scoreEnded = false;
					}
				}
			}

			// RecordCount accumulates removed stars. For a first move that removes 9 stars from a
			// full 100-cell grid, SingleCount = 100 − (91 + 0) − 0 = 9 and RecordCount becomes 9.
			// A repeat call with no change gives 0. Letters spawned by the last pop are subtracted
			// through LetterCount, which is then reset.
			restCellCount = gameGrid.CellCount(GameCellStatus.Normal, GameCellType.Star);
			SingleCount = (100 - (restCellCount + RecordCount)) - LetterCount;
			RecordCount = RecordCount + SingleCount;
			LetterCount = 0;

			// singleClickPressed is set by a single-click press, so this runs once per tapped move.
			if (singleClickPressed) {
				// Grant tiers for a weather cell: the roll Random.Range(1,10) gives 1 to 9. A move
				// of 17 or more always grants one; 16 grants on 8 of 9 rolls, and each smaller
				// size down to 9 grants on one roll fewer. For example, 12 stars go to the "> 3"
				// tier and grant on rolls 6 to 9. Exactly 8 matches no tier.
				if (SingleCount >= 8 && PlayerPrefs.GetString("UseWeather") == "No" && !isUseWeatherTool && !PSAWeather.bSingleWeather) {
					if (SingleCount - 8 > 8) {
						isUseWeatherTool = true;
						PSALogic.instance.weatherCell = 1;
						PSALogic.instance.SetWeather();
						// Recursive re-check after adding the weather cell. singleClickPressed is
						// still true here, but isUseWeatherTool is now set, so the nested call does
						// not re-enter this branch.
						PSALogic.instance.CheckGameEnd();
					} else if (SingleCount - 8 > 7) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 1) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 6) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 2) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 5) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 3) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 4) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 4) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 3) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 5) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 2) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 6) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 1) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 7) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (SingleCount - 8 > 0) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 8) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					}
				}

				singleClickPressed = false;
			}

			if (restCellCount == 0) {
				// An empty board always ends the stage and selects the all-clear path in
				// ProcessScoring.
				mAllClear = true;
				scoreEnded = true;
			} else {
				mAllClear = false;
			}

			return scoreEnded;
		}

		/// <summary>
		/// Flashes every star cell whatever its status and returns how many were started.
		/// </summary>
		public int FlashCells(Color color, float loopTime, float duration)
		{
			int busyCells = 0;

			for (int i = 0; i < gameGrid.rows; i++) {
				for (int j = 0; j < gameGrid.columns; j++) {
					var cellInfo = GetCellInfo(i, j);

					if (cellInfo != null && cellInfo.cell && cellInfo.isStar) {
						busyCells += 1;
						cellInfo.cell.Flash(color, loopTime, duration);
					}
				}
			}

			return busyCells;
		}

		public void OpenLetter(PSACellInfo cellInfo)
		{
			Debug.Log("Explode：" + cellInfo.letter);
			// The game data maps the cell's letter to a slot index, and -1 means there is nothing
			// to open.
			int index = mGameData.OpenLetter(letters, cellInfo.letter);

			if (index == -1) {
				return;
			}

			int rowCount = 0;
			var arrayCount = mGameData.mLetterOpened.Count;

			for (int i = 0; i < arrayCount; i++) {
				if (mGameData.mLetterOpened[i]) {
					rowCount += 1;
				}
			}

			// The message appears only when exactly seven opened flags are set.
			if (rowCount == 7) {
				ShowLetterMessage();
			}

			// When the cell has a letter visual, it flies to the slot and is detached so it cannot
			// play again. Otherwise the slot sprite is simply switched on.
			if (cellInfo.cell && cellInfo.cell.letter) {
				cellInfo.cell.letter.PlayOpen(spriteLettersOpened[index].transform);
				cellInfo.cell.letter = null;
			} else {
				spriteLettersOpened[index].gameObject.SetActive(true);
			}
		}

		public void ShowLetterMessage()
		{
			if (letterMessage) {
				// The first call activates the tween object; later calls replay it from the start.
				if (!letterMessage.gameObject.activeSelf) {
					letterMessage.gameObject.SetActive(true);
				} else {
					letterMessage.ResetToBeginning();
					letterMessage.PlayForward();
				}
			}
		}

		public void HideLetterMessage()
		{
			mShowLetterMessage = false;
			// Stored as text and read back in Start through bool.TryParse.
			ManagerBase<DataStorageManager>.instance.SaveString("ShowLetterMSG", mShowLetterMessage.ToString());
		}

		public void ResetLetter()
		{
			mGameData.ClearLetter();
			UpdateLetters();
		}

		public void ShowStageMission(bool show)
		{
			// The mission panel stays hidden while no mission is assigned, whatever show says.
			missionItem.gameObject.SetActive(show && missionItem.mission != null);
		}

		private void OnScoreGoal()
		{
		}

		/// <summary>
		/// Selects the group under the cell without marking it or showing a count. A lone cell
		/// leaves the selection empty, and ProcessPopCells then returns early and re-enables the
		/// button. The pop starts one frame later.
		/// </summary>
		private IEnumerator ProcessSingleClickSelectCell(PSACellInfo cellInfo, bool popImmediate = false)
		{
			gameGrid.ClearSelection();
			GetNeighborCells(cellInfo, false, 0, gameGrid.selectedCells);

			if (gameGrid.selectedCells.Count == 1) {
				gameGrid.selectedCells.Clear();
			}

			if (popImmediate) {
				yield return null;
				StartCoroutine(ProcessPopCells(cellInfo));
			}
		}

		private IEnumerator ProcessSelectCell(PSACellInfo cellInfo, bool popImmediate = false)
		{
			gameGrid.ClearSelection();
			// A group of one is dropped, so tapping an isolated star selects nothing and plays the
			// no-select sound instead.
			GetNeighborCells(cellInfo, false, 0, gameGrid.selectedCells);

			if (gameGrid.selectedCells.Count == 1) {
				gameGrid.selectedCells.Clear();
			}

			var selectedCells = new HashSet<GameCellInfo>(gameGrid.selectedCells);

			foreach (PSACellInfo neighbor in selectedCells) {
				GetNeighborCells(neighbor, true, gameGrid.selectedCells.Count, gameGrid.selectedCells);
			}

			// The count label goes on the top-most cell of the group, with ties broken by the
			// right-most column. For the cells (3,2), (3,4) and (5,4) it lands on (3,4).
			PSACellInfo displayCell = cellInfo;

			foreach (PSACellInfo neighbor in gameGrid.selectedCells) {
				if (neighbor.row < displayCell.row) {
					displayCell = neighbor;
				} else if (neighbor.row == displayCell.row && neighbor.column > displayCell.column) {
					displayCell = neighbor;
				}

				// isSelected is what OnPressCell checks to decide that a second tap should pop the
				// group.
				neighbor.isSelected = true;
			}

			if (gameGrid.selectedCells.Count >= 2) {
				displayCell.text = gameGrid.selectedCells.Count.ToString();
				UpdateSelection();
			} else {
				if (audioNoSelect) {
					SoundManager.instance.PlaySound(audioNoSelect, SoundType.FX);
				}
			}

			if (popImmediate) {
				yield return null;
				StartCoroutine(ProcessPopCells(cellInfo));
			}
		}

		private void UpdateSelection()
		{
			if (gameGrid.selectedCells.Count >= 2 && audioSelect) {
				SoundManager.instance.PlaySound(audioSelect);
			}

			// Started and stopped by name, so only one label timer runs, and each new selection
			// restarts the hold and fade.
			StopCoroutine("ProcessSelection");
			StartCoroutine("ProcessSelection");
		}

		private IEnumerator ProcessSelection()
		{
			if (!labelSelection) {
				yield break;
			}

			if (gameGrid.selectedCells.Count == 0) {
				labelSelection.gameObject.SetActive(false);
				yield break;
			}

			var debut = labelSelection.GetComponent<iTweenDebut>();

			if (!labelSelection.gameObject.activeSelf) {
				labelSelection.gameObject.SetActive(true);
			} else {
				debut.Show();
			}

			labelSelection.alpha = 1f;

			// Shows the group size and its total score; 5 cells read 125.
			labelSelection.text = String.Format(LocalizationManager.instance.Get("Cell_Selection"), gameGrid.selectedCells.Count, CalculateScore(gameGrid.selectedCells.Count, false).ToString("N0"));

			// The label holds for selectionDelay, then fades linearly to zero over the tween's
			// hideDuration.
			yield return new WaitForSeconds(selectionDelay);

			var elapsed = 0f;

			while (elapsed < debut.hideDuration) {
				labelSelection.alpha = 1f - elapsed / debut.hideDuration;
				yield return null;
				elapsed += Time.deltaTime;
			}

			labelSelection.alpha = 0;
		}

		/// <summary>
		/// Pops either the current selection or, with ignoreSelection, just the given cell. The
		/// selection is copied in sorted order and cleared before anything else runs. Cells are
		/// popped one by one with a growing delay, letters and weather are rolled, and the total
		/// score is added. The coroutine ends by setting the flags for ProcessPlaying.
		/// </summary>
		public IEnumerator ProcessPopCells(PSACellInfo cellInfo, bool ignoreSelection = false)
		{
			bEnableButton = false;
			gameGrid.ProcessedInput(true, cellInfo);

			var cellCount = 0;
			var cellSubType = cellInfo.starType;
			List<GameCellInfo> selectedCellList;

			if (ignoreSelection) {
				selectedCellList = new List<GameCellInfo>();
				selectedCellList.Add(cellInfo);
				gameGrid.ClearSelection();
			} else {
				gameGrid.SortSelection();
				selectedCellList = new List<GameCellInfo>(gameGrid.selectedCellList);
				gameGrid.ClearSelection();
			}

			if (selectedCellList.Count == 0) {
				bEnableButton = true;
				StartCoroutine(WaitEnableButton());
				yield break;
			}

			// Every exit after this point passes the decrement below. The field is changed
			// directly, so the popping property's shift-left check does not run here.
			mPopping += 1;

			lastPopCount = selectedCellList.Count;

			if (maxPopCount < lastPopCount) {
				maxPopCount = lastPopCount; // Record Editing

				maxPopStarType = cellInfo.starType;
			}

			// The returned sequence ties any letters spawned by this pop to its undo action.
			var actionSeq = AddGameAction(selectedCellList);
			mPoppingId += 1;

			PSACellInfo lastCell = null;

			foreach (PSACellInfo neighbor in selectedCellList) {
				lastCell = neighbor;
				neighbor.lastPop = false;
				neighbor.isPopping = true;
				neighbor.popId = mPoppingId;
			}

			// The last cell in the sorted list carries lastPop, and its position is where new
			// letters spawn.
			lastCell.lastPop = true;
			// Falling cells are scheduled before the pop animation starts. They carry the pop id
			// so that they wait for this pop.
			PositionCells(selectedCellList);

			WeatherEffect weather = WeatherEffect.None;
			float currentTime = Time.time;

			// The first cell pops at once. The next sixteen each wait 0.1 seconds. After that the
			// wait is Clamp(0.1 + 0.03 × (count − 16), 0.12, 0.20): 17 gives 0.13, 19 gives 0.19
			// and 20 gives 0.20. currentTime accumulates the schedule, so a slow frame does not
			// stretch the total.
			foreach (PSACellInfo neighbor in selectedCellList) {
				if (cellCount > 0) {
					float delay;

					if (cellCount <= 16) {
						delay = 0.1f;
					} else {
						delay = Mathf.Clamp(cellDestroyDelay + cellDestroyDelayDelta * (cellCount - 16), cellDestroyDelayRange.x, cellDestroyDelayRange.y);
					}

					while (currentTime + delay > Time.time) {
						yield return null;
					}

					currentTime += delay;
				}

				// Cells already in Pop status are skipped but still take their slot in the
				// stagger.
				if (neighbor.cellStatus != GameCellStatus.Pop) {
					cellCount += 1;
					neighbor.popNumber = cellCount;

					if (selectedCellList.Count == 1) {
						neighbor.cellScore = 0;
					} else {
						// Each cell shows its share of the total, 5, 15, 25 and so on. A one-cell
						// pop scores nothing.
						neighbor.cellScore = CalculateScore(cellCount, true);
					}

					if (neighbor.cellType == GameCellType.Letter) {
						OpenLetter(neighbor);
					}
					
					neighbor.cellStatus = GameCellStatus.Pop;

					if (neighbor.cellScore > 0) {
						var score = Generic.Instantiate<GameCellScore>(popScoreFX);

						try {
							score.popCell = neighbor.cell;
							score.transform.position = neighbor.cell.transform.position;
							score.gameObject.SetActive(true);
							score.score = neighbor.cellScore;
						} catch (Exception e) {
							Logger.LogException(e);
						}
					}
				}

				// If several weather cells are popped together, the one processed last sets the
				// effect.
				if (neighbor.cellType == GameCellType.Weather) {
					weather = neighbor.weather;
				}
			}

			foreach (PSACellInfo neighbor in selectedCellList) {
				neighbor.isPopping = false;
			}

			// One roll per cell past letterPopStart: a 9-cell pop rolls 4 times at letterRate,
			// giving one letter on average with the defaults.
			if (ManagerBase<GameManager>.instance.gameMode != GameMode.Simple && cellCount >= letterPopStart) {
				int letters = 0;

				for (int i = letterPopStart; i < cellCount; i++) {
					if (UnityEngine.Random.Range(0.0f, 1.0f) <= letterRate) {
						letters += 1;
					}
				}

				LetterCount = letters; // Record Editing
				gameGrid.MakeLetterCell(letters, lastCell.cell.transform, actionSeq);
			}

			// The group total goes to the score once. A single popped cell earns nothing and is
			// marked dirty after a tenth of a second.
			if (cellCount > 1) {
				gameFactors.AddScore(CalculateScore(cellCount, false), PSAScoreType.Pop);
			} else {
				yield return new WaitForSeconds(.1f);

				cellInfo.dirty = true;
			}

			mPopping -= 1;
			ManagerBase<EventManagerBase<EventType>>.instance.ThrowEvent(EventType.Game_PopCells, lastCell);

			mProcessingDisplay = true;

			if (weather != WeatherEffect.None) {
				if (cellCount > 1) {
					// Mathf.Lerp clamps its factor to 0 to 1. With the defaults, a 16-cell pop
					// gives 2 + 28 × 0.5 = 16 seconds, and pops over 30 cells cap at 30 seconds. A
					// single cell gets one second.
					weatherDuration = Mathf.Lerp(weatherTimeRange.x, weatherTimeRange.y, (cellCount - weatherCellRange.x) / (weatherCellRange.y - weatherCellRange.x));
				} else {
					weatherDuration = 1.0f;
				}

				GameFXManager.instance.PlayWeather(weather, weatherDuration, false);
			}

			mNeedSave = true;
			mCheckGameEnd = true;
			mProcessingDisplay = false;

			bEnableButton = true;
			// The button is enabled at once and then again after one second, which can override a
			// later pop that disabled it.
			StartCoroutine(WaitEnableButton());
		}

		/// <summary>
		/// First, for each popped cell from the bottom row upward, every non-popping cell stacked
		/// above is moved down to its drop target. Then the bottom row is sorted so that non-empty
		/// columns come first in their old order. Each column whose index changed has its whole
		/// stack relabeled and written back into dataArray. Positions are refreshed only if some
		/// column moved.
		/// </summary>
		private void PositionCells(List<GameCellInfo> poppingCells)
		{
			var positionList = new List<GameCellInfo>(poppingCells);

			// Bottom-first order handles lower holes before the cells above them are sent to their
			// targets.
			positionList.Sort(CompareRowCells);

			foreach (PSACellInfo cellInfo in positionList) {
				var upCell = cellInfo.upCell;
				PSACellInfo nextCell = null;

				while (upCell != null && !upCell.isEmpty) {
					nextCell = upCell.upCell;

					if (!upCell.isPopping) {
						upCell.waitingPopId = cellInfo.popId;
						upCell.MoveTo(PSACellInfo.Direction.Down, (PSACellInfo)upCell.GetDropCell(PSACellInfo.Direction.Down, true));
					}

					upCell = nextCell;
				}
			}

			List<PSACellInfo> bottomCells = new List<PSACellInfo>();
			bool refreshPositions = false;

			for (int column = 0; column < gameGrid.columns; column++) {
				bottomCells.Add(GetCellInfo(gameGrid.rows - 1, column));
			}

			// For example, with column 1 empty among columns 0 to 3, the order becomes 0, 2, 3, 1,
			// so columns 2 and 3 shift left by one and the empty stack goes to the right.
			bottomCells.Sort(CompareColumnCells);

			for (int column = 0; column < gameGrid.columns; column++) {
				var cellInfo = bottomCells[column];

				if (cellInfo.column == column) {
					continue;
				}

				refreshPositions = true;
				while (cellInfo != null) {
					cellInfo.column = column;
					gameGrid.dataArray[cellInfo.row, column] = cellInfo;

					cellInfo = cellInfo.upCell;
				}
			}

			if (refreshPositions) {
				gameGrid.RefreshPositions(false);
			}
		}

		/// <summary>
		/// Empty or popping bottom cells sort after the others. Within each group, the original
		/// column order is kept.
		/// </summary>
		private int CompareColumnCells(PSACellInfo c1, PSACellInfo c2)
		{
			var empty1 = c1.isEmpty || c1.isPopping;
			var empty2 = c2.isEmpty || c2.isPopping;

			if (empty1 == empty2) {
				return c1.column - c2.column;
			}

			if (empty1) {
				return 1;
			}

			return -1;
		}

		/// <summary>
		/// Larger row numbers, which are lower on the grid, come first, then columns from left to
		/// right.
		/// </summary>
		private int CompareRowCells(GameCellInfo cell1, GameCellInfo cell2)
		{
			if (cell1.row == cell2.row) {
				return cell1.column - cell2.column;
			}

			return cell2.row - cell1.row;
		}

		public void SetDebug(bool debug)
		{
			this.debug = debug;

			for (int i = 0; i < gameGrid.rows; i++) {
				for (int j = 0; j < gameGrid.columns; j++) {
					var cellInfo = GetCellInfo(i, j);

					if (cellInfo != null) {
						cellInfo.debug = debug;
					}
				}
			}
		}

		/// <summary>
		/// Recursive four-way flood fill that adds every Normal, non-dirty star of the same
		/// positive starType to cellInfos, the start cell included. Cells already in the set are
		/// never added twice, so each one is expanded once. With follower true, only the start cell
		/// is added and nothing is followed.
		/// </summary>
		public void GetNeighborCells(PSACellInfo cellInfo, bool follower, int count, HashSet<GameCellInfo> cellInfos)
		{
			if (!cellInfo.isStar || cellInfo.dirty || cellInfo.starType <= 0) {
				return;
			}

			// Holds only the cells newly found around this one; they are the ones expanded next.
			var neighbors = new HashSet<GameCellInfo>();
			cellInfos.Add(cellInfo);

			if (cellInfo.row != 0) {
				CheckCell(cellInfo.starType, GetCellInfo(cellInfo.row - 1, cellInfo.column), follower, count, cellInfos, neighbors);
			}

			if (cellInfo.column != 0) {
				CheckCell(cellInfo.starType, GetCellInfo(cellInfo.row, cellInfo.column - 1), follower, count, cellInfos, neighbors);
			}

			if (cellInfo.row != gameGrid.rows - 1) {
				CheckCell(cellInfo.starType, GetCellInfo(cellInfo.row + 1, cellInfo.column), follower, count, cellInfos, neighbors);
			}

			if (cellInfo.column != gameGrid.columns - 1) {
				CheckCell(cellInfo.starType, GetCellInfo(cellInfo.row, cellInfo.column + 1), follower, count, cellInfos, neighbors);
			}

			if (!follower) {
				foreach (PSACellInfo neighbor in neighbors) {
					GetNeighborCells(neighbor, follower, count, cellInfos);
				}
			}
		}

		private void CheckCell(int mateType, PSACellInfo cellInfo, bool follower, int count, HashSet<GameCellInfo> cellInfos, HashSet<GameCellInfo> neighbors)
		{
			// While leftingColumn is set (it is -1 when unset), cells in that column and to its
			// right are excluded from groups.
			if (cellInfo == null || cellInfo.dirty || (gameGrid.leftingColumn != -1 && cellInfo.column >= gameGrid.leftingColumn)) {
				return;
			}

			if (cellInfo.cellStatus != GameCellStatus.Normal) {
				return;
			}

			bool connected = false;

			if (follower) {
			} else {
				if (cellInfo.isStar && cellInfo.starType > 0 && cellInfo.starType == mateType && !cellInfos.Contains(cellInfo)) {
					connected = true;
				}
			}

			if (connected) {
				cellInfos.Add(cellInfo);
				neighbors.Add(cellInfo);
			}
		}

		public void OnOpenOption()
		{
			UIManager.instance.OpenDialog(DialogType.Option);
		}

		/// <summary>
		/// Clears the selection, then runs the veto callbacks with a null cell and stops at the
		/// first one that clears open.
		/// </summary>
		public virtual void OnPressEmpty()
		{
			ClearSelection();

			if (onPreOpenCell != null) {
				var open = true;

				foreach (var callBack in onPreOpenCell) {
					if (callBack == null) {
						continue;
					}

					callBack(null, ref open);

					if (!open) {
						return;
					}
				}
			}
		}

		// Function to apply collected color to the selected color
		public void SetStarColor(int starType)
		{
			// The target cell comes from the inventory cursor. Choosing its current color only
			// logs a warning and costs nothing.
			PSACellCursor cursor = UIItemInventory.GetCursor();

			if (cursor == null) {
				return;
			}

			PSACellInfo cellInfo = gameGrid.GetCellInfo(cursor.row, cursor.column);

			if (cellInfo == null) {
				return;
			}

			if (cellInfo.subType == starType) {
				Debug.LogWarning("Pop-up boxes: Graffiti is not the same color");
				return;
			}

			cellInfo.starType = starType;
			UIDlgPainter.instance.OnHide();

			// Recoloring can create or remove groups, so the end of the stage is checked at once.
			if (CheckGameEnd()) {
				mGameEnded = true;
			}

			if (cursor) {
				gameGrid.RemoveMover(cursor);
				cursor = null;
			}

			// The cost grows with each use: 5, then 10, then 15 coins, and stays at 15 after that
			// because the scale is capped at 3.
			ItemManager.instance.coinItem.itemCount -= (5 * iCoinScale);
			iCoinScale += 1;

			if (iCoinScale > 3) {
				iCoinScale = 3;
			}
		}

		public virtual void OnPressCell(PSACellInfo cellInfo)
		{
			// Presses are ignored on cells that carry a mover, cells outside Playing, dirty,
			// popping or moving cells, and presses that a callback vetoes.
			if (cellInfo.mover) {
				return;
			}

			if (status != GameLogicStatus.Playing || cellInfo.dirty) {
				return;
			}

			if (cellInfo.isPopping || (cellInfo.cell && cellInfo.cell.isMoving)) {
				return;
			}

			if (onPreOpenCell != null) {
				var open = true;

				foreach (var callBack in onPreOpenCell) {
					if (callBack == null) {
						continue;
					}

					callBack(cellInfo, ref open);

					if (!open) {
						return;
					}
				}
			}

			gameGrid.ProcessedInput(false, cellInfo);

			// Advances the cell to the next color in starTypeOrder, skipping types above
			// maxStarTypes. With the order {4,5,2,1,3} and a maximum of 3, color 2 becomes 1, 1
			// becomes 3, and 3 wraps to 2. A color not found in the order starts from the first
			// entry.
			if ((canChangeStarWeather && cellInfo.cellType == GameCellType.Weather)
			    || (canChangeStarLetter && cellInfo.cellType == GameCellType.Letter)) {
				ClearSelection();

				var idx = -1;
				var n = starTypeOrder.Length;

				for (int i = 0; i < n; i++) {
					if (starTypeOrder[i] == cellInfo.starType) {
						idx = i;
						break;
					}
				}

				int starType;

				do {
					idx = (idx + 1) % n;
					starType = starTypeOrder[idx];
				}	while (starType > maxStarTypes);

				cellInfo.starType = starType;

				mCheckGameEnd = true;

				return;
			}

			// In single-click mode the first tap selects and pops together. In double-click mode
			// the first tap selects and a tap on a selected cell pops.
			if (!bDoubleClick) {
				singleClickPressed = true;
				bEnableButton = false;
				StartCoroutine(ProcessSingleClickSelectCell(cellInfo, true));

				if (DialogTutorialPanel.bTutorial) {
					if (DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 7) {
						DialogTutorialPanel.mInstance.Step8();
					} else if (DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 13) {
						DialogTutorialPanel.mInstance.Step14();
					}
				}
			} else if (cellInfo.isSelected) {
				if (DialogTutorialPanel.bTutorial) {
					if (DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 3) {
						DialogTutorialPanel.mInstance.Step4();
					}
				}

				StartCoroutine(ProcessPopCells(cellInfo));
				// lastPopCount was already updated by the time StartCoroutine returns, since
				// ProcessPopCells sets it before its first yield. The weather grant below reads
				// this stored size and uses the same tiers as CheckGameEnd.
				PlayerPrefs.SetString("StarCountDoubleCount", lastPopCount.ToString());

				if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) >= 8 && PlayerPrefs.GetString("UseWeather") == "No" && !isUseWeatherTool && !PSAWeather.bSingleWeather) {
					if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 8) {
						isUseWeatherTool = true;
						PSALogic.instance.weatherCell = 1;
						PSALogic.instance.SetWeather();
						PSALogic.instance.CheckGameEnd();
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 7) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 1) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 6) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 2) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 5) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 3) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 4) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 4) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 3) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 5) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 2) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 6) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 1) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 7) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					} else if (int.Parse(PlayerPrefs.GetString("StarCountDoubleCount")) - 8 > 0) {
						int useWeatherGetPer = UnityEngine.Random.Range(1, 10);

						if (useWeatherGetPer > 8) {
							isUseWeatherTool = true;
							PSALogic.instance.weatherCell = 1;
							PSALogic.instance.SetWeather();
							PSALogic.instance.CheckGameEnd();
						}
					}
				}
			} else {
				if (DialogTutorialPanel.bTutorial && DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 2) {
					DialogTutorialPanel.mInstance.Step3();
				}

				StartCoroutine(ProcessSelectCell(cellInfo));
			}
		}

		/// <summary>
		/// Re-enables input one second after a pop ends or is abandoned.
		/// </summary>
		public IEnumerator WaitEnableButton()
		{
			yield return new WaitForSeconds(1f);
			bEnableButton = true;
		}

		public static PSALogic mInstance;

		public static PSALogic instance {
			get {
				return mInstance;
			}
		}

		/// <summary>
		/// Hides the base property and returns the base grid cast to PSAGrid, or null if the grid
		/// is of another type.
		/// </summary>
		public new PSAGrid gameGrid {
			get {
				return base.gameGrid as PSAGrid;
			}
		}

		public List<GameAction> gameActions {
			get {
				return mGameActions;
			}
		}

		public bool checkGameEnd {
			get {
				return mCheckGameEnd;
			}
			set {
				mCheckGameEnd = value;
			}
		}

		public int poppingId {
			get {
				return mPoppingId;
			}
		}

		/// <summary>
		/// Setting this to zero while no cell is dirty triggers the grid's shift-left check.
		/// Changes made directly to mPopping skip that check.
		/// </summary>
		public int popping {
			get {
				return mPopping;
			}
			set {
				mPopping = value;

				if (mPopping == 0 && gameGrid.dirtyCells == 0) {
					gameGrid.CheckShiftLeft();
				}
			}
		}

		public bool isPopping {
			get {
				return mPopping != 0;
			}
		}

		public bool canUndo {
			get {
				return mGameActions.Count > 0;
			}
		}

		public bool undoing {
			get {
				return mUndoing;
			}
		}
	}
}
