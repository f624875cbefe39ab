/*
 * Handles note entry and selection on a strip. Piano-key input retargets or deletes the current
 * (or nearby) notes, or creates a new note at the timeline cursor. Touch input either grabs the
 * closest existing note or creates one at the touched spot. New and moved notes get their time
 * from Snap and their row from sharpTranslate into pitchNodesArray. Rectangle selection only marks
 * notes with isSelectedTemp and tracks them in selectionModifiedList, so bakeTempSelections must
 * run afterwards to commit them with undo/redo, while resetModListSelections reverts them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Takes the current selection if there is one. Otherwise, when not adding, it looks for notes
	/// of this pitch near the timeline cursor. It then deletes or repitches them; only when that
	/// list is empty and addstate is set does it create a new note at the cursor.
	/// </summary>
	public virtual void doPianoNote(int pitchIndex, bool addstate, bool movestate, bool deleteState){
		
		
		// A non-empty selection sends control to the move/delete branch even when addstate is
		// true, so piano input with a selection never adds a note.
		tempcopyArray=getSelected();
		Transform pitchNode=null;
		
		// Both timeline overlays are dimmed to alpha 0.1 on every piano press, whichever branch
		// runs afterwards.
		Color whiteColor=touchManager.whiteTimeline.color;
		whiteColor.a=.1f;
		touchManager.whiteTimeline.color=whiteColor;
		Color blackColor=touchManager.blackTimeline.color;
		blackColor.a=.1f;
		touchManager.blackTimeline.color=blackColor;
		
		didPianoNote=true;
		if (tempcopyArray.Count==0){
			if (movestate==true || (addstate==false && movestate == false)){  // IF TOUCHES UP THAT ARE SELECT THEN MOVE TO THAT NOTE
					// Cursor x over xoffsetval gives a time, e.g. x=20 with xoffsetval=10 gives 2,
					// searched within plus or minus pianoDisplayTimeRange.
					float  pitchtime=(touchManager.timeLineTarget.localPosition.x/xoffsetval);
					tempcopyArray=currentStrip.getNotesBetweenTimesAndPitch(pitchtime-touchManager.pianoManager.pianoDisplayTimeRange,pitchtime+touchManager.pianoManager.pianoDisplayTimeRange,pitchIndex);	
					// Only the first match is marked selected and remembered as the piano note; in
					// delete mode the matches go on to deletion without being selected.
					if ((deleteState==false) && (tempcopyArray.Count>0)){
						tempcopyArray[0].isSelected=true;
						tempcopyArray[0].updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
						noteThatWasJustCreatedByPiano=tempcopyArray[0];
						noteThatWasJustCreatedByPianoValid=1;
					}
				
			}
		}
		
		if (tempcopyArray.Count>0){ //SELECTION ACTION
			// A delete always records undo; other edits record one only when no create-undo is
			// active.
			if (!isUndoCreateActive || deleteState==true){
				touchManager.ActiveUndoObject=createUndo(tempcopyArray);
			}
			saveFlagDirty=true;
			
			
			int j=0;
			
			
			if (deleteState==true){
				// Deletion here only sets isDeleted and recolors with the warning color.
				foreach (var tempcopy in tempcopyArray){
					tempcopy.isDeleted=true;
					tempcopy.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
				}
			}
			else{
				foreach (var tempcopy in tempcopyArray){
					int aPitch=pitchIndex;
					// Sharp indices fall to the row below and the clamp keeps the index inside
					// pitchNodesArray, e.g. strip size 15 with pitch 6 uses row 5.
					aPitch=sharpTranslate(aPitch,TouchManager.currentStripSize); // do the sharp note check
					aPitch=Mathf.Clamp(aPitch,0,pitchNodesArray.Length-1);
					pitchNode=pitchNodesArray[aPitch];
					float tempfloat=pitchNode.position.z;
					Vector3 tempvector=tempcopy.noteIndicator.localPosition;
					tempvector.z=tempfloat;
					tempcopy.noteIndicator.localPosition=tempvector;
					
					int newPitch=0;
					float noteTime=0;
					noteTime=tempcopy.noteIndicator.localPosition.x / xoffsetval;
					newPitch=pitchIndex;
					tempcopy.isSelected=true;
					tempcopy.flagForDelete=false;
					// Assigning the world position after the local one leaves the indicator at the
					// row's world z whatever the parent transform is.
					float test=pitchNode.position.z;
					Vector3 tempvector2=tempcopy.noteIndicator.position;
					tempvector2.z=test;
					tempcopy.noteIndicator.position=tempvector2;
					
					
					
					
					// Only the first note of the list plays sound and updates temppitch, so moving
					// several notes plays one preview.
					if (j==0){
						if (TouchManager.playAllNotesOnCreateTap==1){ //everything plays its sounds
							// Plays only when the pitch differs from the last sounded pitch and
							// more than 0.05 s have passed, which throttles sound while dragging.
							if ((newPitch != tempcopy.temppitch)  && ((Time.time-lastMovePlayNoteAsDragTime)>.05f)){
								// Other notes near this time sound together with the new pitch,
								// previewing the chord; the moved note itself is skipped so its
								// old pitch is not heard.
								tempArray=currentStrip.getNotesBetweenTimes(noteTime-touchManager.pianoManager.pianoDisplayTimeRange,noteTime+touchManager.pianoManager.pianoDisplayTimeRange);
								foreach (var nearbyNote in tempArray){
									if (nearbyNote==tempcopy) continue;
									addNoteToPlayByPitch(nearbyNote.pitch);
								}
								addNoteToPlayByPitch(newPitch);
								
								tempcopy.temptime=noteTime;
								lastMovePlayNoteAsDragTime=Time.time;
							}
						}
						else{ //just plays current note
							if ((newPitch != tempcopy.temppitch) && ((Time.time-lastMovePlayNoteAsDragTime)>.05f)){
								addNoteToPlayByPitch(newPitch);
								
								tempcopy.temptime=noteTime;
								lastMovePlayNoteAsDragTime=Time.time;
								
							}
						}
						
						// temppitch is updated even when the throttle skipped the sound, so a
						// pitch reached within 0.05 s of the last play is never heard for that
						// note.
						tempcopy.temppitch=newPitch;
					}
					
					if (TouchManager.highlightIllegalNotes==1){
						// Uses the raw pitchIndex, not the row-translated one.
						setNoteIllegal(tempcopy,tempcopy.noteIndicator.localPosition.x / xoffsetval,newPitch);
					}
					
					
					tempcopy.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
					if (TouchManager.allowNonMusicBoxNotes==1){
						// Sharp display uses the untranslated pitch, so a sharp shows on its
						// natural row with a sharp marker.
						if (isSharp(newPitch,TouchManager.currentStripSize)==true){
							tempcopy.setTempSharpDisplay(true);
						}
						else{
							tempcopy.setTempSharpDisplay(false);
						}
					}
					j+=1;
				}
			}
			currentStrip.notesNeedCleanup=true;
		}
		
		
		else if (addstate==true){	//SAME SPOT ACTION TO ADD NEW NOTE
			// Add branch: build a note at the timeline cursor, snap it, and move the cursor onto
			// the snapped time.
			saveFlagDirty=true;
			Note note=null;
			thisIsAMoveNotAnAdd=false;
			
			Vector3 notePos=touchManager.timeLineTarget.localPosition;
			// Negative x is clamped to 0 so no note is created before the strip start.
			notePos.x=Mathf.Clamp(notePos.x,0,100000000);
			
			
			note=new Note();
			note.pitch=pitchIndex;
			// With snapDivider 4, x/xoffsetval = 1.3 becomes round(5.2)=5, then 1.25; the cursor
			// is then moved to 1.25*xoffsetval.
			note.time = Snap(notePos.x/xoffsetval);
			Vector3 timelinePos=touchManager.timeLineTarget.localPosition;
			timelinePos.x=note.time*xoffsetval;
			touchManager.timeLineTarget.localPosition=timelinePos;
			note.temptime=note.time;
			note.isSelected=true;				
			int aPitch=note.pitch;
			aPitch=sharpTranslate(aPitch,TouchManager.currentStripSize);// do the sharp note check
			aPitch=Mathf.Clamp(aPitch,0,pitchNodesArray.Length-1);
			pitchNode=pitchNodesArray[aPitch];
			notePos.z = pitchNode.position.z;
			// World x is the holder origin plus the local offset; y=0.1 lifts the indicator off
			// the strip.
			notePos.x = NoteIndicatorHolder.position.x + note.time * xoffsetval;
			notePos.y=.1f;
			note.noteIndicator=(Transform)Instantiate(notePrefab,notePos,rotationMatch.rotation);
			note.noteIndicator.parent=NoteIndicatorHolder;
			note.noteIndicator.localScale=getNoteIndictorSize();
			// noteIndicatorTopStrip ends as the last child. Width follows camera extent and
			// aspect, e.g. right 52.7789 at 1080x1920 gives 1*0.5625*1.2=0.675, and 15-note strips
			// scale the whole child by a further 0.75.
			foreach (Transform item in note.noteIndicator){ //to have the spritein front of strips
                note.noteIndicatorTopStrip=item;
                if (TouchManager.currentStripSize==15){
                    Vector3 itemScale=item.localScale;
                    itemScale.x=(touchManager.stripCamScript.right/52.7789f)*((Screen.height*1.0f)/Screen.width)*1.2f;
                    item.localScale=itemScale;
                    item.localScale*=0.75f;
                }
                else{
                    Vector3 itemScale=item.localScale;
                    itemScale.x=(touchManager.stripCamScript.right/52.7789f)*((Screen.height*1.0f)/Screen.width)*1.2f;
                    item.localScale=itemScale;
                }
			}
			if (isSharp(note.pitch,TouchManager.currentStripSize)==true){
				note.isSharpNote=true;
			}
			else{
				note.isSharpNote=false;
			}
			
			// The note goes into currentStrips[0], while the chord lookups and cleanup flag use
			// currentStrip.
			currentStrips[0].addNote(note);
			noteThatWasJustCreatedByPiano=note;
			noteThatWasJustCreatedByPianoValid=1;
			
			// Flag 0 plays only the new note; otherwise every note within pianoDisplayTimeRange,
			// the new one included since it is already added, sounds.
			if (TouchManager.playAllNotesOnCreateTap==0){
				addNoteToPlayByPitch(note.pitch); // play the note since its new
			}
			else{
				tempArray=currentStrip.getNotesBetweenTimes(note.time-touchManager.pianoManager.pianoDisplayTimeRange,note.time+touchManager.pianoManager.pianoDisplayTimeRange);
				foreach (var nearbyNote in tempArray){
					addNoteToPlayByPitch(nearbyNote.pitch);
				}
			}
			
			
			// createUndo runs while the new note is flagged deleted, so the recorded state holds
			// that flag; the flag is cleared right after.
			note.isDeleted=true;
			touchManager.ActiveUndoObject=createUndo(note);
			note.isDeleted=false;

			
			
			if (TouchManager.highlightIllegalNotes==1){
				setNoteIllegal(note);
			}
			note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
			currentStrip.notesNeedCleanup=true;

			
			// Recomputed because the new note may extend the strip's end.
			stripLength=getEndTimeRangeClamped();
			
			
			// With auto-advance on, the cursor steps forward one increment unless either Shift key
			// is held.
			if (TouchManager.autoAdvance==1 && (Input.GetKey(KeyCode.LeftShift)==false && Input.GetKey(KeyCode.RightShift)==false)){
				MoveTimelineByIncrement(1);
			}
			
		}
	}
	
	// buildtheselectednotetouchingbasedonscreenpostion
	public virtual Note AddNoteByPosition(Vector3 notePos,bool isMoveMove, int stripIndex){
		// With isMoveMove, a nearby existing note is played and returned with thisIsAMoveNotAnAdd
		// set. Otherwise a new note is built at the touch, without the undo record or cursor moves
		// that doPianoNote performs.
		saveFlagDirty=true;
		Note note=null;
		thisIsAMoveNotAnAdd=false;
		if (isMoveMove==true){
			note=GetClosestNote(notePos,stripIndex);
			if (note != null){
				thisIsAMoveNotAnAdd=true;
				
				if (TouchManager.playAllNotesOnCreateTap==0){
					addNoteToPlayByPitch(note.pitch);
				}
				else{
					// The plus or minus 0.01 window only catches notes at practically the same
					// time as the grabbed one.
					tempArray=currentStrip.getNotesBetweenTimes(note.time-.01f,note.time+.01f);
					foreach (var nearbyNote in tempArray){
						addNoteToPlayByPitch(nearbyNote.pitch);
					}
				}
				
				return note;
			}
		}
		
		// notePos arrives in world space; holder-local x divided by xoffsetval is the note time.
		notePos=NoteIndicatorHolder.InverseTransformPoint(notePos);
		notePos.x=Mathf.Clamp(notePos.x,0,100000000);
		
		note=new Note();
		// Pitch comes from the closest row before sharp translation, so a sharp pitch is kept on
		// the note but drawn on its natural row.
		note.pitch=getClosestPitch(notePos);
		note.time = Snap(notePos.x/xoffsetval);
		note.temptime=note.time;
		note.isSelected=true;				
		int aPitch=note.pitch;
		
		aPitch=sharpTranslate(aPitch,TouchManager.currentStripSize);// do the sharp note check
		aPitch=Mathf.Clamp(aPitch,0,pitchNodesArray.Length-1);
		
		Transform pitchNode=pitchNodesArray[aPitch];
		
		notePos.z = pitchNode.position.z;
		
		notePos.x = NoteIndicatorHolder.position.x + note.time * xoffsetval;
		
		
		notePos.y=.1f;
		note.noteIndicator=(Transform)Instantiate(notePrefab,notePos,rotationMatch.rotation);
		note.noteIndicator.parent=NoteIndicatorHolder;
		note.noteIndicator.localScale=getNoteIndictorSize();
		
		
		foreach (Transform item in note.noteIndicator){ //to have the spritein front of strips
			note.noteIndicatorTopStrip=item;
			if (TouchManager.currentStripSize==15){
				Vector3 itemScale=item.localScale;
				itemScale.x=(touchManager.stripCamScript.right/52.7789f)*((Screen.height*1.0f)/Screen.width)*1.2f;
				item.localScale=itemScale;
				item.localScale*=0.75f;
			}
			else{
				Vector3 itemScale=item.localScale;
				itemScale.x=(touchManager.stripCamScript.right/52.7789f)*((Screen.height*1.0f)/Screen.width)*1.2f;
				item.localScale=itemScale;
			}
		}
		
		
		if (isSharp(note.pitch,TouchManager.currentStripSize)==true){
			note.isSharpNote=true;
		}
		else{
			note.isSharpNote=false;
		}
		
		
		// Unlike the piano path, the note goes to the strip chosen by stripIndex.
		currentStrips[stripIndex].addNote(note);
		
		if (TouchManager.playAllNotesOnCreateTap==0){
				addNoteToPlayByPitch(note.pitch); // play the note since its new
		}
		else{
				tempArray=currentStrip.getNotesBetweenTimes(note.time-.01f,note.time+.01f);
				foreach (var nearbyNote in tempArray){
					addNoteToPlayByPitch(nearbyNote.pitch);
				}
		}
		
		
		
		
		
		if (TouchManager.highlightIllegalNotes==1){
			setNoteIllegal(note);
		}
		
		
		note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
		currentStrip.notesNeedCleanup=true;
		
		// Refreshed since the new note may lie beyond the previous end.
		stripLength=getEndTimeRangeClamped();
		
		
		
		return note;
	}
	
	
	/// <summary>
	/// Indicators are 0.6 on 15-note strips and 0.45 for all other sizes.
	/// </summary>
	public virtual Vector3 getNoteIndictorSize() {
        if (TouchManager.currentStripSize==15){
            return new Vector3(.6f,.6f,.6f);
        }
        else{
            return new Vector3(.45f,.45f,.45f);
        }
        
	}
	
	/// <summary>
	/// Commits temporary rectangle selection: undo is captured before isSelected changes, then a
	/// redo record follows. needsBakeTemp is only cleared by a call that finds the list empty, so a
	/// committing call leaves the flag set.
	/// </summary>
	public virtual void bakeTempSelections(){
		if (selectionModifiedList.Count > 0){
			
			touchManager.ActiveUndoObject=createUndo(selectionModifiedList);
			
			foreach (var note in selectionModifiedList){
				note.isSelected=note.isSelectedTemp;
				note.isSelectedTemp=false;
			}
			
			storeRedo(touchManager.ActiveUndoObject,600);
			selectionModifiedList.Clear();
		}
		else{
			needsBakeTemp=false;
		}
	}
	
	/// <summary>
	/// Reverts every touched note's temporary state to its committed selection and recolors it,
	/// used before each rectangle update.
	/// </summary>
	public virtual void resetModListSelections(){
		foreach (var note in selectionModifiedList){
			note.isSelectedTemp=note.isSelected;
			note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
		}
	}
	
	
	/// <summary>
	/// Times come from x and pitches from z. The loop finds the first pitch row at or above the
	/// lower z (lowestRow) and the last below the upper z (highestRow); notes outside that row range are
	/// left unchanged.
	/// </summary>
	public virtual List<Note> SelectNotesByRect(Vector3 startTouchPos, Vector3 touchPos){
		// Inputs are compared with holder-local pitch node z, so both positions are expected in
		// holder-local space.
		List<Note> notesInRange=currentStrip.getNotesBetweenTimes(startTouchPos.x/xoffsetval,touchPos.x/xoffsetval);
		float lowerZ=Mathf.Min(startTouchPos.z,touchPos.z);
		float upperZ=Mathf.Max(startTouchPos.z,touchPos.z);
		int lowestRow=0;
		int highestRow=pitchNodesArray.Length-1;
		// Example with row z values 0,1,2,3, lowerZ 0.5 and upperZ 2.5: row 0 lies below 0.5 so
		// lowestRow=1, and rows 0 to 2 lie below 2.5 so highestRow=2, selecting rows 1 and 2.
		for (int i=0;i<pitchNodesArray.Length;i++){
			
			Vector3 noteIndicatorPos=NoteIndicatorHolder.InverseTransformPoint(pitchNodesArray[i].position);
			
			
			if (noteIndicatorPos.z>=lowerZ){
				
			}
			else{
				lowestRow=i+1;
			}
			
			if (noteIndicatorPos.z>=upperZ){
				
			}
			else{
				highestRow=i;
			}
		}	
		
		
		
		// Ctrl deselects, Shift selects and wins over Ctrl, and with neither held the committed
		// selection is cleared before the rectangle applies.
		bool isSelect=true;
		if ((Input.GetKey(KeyCode.LeftControl)==true) || (Input.GetKey(KeyCode.RightControl)==true)) isSelect=false;

		if ((Input.GetKey(KeyCode.LeftShift)==true) || (Input.GetKey(KeyCode.RightShift)==true)) isSelect=true;
		
		if ((Input.GetKey(KeyCode.LeftControl)==false) && (Input.GetKey(KeyCode.RightControl)==false) && (Input.GetKey(KeyCode.LeftShift)==false) && (Input.GetKey(KeyCode.RightShift)==false)){
				
			// NEW CODEW HEN DOING A NEW SELECTION RECT, CLEAR ALL NOTES FIRST
			clearSelection(234);
			
			
		}
		
		
		
		// Undoes the previous drag update's temporary marks, so notes left behind by a shrinking
		// rectangle drop back to their committed state.
		resetModListSelections();
		
		
		
		
		foreach (var note in notesInRange){
			
			// The raw note pitch is compared directly with the row indices.
			if ((note.pitch<lowestRow) || (note.pitch>highestRow)){
				if ((note.isSelectedTemp==true) && (note.isSelected==false)){
					note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
				}
			}
			else{
				note.isSelectedTemp=isSelect;
				
				
				note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,true);
				// Each note enters selectionModifiedList once, which marks a bake as needed.
				if (!selectionModifiedList.Contains(note)){
					selectionModifiedList.Add(note);
					needsBakeTemp=true;
				}
				
			}
		}
		return notesInRange;
	}
	
	/// <summary>
	/// Selects every note between the two x times at any pitch, setting isSelected directly with no
	/// temporary state or undo.
	/// </summary>
	public virtual List<Note> SelectNotesByTimeRange(Vector3 startTouchPos, Vector3 touchPos){       //timeRange select
		List<Note> notesInRange=currentStrip.getNotesBetweenTimes(startTouchPos.x/xoffsetval,touchPos.x/xoffsetval);
		foreach (var note in notesInRange){
			note.isSelected=true;
			note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
		}
		return notesInRange;
	}
	
	/// <summary>
	/// Shifts the indicators of all notes from just before the start time by the snapped drag
	/// distance. With snapDivider 4, a drag from 2.0 to 2.6 gives 2.5-2.0=0.5, so a note at time 3
	/// is drawn at 3.5*xoffsetval. note.time itself is not changed here.
	/// </summary>
	public virtual List<Note> RippleEdit(Vector3 startTouchPos, Vector3 touchPos, int whichStrip){
		saveFlagDirty=true;
		Vector3 startLocalPos=NoteIndicatorHolder.InverseTransformPoint(startTouchPos);
		Vector3 touchLocalPos=NoteIndicatorHolder.InverseTransformPoint(touchPos);
		float startTime=startLocalPos.x/xoffsetval;
		
		var tempnotes=currentStrips[whichStrip].getNotesAfterTime(startTime-.1f);
		
		float subtractTime=Snap((touchLocalPos.x/xoffsetval))-Snap((startLocalPos.x/xoffsetval));
		
		foreach (var note in tempnotes){
			Vector3 indicatorPos=note.noteIndicator.localPosition;
			// Position is rebuilt from note.time on every call, so repeated drag updates do not
			// accumulate.
			indicatorPos.x=(note.time+subtractTime)*xoffsetval;
			note.noteIndicator.localPosition=indicatorPos;
			
			indicatorPos=note.noteIndicator.localPosition;
			// Shifted indicators cannot move left of x=0.
			indicatorPos.x=Mathf.Clamp(note.noteIndicator.localPosition.x,0,100000000);
			note.noteIndicator.localPosition=indicatorPos;
			
			note.isSelected=true;
			note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
			
		}
		didRipple=true;
		currentStrip.notesNeedCleanup=true;
		return tempnotes;

	}
	
	
	/// <summary>
	/// Rounds to the nearest 1/snapDivider step, e.g. divider 4 turns 1.3 into 1.25; with DoSnap
	/// off the value is returned unchanged.
	/// </summary>
	public virtual float Snap(float timevalue){
		
		if (DoSnap==true){
			timevalue*=TouchManager.snapDivider;
			timevalue=Mathf.Round(timevalue); //round temp time
			timevalue/= TouchManager.snapDivider;
		}
		
		return timevalue;
	}
	
	
	/// <summary>
	/// For sizes 15 and 20 the listed indices, repeating every 12 (1,3,6,8,10, then 13,15,18,20,22,
	/// ...), map to the index one below. Size 30 and any other size return the pitch unchanged.
	/// </summary>
	public virtual int sharpTranslate(int tempPitch, int stripSize){
		switch (stripSize){
		case 15:
			switch (tempPitch){ // do the check here for only flats in 15 note
			case 1:
				tempPitch=0;
				break;
			case 3:
				tempPitch=2;
				break;
			case 6:
				tempPitch=5;
				break;
			case 8:
				tempPitch=7;
				break;
			case 10:
				tempPitch=9;
				break;
			case 13:
				tempPitch=12;
				break;
			case 15:
				tempPitch=14;
				break;
			case 18:
				tempPitch=17;
				break;
			case 20:
				tempPitch=19;
				break;
			case 22:
				tempPitch=21;
				break;
			case 25:
				tempPitch=24;
				break;
			case 27:
				tempPitch=26;
				break;
			case 30:
				tempPitch=29;
				break;
			case 32:
				tempPitch=31;
				break;
			case 34:
				tempPitch=33;
				break;
			}
			break;
		case 20:
			
			// Size 20 also clamps: above 34 gives 33 and below 0 gives 0, neither of which the 15
			// table does.
			if (tempPitch>34){
				tempPitch=33;
			}
			else if (tempPitch<0){
				tempPitch=0;
			}
			else{
				switch (tempPitch){
				case 1:
					tempPitch=0;
					break;
				case 3:
					tempPitch=2;
					break;
				case 6:
					tempPitch=5;
					break;
				case 8:
					tempPitch=7;
					break;
				case 10:
					tempPitch=9;
					break;
				case 13:
					tempPitch=12;
					break;
				case 15:
					tempPitch=14;
					break;
				case 18:
					tempPitch=17;
					break;
				case 20:
					tempPitch=19;
					break;
				case 22:
					tempPitch=21;
					break;
				case 25:
					tempPitch=24;
					break;
				case 27:
					tempPitch=26;
					break;
				case 30:
					tempPitch=29;
					break;
				case 32:
					tempPitch=31;
					break;
				case 34:
					tempPitch=33;
					break;
				}
			}
			break;
		case 30:
			break;
			
		}
		return tempPitch;
	}
	
	/// <summary>
	/// Uses the same index set as sharpTranslate. For size 20, pitches above 34 count as sharp and
	/// negatives do not; sizes 30 and any unlisted size return false.
	/// </summary>
	public virtual bool isSharp(int tempPitch, int stripSize){
		bool isSharp=false;
		switch (stripSize){
		case 15:
			switch (tempPitch){ // do the check here for only flats in 15 note
			case 1:
				isSharp=true;
				break;
			case 3:
				isSharp=true;
				break;
			case 6:
				isSharp=true;
				break;
			case 8:
				isSharp=true;
				break;
			case 10:
				isSharp=true;
				break;
			case 13:
				isSharp=true;
				break;
			case 15:
				isSharp=true;
				break;
			case 18:
				isSharp=true;
				break;
			case 20:
				isSharp=true;
				break;
			case 22:
				isSharp=true;
				break;
			case 25:
				isSharp=true;
				break;
			case 27:
				isSharp=true;
				break;
			case 30:
				isSharp=true;
				break;
			case 32:
				isSharp=true;
				break;
			case 34:
				isSharp=true;
				break;
			}
			
			break;
		case 20:
			
			if (tempPitch>34){
				isSharp=true;
			}
			else if (tempPitch<0){
				isSharp=false;
			}
			else{
				switch (tempPitch){
				case 1:
					isSharp=true;
					break;
				case 3:
					isSharp=true;
					break;
				case 6:
					isSharp=true;
					break;
				case 8:
					isSharp=true;
					break;
				case 10:
					isSharp=true;
					break;
				case 13:
					isSharp=true;
					break;
				case 15:
					isSharp=true;
					break;
				case 18:
					isSharp=true;
					break;
				case 20:
					isSharp=true;
					break;
				case 22:
					isSharp=true;
					break;
				case 25:
					isSharp=true;
					break;
				case 27:
					isSharp=true;
					break;
				case 30:
					isSharp=true;
					break;
				case 32:
					isSharp=true;
					break;
				case 34:
					isSharp=true;
					break;
				}
			}
			break;
		case 30:
			isSharp=false;
			break;
			
		}
		return isSharp;
	}
	
}
