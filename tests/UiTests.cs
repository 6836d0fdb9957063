/*
 * Exercises the UI layer: the dialog stack with Escape and button callbacks, the waiting overlay
 * kept by ids, URL texture loading with a shared cache, push buttons and the object cache, button
 * alignment and screen projection, the options dialog and the first-play tutorial. Most tests load
 * Title, sometimes Main or a stage, and act through EngineHost clicks, key presses and frames. The
 * texture test serves an image from an HttpListener on a free loopback port and counts its
 * requests, to show that each URL is fetched only once.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using NorneFen;
using NorneFen.UI;
using NorneFen.Util;
using NorneFen.FX;
using NorneFen.GGame;
using PopStarArcade;
using Xunit;
using UIManager = PopStarArcade.UIManager;

public class UiTests : EngineTest
{
	[Fact]
	public void BackInTheLobbyAsksToQuitAndACommonDialogRunsItsButtonAndClosesOnEscape()
	{
		LoadScene("Title");
		LoadScene("Main");
		// In the lobby, Escape opens the quit dialog instead of leaving the game.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		UIDlgCommon quit = Assert.IsType<UIDlgCommon>(Generic.topDialog);
		// One more frame is needed before the dialog's labels hold their text.
		EngineHost.Frame();
		Assert.Equal("Quit", quit.labelTitle.text);
		Assert.Equal("Do you want to quit the game?", quit.labelText.text);
		Assert.Equal("Cancel", GameObject.Find("Dialog(Common)(Clone)/Button0/Label").GetComponent<UILabel>().text);
		Assert.Equal("OK", GameObject.Find("Dialog(Common)(Clone)/Button1/Label").GetComponent<UILabel>().text);
		// Cancel closes the dialog without quitting, so the stack is empty again.
		EngineHost.Click(GameObject.Find("Dialog(Common)(Clone)/Button0"));
		Assert.Null(Generic.topDialog);
		EngineHost.Frame();

		UIDlgCommon below = UIManager.instance.OpenCommonDialog();
		UIDlgCommon dialog = UIManager.instance.OpenErrorDialog();
		object clicked = null;
		// The clickArg set on the new button is passed to the callback as arg, and the true
		// argument lets the click also close the dialog.
		dialog.AddLabelButton("Button/Yes", true, delegate(UIDialogBase dlg, object arg) { clicked = arg; }).clickArg = "yes";
		EngineHost.Click(GameObject.Find("Dialog(Common)(Clone)/Button1"));
		Assert.Equal("yes", clicked);
		Assert.True(dialog.closeCalled);
		// Closing the error dialog leaves the dialog opened before it on top.
		Assert.Same(below, Generic.topDialog);

		UIDlgCommon top = UIManager.instance.OpenCommonDialog();
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		// With two dialogs open, the first Escape leaves the top one open.
		Assert.Same(top, Generic.topDialog);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		// The second Escape closes the top dialog, so the one below is on top again.
		Assert.Same(below, Generic.topDialog);
	}

	[Fact]
	public void WaitingOverlayStaysUntilEveryIdHasEnded()
	{
		LoadScene("Title");
		UICamera sceneCamera = GameObject.Find("UI Root(2D)/Camera").GetComponent<UICamera>();
		// Two ids share one overlay, which stays until both ids have ended.
		UIManager.instance.StartWaiting("a");
		UIManager.instance.StartWaiting("b");
		UIDialogBase overlay = Generic.topDialog;
		Assert.IsType<UIDlgWaiting>(overlay);
		// The scene's UI camera is disabled while the overlay is up.
		Assert.False(sceneCamera.enabled);

		UIManager.instance.EndWaiting("a");
		EngineHost.Frame();
		Assert.Same(overlay, Generic.topDialog);
		UIManager.instance.EndWaiting("b");
		Assert.Null(Generic.topDialog);
		// Ending the last id removes the overlay and turns the camera back on.
		Assert.True(sceneCamera.enabled);
	}

	[Fact]
	public void LoadTextureFetchesAUrlOnceAndSharesItsTextureWithEveryWidgetAndCallback()
	{
		// Port 0 makes the OS pick a free port, which is read and then released so the
		// HttpListener can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/self.png";
		probe.Stop();
		byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
		int hits = 0;
		using HttpListener server = new HttpListener();
		// The prefix is the URL up to its last slash, that is the host and port with a trailing
		// slash, as HttpListener requires.
		server.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
		server.Start();
		// Answers every request with the same image bytes and counts it. Once the listener is
		// disposed at the end of the test, GetContext throws, and the catch ends the loop.
		Task.Run(delegate()
		{
			try
			{
				while(true)
				{
					HttpListenerContext context = server.GetContext();
					Interlocked.Increment(ref hits);
					context.Response.OutputStream.Write(png, 0, png.Length);
					context.Response.Close();
				}
			}
			catch(Exception) { }
		});

		LoadScene("Title");
		UITexture a = new GameObject("A").AddComponent<UITexture>();
		UITexture b = new GameObject("B").AddComponent<UITexture>();
		UITexture d = new GameObject("D").AddComponent<UITexture>();
		UIManager.instance.LoadTexture(url, a, null);
		UIManager.instance.LoadTexture(url, a, null);
		// A second request for the same widget adds no second child.
		Assert.Equal(1, a.transform.childCount);
		// Requesting for d from inside b's callback still resolves to the same texture.
		UIManager.instance.LoadTexture(url, b, delegate(Texture t) { UIManager.instance.LoadTexture(url, d, null); });
		// Polls for up to 500 frames, sleeping 10 ms each, until the fetch lands.
		for(int i = 0; i < 500 && !a.mainTexture; i++)
		{
			EngineHost.Frame();
			Thread.Sleep(10);
		}
		Assert.Equal(1, a.mainTexture.width);
		Assert.Same(a.mainTexture, b.mainTexture);
		Assert.Same(a.mainTexture, d.mainTexture);

		UITexture c = new GameObject("C").AddComponent<UITexture>();
		UIManager.instance.LoadTexture(url, c, null);
		Assert.Same(a.mainTexture, c.mainTexture);
		// Across four widgets and one callback, the server was hit once.
		Assert.Equal(1, hits);
	}

	[Fact]
	public void APushButtonTakesItsColourAtOnceAndACachedPopupPlaysEachTimeItIsTaken()
	{
		LoadScene("Title");
		GameObject push = new GameObject("Push");
		UISprite sprite = push.AddComponent<UISprite>();
		UIPushButton button = push.AddComponent<UIPushButton>();
		EngineHost.Frame();
		EngineHost.Click(push);
		// The push colour is applied on the click itself, with no wait for a tween.
		Assert.Equal(button.pushColor, sprite.color);

		GameObject prefabs = new GameObject("Prefabs");
		// The inactive parent keeps the prefab from running while it serves only as a template.
		prefabs.SetActive(false);
		GameObject prefab = new GameObject("Popup");
		prefab.transform.parent = prefabs.transform;
		prefab.AddComponent<UILabel>();
		prefab.AddComponent<UIPopupEffect>();
		GameObject popup = ObjectCacheManager.instance.Instantiate(prefab);
		EngineHost.Wait(1.5f);
		// After 1.5 s the popup has ended and been deactivated.
		Assert.False(popup.activeSelf);
		// Asking for the prefab again returns the same cached object.
		Assert.Same(popup, ObjectCacheManager.instance.Instantiate(prefab));
		EngineHost.Wait(0.5f);
		// Taken again, the popup is active and plays once more.
		Assert.True(popup.activeSelf);
	}

	[Fact]
	public void AlignedButtonsSitInTheirSlotsAndAMarkerOfAnObjectBehindTheCameraStaysOnScreen()
	{
		GameObject row = new GameObject("Row");
		UIAlignmentButton alignment = row.AddComponent<UIAlignmentButton>();
		// With fixed size off, each slot is sized from its child sprite, 100 × 50 here with a
		// 20-unit offset.
		alignment.useFixedSize = false;
		Transform[] sprites = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject button = new GameObject("Button" + i);
			button.transform.parent = row.transform;
			UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();
			sprite.transform.parent = button.transform;
			sprite.transform.localPosition = new Vector3(20f, 0f, 0f);
			sprite.width = 100;
			sprite.height = 50;
			sprites[i] = sprite.transform;
		}
		EngineHost.Frame();
		Assert.Equal(-55f, sprites[0].position.x);
		Assert.Equal(55f, sprites[1].position.x);

		UIProjector projector = new GameObject("Projector").AddComponent<UIProjector>();
		projector.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		projector.projectionCamera = new GameObject("UI Camera").AddComponent<Camera>();
		projector.showInScreen = true;
		projector.mainObject = new GameObject("Target").transform;
		// A z of −5 puts the target behind a camera that sits at the origin with the default
		// orientation.
		projector.mainObject.position = new Vector3(20f, 0f, -5f);
		projector.projectObject = new GameObject("Marker").transform;
		EngineHost.Frame();
		// A viewport x between 0 and 1 means the marker is kept on screen.
		Assert.InRange(projector.projectionCamera.WorldToViewportPoint(projector.projectObject.position).x, 0f, 1f);
	}

	// Title, the lobby's start button, then stage 1 until it is played.
	static void PlayStage()
	{
		LoadScene("Title");
		LoadScene("Main");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Start"));
		// Gives up after 900 frames if the stage never reaches Playing.
		for (int i = 0; i < 900 && !(PSALogic.instance && PSALogic.instance.status == GameLogicStatus.Playing); i++) EngineHost.Frame();
		EngineHost.Frame();
	}

	[Fact]
	public void TheOptionButtonInGamePlayOpensTheOptionsWhoseSoundToggleSwitchesTheMusic()
	{
		// Skips the tutorial so the stage starts straight into play.
		PlayerPrefs.SetString("TutorialSkip", "Yes");
		PlayStage();
		EngineHost.Click(GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/Option"));
		UIDlgOption option = Assert.IsType<UIDlgOption>(Generic.topDialog);
		EngineHost.Frame();
		// Opening the options pauses the board.
		Assert.True(PSALogic.instance.gameGrid.paused);
		Assert.Equal("On", option.labelBGM.text);
		EngineHost.Click(option.toggleBGM.gameObject);
		Assert.False(SoundManager.instance.IsSoundOn(SoundType.BGM));
		Assert.Equal("Off", option.labelBGM.text);
	}

	[Fact]
	public void TheFirstPlayTutorialStartsAtStageOneAndGoesOnWithTheTouchItAsksFor()
	{
		PlayStage();
		DialogTutorialPanel panel = DialogTutorialPanel.mInstance;
		Assert.True(DialogTutorialPanel.bTutorial && PSALogic.bDoubleClick);
		Assert.Equal("Pop groups of two or more stars of the same colour.", TipText.instance.label.text);
		EngineHost.Click(panel.Tutorial_WindowBack);
		EngineHost.Frame();
		EngineHost.Click(panel.Tutorial_WindowBack);
		EngineHost.Frame();
		// Two back clicks advance the tutorial to step 2.
		Assert.Equal(2, panel.mTutorialMission.m_iTutorialStep);
		GameObject cell = PSALogic.instance.GetCellInfo(3, 4).cell.gameObject;
		// Step 2 moves the target cell (3,4) under the panel's anchor, so it is shown above the
		// overlay.
		Assert.Same(panel.Anchor.transform, cell.transform.parent);
		EngineHost.Click(panel.Tutorial_WindowBack);
		EngineHost.Frame();
		// A back click at step 2 does not advance; only touching the cell does.
		Assert.Equal(2, panel.mTutorialMission.m_iTutorialStep);
		EngineHost.Click(cell);
		Assert.Equal(3, panel.mTutorialMission.m_iTutorialStep);
		Assert.Equal("Touch the selected group again to pop it.", TipText.instance.label.text);

		EngineHost.Click(panel.Btn_Jump);
		EngineHost.Frame();
		EngineHost.Click(GameObject.Find("TutorialPanel(Clone)/Tutorial_Exit/OK"));
		// Jump and then the exit dialog's OK end the tutorial.
		Assert.False(DialogTutorialPanel.bTutorial);
	}
}
