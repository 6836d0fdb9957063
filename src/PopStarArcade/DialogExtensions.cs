/*
 * Defines several dialog components built on a shared dialog base. The result dialog reads the
 * final score, target score, stage, weekly best and lifetime best from game singletons. A
 * coroutine then stages the reveal: score-tier badges, a stage intro, a counting score and a
 * high-score intro, and only then shows the result panel. Sharing captures a screenshot and plays
 * photo and share tweens. The mail dialogs filter the mailbox by sender kind and compose mail with
 * an optional heart or coin attachment, while the notice dialogs fill their title and text from
 * notice data.
 */
using System.Collections;
using UnityEngine;
using NorneFen;
using NorneFen.FX;
using NorneFen.UI;

namespace PopStarArcade {
	public class UIDlgGameResult : UIDialogBase {
		public UILabel targetScore;
		public UILabel gameStage;
		public UILabel gameScore;
		public UILabel highScore;
		public UITexture textureSelf;
		/// <summary>
		/// These arrays start empty, so the foreach loops in ProcessResult run zero times when
		/// nothing is assigned in the scene.
		/// </summary>
		public GameObject[] objectNormalScore = new GameObject[0];
		public GameObject[] objectHighScore = new GameObject[0];
		public GameObject[] objectLifeHighScore = new GameObject[0];
		public GameObject[] objectWeekHighScore = new GameObject[0];
		/// <summary>
		/// All delays are in seconds. For each intro, stageDelay and highScoreDelay are the whole
		/// pause, and the intro's showTime passes before its sound plays.
		/// </summary>
		public float initDelay = 1.5f;
		public float stageDelay = 1.0f;
		public float scoreDelay = 0.5f;
		public float highScoreDelay = 1.0f;
		/// <summary>
		/// This is the target length of the score count-up, because the count speed is finalScore /
		/// scoringTime points per second.
		/// </summary>
		public float scoringTime = 2.0f;
		public iTweenDebut stageDebut;
		public iTweenDebut highScoreDebut;
		public AudioClip audioScore;
		public AudioClip audioDebut;
		public AudioClip audioHighScore;
		public GameObject objectResult;
		public GameObject objectShare;
		public float delayShare = 0.1f;
		public AudioClip audioPhoto;
		public float delayPhoto = 1.0f;
		public UITweener[] photoTweeners = new UITweener[0];
		public UITweener[] shareTweeners = new UITweener[0];
		private string imgName;
		/// <summary>
		/// Screenshot folder under the persistent data path, set in Awake with a trailing slash;
		/// ProcessShare creates it and clears old PNGs from it.
		/// </summary>
		private string path;
		public UIButton shareQQ;
		public UIButton shareQQZone;
		public UIButton shareWeiXin;
		public UIButton shareWeiXinMoments;


		protected override void Awake() {
			base.Awake();
			path = Application.persistentDataPath + "/ShareImg/";
		}

