/*
 * Coroutines that turn touches on notes, piano keys and toolbar buttons into edits of the current
 * strip. Most of them first wait up to DualTouchDelay seconds and check numTouches each frame.
 * Lifting the finger ends that wait early, and a second finger aborts it, so a two-finger gesture
 * never edits notes. After the wait, each handler builds a note list, records it through
 * audioManager.createUndo into ActiveUndoObject, and then changes the notes; the delete and
 * active-toggle handlers also store a redo. They share TouchManager state such as the button
 * flags, deleteArray, addedNotes and wasSelected with the rest of the class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TouchManager : MonoBehaviour
{
	private IEnumerator flashRippleButton()
	{
		UIPasteRippleButton.isActive = true;
		UIPasteRippleButton.UpdateColor(baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIPasteRippleButton.isActive = false;
		UIPasteRippleButton.UpdateColor(baseButtonColor, Color.green);
	}

	/// <summary>
	/// Gives the clear-select button the same 0.4 second pulse that flashRippleButton gives the
	/// paste ripple button.
	/// </summary>
	private IEnumerator flashClearSelectButton()
	{
		UIClearSelectButton.isActive = true;
		UIClearSelectButton.UpdateColor(baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIClearSelectButton.isActive = false;
		UIClearSelectButton.UpdateColor(baseButtonColor, Color.green);
	}

	/// <summary>
	/// The confirm dialog appears only when the strip has notes; an empty strip is reset straight
	/// away with no prompt.
	/// </summary>
	private IEnumerator doEraseAll()
	{
		if (audioManager.currentStrip.noteArray.Count != 0)
		{
			alertResult = string.Empty;
			alertCamera.enabled = true;
			isAlerting = true;
			alertManager.init();
			alertManager.titleText.text = "Clear Strip?";
			alertManager.bodyText0.text = "This will clear the current strip notes, strip name,";
			alertManager.bodyText1.text = "and also the undo stack.";
			alertManager.button0go.SetActive(true);
			alertManager.button0_border.enabled = true;
			alertManager.button0.buttonName = "Cancel";
			alertManager.button0txt.text = "Cancel";
			alertManager.button1go.SetActive(false);
			alertManager.button1_border.enabled = false;
			alertManager.button2.buttonName = "Continue";
			alertManager.button2txt.text = "Continue";
			alertManager.button2_border.enabled = true;
			// alertResult was emptied above, so this checks once per frame until something sets
			// it; any value other than Cancel counts as Continue.
			while (alertResult.Length == 0)
			{
				yield return 0;
			}
			if (alertResult == "Cancel")
			{
				alertCamera.enabled = false;
				isAlerting = false;
				yield break;
			}
			alertCamera.enabled = false;
			isAlerting = false;
			// Waits one more frame after hiding the alert, then calls SaveStripToPrefs(0) before
			// the data is cleared.
			yield return 0;
			audioManager.SaveStripToPrefs(0);
		}
		audioManager.selectionScript.isActive = false;
		clearData(false);
		UIAddButton.isActive = true;
		UIMoveButton.isActive = true;
		UIDeleteButton.isActive = false;
		UIActiveButton.isActive = false;
		UISelectButton.isActive = false;
		UIRippleButton.isActive = false;
		UIPlayButton.isActive = false;
		doTimelinePlay = false;
		UIRecordButton.isActive = false;
		// Stops any recording in progress with a zero delay.
		if (isRecording)
		{
			StartCoroutine_Auto(StopRecording(0f));
		}
		// Resets the tempo to 1 and shows it as "1.0" in both the normal and phone labels.
		audioManager.currentStrip.beatsPerMinute = 1f;
		PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
		PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
		audioManager.undoStack.Clear();
		audioManager.redoStack.Clear();
		if (pianoCamera.enabled == true)
		{
			pianoManager.activateOneKey(-1);
		}
		updateButtons();
		StartCoroutine_Auto(flashEraseAll());
	}

	private IEnumerator doPianoStuff(Collider hitKey)
	{
		pianoKeyboardInteractionEnabled = false;
		pianoData = (PianoKeyData)hitKey.GetComponent(typeof(PianoKeyData));
		// The key values -1000 and 1000 step the timeline back or forward by one increment instead
		// of going to doPianoNote.
		if (pianoData.noteIndex == -1000)
		{
			audioManager.MoveTimelineByIncrement(-1);
			pianoKeyboardInteractionEnabled = true;
		}
		else if (pianoData.noteIndex == 1000)
		{
			audioManager.MoveTimelineByIncrement(1);
			pianoKeyboardInteractionEnabled = true;
		}
		else
		{
			// For a real key, lifting the finger during the wait still plays the note, while a
			// second finger ends the coroutine before anything is played.
			float heldTime = 0f;
			while (heldTime < DualTouchDelay)
			{
				heldTime += Time.deltaTime;
				if (numTouches == 0)
				{
					break;
				}
				if (numTouches > 1)
				{
					yield break;
				}
				yield return 0;
			}
			pianoKeyboardInteractionEnabled = true;
			donePianoStuff = true;
			// When add, move and delete are all off, the code switches to add plus move and clears
			// the selection, so doPianoNote never gets all three flags false.
			if (!UIAddButton.isActive && !UIMoveButton.isActive && !UIDeleteButton.isActive)
			{
				UIAddButton.isActive = true;
				UIMoveButton.isActive = true;
				UIDeleteButton.isActive = false;
				UIActiveButton.isActive = false;
				UISelectButton.isActive = false;
				UIRippleButton.isActive = false;
				audioManager.clearSelection(456);
				updateButtons();
			}
			audioManager.doPianoNote(pianoData.noteIndex, UIAddButton.isActive, UIMoveButton.isActive, UIDeleteButton.isActive);
			// After a delete no key stays lit; otherwise the pressed key is highlighted.
			if (UIDeleteButton.isActive)
			{
				pianoManager.activateOneKey(-1);
			}
			else
			{
				pianoManager.activateOneKey(pianoData.noteIndex);
			}
		}
	}

	/// <summary>
	/// movedNote is the touched note, or null for empty space. A lift before DualTouchDelay counts
	/// as a tap that changes the selection; holding past the delay starts an add or a move.
	/// </summary>
	private IEnumerator doInputStuff(Vector3 imousePos, Note movedNote)
	{
		float heldTime = 0f;
		while (heldTime < DualTouchDelay)
		{
			heldTime += Time.deltaTime;
			// On a tap, Ctrl or Shift toggles the note's selection, and a plain tap makes it the
			// only selected note. wasSelected keeps the state from before the tap, and a note that
			// ends up selected is also played by its pitch.
			if (numTouches == 0 && movedNote != null)
			{
				wasSelected = movedNote.isSelected;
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
				if (movedNote.isSelected)
				{
					audioManager.addNoteToPlayByPitch(movedNote.pitch);
				}
				movedNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
				if (pianoCamera.enabled == true)
				{
					pianoManager.activateOneKey(-1);
				}
				yield break;
			}
			if (numTouches > 1)
			{
				yield break;
			}
			yield return 0;
		}
		// Repeats the tap handling for a lift that is first seen after the wait has run out.
		if (numTouches == 0 && movedNote != null)
		{
			wasSelected = movedNote.isSelected;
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
			if (movedNote.isSelected)
			{
				audioManager.addNoteToPlayByPitch(movedNote.pitch);
			}
			movedNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
			if (pianoCamera.enabled == true)
			{
				pianoManager.activateOneKey(-1);
			}
			yield break;
		}
		// Without modifier keys, dragging from empty space or from an unselected note clears the
		// old selection, while dragging a selected note keeps the whole group.
		if (!Input.GetKey(KeyCode.RightControl) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.LeftShift))
		{
			if (movedNote == null)
			{
				audioManager.clearSelection(10);
			}
			else if (!movedNote.isSelected)
			{
				audioManager.clearSelection(10);
			}
		}
		stripIndex = 0;
		// Uses the camera's height as the depth for ScreenToWorldPoint.
		notePos = touchCamera.ScreenToWorldPoint(new Vector3(imousePos.x, imousePos.y, touchCamera.transform.position.y));
		if (touchCamera == myCamera && useSmalScreenLayout == 0)
		{
			audioManager.selectDist = 0.1f;
		}
		else
		{
			audioManager.selectDist = 0.1f;
		}
		if (movedNote == null)
		{
			addedNote = audioManager.AddNoteByPosition(notePos, UIMoveButton.isActive, stripIndex);
		}
		else
		{
			audioManager.thisIsAMoveNotAnAdd = true;
			addedNote = movedNote;
			audioManager.addNoteToPlayByPitch(movedNote.pitch);
		}
		// The zoom camera follows the note horizontally unless it is the camera being touched; the
		// secondary zoom camera always follows.
		if (touchCamera != zoomCamera)
		{
			zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
		}
		zoomCameraSecondary.transform.position = new Vector3(notePos.x, zoomCameraSecondary.transform.position.y, zoomCameraSecondary.transform.position.z);
		didAddNote = true;
		addedNotes = new List<Note>();
		// A new note has isDeleted set while createUndo runs and cleared right after; a moved note
		// goes to createUndo unchanged.
		if (!audioManager.thisIsAMoveNotAnAdd)
		{
			addedNote.isDeleted = true;
		}
		addedNotes.Add(addedNote);
		addedNote.isSelected = true;
		ActiveUndoObject = audioManager.createUndo(addedNotes);
		addedNote.isDeleted = false;
		addedNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		audioManager.MoveIsActive = true;
		if (pianoCamera.enabled == true)
		{
			pianoManager.activateOneKey(addedNote.pitch);
		}
	}

	private IEnumerator doDeleteStuff(Note deleteNote)
	{
		float heldTime = 0f;
		while (heldTime < DualTouchDelay)
		{
			heldTime += Time.deltaTime;
			if (numTouches == 0)
			{
				break;
			}
			if (numTouches > 1)
			{
				yield break;
			}
			yield return 0;
		}
		// Checked again because the loop can end on time without testing the touches from its last
		// frame.
		if (numTouches > 1)
		{
			yield break;
		}
		// A selected note takes the whole selection with it. An unselected note is deleted alone
		// after the selection is cleared, and the notes are marked isDeleted rather than removed.
		if (deleteNote.isSelected == true)
		{
			deleteArray = audioManager.getSelected();
			ActiveUndoObject = audioManager.createUndo(deleteArray);
		}
		else
		{
			audioManager.clearSelection(6);
			deleteArray = new List<Note>();
			deleteArray.Add(deleteNote);
			ActiveUndoObject = audioManager.createUndo(deleteArray);
			deleteNote.isSelected = true;
			deleteNote.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		}
		foreach (Note item in deleteArray)
		{
			item.isDeleted = true;
			item.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		}
		// The redo is stored only after every note is marked, so it holds the changed state.
		audioManager.storeRedo(ActiveUndoObject, 54);
	}

	private IEnumerator doSetStuff(Note activeNote)
	{
		float heldTime = 0f;
		while (heldTime < DualTouchDelay)
		{
			heldTime += Time.deltaTime;
			if (numTouches == 0)
			{
				break;
			}
			if (numTouches > 1)
			{
				yield break;
			}
			yield return 0;
		}
		if (numTouches > 1)
		{
			yield break;
		}
		// Chooses targets the same way as doDeleteStuff, but flips each note's isActive on its
		// own. For example, a selection of one active and one inactive note swaps to one inactive
		// and one active.
		if (activeNote.isSelected == true)
		{
			deleteArray = audioManager.getSelected();
			ActiveUndoObject = audioManager.createUndo(deleteArray);
		}
		else
		{
			audioManager.clearSelection(7);
			deleteArray = new List<Note>();
			deleteArray.Add(activeNote);
			ActiveUndoObject = audioManager.createUndo(deleteArray);
		}
		foreach (Note item in deleteArray)
		{
			item.isActive = !item.isActive;
			item.updateHighlightColor(audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		}
		audioManager.storeRedo(ActiveUndoObject, 89);
	}

	private IEnumerator doRippleStuff(Vector3 startTouchPos, Vector3 endTouchPos)
	{
		float heldTime = 0f;
		while (heldTime < DualTouchDelay)
		{
			heldTime += Time.deltaTime;
			if (numTouches == 0)
			{
				break;
			}
			if (numTouches > 1)
			{
				yield break;
			}
			yield return 0;
		}
		// Unlike the other handlers, lifting the finger during the wait cancels the ripple; only a
		// single touch still held after DualTouchDelay goes on.
		if (numTouches != 1)
		{
			yield break;
		}
		doingRipple = true;
		audioManager.clearSelection(8);
		// The notes returned by RippleEdit become the undo entry, and no redo is stored here.
		ActiveUndoObject = audioManager.createUndo(audioManager.RippleEdit(startTouchPos, endTouchPos, 0));
	}
}
