using UnityEngine;
using Xunit;

/// What a user does to a dialog through Input.
public static class User
{
	/// A click on a dialog button: a box on the dialog's layer in front of its camera, under the
	/// button's object (the dialogs read the button script from the hit collider's parent), then a
	/// press and a release of the mouse, a frame each.
	public static void Click(Component button, Camera cam, int layer, string name = "button")
	{
		GameObject box = new GameObject(name);
		box.layer = layer;
		box.AddComponent<MeshFilter>().mesh = Mesh.Quad();
		box.AddComponent<SetVColor>();
		box.AddComponent<BoxCollider>();
		box.transform.SetParent(button.transform, false);
		box.transform.position = cam.transform.position + cam.transform.forward * 5;
		Input.mousePosition = cam.WorldToScreenPoint(box.transform.position);
		Input.PressMouse(0);
		Input.PressButton("MouseClick");
		Engine.Frame();
		Input.ReleaseMouse(0);
		Engine.Frame();
		Object.Destroy(box);
	}

	/// Characters typed in one frame ('\r' is Return).
	public static void Type(string text)
	{
		Input.inputString = text;
		Engine.Frame();
	}

	/// The loader's and the player's buttons carry a FileLoadScript naming what they do.
	public static FileLoadScript FileButton(string name)
	{
		FileLoadScript button = new GameObject(name).AddComponent<FileLoadScript>();
		button.filename = name;
		return button;
	}

	/// A press and a release anywhere.
	public static void Tap()
	{
		Input.PressMouse(0);
		Engine.Frame();
		Input.ReleaseMouse(0);
		Engine.Frame();
	}
}

public class DialogTests
{
	[Fact]
	public void PasteWithNothingCopiedWarnsAndTheAlertAnswersThroughItsButton()
	{
		TouchManager tm = Harness.Start();
		Input.PressKey(KeyCode.LeftCommand);
		Harness.Keys(KeyCode.V);
		Input.ReleaseKey(KeyCode.LeftCommand);
		Assert.True(tm.isAlerting);
		Assert.Equal("Paste Failed", tm.alertManager.titleText.text);

		User.Click(tm.alertManager.button2, tm.alertCamera, 13);
		Assert.Equal("OK", TouchManager.alertResult);
		Harness.Frames(2);
		Assert.False(tm.isAlerting);
		Assert.False(tm.alertCamera.enabled);
		Harness.NoExceptions();
	}

	[Fact]
	public void HelpOpensAdvancesItsTutorialAndClosesOnEscapeOrItsCloseButton()
	{
		TouchManager tm = Harness.Start();
		HelpManager help = (HelpManager)tm.helpCamera.GetComponent(typeof(HelpManager));
		// The help's texts are text meshes, as in the scene.
		foreach (MeshRenderer text in new[] { help.tapDescription, help.tuteOffer, help.sharingDescription, help.topStripTextMR, help.midStripTesxtMR, help.midStripTesxtMRPhone, help.bottomStripMeshMR })
			text.gameObject.AddComponent<TextMesh>();
		tm.StartCoroutine(tm.showHelp());
		Harness.Frames(2);
		Assert.True(tm.isHelping);
		Assert.True(help.tuteOffer.enabled);

		User.Click(help, tm.helpCamera, 0, "tutorialButton");
		Assert.True(help.showingTutorial);
		Assert.True(help.tutorialSteps[0].activeSelf);
		User.Tap();
		Assert.Equal(1, help.tutorialStep);
		Assert.False(help.tutorialSteps[0].activeSelf);
		Assert.True(help.tutorialSteps[1].activeSelf);
		User.Click(help, tm.helpCamera, 0, "close_help");
		Harness.Frames(2);
		Assert.False(tm.isHelping);
		Assert.False(help.showingTutorial);

		tm.StartCoroutine(tm.showHelp());
		Harness.Frames(2);
		Assert.True(tm.isHelping);
		Harness.Keys(KeyCode.Escape);
		Harness.Frames(2);
		Assert.False(tm.isHelping);
		Assert.False(tm.helpCamera.enabled);
		Harness.NoExceptions();
	}

	[Fact]
	public void WelcomeScreenEndsOnATap()
	{
		TouchManager tm = Harness.Start();
		tm.isWelcoming = true; // nothing in the code opens it
		TouchManager.alertResult = "";
		Harness.Frames(2);
		Assert.Equal("", TouchManager.alertResult);
		User.Tap();
		Assert.Equal("FinishedWelcome", TouchManager.alertResult);
		Harness.NoExceptions();
	}

	[Fact]
	public void PlayerBuildsAPinPerLiveNoteAndAnswersItsButtons()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		FileTests.AddNote(am, 3, 0);
		FileTests.AddNote(am, 5, 8);
		FileTests.AddNote(am, 7, 16).isDeleted = true;
		PlayerCameraScript player = tm.playerCameraScript;
		ColourPlayerButtons(player);
		tm.StartCoroutine(tm.showPlayer(false));
		Harness.Frames(3);
		Assert.True(tm.isPlaying);
		Assert.Equal(2, player.pinsArray.length);

		User.Click(User.FileButton("Play"), tm.playerCamera, 20);
		Assert.True(tm.doTimelinePlay);
		Harness.Frames(10);
		Assert.True(tm.timeLineTarget.localPosition.x > 0);
		User.Click(User.FileButton("Play"), tm.playerCamera, 20);
		Assert.False(tm.doTimelinePlay);
		// The handle eases toward a blank scene's geometry in its own Update; kept still here so
		// only the rewind moves the playhead.
		HandleTurn handle = (HandleTurn)Object.FindObjectOfType(typeof(HandleTurn));
		handle.enabled = false;
		User.Click(User.FileButton("Rewind"), tm.playerCamera, 20);
		Assert.True(tm.timeLineTarget.localPosition.x < 0);
		handle.enabled = true;
		int loop = am.currentStrip.doLoop;
		User.Click(User.FileButton("Loop"), tm.playerCamera, 20);
		Assert.Equal(1 - loop, am.currentStrip.doLoop);

		User.Click(User.FileButton("Close"), tm.playerCamera, 20);
		Assert.Equal("JustClosed", TouchManager.playerResult);
		Harness.Frames(2);
		Assert.False(tm.isPlaying);
		Assert.False(tm.playerCamera.enabled);
		Harness.NoExceptions();
	}

	// The player's play and loop buttons are coloured (SetVColor), as in the scene.
	public static void ColourPlayerButtons(PlayerCameraScript player)
	{
		player.previewButton.AddComponent<SetVColor>();
		player.loopButton.AddComponent<SetVColor>();
	}
}
