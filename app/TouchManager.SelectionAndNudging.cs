/*
 * Handles note selection by tap, a delayed marquee start, and throttled keyboard nudging of notes
 * and the timeline. A tap on a note either toggles it or replaces the selection, queues its pitch
 * for playback, and lights the matching piano key when the piano camera is enabled.
 * doSelectionButton waits up to MarqueeDelay. If the touch is released first, it toggles the note
 * inside an undo/redo record. If one touch is still held afterwards, it anchors the marquee at the
 * touch point. The nudge methods are rate-limited by repeat timers that they reset to zero after
 * each move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public partial class TouchManager : MonoBehaviour {

    /// <summary>
    /// Ctrl or Shift toggles the tapped note's selection; a plain tap selects it alone. A null
    /// note clears didGrabNote so later drag handling knows nothing was grabbed.
    /// </summary>
    public virtual void doDefaultTouchOperation(Note movedNote)
    {
        // pianoVisible is only compared with pianoCamera.enabled, so piano keys are lit only while
        // that camera is enabled.
        var pianoVisible = true;
        if (!(movedNote is null))
        {
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            {
                movedNote.isSelected = !movedNote.isSelected;
            }
            else if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
            {
                movedNote.isSelected = !movedNote.isSelected;
            }
            else
            {
                audioManager.clearSelection(10);
                movedNote.isSelected = true;
            }
            // The pitch is queued even when a toggle has just deselected the note.
            audioManager.addNoteToPlayByPitch(movedNote.pitch);
            movedNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
            if (pianoCamera.enabled == pianoVisible)
            {
                pianoManager.activateOneKey(movedNote.pitch);
            }
            didGrabNote = true;
        }
        else
        {
            didGrabNote = false;
        }
    }

    public virtual IEnumerator doSelectionButton(Note movedNote, Vector3 screenPos)
    {
        var pianoVisible = true;
        // The touch is projected using the camera's y height as depth, then converted into
        // NoteIndicatorHolder local space so it can be assigned as a localPosition below.
        SelectionModeStartPoint = touchCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, touchCamera.transform.position.y));
        SelectionModeStartPoint = audioManager.NoteIndicatorHolder.InverseTransformPoint(SelectionModeStartPoint);
        var prog = 0.0f;
        // Runs once per frame through yield return null, adding Time.deltaTime each time; with
        // MarqueeDelay 0.3 at 60 fps that is about 18 frames.
        while (prog < MarqueeDelay)
        {
            prog += Time.deltaTime;
            // Releasing every touch before the delay counts as a tap: the toggle is wrapped
            // between createUndo and storeRedo, and the pitch plays only if the note ended up
            // selected.
            if (numTouches == 0 & !(movedNote is null))
            {
                this.ActiveUndoObject = audioManager.createUndo(movedNote);
                movedNote.isSelected = !movedNote.isSelected;
                audioManager.storeRedo(this.ActiveUndoObject, 82);
                if (movedNote.isSelected)
                {
                    audioManager.addNoteToPlayByPitch(movedNote.pitch);
                }
                movedNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
                // The piano key follows the first selected note, or -1 when the selection is now
                // empty.
                movedNotes = audioManager.getSelected();
                if (movedNotes.Count == 0)
                {
                    if (pianoCamera.enabled == pianoVisible)
                    {
                        pianoManager.activateOneKey(-1);
                    }
                }
                else if (pianoCamera.enabled == pianoVisible)
                {
                    pianoManager.activateOneKey(movedNotes[0].pitch);
                }
                yield break;
            }

            // A second touch ends the coroutine without toggling anything or starting a marquee.
            if (numTouches > 1)
            {
                yield break;
            }

            yield return null;
        }

		// The same tap check runs once more after the loop, covering a release on the final frame.
		if (numTouches == 0 && !(movedNote is null))
        {
            this.ActiveUndoObject = audioManager.createUndo(movedNote);
            movedNote.isSelected = !movedNote.isSelected;
            audioManager.storeRedo(this.ActiveUndoObject, 234);
            if (movedNote.isSelected)
            {
                audioManager.addNoteToPlayByPitch(movedNote.pitch);
            }
            movedNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
            movedNotes = audioManager.getSelected();
            if (movedNotes.Count == 0)
            {
                if (pianoCamera.enabled == pianoVisible)
                {
                    pianoManager.activateOneKey(-1);
                }
            }
            else if (pianoCamera.enabled == pianoVisible)
            {
                pianoManager.activateOneKey(movedNotes[0].pitch);
            }
            yield break;
        }
        // Beyond this point exactly one touch is held, so marquee selection begins.
        if (numTouches != 1)
        {
            yield break;
        }
        if (!(movedNote is null))
        {
            didGrabNote = true;
            audioManager.addNoteToPlayByPitch(movedNote.pitch);
        }
        else
        {
            didGrabNote = false;
        }
        // Both markers start on the anchor, so the marquee begins with zero size.
        selectionStart.localPosition = SelectionModeStartPoint;
        selectionEnd.localPosition = SelectionModeStartPoint;
        SelectionModeCurrentStep += 1;
        selectionActionIsValidNow = true;
	}

    public virtual KeyCode getCurrentKeys()
    {
        // Counts the pressed keys by index, prints the count, and returns KeyCode 0 in every case.
        var keyCodeCount = System.Enum.GetNames(typeof(KeyCode)).Length;
        var pressedCount = 0;
        for (int i = 0; i < keyCodeCount; i++)
        {
            if (Input.GetKey((KeyCode)i))
            {
                pressedCount += 1;
            }
        }
        print(pressedCount);
        return 0;
    }

    public virtual void moveTimeline(int direction, bool force)
    {
        // Moves when force is true or the timer has reached 0.1; a timer at 0.05 without force
        // skips the move.
        if (!(!force & this.timelinemoverepeatdelaytimer < 0.1f))
        {
            audioManager.MoveTimelineByIncrement(direction);
            timelinemoverepeatdelaytimer = 0;
        }
    }

    public virtual void keepTimelineInView()
    {
        // The zoom camera's x tracks the timeline target, and the strip is shifted by the main
        // camera's x offset from that target.
        var zoomPosition = this.zoomCamera.transform.position;

        zoomPosition.x = this.timeLineTarget.position.x;

        this.zoomCamera.transform.position = zoomPosition;

        var stripX = strip.position.x + (myCamera.transform.position.x - timeLineTarget.position.x);

        var position = strip.position;
        position.x = stripX;
        strip.position = position;
    }

    public virtual void moveSelectedNotes(int direction, bool force)
    {
        // Uses the same 0.1 throttle as moveTimeline, with its own timer.
        if (!(!force & notemoverepeatdelaytimer < 0.1f))
        {
            movedNotes = audioManager.getSelected();
            ActiveUndoObject = audioManager.createUndo(movedNotes);
            // Directions 0 and 1 step the first axis by +1 and -1, and 2 and 3 step the second
            // axis; any other value moves nothing but still records undo and refreshes.
            if (direction == 0)
            {
                audioManager.MoveNotesByIncrement(movedNotes, 1, 0);
            }
            else if (direction == 1)
            {
                audioManager.MoveNotesByIncrement(movedNotes, -1, 0);
            }
            else if (direction == 2)
            {
                audioManager.MoveNotesByIncrement(movedNotes, 0, 1);
            }
            else if (direction == 3)
            {
                audioManager.MoveNotesByIncrement(movedNotes, 0, -1);
            }

            // Notes are refreshed from their new positions and their times rebaked before
            // storeRedo, so the redo record holds the final state.
            audioManager.UpdateNotesByPosition(audioManager.currentStrip);
            audioManager.BakeNoteTimes();
            audioManager.storeRedo(ActiveUndoObject, 4);
            audioManager.UpdateNoteDisplay();
            notemoverepeatdelaytimer = 0;
        }
    }

    public virtual void OnGUI()
    {
        textRectTitle = new Rect(0, 0, 1, 1);
        // The field is drawn and focused on only one OnGUI call; clearing the flag stops it from
        // being drawn on later calls.
        if (dofocushack)
        {
            GUI.SetNextControlName("Text1");
            titleStringEdit = GUI.TextField(textRectTitle, titleStringEdit);
            GUI.FocusControl("Text1");
            dofocushack = false;
        }
    }
}
