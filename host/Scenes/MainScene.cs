using System;
using UnityEngine;
using NorneFen;
using NorneFen.UI;
using NorneFen.Mail;
using PopStarArcade;

// The lobby (Main): start game, mailbox with its unread badge, ranking, notices, option, the login type, coins and their
// shop, hearts, the seven-day reward and Facebook. A button opens its dialog prefab through the UIManager, as the scene's
// button calls UIManager.OpenDialog with the prefab for its parameter.
public static class MainScene
{
	public static void Build()
	{
		new GameObject("Main");
		Transform lobby = UIRootBuilder.Child(UIRootBuilder.Root().transform, "Lobby").transform;
		Transform prefabs = new GameObject("Dialogs").transform;
		prefabs.gameObject.SetActive(false);

		Button(lobby, "Start", () => Navigation.instance.GoForward());
		// The player's coins, with the shop of coin packs beside them, and hearts; the mails' coins and hearts fly to them.
		Transform coins = UIRootBuilder.Child(lobby, "Coins").transform;
		UIFlyTo flyCoin = UIRootBuilder.ItemCount(coins, PopStarArcade.ItemManager.instance.coinItem);
		UIDialogBase shop = UIRootBuilder.PurchaseItem(prefabs);
		UIRootBuilder.SoundButton(coins, "Shop", () => PopStarArcade.UIManager.instance.OpenDialog(shop));
		UIFlyTo flyHeart = UIRootBuilder.ItemCount(UIRootBuilder.Child(lobby, "Hearts").transform, PopStarArcade.ItemManager.instance.heartItem);
		UIDialogBase mailbox = NetworkDialogs.Mailbox(prefabs, flyHeart, flyCoin);
		MailBadge(Button(lobby, "Mailbox", () => PopStarArcade.UIManager.instance.OpenDialog(mailbox)));
		UIDialogBase ranking = NetworkDialogs.Ranking(prefabs);
		Button(lobby, "Ranking", () => PopStarArcade.UIManager.instance.OpenDialog(ranking));
		UIDialogBase notices = Notices(prefabs);
		Button(lobby, "Notices", () => PopStarArcade.UIManager.instance.OpenDialog(notices));
		Button(lobby, "Option", () => PopStarArcade.UIManager.instance.OpenDialog(DialogType.Option));
		Rewards(lobby);
		UIDialogBase social = ServicesBuilder.SocialDialog(prefabs);
		Button(lobby, "Facebook", () => PopStarArcade.UIManager.instance.OpenDialog(social));
		UIRootBuilder.Label(lobby, "LoginType").gameObject.AddComponent<UILoginType>();
	}

	// The unread count on the mailbox button: the mails not received yet (Mails, from the mail manager) less those seen,
	// in a frame hidden at zero.
	static void MailBadge(Transform button)
	{
		UIDisplayData mails = UIRootBuilder.Label(button, "Mails").gameObject.AddComponent<UIDisplayData>();
		mails.dataContainer = MailManager.instance;
		mails.dataName = "mailCount";
		GameObject frame = UIRootBuilder.Child(button, "Frame");
		MailNumber number = UIRootBuilder.Label(frame.transform, "Number").gameObject.AddComponent<MailNumber>();
		number.mailNumLabel = mails.GetComponent<UILabel>();
		number.frameObj = frame.transform;
	}

	// The seven-day reward: each day's reward (covered when past, ticked today), the reward to choose (grey, in colour once
	// chosen, which asks for the after-notice, as OK does) and the DialogAFWindow that then opens it.
	static void Rewards(Transform lobby)
	{
		GameObject view = UIRootBuilder.Child(lobby, "Rewards");
		RewardsChanged days = view.AddComponent<RewardsChanged>();
		days.itemRewards = new RewardsItem[7];
		for (int i = 0; i < 7; i++)
		{
			RewardsItem day = days.itemRewards[i] = UIRootBuilder.Child(view.transform, "Day" + (i + 1)).AddComponent<RewardsItem>();
			day.coverBlack = Hidden(day.transform, "Cover");
			day.OKSprite = Hidden(day.transform, "OK");
			day.labelNum = UIRootBuilder.Label(day.transform, "Num");
			day.labelNum.text = (i + 1).ToString();
			day.heartOrDiamond = UIRootBuilder.Child(day.transform, "Icon").AddComponent<UISprite>();
			day.heartOrDiamond.spriteName = i % 2 == 0 ? "Heart" : "Diamond";
		}
		UIButton choose = UIRootBuilder.Button(view.transform, "Reward", null);
		SelectRewards reward = choose.gameObject.AddComponent<SelectRewards>();
		reward.grayReward = UIRootBuilder.Child(choose.transform, "Gray");
		reward.colorReward = Hidden(choose.transform, "Color");
		EventDelegate.Add(choose.onClick, reward.TurnColor);
		EventDelegate.Add(choose.onClick, days.RecivedContent);
		EventDelegate.Add(choose.onClick, reward.OpenAFDlg);
		UIButton ok = UIRootBuilder.Button(view.transform, "OK", null);
		EventDelegate.Add(ok.onClick, ok.gameObject.AddComponent<AfterRewardsDlg>().OpenAFDlg);
		view.AddComponent<DialogAFWindow>().dialog = view;
	}

	static GameObject Hidden(Transform parent, string name)
	{
		GameObject go = UIRootBuilder.Child(parent, name);
		go.SetActive(false);
		return go;
	}

	static Transform Button(Transform parent, string name, EventDelegate.Callback onClick)
	{
		return UIRootBuilder.SoundButton(parent, name, onClick).transform;
	}

	// The notice list: one row a notice, newest first; a row opens the notice.
	static UIDialogBase Notices(Transform prefabs)
	{
		UIDlgCommon dialog = UIRootBuilder.Common<UIDlgCommon>(prefabs, "Dialog(Notices)");
		UIRootBuilder.Localized(dialog, "Dialog/Notices/Title");
		GameObject listObject = UIRootBuilder.Child(dialog.transform, "NoticeList");
		listObject.SetActive(false);
		UINoticeList list = listObject.AddComponent<UINoticeList>();
		list.itemSize = new Vector2(600f, 80f);
		list.errorContent = "Dialog/Error/Notice/Content";
		GameObject item = UIRootBuilder.Child(listObject.transform, "Notice");
		item.SetActive(false);
		PopStarArcade.UINoticeListItem template = item.AddComponent<PopStarArcade.UINoticeListItem>();
		template.labelTime = UIRootBuilder.Label(item.transform, "Time");
		template.labelSubject = UIRootBuilder.Label(item.transform, "Subject");
		template.objectNew = UIRootBuilder.Child(item.transform, "New");
		list.itemTemplate = template;
		listObject.SetActive(true);
		return dialog;
	}
}
