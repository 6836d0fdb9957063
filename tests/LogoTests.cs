/*
 * Checks that the Logo scene hands over to Title after a single frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LogoTests : EngineTest
{
	[Fact]
	public void LogoMovesOnToTitle()
	{
		LoadScene("Logo");
		Assert.Equal("Logo", SceneManager.GetActiveScene().name);
		EngineHost.Frame();
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}
}
