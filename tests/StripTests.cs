// Jobs on the strip as a whole: undo and redo, clearing, length, piano mode, size, autosave.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests build notes with Sheet and drive the strip through keys and TouchManager calls. Some
/// also check what a restart reads back from PlayerPrefs.
/// </summary>
public class StripTests
{
	[Fact]
	public void CmdZAndCmdYRestoreNotesTempoAndLengthUpTo40Steps()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note n = Sheet.Add(am, 1, 4);
		n.isSelected = true;
		// With the note selected, Right Arrow moves it from beat 1 to 1.125, a step of 0.125. The
		// extend that follows lengthens the strip by 6, from 26 to 32.
		Harness.Keys(KeyCode.RightArrow);
		tm.extendStripLength(1, true);
		am.currentStrip.beatsPerMinute = 1.5f;
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Z);
		// One undo returns the length (32 to 26) and the tempo (1.5 to 1) together.
		Assert.Equal((26f, 1f), (am.currentStrip.stripLength, am.currentStrip.beatsPerMinute));
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Z);
		Assert.Equal(1f, n.time);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Y);
		Assert.Equal(1.125f, n.time);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Y);
		Assert.Equal(32f, am.currentStrip.stripLength);

		// Each Up Arrow press on the selected note adds an undo step. After 45 presses only 40
		// steps are kept.
		for (int i = 0; i < 45; i++) Harness.Keys(KeyCode.UpArrow);
		Assert.Equal(40, am.undoStack.Count);
		Harness.NoExceptions();
	}

	[Fact]
	public void ClearStripAnsweredCancelThenContinue()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Sheet.Add(am, 1, 4).isSelected = true;
		Harness.Keys(KeyCode.UpArrow);
		Harness.Keys(KeyCode.UpArrow);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Z);
		am.currentStrip.name = "Tune";
		am.currentStrip.beatsPerMinute = 1.5f;
		// alertResult is set before any frame runs, so the clear dialog gets "Cancel" as its
		// answer. The note, the one undo and the one redo step, the name and the tempo all stay.
		tm.StartCoroutine(tm.doClearStripOps());
		TouchManager.alertResult = "Cancel";
		Harness.Frames(3);
		Assert.Equal(("Tune", 1, 1, 1, 1.5f), (am.currentStrip.name, am.currentStrip.noteArray.Count, am.undoStack.Count, am.redoStack.Count, am.currentStrip.beatsPerMinute));

		tm.StartCoroutine(tm.doClearStripOps());
		TouchManager.alertResult = "Continue";
		Harness.Frames(3);
		// "Continue" empties the name, the notes, both stacks and the tempo, which goes back to 1.
		Assert.Equal(("", 0, 0, 0, 1f), (am.currentStrip.name, am.currentStrip.noteArray.Count, am.undoStack.Count, am.redoStack.Count, am.currentStrip.beatsPerMinute));
		Harness.NoExceptions();
	}

	[Fact]
	public void ExtendAndReduceBySixWithinTheMinimumUndoable()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		tm.extendStripLength(1, true);
		tm.extendStripLength(1, true);
		Assert.Equal(38f, am.currentStrip.stripLength);
		tm.extendStripLength(-1, true);
		tm.extendStripLength(-1, true);
		tm.extendStripLength(-1, true);
		// From 38, three reduces of 6 stop at 26 instead of 20. After that, two undos reach 32.
		Assert.Equal(26f, am.currentStrip.stripLength);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Z);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Z);
		Assert.Equal(32f, am.currentStrip.stripLength);

		// Cells added and taken away again by an amount that does not divide evenly into lines
		// leave no destroyed line in the lists, at each size.
		foreach ((int size, int amount) in new[] { (15, 5), (20, 3), (30, 9) })
		{
			// The amounts 5, 3 and 9 do not divide evenly into lines. `!line` is also true for a
			// Unity object that has been destroyed, so a stale entry in any list fails the check.
			TouchManager.currentStripSize = size;
			tm.setLayoutStripSize(true, false);
			tm.buildStripForLength(amount);
			tm.buildStripForLength(-amount);
			foreach (System.Collections.Generic.List<Transform> lines in new[] { tm.extraVerticals15_main, tm.extraVerticals15_zoom, tm.extraVerticals20_main, tm.extraVerticals20_zoom, tm.extraVerticals30_main, tm.extraVerticals30_zoom })
				Assert.DoesNotContain(lines, line => !line);
		}
		Harness.NoExceptions();
	}

	[Fact]
	public void PianoModeSwapsCamerasAndIsKeptForTheNextStart()
	{
		TouchManager tm = Harness.Start();
		tm.togglePianoMode(true);
		Assert.True(tm.pianoCamera.enabled && !tm.stripCamera.enabled);
		// Piano mode is still on after a restart.
		tm = Harness.Restart();
		Assert.True(tm.pianoCamera.enabled);
		// A key lit directly while a delayed activation waits stays lit.
		tm.StartCoroutine(tm.pianoManager.activateOneKeyDelayed(-1));
		tm.pianoManager.activateOneKey(7);
		Harness.Frames(30);
		Transform key = tm.pianoManager.existingKeys.First(k => k.GetComponent<PianoKeyData>().noteIndex == 7);
		Assert.NotEqual(Color.white, key.GetComponent<MeshFilter>().mesh.colors[0]);
		tm.togglePianoMode(false);
		Assert.True(!tm.pianoCamera.enabled && tm.stripCamera.enabled);
		Harness.NoExceptions();
	}

	[Fact]
	public void ConvertingBetween15_20And30RemapsPitches()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note low = Sheet.Add(am, 1, 4), high = Sheet.Add(am, 2, 24);
		am.currentStrip.name = "Tune";
		// Each size change relayouts with conversion. Pitch 4 goes 12, 10, back to 4, while pitch
		// 24 goes 32, 29, then 23. The name gains " (converted)" only once over all three
		// conversions.
		int[] Convert(int size)
		{
			TouchManager.currentStripSize = size;
			tm.setLayoutStripSize(true, false);
			return new[] { low.pitch, high.pitch };
		}
		Assert.Equal(new[] { 12, 32 }, Convert(20));
		Assert.Equal(new[] { 10, 29 }, Convert(30));
		Assert.Equal(new[] { 4, 23 }, Convert(15));
		Assert.Equal("Tune (converted)", am.currentStrip.name);
		Harness.NoExceptions();
	}

	[Fact]
	public void QuitSavesEveryLiveNoteAndTheFieldsAndStartLoadsThem()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		// Three notes are made: one live, one inactive and one deleted. After the restart only the
		// first two come back, with pitches remapped to size 20 (4 to 12, 7 to 15).
		Sheet.Add(am, 1, 4);
		Sheet.Add(am, 2, 7).isActive = false;
		Sheet.Add(am, 3, 9).isDeleted = true;
		TouchManager.currentStripSize = 20;
		tm.setLayoutStripSize(true, false);
		tm.extendStripLength(1, false);
		Strip s = am.currentStrip;
		(s.name, s.credits, s.contact, s.info, s.beatsPerMinute, s.allowEditingPublish) = ("Tune", "Me", "me@x", "About", 1.5f, 1);
		PlayerPrefs.SetInt("NoteCount_1", 1); // slot 1 as an older version saved it, on the smaller pitch scale
		PlayerPrefs.SetInt("pitch0_1", 7);
		Engine.Quit();

		s = Harness.Restart().audioManager.currentStrip;
		Assert.Equal(("Tune", "Me", "me@x", "About", 1.5f, 1), (s.name, s.credits, s.contact, s.info, s.beatsPerMinute, s.allowEditingPublish));
		// One extend at size 20 gives a length of 52.5, and the size itself is restored as well.
		Assert.Equal((20, 52.5f, 20), (s.stripSize, s.stripLength, TouchManager.currentStripSize));
		Assert.Equal(new[] { (1f, 12, true), (2f, 15, false) }, s.noteArray.Select(n => (n.time, n.pitch, n.isActive)));
		Strip old = new Strip(); // the save of slot 0 leaves the older slot's pitches to be spread
		old.LoadStripFromPrefs(1);
		// The one old note, saved at pitch 7, loads as pitch 12.
		Assert.Equal(12, old.noteArray.Single().pitch);
		Harness.NoExceptions();
	}
}
