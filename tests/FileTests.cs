/*
 * Saves strips as .mbc files in the Documents folder, loads them back and drives the file dialogs
 * around them: the filename entry, the loader with its load, preview, delete and restore-previous
 * buttons, the writing of bundled songs on a first launch, and the registration check in front of
 * the toolbar save and exports. Helpers save two fixed strips, open the loader with Cmd+O and
 * point a loader button at the slot showing a given strip. The tests answer alerts and the code
 * entry with clicks and keys, then run frames until the dialog's flag drops.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FileTests
{
	[Fact]
	public void SaveStripToFileThenLoadStripFromFileGiveBackEveryFieldAndLiveNote()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		Note a = Harness.AddNote(am, 3, 0), b = Harness.AddNote(am, 5, 8);
		// The deleted third note must not come back, so the loaded strip should hold exactly two
		// notes.
		Harness.AddNote(am, 7, 16).isDeleted = true;
		a.volume = 0.5f;
		b.isActive = false;
		b.isIllegal = true;
		Strip s = am.currentStrip;
		s.name = "Round"; s.credits = "Me"; s.contact = "me@example.org"; s.info = "a=b\nc d";
		s.beatsPerMinute = 1.5f; s.noteTextureIndex = 2; s.stripLength = 30;
		s.doLoopPublish = 0; s.allowEditingPublish = 1; s.autoPlayPublish = 0;
		am.SaveStripToFile("Round.mbc", false);
		// The data is cleared between save and load, so every value checked afterwards must have
		// been read back from the file.
		tm.clearData(false);

		// The load takes the name without the .mbc extension used by the save.
		am.LoadStripFromFile("Round", 0);
		s = am.currentStrip;
		// stripSize is expected to be 15 although the test never sets it, and stripLength comes
		// back as the float 30.
		Assert.Equal(new object[] { "Round", "Me", "me@example.org", "a=b\nc d", 1.5f, 2, 30f, 15, 0, 1, 0 },
			new object[] { s.name, s.credits, s.contact, s.info, s.beatsPerMinute, s.noteTextureIndex, s.stripLength, s.stripSize, s.doLoopPublish, s.allowEditingPublish, s.autoPlayPublish });
		Note[] notes = s.noteArray.OrderBy(n => n.time).ToArray();
		Assert.Equal(2, notes.Length);
		Assert.Equal(new object[] { a.pitch, a.volume, true, false, b.pitch, true, false },
			new object[] { notes[0].pitch, notes[0].volume, notes[0].isActive, notes[0].isIllegal, notes[1].pitch, notes[1].isIllegal, notes[1].isActive });
		Assert.Equal(a.time, notes[0].time, 3);
		Assert.Equal(b.time, notes[1].time, 3);
		Harness.NoExceptions();
	}

	[Fact]
	public void FilenameDialogAnswersSaveWithTheTypedNameOnReturn()
	{
		TouchManager tm = Harness.Start();
		// The entry opens prefilled with "My"; typed text is appended to it, and the result stays
		// empty until Return answers "Save".
		tm.showKeyboardEntryData("Enter Filename", "My");
		Harness.Frames(1);
		User.Type(" Song");
		Assert.Equal("", TouchManager.keyboardEntryResult);
		User.Type("\r");
		Assert.Equal("Save", TouchManager.keyboardEntryResult);
		Assert.Equal("My Song", TouchManager.keyboardEntryText);
		Harness.NoExceptions();
	}

	[Fact]
	public void LoaderListsTheStripFilesAndLoadsKeepsOrRestoresAsAnswered()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		SaveOneAndTwo(am);
		// A file that is not a strip sits beside the saved ones, and the listing below must leave
		// it out.
		File.WriteAllText(Harness.Documents("notes.txt"), "not a strip");
		// The extra note and new name make the current strip differ from any file, so opening the
		// loader first raises an unsaved-changes alert.
		Harness.AddNote(am, 7, 16);
		am.currentStrip.name = "Current";

		OpenLoader(tm);
		Assert.True(tm.isAlerting); // unsaved changes
		User.Click(tm.alertManager.button2, tm.alertCamera, 13); // Discard
		Harness.Frames(20);
		ManageLoaderStrips loader = tm.manageLoaderStrips;
		Assert.True(tm.isLoading);
		// The loader always shows seven slots; the two strip files fill the first two in this
		// order and the rest are empty strings.
		Assert.Equal(new[] { "One", "Two", "", "", "", "", "" }, loader.fileNameList);
		User.Click(LoaderButton(tm, "LoadNow", "Two"), tm.loadingCamera, 12);
		Harness.Until(() => !tm.isLoading);
		Assert.Equal("Two", am.currentStrip.name);
		Assert.Equal(2, am.currentStrip.getValidNoteCount());

		OpenLoader(tm);
		// Escape cancels the loader, and the strip loaded before it stays unchanged.
		Harness.Keys(KeyCode.Escape); // Cancel
		Harness.Until(() => !tm.isLoading);
		Assert.Equal("Two", am.currentStrip.name);
		Assert.Equal(2, am.currentStrip.getValidNoteCount());

		OpenLoader(tm);
		User.Click(User.FileButton("AutoSave"), tm.loadingCamera, 12);
		Harness.Until(() => !tm.isLoading);
		Assert.Equal("Current", am.currentStrip.name); // slot 0 held the strip the load replaced
		// The restored strip has three notes: the two it held when Two was saved plus the note
		// added before the loader first opened.
		Assert.Equal(3, am.currentStrip.getValidNoteCount());
		Harness.NoExceptions();
	}

	[Fact]
	public void LoaderPreviewsAStripInSlotOneAndDeletesAFileAfterTheAlert()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		SaveOneAndTwo(am);

		OpenLoader(tm);
		User.Click(LoaderButton(tm, "PreviewNow", "One"), tm.loadingCamera, 12);
		// Preview loads the strip into slot 1 and makes that slot active, and the playhead starts
		// moving on its own over the next frames.
		Assert.Equal(1, AudioManager.activeStripIndex);
		Assert.Equal("One", am.currentStrips[1].name);
		float x = tm.timeLineTarget.localPosition.x;
		Harness.Frames(10);
		Assert.True(tm.timelinePreviewPlaying);
		Assert.True(tm.timeLineTarget.localPosition.x > x);

		User.Click(LoaderButton(tm, "Delete", "Two"), tm.loadingCamera, 12);
		Assert.True(tm.isAlerting);
		// After the Delete answer only Two.mbc is gone, and the list closes up so One stays in the
		// first slot with six empty slots after it.
		User.Click(tm.alertManager.button0, tm.alertCamera, 13); // Delete
		Assert.False(File.Exists(Harness.Documents("Two.mbc")));
		Assert.True(File.Exists(Harness.Documents("One.mbc")));
		Assert.Equal(new[] { "One", "", "", "", "", "", "" }, tm.manageLoaderStrips.fileNameList);
		Harness.NoExceptions();
	}

	// One.mbc holding a note, then Two.mbc holding that note and a second.
	static void SaveOneAndTwo(AudioManager am)
	{
		Harness.AddNote(am, 3, 0);
		am.currentStrip.name = "One";
		am.SaveStripToFile("One.mbc", false);
		Harness.AddNote(am, 5, 8);
		am.currentStrip.name = "Two";
		am.SaveStripToFile("Two.mbc", false);
	}

	// Cmd+O, then the frames before the loader takes input.
	static void OpenLoader(TouchManager tm)
	{
		Input.PressKey(KeyCode.LeftCommand);
		Harness.Keys(KeyCode.O);
		Input.ReleaseKey(KeyCode.LeftCommand);
		Harness.Frames(20);
	}

	// The loader's button of that kind on the slot that shows the strip.
	static FileLoadScript LoaderButton(TouchManager tm, string kind, string strip)
	{
		ManageLoaderStrips loader = tm.manageLoaderStrips;
		// The slot is found by the strip name shown in it; a name not shown gives -1, and the
		// array index after it then throws.
		int slot = Array.IndexOf(loader.loadedFilenameList, strip);
		FileLoadScript button = (kind == "LoadNow" ? loader.loadScripts : kind == "Delete" ? loader.deleteScripts : loader.previewScripts)[slot];
		button.filename = kind;
		return button;
	}

	[Fact]
	public void BundledSongsAreWrittenAsStripFilesOnTheFirstLaunchOnly()
	{
		Harness.Start();
		// Preferences are wiped after the harness start, so the following launch counts as a fresh
		// install.
		PlayerPrefs.DeleteAll(); // a fresh install
		TouchManager tm = Launch();
		Assert.Equal("Happy", tm.audioManager.currentStrip.name);
		// The third line of the written file is exactly the third line of the bundled text, so the
		// song is written as given.
		Assert.Equal("p=3", File.ReadAllLines(Harness.Documents("Happy.mbc"))[2]);
		Assert.True(File.Exists(Harness.Documents("Swan.mbc")));
		Assert.True(File.Exists(Harness.Documents("Waltz.mbc")));

		File.Delete(Harness.Documents("Swan.mbc"));
		File.Delete(Harness.Documents("Happy.mbc"));
		// On the second launch the deleted songs are not written again, which shows the bundled
		// songs are written only on the first launch.
		tm = Launch();
		Assert.False(File.Exists(Harness.Documents("Swan.mbc")));
		Assert.False(File.Exists(Harness.Documents("Happy.mbc")));
		Harness.NoExceptions();
	}

	// The host's start with a scene that holds bundled songs (placeholder text assets).
	static TouchManager Launch()
	{
		TouchManager tm = Scene.Load("http://127.0.0.1:9/");
		tm.fileToSave = new[] { Song("Happy", 3) };
		tm.fileToSaveExtras = new[] { Song("Swan", 5), Song("Waltz", 7) };
		Harness.Frames(5);
		return tm;
	}

	static TextAsset Song(string name, int pitch)
	{
		// A minimal strip text: version, name, and one note at the given pitch at time 1.
		return new TextAsset("FileVersion=1.0\nStripName=" + name + "\np=" + pitch + "\nt=1.0000\n") { name = name };
	}

	[Fact]
	public void ToolbarSaveAndExportsStopAtTheRegistrationCheck()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		Harness.AddNote(am, 3, 0);
		am.currentStrip.name = "Song";
		KeyboardEntryManagerTest entry = tm.keyboardentrymanagertest;
		entry.button0.buttonName = "Cancel"; // the code entry's buttons
		entry.button2.buttonName = "Enter";

		Input.PressKey(KeyCode.LeftCommand);
		Harness.Keys(KeyCode.S);
		Input.ReleaseKey(KeyCode.LeftCommand);
		Assert.True(entry.isKeyboardEntering);
		// The typed code is refused: invalidCode is shown, the entry stays open and no licence is
		// set.
		User.Type("ABCD-1234");
		User.Click(entry.button2, entry.alertCamera, 13);
		Assert.True(entry.invalidCode.activeSelf); // refused, the entry stays open
		Assert.True(entry.isKeyboardEntering);
		Assert.False(tm.isenabled.islic);
		AnswerAndSee(tm, "Saving requires valid registration");

		// Each toolbar job in turn reopens the code entry and, once it is cancelled, shows its own
		// registration message.
		tm.StartCoroutine(tm.SaveMidiNow());
		AnswerAndSee(tm, "Exporting requires valid registration");
		tm.StartCoroutine(tm.SavePNGNow());
		AnswerAndSee(tm, "Exporting requires valid registration");
		tm.StartCoroutine(tm.DoUploadNow());
		AnswerAndSee(tm, "Exporting requires valid registration");
		tm.StartCoroutine(tm.RecordNow());
		AnswerAndSee(tm, "Recording requires valid registration");

		// After all five refusals no job flag is left set and no output file of any of these kinds
		// exists anywhere under the home folder.
		Assert.False(tm.isSharing || tm.isRecording || tm.isSavingMidi || tm.isSavingPNG);
		Assert.DoesNotContain(Directory.GetFiles(Harness.Home, "*", SearchOption.AllDirectories),
			f => new[] { ".mbc", ".mid", ".jpg", ".pdf", ".wav", ".bytes" }.Contains(Path.GetExtension(f)));
		Harness.NoExceptions();
	}

	// The code entry is open and the job waits on it; its Cancel closes it and the job shows its message.
	static void AnswerAndSee(TouchManager tm, string message)
	{
		KeyboardEntryManagerTest entry = tm.keyboardentrymanagertest;
		// The frames let the job reach the code entry and wait there; the message must be absent
		// before Cancel, which shows it appears only in answer to Cancel.
		Harness.Frames(5);
		Assert.True(entry.isKeyboardEntering);
		Assert.DoesNotContain(message, tm.statusText.text);
		User.Click(entry.button0, entry.alertCamera, 13);
		Assert.False(entry.isKeyboardEntering);
		// Until's result is asserted so that a timeout fails the test, and the status text is then
		// cleared so the next job's message is checked from empty.
		Assert.True(Harness.Until(() => tm.statusText.text.StartsWith(message)));
		tm.statusText.text = "";
	}
}
