/*
 * Runs the game's visual and audio effects in response to board events (cell pops, pop groups,
 * cell bonuses, undo, stage intro, bonus score) and to game and stage status changes. Coroutines
 * play the effects and add weather and clear bonuses into the score. Several of them raise
 * PSALogic.instance.waitGameEnd on entry and lower it when done, so the game logic can hold the
 * end of the game while effects still run. Achievements returned by MissionManager calls are
 * queued in mAchievements and shown one at a time by the ProcessAchievement loop started in Start.
 * The static instance property points at the component most recently awakened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.FX;
using NorneFen.GGame;
using NorneFen.Network;
using NorneFen.UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PopStarArcade
{
	public class GameFXManager : FXManager
	{
		static private GameFXManager mInstance;
		/// <summary>
		/// Indexed by (int)weather - 1, like weatherSpriteNames, so a weather value of 1 uses entry
		/// 0; entries past Length are simply not played.
		/// </summary>
		public GameFX[] weatherUiFx = {};
		public string[] weatherSpriteNames = { "Icon_Rain", "Icon_Snow" };
		public GameFX defaultWeather = new GameFX();

		public UIPanel fxPanelTopmost;
		public UIPanel fxPanelCell;
		public UIPanel fxPanelBG;
		public TweenColor flashScreen;

		protected WeatherEffect mWeather = WeatherEffect.None;

		public GameObject weatherScoreObject;
		public UISprite spriteWeather;
		public UILabel labelWeather;
		public GameCellScore weatherScoreFX;
		public UIGauge weatherGauge;

		public PopFX[] cellPopFX = {};
		public CellEventFX[] cellEventFX = {};
		public WeatherFX[] weatherFXs = {};

		public GameFX2 missionClearFX = new GameFX2();
		public GameCellScore missionScoreFX;
		public UIAchievementAlert achievementAlert;
		public GameFX achievementFX = new GameFX();

		public GameFX cellBonusFX = new GameFX();
		public GameCellScore allClearScore;
		public GameFX2 allClearFX = new GameFX2();
		public AudioClip audioBonus;
		public GameCellScore bonusScoreFX;
		/// <summary>
		/// Per-second fraction of the remaining bonus that ProcessBonusScore adds; minBonusRate is
		/// the smallest amount per second, so the count still finishes when little is left.
		/// </summary>
		public float bonusRate = 2.4F;
		public float minBonusRate = 3F;

		public GameFX stageSuccessFX = new GameFX();
		public GameFX2 stageClearFX = new GameFX2();
		public float stageMissionDelay = 1F;
		public float achievementDelay = 1F;

		public UIFlyTo flyTo;
		public GameFX letterFX = new GameFX();
		public ParticleSystem letterCoinFX;
		public ParticleSystem shuffleLabelFX;
		public ParticleSystem hammerLabelFX;
		public ParticleSystem brushLabelFX;
		public UIItemInventory inventory;
		public Transform letterItemTarget;
		public Vector3 letterPunchAmount = new Vector3(0F, 0.5F, 0F);
		public float letterPunchTime = 0.5F;
		public float letterPunchDelay = 0.1F;

		/// <summary>
		/// The last pop-group effect played; it is stopped before a new one starts, so at most one
		/// plays at a time.
		/// </summary>
		protected CellEventFX mCurrentFX;
		/// <summary>
		/// True while ProcessWeatherScore runs; StopWeather does nothing while it is set, so the
		/// weather effect being tallied is not cut short.
		/// </summary>
		private bool mProcessingWeatherScore;
		private WeatherFX mCurrentWeatherFX;
		private int mWeatherScore;
		private float mWeatherDuration;
		/// <summary>
		/// Whether stageClearFX is considered shown; ProcessClearStage keeps it in step with
		/// gameFactors.scoreGoaled.
		/// </summary>
		private bool mSucceeded;
		/// <summary>
		/// Reset on stage intro; stops ProcessCellChanged from replaying missionClearFX once the
		/// mission effect has been shown.
		/// </summary>
		private bool mMissionCleared;
		/// <summary>
		/// FIFO queue drained by ProcessAchievement; entries are added at the back and taken from
		/// index 0.
		/// </summary>
		private List<MissionData> mAchievements = new List<MissionData>();

		static public GameFXManager instance
		{
			get { return mInstance; }
		}

		public WeatherEffect weather
		{
			get { return mWeather; }
		}

		public int weatherScore
		{
			get { return mWeatherScore; }
			set
			{
				mWeatherScore = value;
				// "N0" formats the score with group separators and no decimals.
				if (labelWeather)
					labelWeather.text = mWeatherScore.ToString("N0");
			}
		}

		public float weatherDuration
		{
			get { return mWeatherDuration; }
		}

		public WeatherFX currentWeatherFX
		{
			get { return mCurrentWeatherFX; }
		}

		protected override void Awake()
		{
			// OnDestroy unregisters this same set of handlers.
			base.Awake();
			mInstance = this;

			EventManager.instance.RegisterHandler(EventType.Stage_Intro, OnStageIntro);
			EventManager.instance.RegisterHandler(EventType.Game_CellPop, OnCellPop);
			EventManager.instance.RegisterHandler(EventType.Game_PopCells, OnPopCells);
			EventManager.instance.RegisterHandler(EventType.Game_CellBonus, OnCellBonus);
			EventManager.instance.RegisterHandler(EventType.Game_UndoFinished, OnUndoFinished);
			EventManager.instance.RegisterHandler(EventType.Bonus_Score, OnBonusScore);

			// The weather panel and the alert template stay hidden until used; the template is
			// only cloned, never shown itself.
			if (weatherScoreObject)
				weatherScoreObject.SetActive(false);

			if (achievementAlert)
				achievementAlert.gameObject.SetActive(false);
		}

		protected virtual void Start()
		{
			PlayDefaultWeather();
			PSALogic.instance.onChangeStatus.Add(OnChangeStatus);
			PSALogic.instance.gameFactors.onScoreGoaled.Add(OnScoreGoal);
			StageLogic.instance.onChangeStatus.Add(OnChangeStageStatus);
			StartCoroutine(ProcessAchievement());
		}

		/// <summary>
		/// Each instance is checked first because other managers may already be destroyed when this
		/// one is torn down.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (EventManager.instance)
			{
				EventManager.instance.UnregisterHandler(EventType.Stage_Intro, OnStageIntro);
				EventManager.instance.UnregisterHandler(EventType.Game_CellPop, OnCellPop);
				EventManager.instance.UnregisterHandler(EventType.Game_PopCells, OnPopCells);
				EventManager.instance.UnregisterHandler(EventType.Game_CellBonus, OnCellBonus);
				EventManager.instance.UnregisterHandler(EventType.Game_UndoFinished, OnUndoFinished);
				EventManager.instance.UnregisterHandler(EventType.Bonus_Score, OnBonusScore);
			}
			if (PSALogic.instance)
			{
				PSALogic.instance.onChangeStatus.Remove(OnChangeStatus);
				if (PSALogic.instance.gameFactors)
					PSALogic.instance.gameFactors.onScoreGoaled.Remove(OnScoreGoal);
			}
			if (StageLogic.instance)
				StageLogic.instance.onChangeStatus.Remove(OnChangeStageStatus);
		}

		protected virtual void Update()
		{
			if (inventory)
				inventory.UpdateCursor();
		}

		public void AddAchievement(MissionData achievement)
		{
			mAchievements.Add(achievement);
		}

		public void AddAchievement(List<MissionData> achievements)
		{
			mAchievements.AddRange(achievements);
		}

		/// <summary>
		/// Endless loop that yields one frame while the queue is empty. With an alert template,
		/// each achievement waits for its alert's duration before the next one starts, and the
		/// clone is returned to the cache after hideDuration. Without a template, the loop does not
		/// yield between entries, so every queued achievement plays achievementFX in the same
		/// frame.
		/// </summary>
		public IEnumerator ProcessAchievement()
		{
			while (true)
			{
				if (mAchievements.Count > 0)
				{
					achievementFX.Play(this);
					MissionData achievement = mAchievements[0];
					mAchievements.RemoveAt(0);

					if (achievementAlert)
					{
						UIAchievementAlert alert = ObjectCacheManager.instance.Instantiate(achievementAlert);

						alert.achievement = achievement;
						alert.transform.SetParent(achievementAlert.transform.parent, false);
						alert.gameObject.SetActive(true);
						yield return new WaitForSeconds(alert.duration);
						ObjectCacheManager.instance.Return(alert.gameObject, alert.hideDuration);
					}
				}
				else
					yield return null;
			}
		}

		private void OnScoreGoal()
		{
			// Only acts when no effects hold the game end, nothing is popping, no floating score
			// is alive, and play is ongoing. Otherwise the check happens later through
			// ProcessCellChanged, which calls ProcessClearStage(true).
			if (PSALogic.instance.waitGameEnd == 0 &&
				!PSALogic.instance.isPopping &&
				GameCellScore.instanceCount == 0 &&
				PSALogic.instance.status == GameLogicStatus.Playing)
				StartCoroutine(ProcessClearStage(false));
		}

		/// <summary>
		/// Brings mSucceeded in line with scoreGoaled. If they already match, it does nothing. If
		/// the goal was lost, it only clears the flag; stopping the effect is left to
		/// OnUndoFinished. If the goal was newly reached, it plays stageClearFX and waits its
		/// pendingDelay. force skips the waitGameEnd check, which is needed because
		/// ProcessCellChanged raises that counter before calling this.
		/// </summary>
		public IEnumerator ProcessClearStage(bool force)
		{
			if (!force && PSALogic.instance.waitGameEnd != 0)
				yield break;
			if (!PSALogic.instance || mSucceeded == PSALogic.instance.gameFactors.scoreGoaled)
				yield break;
			if (mSucceeded)
				mSucceeded = false;
			else if (!mSucceeded && stageClearFX != null)
			{
				mSucceeded = true;
				stageClearFX.Play(this);
				yield return new WaitForSeconds(stageClearFX.pendingDelay);
			}
		}

		public void PlayDefaultWeather()
		{
			mWeather = WeatherEffect.None;
			defaultWeather.Play(this);
		}

		public void StopWeather()
		{
			if (mProcessingWeatherScore)
				return;
			if (mCurrentWeatherFX != null)
				mCurrentWeatherFX.duration = 0F;
		}

		public void PlayWeatherScore()
		{
			StartCoroutine(ProcessWeatherScore());
		}

		/// <summary>
		/// Raises waitGameEnd until the score is added. While the gauge drains at -10 per second,
		/// the score accrues at ten times scorePerSecond, with the fractional part carried over.
		/// For example, at 30 per second and 0.016 s frames, frame one yields 4.8, adding 4 and
		/// carrying 0.8; frame two yields 5.6, adding 5 and carrying 0.6. The gauge rate is then
		/// reset to -1.
		/// </summary>
		private IEnumerator ProcessWeatherScore()
		{
			Logger.Log("GameFXManager.ProcessWeatherScore()");
			mProcessingWeatherScore = true;
			++PSALogic.instance.waitGameEnd;
			if (weatherGauge)
			{
				float scorePerSecond = mCurrentWeatherFX != null ? mCurrentWeatherFX.scorePerSecond : 0;
				float floatValue = 0F;

				weatherGauge.deltaPerSecond = -10F;
				while (weatherGauge.value > 0F)
				{
					yield return null;
					floatValue += scorePerSecond * Time.deltaTime * 10F;
					int intValue = Mathf.FloorToInt(floatValue);

					weatherScore += intValue;
					floatValue -= intValue;
				}
				weatherGauge.deltaPerSecond = -1F;
			}

			float elapsed = 0;
			// Waits at most 8 seconds for the weather effect to end, then for every floating
			// weather score to finish.
			while (mCurrentWeatherFX != null && mCurrentWeatherFX.isAlive)
			{
				yield return null;
				elapsed += Time.deltaTime;
				if (elapsed > 8F)
					break;
			}
			while (UIWeatherScore.playingInstances > 0)
				yield return null;

			mCurrentWeatherFX = null;

			if (weatherScore > 0)
			{
				if (weatherScoreFX)
				{
					// With a floating score prefab, the score is added with the third flag set and
					// play data is saved before the number flies up from the label.
					PSALogic.instance.gameFactors.AddScore(weatherScore, PSAScoreType.Weather, true);
					ManagerBase<PSADataManager>.instance.playData.SaveData(true);
					GameCellScore score = ObjectCacheManager.instance.Instantiate(weatherScoreFX, weatherScoreObject.transform.parent, false);
					score.transform.position = labelWeather.transform.position;
					score.score = weatherScore;
					score.gameObject.SetActive(true);
					yield return new WaitForSeconds(score.moveTime + 0.1F);
				}
				else
				{
					PSALogic.instance.gameFactors.AddScore(weatherScore, PSAScoreType.Weather, false);
				}
			}

			// Lowered before the 2-second pause and the fade, so only the tally holds the game
			// end, not the UI cleanup.
			--PSALogic.instance.waitGameEnd;

			yield return new WaitForSeconds(2F);

			foreach (GameFX fx in weatherUiFx)
				fx.Stop();

			if (weatherScoreObject)
			{
				UIWidget weatherWidget = weatherScoreObject.GetComponent<UIWidget>();

				if (weatherWidget)
				{
					elapsed = 0F;
					while (elapsed < 1F)
					{
						yield return null;
						elapsed += Time.deltaTime;
						weatherWidget.alpha = 1F - elapsed / 1F;
					}
					// Alpha returns to 1 after the one-second fade and the object is then
					// deactivated, so the next OpenWeatherScore shows the panel fully opaque.
					weatherWidget.alpha = 1F;
				}
				weatherScoreObject.SetActive(false);
			}

			List<MissionData> achievements = new List<MissionData>();

			// MissionManager fills the list and returns true when the weather end produced
			// achievements.
			if (ManagerBase<MissionManager>.instance.StopWeather(achievements))
				AddAchievement(achievements);
			mProcessingWeatherScore = false;
		}

		/// <summary>
		/// Shows the weather panel with an empty gauge without starting any weather effect.
		/// </summary>
		public void OpenWeatherScore(WeatherEffect weather)
		{
			int weatherIndex = (int)weather - 1;

			if (spriteWeather)
				spriteWeather.spriteName = weatherSpriteNames[weatherIndex];
			if (weatherIndex < weatherUiFx.Length)
				weatherUiFx[weatherIndex].Play(this);
			if (weatherScoreObject)
				weatherScoreObject.SetActive(true);
			if (weatherGauge)
				weatherGauge.value = 0F;
		}

		/// <summary>
		/// Uses the first WeatherFX whose weather matches; with no match nothing changes. The gauge
		/// starts at the given duration. resume skips the StartWeather mission report, so a resumed
		/// weather does not count as a new one. The UI effect is not restarted if it is already
		/// playing.
		/// </summary>
		public void PlayWeather(WeatherEffect weather, float duration, bool resume)
		{
			foreach (WeatherFX fx in weatherFXs)
			{
				if (fx.weather == weather)
				{
					mCurrentWeatherFX = fx;
					defaultWeather.Stop();
					mWeather = weather;
					mWeatherDuration = duration;

					int weatherIndex = (int)weather - 1;

					if (weatherScoreObject)
						weatherScoreObject.SetActive(true);
					if (spriteWeather)
						spriteWeather.spriteName = weatherSpriteNames[weatherIndex];
					if (weatherIndex < weatherUiFx.Length && !weatherUiFx[weatherIndex].isPlaying)
						weatherUiFx[weatherIndex].Play(this);
					fx.duration = duration;
					fx.Play(this);
					if (weatherGauge)
						weatherGauge.value = duration;

					List<MissionData> achievements = new List<MissionData>();

					if (!resume && ManagerBase<MissionManager>.instance.StartWeather(achievements))
						AddAchievement(achievements);
					break;
				}
			}
		}

		public void PlayAllClear()
		{
			StartCoroutine(ProcessAllClear());
		}

		public IEnumerator ProcessAllClear()
		{
			allClearFX.Play(this);
			yield return new WaitForSeconds(allClearFX.pendingDelay);
			allClearFX.Stop();
		}

		public void FlashScreen(float duration)
		{
			if (flashScreen)
			{
				flashScreen.duration = duration;
				// Restarts the tween from its first frame even if a flash is already running.
				flashScreen.ResetToBeginning();
				flashScreen.enabled = true;
			}
		}

		private void OnCellBonus(EventType eventType, object arg)
		{
			PSACell cell = arg as PSACell;

			// The shared bonus effect is re-parented to the cell it plays on.
			cellBonusFX.parent = cell.transform;
			cellBonusFX.Play(this);
		}

		private void OnUndoFinished(EventType eventType, object arg)
		{
			// Undo brought the score back below the target, so the stage-clear effect is taken
			// down.
			if (PSALogic.instance.gameFactors.targetScore > PSALogic.instance.gameFactors.score)
				stageClearFX.Stop();
		}

		private void OnStageIntro(EventType eventType, object arg)
		{
			mMissionCleared = false;
			weatherScore = 0;
			mWeatherDuration = 0;
			stageClearFX.Stop();
			missionClearFX.Stop();
		}

		private void OnCellPop(EventType eventType, object arg)
		{
			PSACell cell = arg as PSACell;

			if (cell == null)
				return;

			PSACellInfo cellInfo = cell.cellInfo;

			// A weather applied to the cell takes precedence over the cell's own weather.
			if (cellInfo.affectedWeather != WeatherEffect.None)
				PlayCellPop(cellInfo.starType, cellInfo.popNumber, cellInfo.affectedWeather, cell.transform);
			else
				PlayCellPop(cellInfo.starType, cellInfo.popNumber, cellInfo.weather, cell.transform);
		}

		/// <summary>
		/// Picks the PopFX with the highest popNumber not above the given one; if none qualifies,
		/// nothing plays. For example, with entries 1, 5 and 10 and popNumber 7, entry 5 is chosen,
		/// deltaStep is 2, and it plays at volume + 2·deltaVolume and pitch + 2·deltaPitch.
		/// </summary>
		public void PlayCellPop(int starType, int popNumber, WeatherEffect weather, Transform parent)
		{
			PopFX selectedFx = null;

			foreach (PopFX fx in cellPopFX)
			{
				if (fx.popNumber > popNumber)
					continue;
				if (selectedFx == null || selectedFx.popNumber < fx.popNumber)
					selectedFx = fx;
			}
			if (selectedFx == null)
				return;

			int deltaStep = popNumber - selectedFx.popNumber;

			selectedFx.parent = parent;
			selectedFx.Play(this, starType, weather,
					selectedFx.volume + selectedFx.deltaVolume * deltaStep, selectedFx.pitch + selectedFx.deltaPitch * deltaStep);
		}

		public void PostCellChanged()
		{
			StartCoroutine(ProcessCellChanged());
		}

		/// <summary>
		/// Holds the game end throughout. A mission that the check newly clears runs the full
		/// accomplished sequence. A mission the manager already marks cleared, but whose effect has
		/// not been shown, only plays the effect and waits. The stage-clear check runs last in both
		/// cases.
		/// </summary>
		private IEnumerator ProcessCellChanged()
		{
			++PSALogic.instance.waitGameEnd;
			if (ManagerBase<MissionManager>.instance.CheckStageMissionClear())
				yield return StartCoroutine(ProcessMissionAccomplished(true));
			else if (ManagerBase<MissionManager>.instance.stageMissionCleared && !mMissionCleared)
			{
				mMissionCleared = true;
				missionClearFX.Play(this);
				yield return new WaitForSeconds(stageMissionDelay);
			}
			yield return StartCoroutine(ProcessClearStage(true));
			--PSALogic.instance.waitGameEnd;
		}

		private void OnPopCells(EventType eventType, object args)
		{
			PSACellInfo cellInfo = args as PSACellInfo;

			if (cellInfo == null)
				return;
			StartCoroutine(ProcessPopCells(cellInfo));
		}

		/// <summary>
		/// Holds the game end through the whole sequence, including the nested ProcessCellChanged.
		/// </summary>
		private IEnumerator ProcessPopCells(PSACellInfo cellInfo)
		{
			++PSALogic.instance.waitGameEnd;

			CellEventFX selectedFx = null;

			// Chooses the effect with the largest popCount not above popNumber; among equal
			// popCounts, the later entry wins.
			foreach (CellEventFX fx in cellEventFX)
			{
				if (fx.popCount > cellInfo.popNumber)
					continue;
				if (selectedFx != null && selectedFx.popCount > fx.popCount)
					continue;
				selectedFx = fx;
			}

			if (selectedFx != null)
			{
				if (mCurrentFX != null)
					mCurrentFX.Stop();
				mCurrentFX = selectedFx;
				mCurrentFX.Play(this, cellInfo.starType);
				yield return new WaitForSeconds(mCurrentFX.pendingDelay);
			}

			if (ManagerBase<MissionManager>.instance.CheckStageMissionPopCount(cellInfo.starType, cellInfo.popNumber))
				yield return StartCoroutine(ProcessMissionAccomplished(true));

			List<MissionData> achievements = new List<MissionData>();

			if (ManagerBase<MissionManager>.instance.EndPop(achievements, cellInfo.popNumber))
				AddAchievement(achievements);
			yield return StartCoroutine(ProcessCellChanged());
			--PSALogic.instance.waitGameEnd;
		}

		/// <summary>
		/// Plays the effect and, when addScore is set, spawns a floating number showing
		/// mission.score at the mission label. Achievements from EndStageMission are queued after
		/// stageMissionDelay.
		/// </summary>
		public IEnumerator ProcessMissionAccomplished(bool addScore)
		{
			MissionData mission = ManagerBase<MissionManager>.instance.stageMission;

			mMissionCleared = true;
			missionClearFX.Play(this);
			if (addScore)
			{
				GameCellScore score = ObjectCacheManager.instance.Instantiate(missionScoreFX);

				score.transform.position = PSALogic.instance.missionItem.labelScore.transform.position;
				score.score = mission.score;
				score.transform.SetParent(missionScoreFX.transform.parent, false);
				score.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(stageMissionDelay);

			List<MissionData> achievements = new List<MissionData>();

			if (ManagerBase<MissionManager>.instance.EndStageMission(achievements))
				AddAchievement(achievements);
		}

		private void OnBonusScore(EventType eventType, object arg)
		{
			StartCoroutine(ProcessBonusScore((int)arg));
		}

		/// <summary>
		/// Each frame, the step is the larger of minBonusRate·dt and the remainder·bonusRate·dt,
		/// clamped so the total never passes bonus. For example, with bonus 1000, rate 2.4 and dt
		/// 0.02, the first step is max(0.06, 48) = 48. The integer added is the float target
		/// originScore + addedBonus minus the current score, so fractions carry across frames. The
		/// loop exits on the frame after the remainder reaches zero, when the step is 0.
		/// </summary>
		private IEnumerator ProcessBonusScore(int bonus)
		{
			PSAFactors gameFactors = PSALogic.instance.gameFactors;
			float originScore = gameFactors.score;
			UILabel labelBonus = PSALogic.instance.labelBonus;
			float prevBonus = 0;
			float addedBonus = 0;

			yield return new WaitForSeconds(0.5F);
			while (true)
			{
				float score = Mathf.Max(minBonusRate * Time.deltaTime, (bonus - addedBonus) * bonusRate * Time.deltaTime);

				if (score + addedBonus > bonus)
					score = bonus - addedBonus;
				prevBonus = addedBonus;
				addedBonus += score;
				int addScore = (int)(originScore + addedBonus - gameFactors.score);

				labelBonus.text = Mathf.CeilToInt(bonus - addedBonus).ToString("N0");
				gameFactors.AddScore(addScore, PSAScoreType.ClearBonus, false);
				// The sound plays only on frames that add at least one whole point.
				if (addScore > 0 && audioBonus)
					SoundManager.instance.PlaySound(audioBonus, SoundType.FX);
				if (score == 0)
					break;
				yield return null;
			}
			yield return new WaitForSeconds(0.5F);
			if (PSALogic.instance.objectBonus)
				PSALogic.instance.objectBonus.SetActive(false);
		}

		private void OnChangeStatus(GameLogicStatus prevStatus, GameLogicStatus nextStatus)
		{
			if (nextStatus == GameLogicStatus.Success)
				stageSuccessFX.Play(this);
		}

		private void OnChangeStageStatus(StageLogicStatus prevStatus, StageLogicStatus nextStatus)
		{
			// Leaving the result screen hides the success effect started in OnChangeStatus.
			if (prevStatus == StageLogicStatus.StageResult)
				stageSuccessFX.Stop();
		}

		public void CompleteLetter()
		{
			StartCoroutine(ProcessCompleteLetter());
		}

		/// <summary>
		/// Shows every opened letter, then punches each one in turn, letterPunchDelay apart, before
		/// the coin reward, the fly-to animation and the log request. The letter message is hidden
		/// only after all of this.
		/// </summary>
		private IEnumerator ProcessCompleteLetter()
		{
			UISprite[] sprites = PSALogic.instance.spriteLettersOpened;

			for (int i = 0; i < sprites.Length; ++i)
				sprites[i].gameObject.SetActive(true);
			letterFX.Play(this);
			for (int i = 0; i < sprites.Length; ++i)
			{
				iTween.PunchPosition(sprites[i].gameObject, letterPunchAmount, letterPunchTime);
				yield return new WaitForSeconds(letterPunchDelay);
			}

			ItemTemplate item = ItemManager.instance.coinItem.itemTemplate;

			if (!item)
				Debug.LogException(new Exception("GameFXManager.ProcessCompleteLetter() exception : no letter item !!!"));
			PSALogic.instance.ResetLetter();
			InventoryManager.instance.SetPlayerCoins(2);
			InventoryManager.instance.UpdateInventoryLabels((int)ZPLAYUIType.InGame);
			if (letterCoinFX)
				letterCoinFX.Play(true);
			yield return StartCoroutine(UIFlyTo.ProcessPlay(flyTo, item.shopSmallIconName));
			PHLogCount.instance.RequestLogCount(item.itemName, "LetterComplete", string.Empty, 1, ItemManager.instance.coinItem.itemCount);
			PSALogic.instance.HideLetterMessage();
		}

		public void GiveCoin()
		{
			StartCoroutine(ProcessGiveCoin());
		}

		private IEnumerator ProcessGiveCoin()
		{	
			yield return new WaitForSeconds(1.0F);
			if (letterCoinFX)
				letterCoinFX.Play(true);
		}

        public void GiveShuffle()
        {
            StartCoroutine(ProcessGiveShuffle());
        }

        /// <summary>
        /// Runs only if the field is already set. After 0.5 s it finds the particle object under
        /// inventory slot (0,0), activates it, replaces the field with that object's ParticleSystem
        /// and plays it. GiveHammer and GiveBrush do the same for slots (0,1) and (0,2).
        /// </summary>
        private IEnumerator ProcessGiveShuffle()
        {   
            yield return new WaitForSeconds(0.5F);
            if (shuffleLabelFX)
            {
                GameObject go = GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Bottom)/GameUI/ItemSlots/Item.Inventory/UIInventoryItem (0,0)/Sprite (Icon)/Item_Coin_UI");
                go.SetActive(true);
                shuffleLabelFX = go.GetComponent<ParticleSystem>();
                shuffleLabelFX.Play(true);
            }
        }

        public void GiveHammer()
        {
            StartCoroutine(ProcessGiveHammer());
        }

        private IEnumerator ProcessGiveHammer()
        {
            yield return new WaitForSeconds(0.5F);
            if (hammerLabelFX)
            {
                GameObject go = GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Bottom)/GameUI/ItemSlots/Item.Inventory/UIInventoryItem (0,1)/Sprite (Icon)/Item_Coin_UI");
                go.SetActive(true);
                hammerLabelFX = go.GetComponent<ParticleSystem>();
                hammerLabelFX.Play(true);
            }
        }

        public void GiveBrush()
        {
            StartCoroutine(ProcessGiveBrush());
        }

        private IEnumerator ProcessGiveBrush()
        {
            yield return new WaitForSeconds(0.5F);
            if (brushLabelFX)
            {
                GameObject go = GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Bottom)/GameUI/ItemSlots/Item.Inventory/UIInventoryItem (0,2)/Sprite (Icon)/Item_Coin_UI");
                go.SetActive(true);
                brushLabelFX = go.GetComponent<ParticleSystem>();
                brushLabelFX.Play(true);
            }
        }
	}
}
