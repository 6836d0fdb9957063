using System;
using System.IO;
using UnityEngine;
using NorneFen;
using NorneFen.Mail;
using NorneFen.SNS;
using PopStarArcade;
using Xunit;
using ItemManager = PopStarArcade.ItemManager;

// The mailbox badge, composing a mail, the ranking's own row, and the seven-day reward with its after-notice, against the
// game server stand-in.
public class MailTests : ServerTest
{
	static GameObject At(string path)
	{
		return GameObject.Find(path);
	}

	static string Text(string path)
	{
		return At(path).GetComponent<UILabel>().text;
	}

	// A heart from a player and a message from customer service: the badge counts the unread ones, down on reading, right
	// after receiving and deleting, and the same after a restart.
	[Fact]
	public void TheMailBadgeCountsUnreadMailsAcrossReadingReceivingDeletingAndARestart()
	{
		string a = Play("a");
		Play("b");
		MailManager.instance.SendMail(MailUserType.User, a, new MailContentItem("A heart", ItemManager.instance.heartItem.itemTemplate, 1), false);
		EngineHost.Wait(1f);
		server.MailFromCustomerService(SNSManager.instance.snsType + "/" + a, "Welcome");

		Play("a");
		UILabel badge = At("UI Root(2D)/Lobby/Mailbox/Frame/Number").GetComponent<UILabel>();
		Assert.Equal("2", badge.text);
		EngineHost.Click(At("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		EngineHost.Click(At("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Read"));
		EngineHost.Wait(1f);
		Assert.Equal("1", badge.text);
		Assert.Equal("Item_Icon_Heart_S", At("Dialog(ReadMail)(Clone)/Item/Icon").GetComponent<UISprite>().spriteName);
		EngineHost.Click(At("Dialog(ReadMail)(Clone)/Button1"));
		EngineHost.Wait(1f);
		Assert.Equal("1", badge.text);

		Play("a");
		badge = At("UI Root(2D)/Lobby/Mailbox/Frame/Number").GetComponent<UILabel>();
		Assert.Equal("1", badge.text);
		EngineHost.Click(At("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		EngineHost.Click(At("Dialog(Mailbox)(Clone)/CS"));
		Assert.Equal("Welcome", Text("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Message"));
		EngineHost.Click(At("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Read"));
		EngineHost.Frame();
		EngineHost.Click(At("Dialog(ReadMail)(Clone)/Button1"));
		EngineHost.Wait(1f);
		Assert.Equal("0", badge.text);
		Assert.Null(At("UI Root(2D)/Lobby/Mailbox/Frame"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	// A message typed into the compose dialog reaches customer service with that text.
	[Fact]
	public void AMessageTypedToCustomerServiceArrivesWithItsText()
	{
		Play("a");
		EngineHost.Click(At("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Click(At("Dialog(Mailbox)(Clone)/SendToCS"));
		At("Dialog(NewMail)(Clone)/Message").GetComponent<UIInput>().value = "My hearts are gone";
		Assert.Equal("My hearts are gone", Text("Dialog(NewMail)(Clone)/Message"));
		TextWriter console = Console.Out;
		var inbox = new StringWriter();
		Console.SetOut(inbox);
		try
		{
			EngineHost.Click(At("Dialog(NewMail)(Clone)/Send"));
			EngineHost.Wait(1f);
		}
		finally { Console.SetOut(console); }
		Assert.Contains("{\"Message\":\"My hearts are gone\"}", inbox.ToString());
		Assert.Null(At("Dialog(NewMail)(Clone)"));
	}

	// The ranking's own row sends nothing: its heart, mail and invite buttons stay off.
	[Fact]
	public void TheRankingsOwnRowKeepsItsSendButtonsOff()
	{
		Play("a");
		EngineHost.Click(At("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		Assert.NotNull(At("Dialog(Ranking)(Clone)/Rank/Friend (0,0)/Self"));
		Assert.All(At("Dialog(Ranking)(Clone)/Rank/Friend (0,0)").GetComponent<RankItem>().buttons, b => Assert.False(b.isEnabled));
	}

	// Three days after the first sign-in the lobby covers the first three days and ticks the fourth; choosing the reward turns
	// it to colour and opens the server's after-notice.
	[Fact]
	public void ChoosingTodaysRewardTurnsItToColourAndOpensTheAfterNotice()
	{
		Play("a");
		DataStorageManager.instance.SaveString("FirstDay", DateTime.UtcNow.AddDays(-3).ToString("yyyy-MM-dd"));
		EngineHost.Wait(1f);

		Play("a");
		for (int day = 1; day <= 7; day++)
		{
			Assert.Equal(day <= 3, At("UI Root(2D)/Lobby/Rewards/Day" + day + "/Cover") != null);
			Assert.Equal(day == 4, At("UI Root(2D)/Lobby/Rewards/Day" + day + "/OK") != null);
		}
		EngineHost.Click(At("UI Root(2D)/Lobby/Rewards/Reward"));
		Assert.Null(At("UI Root(2D)/Lobby/Rewards/Reward/Gray"));
		Assert.NotNull(At("UI Root(2D)/Lobby/Rewards/Reward/Color"));
		EngineHost.Wait(1f);
		Assert.Equal("Thanks for playing today. Come back tomorrow for the next day's reward!", Text("Dialog(NoticeAF)(Clone)/Title"));
		Assert.Empty(EngineHost.loggedErrors);
	}
}
