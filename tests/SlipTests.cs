// The plain slips of the editing, export and loader code, each through the method the program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Note helpers place notes by beat time rather than by pitch row. At turns a time into a scene
/// point xoffsetval units per beat right of NoteIndicatorHolder, so time 2 lies at 2 × xoffsetval.
/// Add adds a note there. Add is internal so that MidiExportTests can use it too.
/// </summary>
public class EditSlipTests
{
	static Vector3 At(AudioManager am, float time) { return am.NoteIndicatorHolder.position + new Vector3(time * am.xoffsetval, 0, 0); }

	internal static Note Add(AudioManager am, float time) { return am.AddNoteByPosition(At(am, time), false, 0); }

	[Fact]
	public void MovingANoteOntoAnotherRemovesTheDuplicateWhenBaked()
	{
		AudioManager am = Harness.Start().audioManager;
		Add(am, 2);
		Note moved = Add(am, 4);
		am.clearSelection(0);
		// The note at beat 4 is dragged by the distance from At(4) to At(2), which lands it on the
		// note at beat 2. BakeNoteTimes then leaves one valid note.
		am.MoveNotes(new List<Note> { moved }, At(am, 4), At(am, 2));
		am.BakeNoteTimes();
		Assert.Equal(1, am.currentStrip.getValidNoteCount());
		Harness.NoExceptions();
	}

	[Fact]
	public void APlainTapMakesTheNoteTheOnlySelection()
	{
		TouchManager tm = Harness.Start();
		Note tapped = Add(tm.audioManager, 2);
		Note other = Add(tm.audioManager, 4);
		// The tapped note becomes selected and the other note, added after it, does not.
		tm.doDefaultTouchOperation(tapped);
		Assert.True(tapped.isSelected);
		Assert.False(other.isSelected);
	}

	[Fact]
	public void UndoOfARipplePasteRestoresThePushedNotes()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		Add(am, 2);
		Add(am, 3);
		// Cmd+C copies the notes at beats 2 and 3 before the selection is cleared.
		Harness.Keys(KeyCode.LeftCommand, KeyCode.C);
		am.clearSelection(0);
		Note pushed = Add(am, 10);
		am.clearSelection(0);
		tm.timeLineTarget.position = At(am, 6);
		// A ripple paste at beat 6 moves the later note from 10 to 11. Undo must put it back at 10
		// and remove the pasted notes, which leaves 3 valid notes.
		am.doPasteRipple(tm.timeLineTarget, tm.timeLineTarget);
		Assert.Equal(11f, pushed.time, 3);
		Harness.Keys(KeyCode.LeftCommand, KeyCode.Z);
		Assert.Equal(10f, pushed.time, 3);
		Assert.Equal(3, am.currentStrip.getValidNoteCount());
		Harness.NoExceptions();
	}

	[Fact]
	public void ANoteRebuiltFromPrefsHasTheTopMarkerOfAnAddedOne()
	{
		AudioManager am = Harness.Start().audioManager;
		// The top marker's x scale of a note added in the editor is the reference. A note saved to
		// prefs slot 0 and rebuilt from it must match that scale within 4 decimals.
		float added = Add(am, 2).noteIndicatorTopStrip.localScale.x;
		am.SaveStripToPrefs(0);
		am.LoadStripFromPrefs(0);
		Note loaded = am.currentStrip.noteArray.Single(n => !n.isDeleted);
		Assert.Equal(added, loaded.noteIndicatorTopStrip.localScale.x, 4);
	}

	[Fact]
	public void A15SizeResizeLeavesThe30SizeExtraLines()
	{
		TouchManager tm = Harness.Start();
		TouchManager.currentStripSize = 30;
		// At size 30 the strip is extended once so that the 30-size extra lines exist. Then the
		// height of the first line is kept and compared after a relayout at size 15.
		tm.setLayoutStripSize(false, false);
		tm.extendStripLength(1, false);
		Transform line = tm.extraVerticals30_main[0];
		float height = line.localScale.y;
		TouchManager.currentStripSize = 15;
		tm.setLayoutStripSize(false, false);
		Assert.Equal(height, line.localScale.y);
		Harness.NoExceptions();
	}
}

/// <summary>
/// Two MIDI exports run back to back. Each must succeed and write its own name as ASCII text into
/// its own .mid file.
/// </summary>
public class MidiExportTests
{
	[Fact]
	public void TwoExportsInARowEachWriteAFileNamedTrack()
	{
		AudioManager am = Harness.Start().audioManager;
		EditSlipTests.Add(am, 0);
		Assert.True(am.SaveMIDI("FirstTune"));
		Assert.True(am.SaveMIDI("SecondTune"));
		Assert.Contains("FirstTune", Encoding.ASCII.GetString(File.ReadAllBytes(Harness.Documents("FirstTune.mid"))));
		Assert.Contains("SecondTune", Encoding.ASCII.GetString(File.ReadAllBytes(Harness.Documents("SecondTune.mid"))));
	}
}

public class LoaderSlipTests
{
	/// <summary>
	/// Saves the current strip under the name and then sets the file's write time. The loader's
	/// date label can then be checked against a known value.
	/// </summary>
	static void Save(AudioManager am, string name, DateTime written)
	{
		am.currentStrip.name = name;
		am.SaveStripToFile(name + ".mbc", false);
		File.SetLastWriteTime(Harness.Documents(name + ".mbc"), written);
	}

	static void Open(TouchManager tm)
	{
		// Cmd+O opens the loader. The 30 frames let it fill its list before the checks.
		Harness.Keys(KeyCode.LeftCommand, KeyCode.O);
		Assert.True(Harness.Until(() => tm.isLoading && tm.loadingCamera.enabled));
		Harness.Frames(30);
	}

	static void Cancel(TouchManager tm)
	{
		Harness.Keys(KeyCode.Escape);
		Assert.True(Harness.Until(() => !tm.isLoading));
	}

	[Fact]
	public void TheSecondOpeningShowsEachFilesOwnDate()
	{
		TouchManager tm = Harness.Start();
		// Two different dates. The first opening happens before "b" exists, so the second opening
		// must show b's own date in the slot where its filename appears, in short date and time
		// format.
		DateTime first = new DateTime(2001, 1, 1, 10, 0, 0), second = new DateTime(2002, 2, 2, 11, 0, 0);
		Save(tm.audioManager, "a", first);
		Open(tm);
		Cancel(tm);
		Save(tm.audioManager, "b", second);
		Open(tm);
		ManageLoaderStrips loader = tm.manageLoaderStrips;
		int slot = Array.IndexOf(loader.loadedFilenameList, "b");
		Assert.Equal(second.ToShortDateString() + " " + second.ToShortTimeString(), loader.stripDateList[slot].text);
		Cancel(tm);
		Harness.NoExceptions();
	}

	[Fact]
	public void LeavingTheLoaderClearsALitLoadButton()
	{
		TouchManager tm = Harness.Start();
		Save(tm.audioManager, "a", DateTime.Now);
		Open(tm);
		// Load button slot 3 is lit directly, and its mesh's vertex colour must be white again
		// after Escape closes the loader.
		SetVColor button = tm.manageLoaderStrips.stripLoadButtons[3];
		tm.filloadscript.turnOnButton(button.gameObject);
		Harness.Frames(2);
		Assert.NotEqual(Color.white, button.GetComponent<MeshFilter>().mesh.colors[0]);
		Cancel(tm);
		Harness.Frames(2);
		Assert.Equal(Color.white, button.GetComponent<MeshFilter>().mesh.colors[0]);
	}
}
