/*
 * Moves, selects, deletes and re-pitches notes on the current strip by converting between each
 * note's stored time and pitch and the local position of its indicator under NoteIndicatorHolder.
 * While a note is being dragged or nudged, MoveNotes or MoveNotesByIncrement reposition the
 * indicators and preview pitches, then mark the strip for cleanup. BakeNoteTimes later reads the
 * positions back into time and pitch, removes duplicates and recomputes stripLength. Hit tests
 * return the nearest undeleted note by squared distance, gated by deleteDist or selectDist.
 * getClosestPitch also sets closestPitchDistance, and the move methods read it to flag notes for
 * deletion.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AudioManager : MonoBehaviour
{
	public virtual void MoveNotes( List<Note> notes,  Vector3 startTouchPos,  Vector3 touchPos)
	{
		var isTrue = true;
		saveFlagDirty = true;
		isMovingNote = true;
		var localStartTouchPos = NoteIndicatorHolder.InverseTransformPoint(startTouchPos);
		var localTouchPos = NoteIndicatorHolder.InverseTransformPoint(touchPos);
		var offsetvector = localTouchPos - localStartTouchPos;
		offsetvector.x = (Snap(localTouchPos.x / xoffsetval) - Snap(localStartTouchPos.x / xoffsetval));
		// The first note with an indicator leads: its pitch change becomes relativePitchOffset and
		// every later note keeps that interval. If the leader goes from pitch 10 to 13, the offset
		// is 3 and a note at 5 moves to 8.
		var relativePitchOffset = -10000;
		var j = 0;
		foreach (Note n in notes)
		{
			var playPitch = sharpTranslate(n.pitch, TouchManager.currentStripSize);
			playPitch = Mathf.Clamp(playPitch, 0, pitchNodesArray.Length - 1);
			var thisPitchNode = pitchNodesArray[playPitch];
			// The start position is rebuilt from the stored time and pitch node rather than from
			// the indicator, so repeated calls during one drag replace the offset instead of
			// adding to it.
			var tempPos = new Vector3(NoteIndicatorHolder.position.x + n.time * xoffsetval, 0.1f, thisPitchNode.position.z);
			tempPos = NoteIndicatorHolder.InverseTransformPoint(tempPos);
			var tempPos2 = tempPos + offsetvector;
			// A note without an indicator is skipped before j++, so the leader is the first note
			// that has one.
			if (!n.noteIndicator)
			{
				continue;
			}
			n.noteIndicator.localPosition = tempPos2;
			n.noteIndicator.localPosition = (new Vector3((n.time + offsetvector.x) * xoffsetval, n.noteIndicator.localPosition.y, n.noteIndicator.localPosition.z));
			// A single note is kept within 0 to stripMax, while a group is only kept from going
			// below zero.
			if (notes.Count > 1)
			{
				n.noteIndicator.localPosition = (new Vector3(Mathf.Clamp(n.noteIndicator.localPosition.x, 0, 100000000), n.noteIndicator.localPosition.y, n.noteIndicator.localPosition.z));
			}
			else
			{
				n.noteIndicator.localPosition = (new Vector3(Mathf.Clamp(n.noteIndicator.localPosition.x, 0, stripMax), n.noteIndicator.localPosition.y, n.noteIndicator.localPosition.z));
			}
			var closestPitchie = 0;
			var closestTimie = 0.0f;
			if (j == 0)
			{
				closestPitchie = getClosestPitch(tempPos2);
				relativePitchOffset = closestPitchie - n.pitch;
				closestTimie = n.noteIndicator.localPosition.x / xoffsetval;
			}
			else
			{
				closestPitchie = n.pitch + relativePitchOffset;
			}
			closestPitchie = Mathf.Clamp(closestPitchie, 0, pitchNodesArray.Length - 1);
			playPitch = sharpTranslate(closestPitchie, TouchManager.currentStripSize);
			playPitch = Mathf.Clamp(playPitch, 0, pitchNodesArray.Length - 1);
			thisPitchNode = pitchNodesArray[playPitch];
			n.isSelected = true;
			n.flagForDelete = false;
			// closestPitchDistance holds the value from the latest getClosestPitch call, which is
			// the leader's. Above 3 local units, the note is flagged for deletion.
			if (closestPitchDistance > 3)
			{
				n.flagForDelete = true;
			}
			// Only z is snapped to the target pitch node's world z. x keeps the snapped time
			// position.
			n.noteIndicator.position = (new Vector3(n.noteIndicator.position.x, n.noteIndicator.position.y, thisPitchNode.position.z));
			if (j == 0)
			{
				if (TouchManager.playAllNotesOnCreateTap == 1)
				{
					// Because && binds tighter than ||, a pitch change previews at once, while a
					// time-only change of more than 0.124 also needs 0.25 s since the last
					// preview.
					if ((closestPitchie != n.temppitch) || ((Mathf.Abs(closestTimie - n.temptime) > 0.124f)) && (Time.time - lastMovePlayNoteAsDragTime > 0.25f))
					{
						// Other notes within ±0.01 of the leader's time are played with it, so the
						// preview sounds as a chord.
						tempArray = currentStrip.getNotesBetweenTimes(closestTimie - 0.01f, closestTimie + 0.01f);
						foreach (Note n2 in tempArray)
						{
							if (n2 == n)
							{
								continue;
							}
							addNoteToPlayByPitch(n2.pitch);
						}
						addNoteToPlayByPitch(closestPitchie);
						n.temptime = closestTimie;
						lastMovePlayNoteAsDragTime = Time.time;
					}
				}
				else if ((closestPitchie != n.temppitch) || ((Mathf.Abs(closestTimie - n.temptime) > 0.124f)) && (Time.time - lastMovePlayNoteAsDragTime > 0.25f))
				{
					addNoteToPlayByPitch(closestPitchie);
					n.temptime = closestTimie;
					lastMovePlayNoteAsDragTime = Time.time;
				}
				// temppitch is kept so BakeNoteTimes can commit the previewed pitch instead of
				// recomputing it from position.
				n.temppitch = closestPitchie;
				if (touchManager.pianoCamera.enabled == isTrue)
				{
					touchManager.pianoManager.activateOneKey(closestPitchie);
				}
			}
			n.updateHighlightColor(noteIndicatorColor, noteHighlightColor, warningDeleteColor, false);
			if (TouchManager.allowNonMusicBoxNotes == 1)
			{
				if (isSharp(closestPitchie, TouchManager.currentStripSize) == isTrue)
				{
					n.setTempSharpDisplay(true);
				}
				else
				{
					n.setTempSharpDisplay(false);
				}
			}
			j++;
		}
		// This makes BakeNoteTimes run removeDuplicateNotes, since a move can leave notes stacked
		// on the same slot.
		currentStrip.notesNeedCleanup = true;
	}

	public virtual void MoveTimelineByIncrement(int direction)
	{
		// One step is xoffsetval / snapDivider. With xoffsetval 1 and snapDivider 4, direction -1
		// moves the timeline 0.25 left, and the result is then clamped to -1 through stripMax +
		// 0.4.
		var newX = timeLine.localPosition.x + (direction * xoffsetval) / TouchManager.snapDivider;
		var timelinePos = timeLine.localPosition;
		timelinePos.x = newX;
		timeLine.localPosition = timelinePos;
		timelinePos = timeLine.localPosition;
		timelinePos.x = Mathf.Clamp(timeLine.localPosition.x, -1.0f, stripMax + 0.4f);
		timeLine.localPosition = timelinePos;
		touchManager.keepTimelineInView();
	}

	public virtual void MoveNotesByIncrement( List<Note> notes,  int pitchoffset,  int posoffset)
	{
		var isTrue = true;
		saveFlagDirty = true;
		isMovingNote = true;
		// A synthetic drag from the world origin to posoffset snap steps is built, so the same
		// offset and snapping as MoveNotes apply.
		var clickPosition1 = Vector3.zero;
		var clickPosition2 = Vector3.zero;
		clickPosition2.x = posoffset * xoffsetval / TouchManager.snapDivider;
		var localStartTouchPos = NoteIndicatorHolder.InverseTransformPoint(clickPosition1);
		var localTouchPos = NoteIndicatorHolder.InverseTransformPoint(clickPosition2);
		var offsetvector = localTouchPos - localStartTouchPos;
		offsetvector.x = (Snap(localTouchPos.x / xoffsetval) - Snap(localStartTouchPos.x / xoffsetval));
		var i = 0;
		var useBlackNotes = TouchManager.allowNonMusicBoxNotes;
		foreach (Note n in notes)
		{
			var playPitch = sharpTranslate(n.pitch, TouchManager.currentStripSize);
			playPitch = Mathf.Clamp(playPitch, 0, pitchNodesArray.Length - 1);
			var thisPitchNode = pitchNodesArray[playPitch];
			var tempPos = new Vector3(NoteIndicatorHolder.position.x + n.time * xoffsetval, 0.1f, thisPitchNode.position.z);
			tempPos = NoteIndicatorHolder.InverseTransformPoint(tempPos);
			var tempPos2 = tempPos + offsetvector;
			if (!n.noteIndicator)
			{
				continue;
			}
			n.noteIndicator.localPosition = tempPos2;
			n.noteIndicator.localPosition = (new Vector3((n.time + offsetvector.x) * xoffsetval, n.noteIndicator.localPosition.y, n.noteIndicator.localPosition.z));
			if (notes.Count > 1)
			{
				n.noteIndicator.localPosition = (new Vector3(Mathf.Clamp(n.noteIndicator.localPosition.x, 0, 100000000), n.noteIndicator.localPosition.y, n.noteIndicator.localPosition.z));
			}
			else
			{
				n.noteIndicator.localPosition = (new Vector3(Mathf.Clamp(n.noteIndicator.localPosition.x, 0, stripMax), n.noteIndicator.localPosition.y, n.noteIndicator.localPosition.z));
			}
			var closestPitchie = 0;
			var closestTimie = 0.0f;
			// When only natural notes are allowed, the pitch is first normalised through
			// sharpTranslate. If one step still maps to the same translated pitch, a second step
			// is taken, so the note moves to the next distinct key.
			if (useBlackNotes == 0)
			{
				n.isSharpNote = false;
				n.pitch = sharpTranslate(n.pitch, TouchManager.currentStripSize);
			}
			closestPitchie = n.pitch + pitchoffset;
			if (useBlackNotes == 0 && sharpTranslate(closestPitchie, TouchManager.currentStripSize) == sharpTranslate(n.pitch, TouchManager.currentStripSize))
			{
				closestPitchie += pitchoffset;
			}
			closestPitchie = Mathf.Clamp(closestPitchie, 0, pitchNodesArray.Length - 1);
			if (useBlackNotes == 0)
			{
				closestPitchie = sharpTranslate(closestPitchie, TouchManager.currentStripSize);
			}
			playPitch = sharpTranslate(closestPitchie, TouchManager.currentStripSize);
			playPitch = Mathf.Clamp(playPitch, 0, pitchNodesArray.Length - 1);
			thisPitchNode = pitchNodesArray[playPitch];
			n.isSelected = true;
			n.flagForDelete = false;
			// Here closestPitchDistance comes from the getClosestPitch call at the end of the
			// previous iteration or from an earlier call.
			if (closestPitchDistance > 3)
			{
				n.flagForDelete = true;
			}
			n.noteIndicator.position = (new Vector3(n.noteIndicator.position.x, n.noteIndicator.position.y, thisPitchNode.position.z));
			if (i == 0)
			{
				if (TouchManager.playAllNotesOnCreateTap == 1)
				{
					if ((closestPitchie != n.temppitch) || ((Mathf.Abs(closestTimie - n.temptime) > 0.124f)) && (Time.time - lastMovePlayNoteAsDragTime > 0.25f))
					{
						tempArray = currentStrip.getNotesBetweenTimes(closestTimie - 0.01f, closestTimie + 0.01f);
						foreach (Note n2 in tempArray)
						{
							if (n2 == n)
							{
								continue;
							}
							addNoteToPlayByPitch(n2.pitch);
						}
						addNoteToPlayByPitch(closestPitchie);
						n.temptime = closestTimie;
						lastMovePlayNoteAsDragTime = Time.time;
					}
				}
				else if ((closestPitchie != n.temppitch) || ((Mathf.Abs(closestTimie - n.temptime) > 0.124f)) && (Time.time - lastMovePlayNoteAsDragTime > 0.25f))
				{
					addNoteToPlayByPitch(closestPitchie);
					n.temptime = closestTimie;
					lastMovePlayNoteAsDragTime = Time.time;
				}
				n.temppitch = closestPitchie;
				if (touchManager.pianoCamera.enabled == isTrue)
				{
					touchManager.pianoManager.activateOneKey(closestPitchie);
				}
			}
			n.updateHighlightColor(noteIndicatorColor, noteHighlightColor, warningDeleteColor, false);
			if (TouchManager.allowNonMusicBoxNotes == 1)
			{
				if (isSharp(closestPitchie, TouchManager.currentStripSize) == isTrue)
				{
					n.setTempSharpDisplay(true);
				}
				else
				{
					n.setTempSharpDisplay(false);
				}
			}
			i++;
			// Unlike MoveNotes, the pitch is committed from the indicator position on each call,
			// so successive increments build on each other.
			n.pitch = getClosestPitch(n.noteIndicator.localPosition);
		}
		currentStrip.notesNeedCleanup = true;
	}

	/// <summary>
	/// k counts deleted slots too, so elem indexes noteArray directly. If no undeleted note is
	/// closer than deleteDist (squared distance), null is returned.
	/// </summary>
	public virtual Note GetDeleteObject(Vector3 touchPos)
	{
		var isTrue = true;
		float maxDist = 100000;
		var elem = 0;
		var k = 0;
		foreach (Note n in currentStrip.noteArray)
		{
			if (n.isDeleted == isTrue)
			{
				k++;
				continue;
			}
			var d = n.noteIndicator.position - touchPos;
			if (d.sqrMagnitude < maxDist)
			{
				maxDist = d.sqrMagnitude;
				elem = k;
			}
			k++;
		}
		if (maxDist >= deleteDist)
		{
			return null;
		}
		return currentStrip.noteArray[elem];
	}

	/// <summary>
	/// Returns an empty list when the nearest note is not within deleteDist, and otherwise the one
	/// note that deleteFlag returns for that index.
	/// </summary>
	public virtual List<Note> DeleteNote( Vector3 touchPos,  int whichStrip)
	{
		saveFlagDirty = true;
		float maxDist = 100000;
		var elem = 0;
		var k = 0;
		// Deleted notes are skipped, so a touch never lands on a note already flagged.
		foreach (Note n in currentStrips[whichStrip].noteArray)
		{
			var d = n.noteIndicator.position - touchPos;
			if (!n.isDeleted && d.sqrMagnitude < maxDist)
			{
				maxDist = d.sqrMagnitude;
				elem = k;
			}
			k++;
		}
		print(maxDist);
		var deletedNotes = new List<Note>();
		if (maxDist < deleteDist)
		{
			deletedNotes.Add(currentStrips[whichStrip].deleteFlag(elem));
		}
		return deletedNotes;
	}

	/// <summary>
	/// Flags the given note on the chosen strip and always returns a one-element list containing
	/// it.
	/// </summary>
	public virtual List<Note> DeleteNote( Note note,  int whichStrip)
	{
		var deletedNotes = new List<Note>();
		currentStrips[whichStrip].deleteFlag(note);
		deletedNotes.Add(note);
		return deletedNotes;
	}

	/// <summary>
	/// Works like GetDeleteObject but on the chosen strip, and uses selectDist as the cutoff.
	/// </summary>
	public virtual Note GetClosestNote( Vector3 touchPos,  int whichStrip)
	{
		var isTrue = true;
		float maxDist = 100000;
		var elem = 0;
		var k = 0;
		foreach (Note n in currentStrips[whichStrip].noteArray)
		{
			if (n.isDeleted == isTrue)
			{
				k++;
				continue;
			}
			var d = n.noteIndicator.position - touchPos;
			if (d.sqrMagnitude < maxDist)
			{
				maxDist = d.sqrMagnitude;
				elem = k;
			}
			k++;
		}
		if (maxDist >= selectDist)
		{
			return null;
		}
		return currentStrips[whichStrip].noteArray[elem];
	}

	/// <summary>
	/// Only local z is compared, because pitch rows differ by z. When sharps are disallowed, sharp
	/// indices are skipped but still counted, so the result stays a pitchNodesArray index. Ties
	/// keep the lower index. If every node is skipped, the method returns 0 and leaves
	/// closestPitchDistance at 10000.
	/// </summary>
	public virtual int getClosestPitch( Vector3 notePos)
	{
		var isTrue = true;
		float minDist = 10000;
		var pitch = 0;
		var i = 0;
		var useBlackNotes = TouchManager.allowNonMusicBoxNotes;
		foreach (Transform t in pitchNodesArray)
		{
			if (useBlackNotes == 0)
			{
				if ((isSharp(i, TouchManager.currentStripSize)) == isTrue)
				{
					i++;
					continue;
				}
			}
			if (Mathf.Abs(t.localPosition.z - notePos.z) < minDist)
			{
				minDist = Mathf.Abs(t.localPosition.z - notePos.z);
				pitch = i;
			}
			i++;
		}
		closestPitchDistance = minDist;
		return pitch;
	}

	/// <summary>
	/// Selected notes are collected first and then cleared, which ends the selection tool and
	/// releases the piano key highlight through the -1 argument.
	/// </summary>
	public virtual void clearSelection( int wherefrom)
	{
		clearSelNotes.Clear();
		selectionScript.isActive = false;
		foreach (Note n in currentStrip.noteArray)
		{
			if (n.isSelected)
			{
				clearSelNotes.Add(n);
			}
		}
		foreach (Note selectedNote in clearSelNotes)
		{
			selectedNote.isSelected = false;
			selectedNote.isSelectedTemp = false;
			selectedNote.updateHighlightColor(noteIndicatorColor, noteHighlightColor, warningDeleteColor, false);
		}
		touchManager.pianoManager.activateOneKey(-1);
		clearSelNotes.Clear();
	}

	/// <summary>
	/// Same as clearSelection, but selectionScript is left active.
	/// </summary>
	public virtual void clearSelectionHighlights()
	{
		clearSelNotes.Clear();
		foreach (Note n in currentStrip.noteArray)
		{
			if (n.isSelected)
			{
				clearSelNotes.Add(n);
			}
		}
		foreach (Note selectedNote in clearSelNotes)
		{
			selectedNote.isSelected = false;
			selectedNote.isSelectedTemp = false;
			selectedNote.updateHighlightColor(noteIndicatorColor, noteHighlightColor, warningDeleteColor, false);
		}
		touchManager.pianoManager.activateOneKey(-1);
		clearSelNotes.Clear();
	}

	/// <summary>
	/// Returns the selected notes that are not deleted, in noteArray order.
	/// </summary>
	public virtual List<Note> getSelected()
	{
		var isTrue = true;
		var returnList = new List<Note>();
		foreach (Note n in currentStrip.noteArray)
		{
			if (n.isDeleted == isTrue)
			{
				continue;
			}
			if (n.isSelected == isTrue)
			{
				returnList.Add(n);
			}
		}
		return returnList;
	}

	/// <summary>
	/// Commits indicator positions of selected notes: time is x / xoffsetval. A temppitch other
	/// than -1 means a move preview chose the pitch. Otherwise the pitch comes from position, plus
	/// 1 for sharp notes.
	/// </summary>
	public virtual void BakeNoteTimes()
	{
		var isTrue = true;
		foreach (Note n in currentStrip.noteArray)
		{
			if (n.isDeleted == isTrue)
			{
				continue;
			}
			if (!n.isSelected)
			{
				continue;
			}
			var localPosition = n.noteIndicator.localPosition;
			n.time = localPosition.x / xoffsetval;
			n.temptime = n.time;
			if (n.temppitch != -1)
			{
				n.pitch = n.temppitch;
				n.temppitch = -1;
			}
			else
			{
				n.pitch = getClosestPitch(localPosition);
				if (n.isSharpNote == isTrue)
				{
					n.pitch = n.pitch + 1;
				}
			}
		}
		if (currentStrip.notesNeedCleanup)
		{
			currentStrip.removeDuplicateNotes((int)stripBlockCount);
		}
		// The strip length is recomputed after baking because moved notes may have changed the
		// last time.
		stripLength = getEndTimeRangeClamped();
	}

	/// <summary>
	/// A note is illegal if an earlier undeleted, non-illegal note of the same pitch lies between
	/// 0.05 and illegalSpacing before it. With illegalSpacing 0.25, a note at 1.2 after one at 1.0
	/// is illegal. At 1.03 the gap counts as the same slot and is ignored.
	/// </summary>
	public virtual void setNoteIllegal( Note note)
	{
		note.isIllegal = false;
		if (TouchManager.highlightIllegalNotes != 1)
		{
			return;
		}
		var dist = 0.0f;
		foreach (Note n in currentStrip.noteArray)
		{
			if (n.isDeleted || n.isIllegal)
			{
				continue;
			}
			if (n.time >= note.time)
			{
				continue;
			}
			dist = note.time - n.time;
			if (dist < 0.05f)
			{
				continue;
			}
			if (dist < illegalSpacing && note.pitch == n.pitch)
			{
				note.isIllegal = true;
				break;
			}
		}
	}

	/// <summary>
	/// Tests a proposed time and pitch without changing the note's stored values. Equal times pass
	/// the time check but are then dropped by the 0.05 gap.
	/// </summary>
	public virtual void setNoteIllegal( Note note,  float timetemp,  int pitchtemp)
	{
		note.isIllegal = false;
		if (TouchManager.highlightIllegalNotes != 1)
		{
			return;
		}
		var dist = 0.0f;
		foreach (Note n in currentStrip.noteArray)
		{
			// The note itself is skipped: its stored time is the old position, not a neighbour.
			if (n == note || n.isDeleted || n.isIllegal)
			{
				continue;
			}
			if (n.time > timetemp)
			{
				continue;
			}
			dist = timetemp - n.time;
			if (dist < 0.05f)
			{
				continue;
			}
			if (dist < illegalSpacing && pitchtemp == n.pitch)
			{
				note.isIllegal = true;
				break;
			}
		}
	}

	/// <summary>
	/// Notes are checked in noteArray order, and notes already marked illegal are not counted as
	/// neighbours, so results depend on that order.
	/// </summary>
	public virtual void UpdateNoteDisplay()
	{
		foreach (Note n in currentStrip.noteArray)
		{
			if (TouchManager.highlightIllegalNotes == 1)
			{
				setNoteIllegal(n);
			}
			n.updateHighlightColor(noteIndicatorColor, noteHighlightColor, warningDeleteColor, false);
		}
	}

	public virtual void UpdateNoteDisplay( Note note)
	{
		if (TouchManager.highlightIllegalNotes == 1)
		{
			setNoteIllegal(note);
		}
		note.updateHighlightColor(noteIndicatorColor, noteHighlightColor, warningDeleteColor, false);
	}

	/// <summary>
	/// Skipped while a move is active so a drag's in-between positions are not written to pitch.
	/// Sharp notes get +1 back from the position-derived pitch.
	/// </summary>
	public virtual void UpdateNotesByPosition( Strip strip)
	{
		var isTrue = true;
		if (MoveIsActive == isTrue)
		{
			return;
		}
		foreach (Note n in strip.noteArray)
		{
			if (n.isDeleted == isTrue)
			{
				continue;
			}
			var localPosition = n.noteIndicator.localPosition;
			n.pitch = getClosestPitch(localPosition);
			if (n.isSharpNote == isTrue)
			{
				n.pitch = n.pitch + 1;
			}
		}
	}

	/// <summary>
	/// Unlike UpdateNotesByPosition, this also processes deleted notes and adds no sharp offset.
	/// </summary>
	public virtual void UpdateNotesByPositionConvert( Strip strip)
	{
		var isTrue = true;
		if (MoveIsActive == isTrue)
		{
			return;
		}
		foreach (Note n in strip.noteArray)
		{
			var localPosition = n.noteIndicator.localPosition;
			n.pitch = getClosestPitch(localPosition);
		}
	}
}
