/*
 * Options dialog. On Start it sets each toggle from the sound manager, the stored click mode and
 * the performance level, shows the SNS section unless the SNS manager is a dummy, and pauses a
 * running or ended game. Toggle callbacks write each setting back straight away. While the dialog
 * is open, Update re-pauses the grid whenever play runs unpaused, and OnDestroy unpauses it and
 * removes the login listeners added in Start. Giving up clears play data, ends the stage and moves
 * the stage logic to GameResult.
 */
using NorneFen;
using NorneFen.FX;
using NorneFen.UI;
using UnityEngine;

namespace PopStarArcade {
	public class UIDlgOption: UIDlgCommon {
		public UIToggle toggleBGM;
		public UIToggle toggleFXSound;
		public UIToggle toggleOneClick;
		public UIToggle toggleDoubleClick;
		public UIToggle toggleQHigh;
		public UIToggle toggleQMiddle;
		public UIToggle toggleQLow;
		public UILabel labelBGM;
		public UILabel labelFXSound;
		public GameObject objectSNS;
		public GameObject objectInGame;
		private bool onceOrDoubleClick;
		private bool optionLevelChange;

		protected override void Start() {
			/* BGM option */
			toggleBGM.value = SoundManager.instance.IsSoundOn(SoundType.BGM);
			/* FXSound option */
			toggleFXSound.value = SoundManager.instance.IsSoundOn(SoundType.FX);

			/* Click option */
			if (toggleOneClick && toggleDoubleClick) {
				// A stored 0 or a missing key means single click and 1 means double click,
				// matching what OnClickOnce and OnClickDouble write.
				bool singleClick = PlayerPrefs.GetInt("IsSingleClick") == 0 ? true : false;
				if (singleClick) {
					toggleOneClick.value = true;
				} else {
					toggleDoubleClick.value = true;
				}
			}

			/* Q option */
			if (PerfManager.instance.optionLevel == 0) {
				toggleQHigh.value = true;
			} else if (PerfManager.instance.optionLevel == 1) {
				toggleQMiddle.value = true;
			} else if (PerfManager.instance.optionLevel == 2) {
				toggleQLow.value = true;
			}

			if (objectSNS) {
				objectSNS.SetActive(!NorneFen.SNS.SNSManager.instance.isDummy);
			}
                        
			if (PSALogic.instance) {
				if (objectInGame) {
					objectInGame.SetActive(true);
				}

				// Pauses while play is running and also once the game has ended, so the grid is
				// paused under the dialog in both cases.
				if (PSALogic.instance.status == NorneFen.GGame.GameLogicStatus.Playing) {
					PSALogic.instance.gameGrid.PauseGame(true);
				}

				if (PSALogic.instance.CheckGameEnd()) {
					PSALogic.instance.gameGrid.PauseGame(true);
				}
			} else if (objectInGame) {
				objectInGame.SetActive(false);
			}

			if (LoginManager.instance) {
				LoginManager.instance.onLoggedIn.Add(OnLoggedIn);
				LoginManager.instance.onLoggedOut.Add(OnLoggedOut);
			}

		}

		protected override void OnDestroy() {
			base.OnDestroy();

			if (PSALogic.instance) {
				// Unpauses whenever a game exists, whether or not it was paused before the dialog
				// opened.
				PSALogic.instance.gameGrid.PauseGame(false);
			}

			if (LoginManager.instance) {
				LoginManager.instance.onLoggedIn.Remove(OnLoggedIn);
				LoginManager.instance.onLoggedOut.Remove(OnLoggedOut);
			}
		}

		protected virtual void Update() {
			// Pauses the grid again on any frame where play is running unpaused while the dialog
			// is up.
			if (PSALogic.instance && PSALogic.instance.status == NorneFen.GGame.GameLogicStatus.Playing && !PSALogic.instance.gameGrid.paused) {
				PSALogic.instance.gameGrid.PauseGame(true);
			}
		}

		private void OnLoggedIn() {
		}

