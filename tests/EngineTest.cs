using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a reset engine, a fresh data folder and the host's scene builders.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "psa-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("PSA_DATA_DIR", dataDir);
		EngineHost.Reset();
		Scenes.RegisterAll();
	}

	protected static void LoadScene(string name)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		EngineHost.Frame();
	}

	// Runs frames until done holds (at most 3000).
	protected static void WaitFor(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++) EngineHost.Frame();
		Assert.True(done());
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
