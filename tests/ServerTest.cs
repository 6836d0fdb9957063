using System;
using System.IO;
using UnityEngine;
using NorneFen;
using NorneFen.SNS;

// Base of the tests that need the game server: its stand-in started in-process on a free loopback port, stopped after.
public abstract class ServerTest : EngineTest, IDisposable
{
	protected readonly GameServer.Server server = GameServer.Server.Start(0);

	protected ServerTest()
	{
		Environment.SetEnvironmentVariable("PSA_GAME_URL", server.url);
	}

	void IDisposable.Dispose()
	{
		Dispose();
		server.Stop();
	}

	// The program started (Logo, then Title) on the player's own data folder: Title resumes the last login, or signs in
	// with the login button (Guest: the stand-alone SNS; QQLogin: the QQ sign-in as the player) on the game server.
	// Returns the player's id.
	protected string Play(string player, string login = "Guest")
	{
		string dir = Path.Combine(dataDir, player);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PSA_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("PSA_SELF_ID", player);
		EngineHost.Reset();
		Scenes.RegisterAll();
		LoadScene("Logo");
		EngineHost.Wait(1f);
		if (!LoginManager.instance.isLoggedIn)
		{
			EngineHost.Click(GameObject.Find("UI Root(2D)/Login/" + login));
			EngineHost.Wait(1f);
		}
		return SNSManager.instance.selfId;
	}
}