		private void OnLoggedOut() {
			// A logout while this dialog is listening sends navigation back to the root.
			Navigation.instance.GoRoot();
		}

		public void OnClickLogOut() {
			LoginManager.instance.Logout(true);
		}
        
		public void OnClickLogIn() {
			LoginManager.instance.Login();
		}

		public void OnClickCS() {
			UIDlgNewMail dlg = UIManager.instance.OpenDialog<UIDlgNewMail>(DialogType.NewMail);
			dlg.recipient = NorneFen.SNS.SNSManager.instance.systemUser;
		}
        
		public void OnBGM() {
			SoundManager.instance.ToggleSound(SoundType.BGM, toggleBGM.value);
			if (labelBGM) {
				labelBGM.text = LocalizationManager.instance.Get(toggleBGM.value ? "Word/On" : "Word/Off");
			}
		}
        
		public void OnFXSound() {
			SoundManager.instance.ToggleSound(SoundType.FX, toggleFXSound.value);
			// The effects toggle switches FX, ambience and UI sounds together, while Start reads
			// only the FX state to set it.
			SoundManager.instance.ToggleSound(SoundType.Ambience, toggleFXSound.value);
			SoundManager.instance.ToggleSound(SoundType.UI, toggleFXSound.value);
			if (labelFXSound) {
				labelFXSound.text = LocalizationManager.instance.Get(toggleFXSound.value ? "Word/On" : "Word/Off");
			}
		}

		public void OnClickOnce() {
			// Acts only while this toggle is on, so a callback for it turning off writes nothing.
			// It sets both the saved preference and the live PSALogic flag.
			if (toggleOneClick && toggleOneClick.value) {
				if (!onceOrDoubleClick) {
					onceOrDoubleClick = true;
				}
				PlayerPrefs.SetInt("IsSingleClick", 0);
				PSALogic.bDoubleClick = false;
			}
		}

		public void OnClickDouble() {
			if (toggleDoubleClick && toggleDoubleClick.value) {
				if (!onceOrDoubleClick) {
					onceOrDoubleClick = true;
				}
				PlayerPrefs.SetInt("IsSingleClick", 1);
				PSALogic.bDoubleClick = true;
			}
		}

		public void OnQualityHigh() {
			// The quality handlers likewise act only for the selected toggle, setting level 0, 1
			// or 2.
			if (toggleQHigh.value) {
				if (!optionLevelChange) {
					optionLevelChange = true;
				}
				PerfManager.instance.optionLevel = 0;
			}
		}

		public void OnQualityMiddle() {
			if (toggleQMiddle.value) {
				if (!optionLevelChange) {
					optionLevelChange = true;
				}
				PerfManager.instance.optionLevel = 1;
			}
		}

		public void OnQualityLow() {
			if (toggleQLow.value) {
				if (!optionLevelChange) {
					optionLevelChange = true;
				}
				PerfManager.instance.optionLevel = 2;
			}
		}

		public void OnGiveup() {
			UIDlgCommon dlg = UIManager.instance.OpenDialog<UIDlgCommon>(DialogType.Common);
			dlg.title = string.Empty;
			dlg.text = "Dialog/Giveup/Content";
			dlg.AddLabelButton("Button/No", "Blue", true, null);
			dlg.AddLabelButton("Button/Yes", "Yellow", true, OnGiveupConfirm);
           
		}

		private void OnGiveupConfirm(UIDialogBase dlg, object arg) {
			// Saved play data is cleared and both dialogs are closed before the stage is ended and
			// the stage logic moves to GameResult.
			PSADataManager.instance.playData.ClearData();
			dlg.CloseDialog();
			CloseDialog();
          	
			PSADataManager.instance.gameData.EndStage();         
                       
			StageLogic.instance.EnterStatus(StageLogicStatus.GameResult);
		}
        
		public void OnMainMenu() {
			// Saves play data before going back after 0.5 seconds, whereas giving up clears it.
			PSADataManager.instance.playData.SaveData(false);
			Navigation.instance.GoBack(0.5f);
		}
        
		public void OnResume() {
			CloseDialog();
		}
	}
}
