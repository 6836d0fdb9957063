/*
 * Exercises guest sign-in and server traffic against the in-process server. Play starts the
 * program for a named player and returns its id, and a second Play with the same name must get the
 * same id and the data saved before. One test stops the server to see the login time out, one
 * checks that a mail is not delivered twice, and one reads the notice list. Each wait gives queued
 * requests time to reach the server before the next step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorneFen;
using NorneFen.Mail;
using NorneFen.Network;
using NorneFen.Util;
using NorneFen.SNS;
using PopStarArcade;
using Xunit;
using ItemManager = PopStarArcade.ItemManager;

// Guest sign-in, server storage, mail and notices against the game server stand-in, started in-process.
public class NetworkTests : ServerTest
{
	[Fact]
	public void GuestLoginReachesDoneAndSelfDataRoundTripsThroughTheServer()
	{
		string id = Play("a");
		Assert.Equal(LoginStatus.Done, LoginManager.instance.status);
		Assert.StartsWith("Dummy_", id);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		DataStorageManager.instance.SaveString("MaxScore", "500");
		EngineHost.Wait(1f);

		Assert.Equal(id, Play("a"));
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		// The saved 500 is read back through the DataStorageNVPServer component after the restart.
		Assert.Equal("500", DataStorageManager.instance.GetComponent<DataStorageNVPServer>().LoadString("MaxScore"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void LoginFailsWithTheTimeoutErrorWhenTheServerDoesNotAnswer()
	{
		server.Stop();
		LoadScene("Title");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Login/Guest"));
		// One second in, the login is still downloading from the stopped server; within ten more
		// seconds it fails with the timeout message and stays on Title.
		EngineHost.Wait(1f);
		Assert.Equal(LoginStatus.DownloadingServer, LoginManager.instance.status);
		EngineHost.Wait(10f);
		Assert.Equal(LoginStatus.Failed, LoginManager.instance.status);
		Assert.Equal("Could not log in.\nThe server did not answer in time.", GameObject.Find("Dialog(Common)(Clone)/Text").GetComponent<UILabel>().text);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	static UILabel LabelAt(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>();
	}

	[Fact]
	public void ARetriedBatchDoesNotSendItsAnsweredMailAgain()
	{
		string friendId = Play("a");
		Play("b");
		MailManager.instance.SendMail(MailUserType.User, friendId, new MailContentItem("Once", null, 0), false);
		// A delete of an id that does not exist goes out after the send. After eleven seconds, a's
		// list must hold the mail exactly once.
		MailManager.instance.DeleteMail("no such mail");
		EngineHost.Wait(11f);

		Play("a");
		MailManager.instance.RequestMailList();
		EngineHost.Wait(1f);
		Assert.Single(MailManager.instance.mailList);
	}

	[Fact]
	public void NoticeListLoadsNewestFirstAndOpensANotice()
	{
		Play("a");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Notices"));
		EngineHost.Wait(1f);
		// Three notices, newest first: "Weekly ranking is open" at the top and "Welcome" last.
		Assert.Equal(3, GameObject.Find("Dialog(Notices)(Clone)/NoticeList").GetComponent<NorneFen.UI.UINoticeList>().noticeCount);
		Assert.Equal("Weekly ranking is open", GameObject.Find("Dialog(Notices)(Clone)/NoticeList/Notice (0,0)/Subject").GetComponent<UILabel>().text);
		Assert.Equal("Welcome", GameObject.Find("Dialog(Notices)(Clone)/NoticeList/Notice (2,0)/Subject").GetComponent<UILabel>().text);

		EngineHost.Click(GameObject.Find("Dialog(Notices)(Clone)/NoticeList/Notice (1,0)"));
		EngineHost.Wait(1f);
		Assert.Equal("Send hearts to your friends", GameObject.Find("Dialog(NoticeContent)(Clone)/Title").GetComponent<UILabel>().text);
		Assert.Equal("Send hearts to your friends: see the game for details.", GameObject.Find("Dialog(NoticeContent)(Clone)/Text").GetComponent<UILabel>().text);
		Assert.Empty(EngineHost.loggedErrors);
	}

}
