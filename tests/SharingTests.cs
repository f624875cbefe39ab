/*
 * Tests sharing against one StripServer that xunit starts for the whole class and disposes after
 * it. Each test starts the program at the fixture's URL, or at the default Harness address where
 * nothing listens, and opens the sharing dialog through its coroutine. It then clicks
 * SocialButtonScript buttons on layer 19 in front of the sharing camera. Uploads and downloads are
 * real HTTP calls to the server process, so the waits go through Served, which counts wall-clock
 * time rather than frames. The link test puts strips on the server directly and hands their keys
 * to the URL handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class SharingTests : IClassFixture<StripServer>
{
	readonly StripServer server;
	public SharingTests(StripServer server) { this.server = server; }

	[Fact]
	public void ShareUploadsTheStripWithItsTitleAndFlagsAndShowsTheKeyAsTheLink()
	{
		TouchManager tm = Harness.Start(server.Url);
		AudioManager am = tm.audioManager;
		Harness.AddNote(am, 3, 0);
		am.currentStrip.name = "Shared";
		am.currentStrip.autoPlayPublish = 1;
		SocialManager social = (SocialManager)tm.sharingCamera.GetComponent(typeof(SocialManager));
		tm.StartCoroutine(tm.showSharing());
		Harness.Frames(2);
		Assert.True(tm.isSharing);

		// The title edit and the autoPlay click change only the uploaded text: the strip's
		// AutoPlayPublish of 1 goes up as 0, and the title goes up as "Shared Song" while the
		// editor keeps "Shared".
		User.Click(SocialButton("SetTitle"), tm.sharingCamera, 19);
		User.Type(" Song");
		User.Click(SocialButton("autoPlay"), tm.sharingCamera, 19);
		User.Click(SocialButton("Upload_Strip"), tm.sharingCamera, 19);
		// The link has the form "…/mbp.php?key". Splitting at '?' gives the key, which downloads
		// the stored strip back from the fixture.
		Assert.True(Served(() => social.returnStringEdit != ""));
		string[] link = social.returnStringEdit.Split('?');
		Assert.EndsWith("/mbp.php", link[0]);
		string strip = server.Get("download?key=" + link[1]);
		Assert.Contains("StripName=Shared Song\n", strip);
		Assert.Contains("AutoPlayPublish=0\n", strip);
		Assert.Contains("p=", strip);
		Assert.Equal("Shared", am.currentStrip.name);

		User.Click(SocialButton("Done"), tm.sharingCamera, 19);
		Harness.Frames(2);
		Assert.False(tm.isSharing);
		Assert.False(tm.sharingCamera.enabled);
		Harness.NoExceptions();
	}

	[Fact]
	public void UploadWithNoServerAnsweringFailsAndShowsNoLink()
	{
		// Harness.Start's default server is loopback port 9, so the upload fails and no link is
		// shown.
		TouchManager tm = Harness.Start(); // nothing listens at its server address
		Harness.AddNote(tm.audioManager, 3, 0);
		SocialManager social = (SocialManager)tm.sharingCamera.GetComponent(typeof(SocialManager));
		tm.StartCoroutine(tm.showSharing());
		Harness.Frames(2);
		User.Click(SocialButton("Upload_Strip"), tm.sharingCamera, 19);
		Assert.True(Served(() => tm.statusText.text == "Upload Failed."));
		Assert.Equal("", social.returnStringEdit);
		// A failed upload leaves no temporary upload file in the program's Documents folder.
		Assert.False(File.Exists(Harness.Documents("UploadTempFile.bytes")));
		Harness.NoExceptions();
	}

	// Frames until the condition holds, giving the server real time to answer (10 s at most).
	static bool Served(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < 10)
		{
			Engine.Frame();
			Thread.Sleep(1);
		}
		return condition();
	}

	/// <summary>
	/// The button object has only the script and its name. User.Click adds the collider box under
	/// it, and the dialog reads the script from the hit collider's parent.
	/// </summary>
	static SocialButtonScript SocialButton(string name)
	{
		SocialButtonScript button = new GameObject(name).AddComponent<SocialButtonScript>();
		button.buttonName = name;
		return button;
	}

	[Fact]
	public void ALinkWithAKeyOpensThePlayerOnThatStripWhichAutoplays()
	{
		// A strip with two notes that allows editing and asks to autoplay; Upload returns the key
		// it is stored under.
		string key = server.Upload("FileVersion=1.0\nStripName=Linked\nAllowEditingPublish=1\nAutoPlayPublish=1\np=3\nt=0.5000\na=1\np=5\nt=1.0000\na=1\n");
		TouchManager tm = Harness.Start(server.Url);
		AudioManager am = tm.audioManager;
		Harness.AddNote(am, 7, 0);
		am.currentStrip.name = "Mine";
		DialogTests.ColourPlayerButtons(tm.playerCameraScript);

		// The program was started at the fixture's URL. The key after '?' picks the strip, and the
		// host in the link is not the fixture's.
		tm.urlhandler.loadURL("share.example/mbp.php?" + key);
		Assert.True(Served(() => am.currentStrip.name == "Linked" && tm.doTimelinePlay));
		Assert.True(tm.isPlaying);
		Assert.Equal(2, am.currentStrip.getValidNoteCount());
		Assert.True(AudioManager.WasLoadedFromWeb);
		Assert.True(tm.playerCameraScript.editButton.transform.parent.gameObject.activeSelf); // editing allowed
		Harness.Frames(60);
		// After 60 frames the player shows one pin for each of the strip's two notes.
		Assert.Equal(2, tm.playerCameraScript.pinsArray.length);

		Harness.Keys(KeyCode.Escape); // the player closes and the editor's strip comes back
		Assert.True(Harness.Until(() => !tm.isPlaying));
		Assert.Equal("Mine", am.currentStrip.name);

		// This strip has AutoPlayPublish=0, so the player opens on it but the timeline does not
		// start.
		tm.urlhandler.loadURL("share.example/mbp.php?" + server.Upload("FileVersion=1.0\nStripName=Quiet\nAutoPlayPublish=0\np=3\nt=0.5000\n"));
		Assert.True(Served(() => am.currentStrip.name == "Quiet"));
		Harness.Frames(60);
		Assert.False(tm.doTimelinePlay);
		Harness.Keys(KeyCode.Escape);
		Assert.True(Harness.Until(() => !tm.isPlaying));

		// A link with no key after mbp.php only sets the status text and leaves the player closed.
		tm.urlhandler.loadURL("share.example/mbp.php");
		Assert.True(Harness.Until(() => tm.statusText.text == "URL doesn't seem to be valid"));
		Assert.False(tm.isPlaying);
		Harness.NoExceptions();
	}
}
