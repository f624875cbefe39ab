// Editing jobs on the notes area, driven by keys through Input and Engine.Frame, or by the method
// the input handler calls where the handler finds its target by a scene object's name.
using System.Linq;
using UnityEngine;
using Xunit;

/// The scene's geometry the editing code reads: the pitch rows lie along z, 0.3 apart, and the
/// main camera looks down on them, so a screen point maps to a time and a pitch row.
public static class Sheet
{
	/// <summary>
	/// Puts every row of the three pitch-node arrays at x = 0 and z = Z(row), and sets the main
	/// camera 10 units above the origin looking straight down, so Screen can project a time and row
	/// onto a screen point the input code maps back.
	/// </summary>
	public static TouchManager Start()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		foreach (Transform[] rows in new[] { am.pitchNodesArray15, am.pitchNodesArray20, am.pitchNodesArray30 })
			for (int i = 0; i < rows.Length; i++) rows[i].position = new Vector3(0, 0, Z(i));
		tm.myCamera.transform.position = new Vector3(0, 10, 0);
		tm.myCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		return tm;
	}
	/// <summary>
	/// Rows are 0.3 apart starting at -4, so row 0 is at z = -4, row 4 at -2.8, and row 10 at -1.
	/// </summary>
	public static float Z(int row) { return -4 + 0.3f * row; }
	/// <summary>
	/// World x is the time scaled by the strip's xoffsetval, so time 2.5 lies at x = 2.5 *
	/// xoffsetval.
	/// </summary>
	public static Vector3 At(AudioManager am, float time, int row) { return new Vector3(time * am.xoffsetval, 0, Z(row)); }
	public static Vector3 Screen(TouchManager tm, float time, int row) { return tm.myCamera.WorldToScreenPoint(At(tm.audioManager, time, row)); }
	/// A note as the add tool makes it (selected), then deselected.
	public static Note Add(AudioManager am, float time, int row)
	{
		Note n = am.AddNoteByPosition(At(am, time, row), false, 0);
		n.isSelected = false;
		return n;
	}
	/// <summary>
	/// Starts the routine and gives it a fixed 15 frames; a routine that needs longer would still
	/// be running when the caller's asserts follow.
	/// </summary>
	public static void Run(MonoBehaviour owner, System.Collections.IEnumerator routine) { owner.StartCoroutine(routine); Harness.Frames(15); }
	/// <summary>
	/// Deleted notes are left out and the rest are sorted by time, so tests can index and compare
	/// notes by their order on the strip.
	/// </summary>
	public static Note[] Live(AudioManager am) { return am.currentStrip.noteArray.Where(n => !n.isDeleted).OrderBy(n => n.time).ToArray(); }
	/// The notes a drag moves (a private list the grab fills).
	public static System.Collections.Generic.List<Note> Moved(TouchManager tm) { return (System.Collections.Generic.List<Note>)typeof(TouchManager).GetField("movedNotes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tm); }
}

public class EditingTests
{
	[Fact]
	public void AddToolAndPianoKeyAddNotes()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		// The tap is at time 0.53 but the note is expected at 0.5, so the add tool snaps the
		// tapped time rather than keeping it.
		Sheet.Run(tm, tm.doAddButton(Sheet.Screen(tm, 0.53f, 4), null));
		Note n = Assert.Single(am.currentStrip.noteArray);
		Assert.Equal((0.5f, 4), (n.time, n.pitch));
		Assert.Equal(Sheet.At(am, 0.5f, 4).x, n.noteIndicator.position.x, 3);
		Assert.Equal(Sheet.Z(4), n.noteIndicator.position.z, 3);

		am.clearSelection(0);
		// The playhead is placed at time 2, and the piano key whose noteIndex is 7 adds a note
		// there at pitch 7; it sorts after the 0.5 note, so it is Live index 1.
		tm.timeLineTarget.localPosition = new Vector3(2 * am.xoffsetval, 0, 0);
		Transform key = tm.pianoManager.existingKeys.First(k => k.GetComponent<PianoKeyData>().noteIndex == 7);
		Sheet.Run(tm, tm.doPianoNote(key.GetComponent<Collider>()));
		Assert.Equal((2f, 7), (Sheet.Live(am)[1].time, Sheet.Live(am)[1].pitch));
		Harness.NoExceptions();
	}

	[Fact]
	public void DragBakesAndArrowKeysStepTheSelection()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note n = Sheet.Add(am, 1, 4);
		n.isSelected = true;
		// The move is given as a world offset from (1, row 4) to (2.5, row 7); after BakeNoteTimes
		// commits it, time 1 has become 2.5 and pitch 4 has become 7.
		am.MoveNotes(new System.Collections.Generic.List<Note> { n }, Sheet.At(am, 1, 4), Sheet.At(am, 2.5f, 7));
		am.BakeNoteTimes();
		Assert.Equal((2.5f, 7), (n.time, n.pitch));

		// n is still selected, so Up raises it one row (7 to 8) and Right moves it by one snap
		// step, 1 / snapDivider of a time unit.
		Harness.Keys(KeyCode.UpArrow);
		Assert.Equal(8, n.pitch);
		Harness.Keys(KeyCode.RightArrow);
		Assert.Equal(2.5f + 1f / TouchManager.snapDivider, n.time, 4);

		// Holding on an unselected note past the delay grabs it into the drag list once, with or
		// without Shift, through the move tool's routine and through its generator form.
		Note held = Sheet.Add(am, 4, 5), shifted = Sheet.Add(am, 5, 6);
		// The mouse button is held for a frame before the grab routines run, because the grab
		// happens only when the hold outlasts the delay.
		Input.PressMouse(0);
		Harness.Frames(1);
		Sheet.Run(tm, tm.doMoveButton(held));
		Assert.Equal(new[] { held }, Sheet.Moved(tm));
		Input.PressKey(KeyCode.LeftShift);
		// Run with Shift held, the generator form appends the second note after the first one
		// already in the list instead of replacing it.
		Sheet.Run(tm, new TouchManager.MoveButtonGenerator(shifted, tm).GetEnumerator());
		Assert.Equal(new[] { held, shifted }, Sheet.Moved(tm));
		Input.ReleaseKey(KeyCode.LeftShift);
		Input.ReleaseMouse(0);
		Harness.Frames(2);
		// Dropped onto a note at the strip's start, the dragged note is kept and the other flagged.
		n.isSelected = false;
		Note first = Sheet.Add(am, 0, 9), dragged = Sheet.Add(am, 3, 9);
		dragged.isSelected = true;
		am.MoveNotes(new System.Collections.Generic.List<Note> { dragged }, Sheet.At(am, 3, 9), Sheet.At(am, 0, 9));
		am.BakeNoteTimes();
		Assert.Equal(new[] { dragged }, Sheet.Live(am).Where(x => x.pitch == 9));
		Harness.NoExceptions();
	}

	[Fact]
	public void DeleteKeyAndDeleteToolFlagNotesInOneUndoStep()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note a = Sheet.Add(am, 1, 4), b = Sheet.Add(am, 2, 5), c = Sheet.Add(am, 3, 7);
		a.isSelected = b.isSelected = true;
		// The undo count is recorded first, so that Backspace on two selected notes can be shown
		// to add exactly one undo entry and the delete tool on c exactly one more.
		int undos = am.undoStack.Count;
		Harness.Keys(KeyCode.Backspace);
		Assert.True(a.isDeleted && b.isDeleted && !c.isDeleted);
		Assert.Equal(undos + 1, am.undoStack.Count);

		Sheet.Run(tm, tm.doDeleteButton(c));
		Assert.True(c.isDeleted);
		Assert.Equal(undos + 2, am.undoStack.Count);
		Harness.NoExceptions();
	}

	[Fact]
	public void ActiveToolMutesANoteThatPlaybackThenPasses()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note muted = Sheet.Add(am, 0.5f, 4), played = Sheet.Add(am, 1, 5);
		// The active tool clears isActive only on the note it is given; the other note stays
		// active.
		Sheet.Run(tm, tm.doActiveButton(muted));
		Assert.False(muted.isActive);
		Assert.True(played.isActive);

		// Waits until nothing is sounding, so the set filled during playback starts from silence.
		Harness.Until(() => am.currentlyPlayingNotes.Count == 0);
		var heard = new System.Collections.Generic.HashSet<int>();
		Harness.Keys(KeyCode.Space);
		// Space starts playback, and every pitch sounding in any frame is gathered for up to 200
		// frames until pitch 5 shows; pitch 4 never appearing means the muted note is skipped.
		Harness.Until(() => { heard.UnionWith(am.currentlyPlayingNotes); return heard.Contains(5); }, 200);
		Assert.Contains(5, heard);
		Assert.DoesNotContain(4, heard);
		Harness.NoExceptions();
	}

	[Fact]
	public void TapMarqueeAndCKeySelect()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note a = Sheet.Add(am, 1, 4), b = Sheet.Add(am, 2, 5), c = Sheet.Add(am, 3, 9);
		Sheet.Run(tm, tm.doSelectionButton(a, Sheet.Screen(tm, 1, 4)));
		Assert.True(a.isSelected);

		// The rectangle spans time 1.5 to 3.5 and rows 4 to 6, so it covers only b (time 2, row
		// 5): a lies before 1.5 and c is on row 9. a, selected by the earlier tap, ends
		// unselected, so baking replaces the old selection rather than adding to it.
		am.SelectNotesByRect(Sheet.At(am, 1.5f, 4), Sheet.At(am, 3.5f, 6));
		am.bakeTempSelections();
		Assert.Equal(new[] { false, true, false }, new[] { a.isSelected, b.isSelected, c.isSelected });

		// The C key alone, without Command, clears the whole selection.
		Harness.Keys(KeyCode.C);
		Assert.Empty(am.getSelected());
		Harness.NoExceptions();
	}

	[Fact]
	public void RippleShiftsTheNotesAfterTheTouch()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Note before = Sheet.Add(am, 1, 4), after = Sheet.Add(am, 3, 5);
		// The ripple runs from time 2 to 2.5, so notes after the touch shift 0.5 later (3 becomes
		// 3.5) while the note at time 1 stays put.
		am.RippleEdit(Sheet.At(am, 2, 0), Sheet.At(am, 2.5f, 0), 0);
		am.BakeNoteTimes();
		Assert.Equal((1f, 3.5f), (before.time, after.time));
		Harness.NoExceptions();
	}

	[Fact]
	public void CopyPasteAtThePlayheadRipplePasteAndEmptyBuffer()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		// Pasting with an empty buffer raises the alert; setting alertResult by hand answers it,
		// and two frames let the alert close.
		Harness.Keys(KeyCode.LeftCommand, KeyCode.V);
		Assert.Equal("Paste Failed", tm.alertManager.titleText.text);
		TouchManager.alertResult = "OK";
		Harness.Frames(2);

		Note a = Sheet.Add(am, 1, 4), b = Sheet.Add(am, 1.5f, 5), later = Sheet.Add(am, 4, 7);
		a.isSelected = b.isSelected = true;
		Harness.Keys(KeyCode.LeftCommand, KeyCode.C);
		// With the playhead at 2.02, the copied notes at 1 and 1.5 paste at 2 and 2.5: the first
		// copy lands on the snapped playhead and the 0.5 gap between them is kept, while the note
		// at 4 is untouched.
		tm.timeLineTarget.localPosition = new Vector3(2.02f * am.xoffsetval, 0, 0);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.V);
		Assert.Equal(new[] { 1f, 1.5f, 2f, 2.5f, 4f }, Sheet.Live(am).Select(n => n.time));

		tm.timeLineTarget.localPosition = new Vector3(3 * am.xoffsetval, 0, 0);
		// The ripple paste at time 3 adds copies at 3 and 3.5 and pushes the later note from 4 to
		// 4.5; that 0.5 shift equals the 1-to-1.5 span of the copied notes.
		am.doPasteRipple(tm.timeLineTarget, tm.timeLineTarget);
		Assert.Equal(new[] { 1f, 1.5f, 2f, 2.5f, 3f, 3.5f, 4.5f }, Sheet.Live(am).Select(n => n.time));
		Harness.NoExceptions();
	}
}
