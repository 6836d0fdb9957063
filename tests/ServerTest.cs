using System;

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
}
