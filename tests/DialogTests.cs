/*
 * Drives the app's dialogs on a started scene: the paste-failed alert, help with its tutorial, the
 * welcome screen and the player. Each test acts through simulated key presses, clicks and taps,
 * then runs frames so the dialog's closing code runs before its flags and camera are checked. Each
 * test ends with the harness's exception check.
 */
using UnityEngine;
using Xunit;

public class DialogTests
{
	[Fact]
	public void PasteWithNothingCopiedWarnsAndTheAlertAnswersThroughItsButton()
	{
		TouchManager tm = Harness.Start();
		// Command is held while V goes down so the key is read as the paste shortcut; with nothing
		// copied yet, the paste puts up an alert instead of adding notes.
		Input.PressKey(KeyCode.LeftCommand);
		Harness.Keys(KeyCode.V);
		Input.ReleaseKey(KeyCode.LeftCommand);
		Assert.True(tm.isAlerting);
		Assert.Equal("Paste Failed", tm.alertManager.titleText.text);

		User.Click(tm.alertManager.button2, tm.alertCamera, 13);
		Assert.Equal("OK", TouchManager.alertResult);
		// The click sets the static alertResult at once, but the alert and its camera shut down
		// only in later frames, so two frames run before the flags are checked.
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
		// showHelp is a coroutine started on the TouchManager, and help counts as open only after
		// it has run for a couple of frames.
		tm.StartCoroutine(tm.showHelp());
		Harness.Frames(2);
		Assert.True(tm.isHelping);
		Assert.True(help.tuteOffer.enabled);

		// The last argument names the hit object the help's click handler checks for, here the
		// tutorial offer's button.
		User.Click(help, tm.helpCamera, 0, "tutorialButton");
		Assert.True(help.showingTutorial);
		Assert.True(help.tutorialSteps[0].activeSelf);
		// A tap anywhere advances the tutorial by one step: step 0's object is hidden and step 1's
		// is shown.
		User.Tap();
		Assert.Equal(1, help.tutorialStep);
		Assert.False(help.tutorialSteps[0].activeSelf);
		Assert.True(help.tutorialSteps[1].activeSelf);
		// Traced on this input, the final paragraph "Two." comes back with a space and a line
		// break appended, while the paragraph break before it is kept as it is.
		Assert.Equal("One.\n\nTwo. \n", help.buildHelpTextOfCorrectWidth("One.\n\nTwo."));   // a blank line between paragraphs
		User.Click(help, tm.helpCamera, 0, "close_help");
		Harness.Frames(2);
		Assert.False(tm.isHelping);
		Assert.False(help.showingTutorial);

		// Help is opened a second time to check the other way out: Escape closes it and also
		// disables the help camera.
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
		// alertResult is cleared first, so the check after two frames shows that frames alone
		// leave the welcome screen unanswered; only the tap sets "FinishedWelcome".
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
		// Three notes are added and the third is flagged deleted, so a pin count of 2 shows the
		// player builds pins only for live notes.
		Harness.AddNote(am, 3, 0);
		Harness.AddNote(am, 5, 8);
		Harness.AddNote(am, 7, 16).isDeleted = true;
		am.currentStrip.credits = "Me";
		am.currentStrip.info = "About";
		PlayerCameraScript player = tm.playerCameraScript;
		ColourPlayerButtons(player);
		tm.StartCoroutine(tm.showPlayer(false));
		Harness.Frames(3);
		Assert.True(tm.isPlaying);
		Assert.Equal("Me", player.stripAuthorText.text);
		Assert.StartsWith("About", player.striMessageText.text);
		Assert.Equal(2, player.pinsArray.length);

		// The first Play click starts timeline playback, and ten frames later the playhead has
		// moved right of x = 0; the second click stops it.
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
		// Rewind sends the playhead to a negative x, left of where playback left it; the handle is
		// turned back on afterwards so later frames run as normal.
		User.Click(User.FileButton("Rewind"), tm.playerCamera, 20);
		Assert.True(tm.timeLineTarget.localPosition.x < 0);
		handle.enabled = true;
		// Loop is expected to flip doLoop between 0 and 1, so the check 1 - loop holds only when
		// the starting value is one of those two.
		int loop = am.currentStrip.doLoop;
		User.Click(User.FileButton("Loop"), tm.playerCamera, 20);
		Assert.Equal(1 - loop, am.currentStrip.doLoop);

		// Close answers "JustClosed" straight away, but isPlaying and the player camera drop only
		// after frames have run.
		User.Click(User.FileButton("Close"), tm.playerCamera, 20);
		Assert.Equal("JustClosed", TouchManager.playerResult);
		Harness.Frames(2);
		Assert.False(tm.isPlaying);
		Assert.False(tm.playerCamera.enabled);
		Harness.NoExceptions();
	}

	// The player's play and loop buttons are coloured (SetVColor), as in the scene.
	internal static void ColourPlayerButtons(PlayerCameraScript player)
	{
		player.previewButton.AddComponent<SetVColor>();
		player.loopButton.AddComponent<SetVColor>();
	}
}
