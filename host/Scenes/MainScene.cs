using System;
using UnityEngine;
using NorneFen;
using NorneFen.UI;
using PopStarArcade;

// The lobby (Main): start game, mailbox, ranking, notices, option and the login type. A button opens its dialog prefab through the
// UIManager, as the scene's button calls UIManager.OpenDialog with the prefab for its parameter.
public static class MainScene
{
	public static void Build()
	{
		new GameObject("Main");
		Transform lobby = UIRootBuilder.Child(UIRootBuilder.Root().transform, "Lobby").transform;
		Transform prefabs = new GameObject("Dialogs").transform;
		prefabs.gameObject.SetActive(false);

		Button(lobby, "Start", () => Navigation.instance.GoForward());
		UIDialogBase mailbox = NetworkDialogs.Mailbox(prefabs);
		Button(lobby, "Mailbox", () => PopStarArcade.UIManager.instance.OpenDialog(mailbox));
		UIDialogBase ranking = NetworkDialogs.Ranking(prefabs);
		Button(lobby, "Ranking", () => PopStarArcade.UIManager.instance.OpenDialog(ranking));
		UIDialogBase notices = Notices(prefabs);
		Button(lobby, "Notices", () => PopStarArcade.UIManager.instance.OpenDialog(notices));
		Button(lobby, "Option", () => PopStarArcade.UIManager.instance.OpenDialog(DialogType.Option));
		UIRootBuilder.Label(lobby, "LoginType").gameObject.AddComponent<UILoginType>();
	}

	static void Button(Transform parent, string name, EventDelegate.Callback onClick)
	{
		UIRootBuilder.Label(UIRootBuilder.Button(parent, name, onClick).transform, "Label").text = name;
	}

	// The notice list: one row a notice, newest first; a row opens the notice.
	static UIDialogBase Notices(Transform prefabs)
	{
		UIDlgCommon dialog = UIRootBuilder.Common<UIDlgCommon>(prefabs, "Dialog(Notices)");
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
