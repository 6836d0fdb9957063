using UnityEngine;
using NorneFen.UI;
using PopStarArcade;
using static UIRootBuilder;

// The prefabs of the mail and ranking dialogs, with the labels, toggles, buttons and lists their code binds.
public static class NetworkDialogs
{
	// The recipient, the message (an input editing its label), heart or coins and their count, and Send.
	public static UIDlgNewMail NewMail(Transform prefabs)
	{
		UIDlgNewMail dialog = UIRootBuilder.Common<UIDlgNewMail>(prefabs, "Dialog(NewMail)");
		Localized(dialog, "Dialog/NewMail/Title");
		Transform t = dialog.transform;
		dialog.labelRecipient = Label(t, "Recipient");
		dialog.labelMessage = Label(t, "Message");
		UIInput message = dialog.labelMessage.gameObject.AddComponent<UIInput>();
		message.label = dialog.labelMessage;
		message.gameObject.AddComponent<BoxCollider>();
		dialog.objectItem = Child(t, "Item");
		dialog.toggleItem = Child(dialog.objectItem.transform, "HeartOrCoin").AddComponent<UIToggleSlider>();
		dialog.toggleItem.gameObject.AddComponent<BoxCollider>();
		dialog.objectItemCount = Child(dialog.objectItem.transform, "Count");
		dialog.inputItemCount = dialog.objectItemCount.AddComponent<UIInput>();
		EventDelegate.Add(dialog.inputItemCount.onChange, dialog.OnChangeItemCount);
		Button(t, "Send", dialog.OnSend);
		return dialog;
	}

	public static UIDlgReadMail ReadMail(Transform prefabs)
	{
		UIDlgReadMail dialog = UIRootBuilder.Common<UIDlgReadMail>(prefabs, "Dialog(ReadMail)");
		Transform t = dialog.transform;
		dialog.labelSender = Label(t, "Sender");
		dialog.labelMessage = Label(t, "Message");
		dialog.objectItem = Child(t, "Item");
		dialog.spriteItem = Child(dialog.objectItem.transform, "Icon").AddComponent<UISprite>();
		dialog.labelItemCount = Label(dialog.objectItem.transform, "Count");
		dialog.receivedItem = Child(t, "Received");
		// The buttons' label clears the mail's seen mark when it reads Delete or Receive.
		EventDelegate.Add(dialog.buttonTemplate.gameObject.AddComponent<UIButton>().onClick, dialog.buttonTemplate.label.gameObject.AddComponent<DeleteKey>().IsDelete);
		return dialog;
	}

	// The mails, one row each (message, item, age, days left); a row's Read or Take marks the mail seen and opens it, and a
	// received heart or coins fly from its item to the count of hearts or coins. Filters and a mail to customer service.
	public static PopStarArcade.UIDlgMailbox Mailbox(Transform prefabs, UIFlyTo flyHeart, UIFlyTo flyCoin)
	{
		PopStarArcade.UIDlgMailbox dialog = UIRootBuilder.Dialog<PopStarArcade.UIDlgMailbox>(prefabs, "Dialog(Mailbox)");
		GameObject listObject = Child(dialog.transform, "MailList");
		listObject.SetActive(false);
		dialog.mailList = listObject.AddComponent<UIMailList>();
		dialog.mailList.itemSize = new Vector2(600f, 100f);
		Transform item = Child(listObject.transform, "Mail").transform;
		item.gameObject.SetActive(false);
		PopStarArcade.UIMailListItem row = item.gameObject.AddComponent<PopStarArcade.UIMailListItem>();
		row.objectFriend = Child(item, "Friend");
		row.objectCS = Child(item, "CS");
		row.mailIsLooked = Child(item, "Mark").AddComponent<UISprite>();
		row.labelMessage = new[] { Label(item, "Message") };
		row.spriteItem = new[] { Child(item, "Item").AddComponent<UISprite>() };
		row.flySource = row.spriteItem[0].transform;
		row.flyHeart = flyHeart;
		row.flyCoin = flyCoin;
		row.labelItemCount = new[] { Label(item, "ItemCount") };
		row.labelReceived = new[] { Label(item, "Received") };
		row.labelDaysLeft = new[] { Label(item, "DaysLeft") };
		row.textChildButton = Button(item, "Read", row.MailIsLooked);
		row.textLookButton = Button(item, "Take", row.MailIsLooked);
		EventDelegate.Add(row.textChildButton.onClick, row.ReadContent);
		EventDelegate.Add(row.textLookButton.onClick, row.ReadContent);
		dialog.mailList.itemTemplate = row;
		listObject.SetActive(true);
		Button(dialog.transform, "Friends", dialog.OnClickFilterFriends);
		Button(dialog.transform, "CS", dialog.OnClickFilterCS);
		Button(dialog.transform, "SendToCS", dialog.OnSendMailToSystem);
		Button(dialog.transform, "Close", dialog.CloseDialog);
		return dialog;
	}

	// The player and the friends by best score: name, score, stage, markers, the send cooldown, heart, mail and invite.
	public static UIDlgRanking Ranking(Transform prefabs)
	{
		UIDlgRanking dialog = UIRootBuilder.Dialog<UIDlgRanking>(prefabs, "Dialog(Ranking)");
		GameObject listObject = Child(dialog.transform, "Rank");
		listObject.SetActive(false);
		dialog.rank = listObject.AddComponent<Rank>();
		dialog.rank.itemSize = new Vector2(600f, 100f);
		Transform item = Child(listObject.transform, "Friend").transform;
		item.gameObject.SetActive(false);
		RankItem row = item.gameObject.AddComponent<RankItem>();
		row.labelName = Label(item, "Name");
		row.labelScore = Label(item, "Score");
		row.labelStage = new[] { Label(item, "Stage") };
		row.objectSelf = Child(item, "Self");
		row.objectAppFriend = Child(item, "AppFriend");
		row.objectNoAppFriend = Child(item, "NoAppFriend");
		row.labelTime = Label(item, "Time");
		row.buttons = new[] { Button(row.objectAppFriend.transform, "Heart", row.OnSendHeart), Button(row.objectAppFriend.transform, "Mail", row.OnSendMail), Button(row.objectNoAppFriend.transform, "Invite", row.OnInvite) };
		dialog.rank.itemTemplate = row;
		listObject.SetActive(true);
		Button(dialog.transform, "Close", dialog.CloseDialog);
		return dialog;
	}
}