		protected override void Start() {
			base.Start();

			// The coroutine fills every label before its first wait, so the dialog shows target,
			// stage and best scores at once while the score starts at "0".
			StartCoroutine(ProcessResult());

			EventDelegate.Add(shareQQ.onClick, OnClickQQ);
			EventDelegate.Add(shareQQZone.onClick, OnClickQQZone);
			EventDelegate.Add(shareWeiXin.onClick, OnClickWeChat);
			EventDelegate.Add(shareWeiXinMoments.onClick, OnClickWeChatMoments);

			// The four share buttons are activated for either of the two recognized snsType
			// values. For any other value, their active state stays as set in the scene.
			if (NorneFen.SNS.SNSManager.instance.snsType == "SNSQQ")
			{
				shareQQ.gameObject.SetActive(true);
				shareQQZone.gameObject.SetActive(true);
				shareWeiXin.gameObject.SetActive(true);
				shareWeiXinMoments.gameObject.SetActive (true);
			}
			else if (NorneFen.SNS.SNSManager.instance.snsType == "WeChat") {
				shareQQ.gameObject.SetActive(true);
				shareQQZone.gameObject.SetActive(true);
				shareWeiXin.gameObject.SetActive(true);
				shareWeiXinMoments.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Fills the labels at once, picks the score-tier badges, and then reveals the stage, the
		/// counting score and the high score in sequence. objectResult is shown only after the last
		/// wait.
		/// </summary>
		IEnumerator ProcessResult() {
			int finalScore = PSALogic.instance.gameFactors.finalScore;
			// The weekly best decides normal versus high score, while the lifetime badge compares
			// against stats.maxScore.
			int maxScore = PSADataManager.instance.gameData.weekMaxScore;

			objectResult.SetActive(false);
			objectShare.SetActive(false);

			if (textureSelf) {
				UIManager.instance.LoadTexture (NorneFen.SNS.SNSManager.instance.selfUser.pictureURL,
					textureSelf, null);
			}

			if (targetScore) {
				targetScore.text = PSALogic.instance.gameFactors.targetScore.ToString("N0");
			}

			if (highScore) {
				highScore.text = maxScore.ToString("N0");
			}

			if (gameStage) {
				gameStage.text = StageLogic.instance.stage.ToString("N0");
			}

			if (gameScore) {
				gameScore.text = "0";
			}

			// A score below the weekly best is normal. Otherwise it is a high score, marked
			// lifetime if it reaches stats.maxScore and weekly if not. Example with weekly 5000
			// and lifetime 9000: a final of 6000 gives the weekly badge, 9000 gives the lifetime
			// badge, and 4000 gives the normal badge only.
			bool isNormalScore = maxScore > finalScore;
			bool isLifeBest = finalScore >= PSADataManager.instance.gameData.stats.maxScore;
			bool isWeekBest = !isNormalScore && !isLifeBest;

			foreach (GameObject go in objectNormalScore) {
				go.SetActive(isNormalScore);
			}

			foreach (GameObject go in objectHighScore) {
				go.SetActive(!isNormalScore);
			}

			foreach (GameObject go in objectLifeHighScore) {
				go.SetActive(isLifeBest);
			}

			foreach (GameObject go in objectWeekHighScore) {
				go.SetActive(isWeekBest);
			}

			yield return new WaitForSeconds(initDelay);

			if (stageDebut) {
				stageDebut.gameObject.SetActive(true);

				// With a debut sound, the wait splits around the sound. The sound plays showTime
				// seconds after the intro is activated, and the remaining wait makes the total up
				// to stageDelay.
				if (audioDebut) {
					yield return new WaitForSeconds(stageDebut.showTime);
					SoundManager.instance.PlaySound(audioDebut, SoundType.UI);
					yield return new WaitForSeconds(stageDelay - stageDebut.showTime);
				} else {
					yield return new WaitForSeconds(stageDelay);
				}
			}

			if (gameScore) {
				// Scores under 1000 count at double speed. Example: with a final of 600 and
				// scoringTime 2, the speed is 300 and then 600 points per second, so the count
				// finishes in about one second.
				float scoreSpeed = finalScore / scoringTime;

				if (finalScore < 1000) {
					scoreSpeed *= 2.0f;
				}

				float score = 0;

				// With a final score of 0 the loop is skipped and the label goes straight to the
				// final text. The score sound plays once on every frame of the count.
				while (score < finalScore) {
					gameScore.text = score.ToString("N0");
					yield return null;
					// Each step is clamped to at most finalScore. The last step may overshoot,
					// which is why the exact value is written after the loop.
					score += Mathf.Clamp(scoreSpeed * Time.deltaTime, 0, finalScore);

					if (audioScore) {
						SoundManager.instance.PlaySound(audioScore, SoundType.UI);
					}
				}

				gameScore.text = finalScore.ToString("N0");
				yield return new WaitForSeconds(scoreDelay);
			}

			// Uses the same test as the high-score badges, so the intro plays whenever the weekly
			// best is matched or beaten.
			if (highScoreDebut && maxScore <= finalScore) {
				highScoreDebut.gameObject.SetActive(true);
					
				if (audioDebut) { 
					yield return new WaitForSeconds(highScoreDebut.showTime);
					SoundManager.instance.PlaySound(audioDebut, SoundType.UI);
					yield return new WaitForSeconds(highScoreDelay - highScoreDebut.showTime);
				} else {
					yield return new WaitForSeconds(highScoreDelay);
				}

				if (audioHighScore) {
					SoundManager.instance.PlaySound(audioHighScore, SoundType.UI);
				}
			}

			// The result panel hidden at the start appears only after every reveal step has
			// finished.
			objectResult.SetActive(true);
		}

		/// <summary>
		/// Started by OnClickShare. It swaps the result panel for the share panel and waits one
		/// frame before capturing. It then plays the photo tweens after delayShare and the share
		/// tweens delayPhoto seconds later.
		/// </summary>
		IEnumerator ProcessShare() {
			imgName = null;
			objectResult.SetActive(false);
			objectShare.SetActive(true);

			yield return null;

			// Share
			try {
				if(System.IO.File.Exists(path) == false) {
					System.IO.Directory.CreateDirectory(path);
				}

				System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);

				// The "shareImg" preference holds the last capture's name. While it is set, every
				// PNG in the folder is deleted and the key is cleared before a new capture is
				// made.
				if (string.IsNullOrEmpty(PlayerPrefs.GetString("shareImg")) == false)
				{
					foreach (System.IO.FileInfo f in dir.GetFiles("*.png"))
					{
						f.Delete();
					}
					PlayerPrefs.DeleteKey("shareImg");
				}

				// The file name is the time in milliseconds since the 1970 epoch, both sides taken
				// in local time, rounded away from zero. For example, a span of 1.5 ms rounds to 2
				// and gives "2.png".
				System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
				System.DateTime nowTime = System.DateTime.Now;
				System.TimeSpan span = nowTime - startTime;
				long unixTime = (long)System.Math.Round(span.TotalMilliseconds, System.MidpointRounding.AwayFromZero);

				imgName = unixTime + ".png";
				Application.CaptureScreenshot("ShareImg/" + imgName);
				// The stored name makes the next share run delete this capture before making its
				// own.
				PlayerPrefs.SetString("shareImg", imgName);
			} catch (System.Exception e) {
				Debug.LogError(e.ToString());
			}

			yield return new WaitForSeconds(delayShare);

			if (audioPhoto) {
				SoundManager.instance.PlaySound(audioPhoto, SoundType.UI);
			}

			// Photo tweens are activated and replayed from the start, so sharing again restarts
			// them. Share tweens below are enabled instead of activated.
			foreach (UITweener tweener in photoTweeners) {
				tweener.gameObject.SetActive(true);
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}

			yield return new WaitForSeconds(delayPhoto);

			foreach (UITweener tweener in shareTweeners) {
				tweener.enabled = true;
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}

		public void OnClickClose() {
			CloseDialog();
		}

		public void OnClickExit() {
			Navigation.instance.GoBack();
		}

		public void OnClickRetry() {
			// The dialog closes before the stage logic moves to WaitRetry.
			CloseDialog();
			StageLogic.instance.EnterStatus(StageLogicStatus.WaitRetry);
		}

		public void OnClickQQ()
		{
			Debug.LogWarning("DEPRECATED CODE REACHED");
		}

		public void OnClickQQZone() {
			Debug.LogWarning("DEPRECATED CODE REACHED");
		}

		public void OnClickWeChat() {
			Debug.LogWarning("DEPRECATED CODE REACHED");
		}

		public void OnClickWeChatMoments() {
			Debug.LogWarning("DEPRECATED CODE REACHED");
		}

		public void OnClickShare() {
			StartCoroutine(ProcessShare());
		}

		public void OnPublishOK() {
			// Both success handlers open the same common dialog, with no title, no close button
			// and a single OK button.
			UIDlgCommon dlg = UIManager.instance.OpenDialog<UIDlgCommon>(DialogType.Common);
			dlg.title = string.Empty;
			dlg.showCloseButton = false;
			dlg.text = "Message/ShareSucceeded";
			dlg.AddLabelButton("Button/OK", true, null);
		}

		public void OnToFriendOK() {
			UIDlgCommon dlg = UIManager.instance.OpenDialog<UIDlgCommon>(DialogType.Common);
			dlg.title = string.Empty;
			dlg.showCloseButton = false;
			dlg.text = "Message/ShareSucceeded";
			dlg.AddLabelButton("Button/OK", true, null);
		}
	}

	public class UIDlgInvitation: UIDialogBase {
		public void OnClickAddFriend() {
		}
	}

	public class UIDlgLevelInfo : UIDialogBase {
	}

	public class UIDlgMailbox: NorneFen.UI.UIDlgMailbox {
		protected override void Awake() {
			base.Awake();
			// The mailbox opens on friends' mail. The two filter handlers below flip the
			// excludeSystem/excludeFriends pair and refresh the list.
			mailList.excludeSystem = true;
			mailList.excludeFriends = false;
		}

		public void OnSendMailToSystem() {
			// Addresses a new mail to the system user. The success callback added here does
			// nothing further.
			UIDlgNewMail dlg = UIManager.instance.OpenDialog<UIDlgNewMail>(DialogType.NewMail);
			dlg.recipient = NorneFen.SNS.SNSManager.instance.systemUser;
			dlg.onSendSuccess.Add(OnSendSuccess);
		}

		private void OnSendSuccess() {
		}

		public void OnClickFilterFriends() {
			mailList.excludeSystem = true;
			mailList.excludeFriends = false;
			mailList.RefreshMailList();
		}

		public void OnClickFilterCS() {
			mailList.excludeSystem = false;
			mailList.excludeFriends = true;
			mailList.RefreshMailList();
		}
	}

	/// <summary>
	/// A toggle picks a heart (off) or coin (on) attachment, and the coin count comes from the
	/// input field. OnSend passes the message, item template and count to the mail manager, whose
	/// send callback closes the dialog or shows an error.
	/// </summary>
	public class UIDlgNewMail : UIDlgCommon {
		public UILabel labelRecipient;
		public UILabel labelMessage;
		public UIToggleSlider toggleItem;
		public UIInput inputItemCount;
		public GameObject objectItemCount;
		public GameObject objectItem;

		private NorneFen.SNS.SNSUser mRecipient;
		public NorneFen.EventDelegates0 onSendSuccess = new NorneFen.EventDelegates0();

		[DataObservable]
		public NorneFen.SNS.SNSUser recipient {
			get { return mRecipient; }
			// Same-value assignments are ignored. For a new recipient, the setter calls
			// UpdateData, shows the name (empty for null) and hides the item picker for the system
			// user.
			set {
				if (mRecipient == value) {
					return;
				}
				mRecipient = value;
				if (mRecipient != null) {
					mRecipient.UpdateData();
				}

				if (labelRecipient) {
					labelRecipient.text = mRecipient != null ? mRecipient.name : string.Empty;
				}

				if (objectItem) {
					objectItem.SetActive(!mRecipient.systemUser);
				}
			}
		}

		public string message {
			get { return labelMessage ? labelMessage.text : string.Empty; }
			set {
				if (labelMessage) {
					labelMessage.text = value;
				}
			}
		}

		public bool itemHeart {
			// A heart is chosen when the toggle is off. itemHeart and itemCoin are both false when
			// there is no recipient, the recipient is the system user, or there is no toggle.
			get { return mRecipient != null && !mRecipient.systemUser && (toggleItem ? !toggleItem.isOn : false); }
			set {
				// Writes the inverted toggle state and reruns OnChangeItem, returning early when
				// the state is unchanged.
				if (!toggleItem || (toggleItem.isOn == !value)) {
					return;
				}
				toggleItem.isOn = !value;
				OnChangeItem(toggleItem.isOn);
			}
		}

		public bool itemCoin {
			get { return mRecipient != null && !mRecipient.systemUser && (toggleItem ? toggleItem.isOn : false); }
			set {
				if (!toggleItem || (toggleItem.isOn == value)) {
					return;
				}
				toggleItem.isOn = value;
				OnChangeItem(toggleItem.isOn);
			}
		}

		public int itemCount {
			// A heart always counts 1. A coin uses the parsed input, and unparsable input or no
			// item gives 0. Example: with coin selected, "25" gives 25 and "abc" gives 0.
			get {
				if (itemHeart) {
					return 1;
				}

				int count;

				if (itemCoin && inputItemCount && int.TryParse(inputItemCount.value, out count)) {
					return count;
				}

				return 0;
			}
			set {
				// Acts only for coins, clamping to the range 0 to the number of coins owned.
				// Example: with 40 coins owned, typing 100 rewrites the field to "40".
				if (itemCoin && inputItemCount) {
					inputItemCount.value = Mathf.Clamp(value, 0, ItemManager.instance.coinItem.itemCount).ToString();
				}
			}
		}

		protected override void Start() {
			base.Start();

			if (inputItemCount) {
				// Default coin amount, which OnChangeItem clamps below.
				inputItemCount.value = "10";
			}

			if (toggleItem) {
				toggleItem.onChangeValue.Add(OnChangeItem);
			}

			// Syncs the count field's visibility and clamps the default amount, whatever state the
			// toggle starts in.
			OnChangeItem(itemCoin);

			// The listener is removed in OnDestroy, which checks that the mail manager still
			// exists.
			NorneFen.Mail.MailManager.instance.onSendMail.Add(OnSendMail);
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			if (NorneFen.Mail.MailManager.instance) {
				NorneFen.Mail.MailManager.instance.onSendMail.Remove(OnSendMail);
			}
		}

		public void OnChangeItemCount() {
			// The self-assignment runs the getter and then the setter, re-clamping whatever was
			// typed.
			itemCount = itemCount;
		}

		private void OnChangeItem(bool isCoin) {
			if (objectItemCount) {
				objectItemCount.SetActive(isCoin);
			}

			itemCount = itemCount;
		}

		public void OnSend() {
			NorneFen.ItemTemplate itemTemplate = null;

			if (itemHeart) {
				itemTemplate = ItemManager.instance.heartItem.itemTemplate;
			} else if (itemCoin) {
				itemTemplate = ItemManager.instance.coinItem.itemTemplate;
			}

			NorneFen.Mail.MailContentItem contentItem = new NorneFen.Mail.MailContentItem(message, itemTemplate, itemCount);
			contentItem.decreaseItem = itemCoin;

			// System recipients are sent as customer-service mail and all others as user mail,
			// both by recipient id.
			NorneFen.Mail.MailManager.instance.SendMail(recipient.systemUser ? NorneFen.Mail.MailUserType.CustomerService : NorneFen.Mail.MailUserType.User, recipient.id, contentItem, true);
		}

		/// <summary>
		/// Reacts to every send the shared mail manager reports, without checking which request it
		/// belongs to.
		/// </summary>
		private void OnSendMail(NorneFen.Network.SendMailRequest request, NorneFen.Network.SendMailResponse response) {
			if (response.errorCode == NorneFen.ErrorCode.Ok) {
				CloseDialog();
				onSendSuccess.Invoke();
			} else {
				UIDlgCommon dlg = UIManager.instance.OpenErrorDialog();
				// The localized text is a format string that takes the response's error string as
				// its argument.
				dlg.text = string.Format(LocalizationManager.instance.Get("Dialog/Error/SendHeart/Content"), response.errorString);
			}
		}
	}

	public class UIDlgNoticeAFContentDialog: UIDlgNoticeAFContent {
		public int defaultFontSize = 32;
		public Color32 defaultColor = Color.black;
		public Color32 defaultLinkColor = Color.yellow;
		public Color32 linkHoverColor = Color.blue;

		public override void DisplayContent(NorneFen.Notice.NoticeAFData noticeAFData) {
			// Only the title is set from the notice data.
			title = noticeAFData.title;
		}

		private void OnClickLink(string linkText) {
			Debug.LogWarning("Not sure that this is a good idea...");
			// Null or empty link text is ignored; any other text is opened as a URL.
			if (!string.IsNullOrEmpty(linkText))
				Application.OpenURL(linkText);
		}
	}

	public class UIDlgNoticeBLContentDialog: UIDlgNoticeBLContent {
		private NorneFen.Notice.NoticeBLData noticeBL;
		public UIDialogButton okButton;
		public int defaultFontSize = 32;
		public Color32 defaultColor = Color.black;
		public Color32 defaultLinkColor = Color.yellow;
		public Color32 linkHoverColor = Color.blue;

		protected override void Awake() {
			base.Awake();
		}

		public override void DisplayContent(NorneFen.Notice.NoticeBLData noticeBLData) {
			// Clears the body text and labels the OK button with the notice's button name.
			title = noticeBLData.title;
			text = string.Empty;
			okButton.label.text = noticeBLData.buttonName;
		}

		protected override void OnClickDialogButton(UIDialogButton button) {
			// Only the OK button acts, and only while the version state is not None: it opens the
			// download URL and relabels itself. The base handler is not called.
			if (button == okButton && NorneFen.Version.VersionManager.instance.State != NorneFen.Version.VersionDefine.GameVersionState.None) {
				Application.OpenURL(NorneFen.Version.VersionManager.instance.VersionDownLoadURL);
				button.label.text = LocalizationManager.instance.Get("Button/ImmediatelyFlush"); 
			}
		}

		private void OnClickLink(string linkText) {
			Application.OpenURL(linkText);
		}
	}
}
