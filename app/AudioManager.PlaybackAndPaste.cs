using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public partial class AudioManager : MonoBehaviour
{

	public void UpdateNotesByData(Strip strip){
		foreach(Note note  in strip.noteArray){
			if(note.isDeleted == true)continue;
			// Notes flagged as deleted are skipped, so they keep their old indicator position.
			var notePitchIndex = sharpTranslate(note.pitch, TouchManager.currentStripSize);
			
			// The pitch index is clamped to the node array, so a pitch beyond the current layout
			// draws on the edge row instead of throwing.
			notePitchIndex = Mathf.Clamp(notePitchIndex,0,pitchNodesArray.Length-1);
			
			
			var targetPitchNode = pitchNodesArray[notePitchIndex];
			
			note.noteIndicator.position = new Vector3(NoteIndicatorHolder.position.x + (note.time * xoffsetval),0.1f, targetPitchNode.position.z);
			
			
			
			
			note.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor, false );
			
		}
	}

	public void Awake () {



        Application.targetFrameRate = 60;
		
		lastMovePlayNoteAsDragTime = 0;
		
		// Slot 0 is the edited strip, slot 1 the preview and slot 2 the loading strip. The strip
		// methods index into this array.
		currentStrips = new Strip[3];
		currentStrip = new Strip();
		previewStrip = new Strip();
		loadingStrip = new Strip();

        undoStack = new List<undoObject>();
        redoStack = new List<undoObject>();
		
		clearSelNotes = new List<Note>();
		selectionModifiedList = new List<Note>();
		
		// The size must be set before the layout call and the first node build, which read it.
		TouchManager.currentStripSize = currentStrip.stripSize;
		
		touchManager.setLayoutStripSize(false, false);
		
		
		buildDisplayNodesFromStrip (currentStrip, 0);
		currentStrips[0] =  currentStrip;
		currentStrips[1] =  previewStrip;
		currentStrips[2] =  loadingStrip;
		
		activeStripIndex  = 0;
		multiStripList.Add(activeStripIndex);
		multiStripList.Add(5);
		
		whichMultiStripIndex = 0;


		// The playback loop runs for the lifetime of this component.
		StartCoroutine(PlayMusic());

	}
	
	
	
	public float getEndTimeRange(){
		// The 0.25 padding leaves room after the last note.
		return getEndTime(currentStrip.noteArray) + 0.25f;
	}
	
	public float getEndTimeRange(int which){
		return getEndTime(currentStrips[which].noteArray) + 0.25f;
	}
	
	public float getEndTimeRangeClamped(){
		return getEndTimeClamped(currentStrip.noteArray) + 0.25f;
	}



	/// <summary>
	/// For sizes 15 and 20, a pitch in the listed set is lowered by one. Any other pitch, or any
	/// other size, is returned unchanged.
	/// </summary>
	public int noSharps(int pitch, int whichStrip){
		if(whichStrip==15){
			switch (pitch){
			case 1: pitch--;break;
			case 3: pitch--;break;
			case 6: pitch--;break;
			case 8: pitch--;break;
			case 10: pitch--;break;
			case 13: pitch--; break;
			case 15: pitch--; break;
			case 18: pitch--; break;
			case 20: pitch--; break;
			case 22: pitch--; break;
			case 25: pitch--; break;
				
			}
		}
		else if(whichStrip ==20){
			switch (pitch){
			case 1: pitch--;break;
			case 3: pitch--;break;
			case 6: pitch--;break;
			case 8: pitch--;break;
			case 10: pitch--;break;
			case 13: pitch--; break;
			case 15: pitch--; break;
			case 18: pitch--; break;
			case 20: pitch--; break;
			case 22: pitch--; break;
			case 25: pitch--; break;
			case 27: pitch--; break;
			case 30: pitch--; break;
			case 32: pitch--; break;
			case 34: pitch--; break;

			}
		}
		else if(whichStrip ==30){
			
		}
		return pitch;
	}
	
	// the play note management methods
	
	public IEnumerator PlayMusic(){
		while(true){
			// Time is derived from the playhead's local x divided by the per-unit spacing. For
			// example, x=12 with xoffsetval=4 gives time 3.
			float playheadTime = timeLine.localPosition.x / xoffsetval; // not exact
			
			progressionValue = playheadTime;
			
            
			// Notes are looked up only when the playhead has moved, so a still playhead does not
			// retrigger notes every frame.
			if(lastTestTime != playheadTime){
				Strip activeStrip = currentStrips[activeStripIndex];
                List<Note> crossedNotes = activeStrip.getDeltaNotes(playheadTime);
                
                
				// The first frame after a programmatic timeline jump is skipped, so the notes
				// crossed by the jump are not played.
				if(!StartTimelineMove){

                    //when user chooses to play only when tapping timeline and timeline
                    //isn't moving, check for playn
                    if ((TouchManager.playwhilescrolling == 0) && (touchManager.miniStripMode == true)) {
                        //nothing
                    }
                    //check for playing while tapping
                    else if ((TouchManager.playwhilescrubbing == 0) && (touchManager.MoveTimeline == true)) {
                        //nothing
                    }
                    else if (crossedNotes.Count > 0) {
                        foreach (Note note  in crossedNotes) {
							// In creator mode the pitch plays as stored. Otherwise the pitch is
							// mapped through noSharps for the current strip size.
							if(TouchManager.allowNonMusicBoxNotes == 1){ //creator mode
								finalPitch = note.pitch;
							}
							else{
								finalPitch = noSharps(note.pitch, TouchManager.currentStripSize);
							}
							    addNoteToPlayByPitch(finalPitch);
                            if(touchManager.isPlaying){
                                // The tine animation uses the stored pitch, not the mapped one.
                                touchManager.playerCameraScript.animateTine(note.pitch);
                            }
							
						}
					}
				}
				else 
					StartTimelineMove = false;
			
			}
			
			lastTestTime = playheadTime;
			yield return null;
		}
		
	}
	
	public void updateStripInfo(){
		stripAuthor.text = currentStrip.credits;
		stripContact.text = currentStrip.contact;
		stripInfo.text = currentStrip.info;
		updateStripNames(currentStrip.name);
	}
	
	public void updateStripNames(string inputName){
		var strings = inputName;
		
		for (int i=0; i<stripNames.Length; i++) {
			stripNames[i].text = strings;
			stripNames[i].transform.localScale = new Vector3(0.006813064f, 0.006813064f,0.006813064f) ;
			// Names that are too wide are shrunk uniformly so their extent fits stripboundwidth.
			// For example, an extent twice the bound halves the scale.
			if(stripNames[i].renderer.bounds.extents.z > stripboundwidth)
				stripNames[i].transform.localScale = new Vector3((0.006813064f)  * (stripboundwidth/stripNames[i].renderer.bounds.extents.z) ,
				                                                 (0.006813064f)  * (stripboundwidth/stripNames[i].renderer.bounds.extents.z),
				                                                 0.006813064f  * (stripboundwidth/stripNames[i].renderer.bounds.extents.z) );
		}
	}
	
    public void ClearStrip(int whichStrip, bool doUndo) {
        Strip current = currentStrips[whichStrip];
        clearStrip(current, doUndo);
    }

    public void LoadStripFromPrefs(int whichStrip) {
        Strip currentDisplayStrip = currentStrips[whichStrip];
        // The strip is cleared before loading so notes from the old song do not stay in the list.
        clearStripNow(currentDisplayStrip);
        saveFlagDirty = currentDisplayStrip.LoadStripFromPrefs(0);
        stripBlockCount = currentDisplayStrip.stripLength;
        // The strip size must be published before the layout and node rebuild, because both read
        // TouchManager.currentStripSize.
        TouchManager.currentStripSize = currentDisplayStrip.stripSize;
        touchManager.setLayoutStripSize(false, false);
        buildDisplayNodesFromStrip(currentDisplayStrip, 0);
        stripLength = getEndTimeRangeClamped();
        touchManager.makeSureScrubIsOnScreen();
        updateStripInfo();
        // Undo history refers to the notes of the previous song, so it is dropped.
        undoStack.Clear();
        redoStack.Clear();
    }

    public bool SaveStripToPrefs(int whichStrip) {
        // This guards against an index past the end of currentStrips. A negative index would still
        // throw.
        if (currentStrips.Length >= whichStrip + 1) {
            Strip currentDisplayStrip = currentStrips[whichStrip];
            int noteCount = 0;
            foreach (Note note  in currentDisplayStrip.noteArray) {
                if (note.isDeleted == false) {
                    noteCount++;
                }
            }
            // A strip with no live notes is not written, but pending preferences are still
            // flushed, and false is returned.
            if (noteCount > 0) {
                currentDisplayStrip.SaveStripToPrefs(0, saveFlagDirty);
                PlayerPrefs.Save();
                return true;
            }
            else {
                //if something prevents client from discoverying there are no
                //notes, make sure latest changes still get saved
                PlayerPrefs.Save();
                return false;
            }
        }
        else {
            return false;
        }
    }

    public void doCopy(Transform startSelObject, Transform endSelObject) {


		// An empty selection leaves the previous copy buffer and its times untouched.
		tempcopyArray = getSelected ();
		
		if(tempcopyArray.Count > 0){
			//clear copy list
			copyArray.Clear();
			
			foreach (Note selected  in tempcopyArray) {
				// The notes are cloned so that later edits to the strip do not change the buffer.
				copyArray.Add(new Note(selected));
			}
			
			//copy each selected -> to copy buffer used to paste
			//capture time offset for both start and end time
			copyStartTime = NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval;
			copyEndTime = NoteIndicatorHolder.InverseTransformPoint(endSelObject.position).x / xoffsetval;
			
		}
	}

    public float getStartTime(List<Note> copyArray) {
        // On an empty list, or one with only deleted notes, the sentinel 1000000 is returned.
        float startTime = 1000000;

        foreach (Note selected  in copyArray) {
            if (selected.isDeleted == true) {
                continue;
            }
            if (selected.time < startTime) {
				startTime = selected.time;
            }
		}

		return startTime ;
	}

    public float getEndTime(List<Note> copyArray) {
        // On an empty list, or one with only deleted notes, the sentinel -10000000 is returned, so
        // getEndTimeRange would add 0.25 to it.
        float endTime = -10000000;

        foreach (Note selected  in copyArray) {
            if (selected.isDeleted == true) {
                continue;
            }
            if (selected.time > endTime) {
                endTime = selected.time;
            }
		}

		return endTime;
	}
	
	
	
    public float getEndTimeClamped(List<Note> copyArray) {
        float endTime = -10000000;

        foreach (Note selected  in copyArray) {
            if (selected.isDeleted == true) {
                continue;
            }

            // Only notes within the strip length count. If none qualify, the sentinel -10000000 is
            // returned.
            if (selected.time <= currentStrip.stripLength) {
                if (selected.time > endTime) {
                    endTime = selected.time;
                }
            }
        }

		return endTime;
	}

	
	
	public void doCopy () {
		
		
		
		tempcopyArray = getSelected ();
		
		if(tempcopyArray.Count > 0){
			//clear copy list
			copyArray.Clear();
			
			foreach (Note selected  in tempcopyArray) {
				copyArray.Add(new Note(selected));
			}
			
			//copy each selected -> to copy buffer used to paste
			//capture time offset for both start and end time
			copyStartTime = getStartTime(copyArray);
			copyEndTime = getEndTime(copyArray);

        }
        
        
    }
    public void doPasteRipple (Transform startSelObject, Transform endSelObject) {

        if(selectionScript.isActive == false) {
            clearSelection(1); 
        }
        //recording selected

        List<Note> selectedNotes = new List<Note>();

        //recording pasted
        List<Note> pasteNotes = new List<Note>();


        pasteStartTime = NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval;
        pasteEndTime = NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval;
        
        //push converted items to the current strip by approp mode
        //for each one in copy array, copy it
        //if ripple mode move all items after this time by the paste time inserted
      
        List<Note> pushNotes = currentStrips[0].getNotesAfterTime(NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval);
		
		// The push width defaults to the copied span. A wider range marked on the timeline takes
		// precedence, but a narrower one never shrinks the push.
		float pushAmount = copyEndTime - copyStartTime ;

        // use marks, marks are differnt pushing since pastearea marks are active after the first paste happens

        if (startSelObject != endSelObject) {
            float tempStart = NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval;
            float tempEnd = NoteIndicatorHolder.InverseTransformPoint(endSelObject.position).x / xoffsetval;
            float pushAmountTest = tempEnd - tempStart;
            if (pushAmountTest > pushAmount) {
                pushAmount = pushAmountTest;
            }

        }

        foreach (Note pushSelect  in pushNotes) {
            selectedNotes.Add(pushSelect);
        }
		
		//we need to insert the tempcopy array into the current strip
		//and we must offset by user desired position
		
		//clone it so selection doesn't get copied over
        foreach (Note selected  in copyArray) {

            Note copyselected = new Note(selected);
            selectedNotes.Add(copyselected);
            pasteNotes.Add(copyselected);
                            
			// The copy keeps its offset from the copied start time, so a note at 3.5 copied from
			// 3.0 and pasted at 8.0 lands at Snap(8.5), and it is clamped so it never goes below
			// zero.
			copyselected.time = Snap(copyselected.time + (pasteStartTime - copyStartTime));
            copyselected.isSelected = true;
            // Pasted notes are marked deleted while the undo is captured and revived right after,
            // so the undo records them as not yet present and undoing removes them.
            copyselected.isDeleted = true;
            copyselected.time = Mathf.Clamp(copyselected.time, 0, 1000000000);
            copyselected.temptime = copyselected.time;

            //add to current strip
            //strip should be responsible for manipulating actual data
            currentStrip.addNote(copyselected);

        }

        // The undo covers both the pushed notes and the pasted copies, so one undo reverts the
        // push and the paste together.
        touchManager.ActiveUndoObject = createUndo(selectedNotes);

        // pushNotes was gathered before the copies were inserted, so only the notes at or after
        // the paste point are shifted, and only after the undo has recorded where they were.
        foreach (Note pushSelect  in pushNotes) {

			// Both the time and the indicator x are clamped at zero, so a push can never move a
			// note before the start of the strip.
			pushSelect.time += pushAmount;
			pushSelect.time = Mathf.Clamp(pushSelect.time, 0, 1000000);
            // The indicator is placed at the snapped time while note.time keeps the unsnapped
            // value. BakeNoteTimes below runs after this.
            float tempLocalX = Snap(pushSelect.time) * xoffsetval;

            Vector3 newpos = pushSelect.noteIndicator.localPosition;
            newpos.x = tempLocalX;
            pushSelect.noteIndicator.localPosition = newpos;

			pushSelect.noteIndicator.localPosition = new Vector3( Mathf.Clamp(pushSelect.noteIndicator.localPosition.x,0,1000000000), pushSelect.noteIndicator.localPosition.y , pushSelect.noteIndicator.localPosition.z);
		}

        foreach (Note selected  in pasteNotes) {
            selected.isDeleted = false;
        }


        buildDisplayNodesFromStrip(currentStrip, 0);

        // This runs after the display nodes are rebuilt, so it works on the final pushed and
        // pasted positions.
        BakeNoteTimes();

		storeRedo(touchManager.ActiveUndoObject, 900);
		
		selectedNotes.Clear();
		pasteNotes.Clear();

        // Flagged for later cleanup because pasted notes may now share times and pitches with
        // existing ones.
        currentStrip.notesNeedCleanup = true;
		
	}



    //Keep in mind paste settings for resize, we don't measure differences in start/end time
    public void clearOrConvertCurrentStrip(int startSize) {
        if (currentStrip.stripSize != startSize) {
            //user has done something where strip size doesn't match
            if ((currentStrip.name.EndsWith(" (converted)") == false) &&
            (currentStrip.name.Length != 0)) {

                // The suffix is added only once and never to an unnamed strip.
                currentStrip.name = currentStrip.name + " (converted)";
            }
            currentStrip.convertStripSize(startSize, TouchManager.currentStripSize);
            touchManager.resetExtraStripLength();

            // The 0.25 padding added by getEndTimeRange is removed so the loop compares against
            // the time of the last note itself.
            float checkStripTime = getEndTimeRange() - 0.25f;
            int extenderCount = 0;
            // The strip is extended one block at a time until the last note fits. The cap of 40
            // stops the loop if extending never catches up.
            while (currentStrip.stripLength < checkStripTime && extenderCount < 40) {
                    touchManager.extendStripLength(1, false);

                checkStripTime = getEndTimeRange() - 0.25f;
                extenderCount++;
            }

            // stripMax must be recomputed after any extension, since the loop above changes
            // stripBlockCount.
            stripMax = stripBlockCount * xoffsetval;

            // This flag is set again after each rebuild so that the moves caused by the rebuild do
            // not play notes in PlayMusic.
            StartTimelineMove = true;
            buildDisplayNodesFromStrip(currentStrip, 0);
            StartTimelineMove = true;
			UpdateNotesByPosition(currentStrip);
			StartTimelineMove = true;
        }
    }

    public bool isPasteRangeSame(Transform startSelObject, Transform endSelObject) {
        pasteStartTime = NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval;
        pasteEndTime = NoteIndicatorHolder.InverseTransformPoint(endSelObject.position).x / xoffsetval;


        // Approximately is used because both spans come from float division of positions and
        // rarely match exactly.
        if (Mathf.Approximately(copyEndTime - copyStartTime, pasteEndTime - pasteStartTime) == true) {
            return true;
        }
        return false;
    }


    public void doPasteNoRipple (Transform startSelObject, Transform endSelObject) {

        if(selectionScript.isActive == false) {
            clearSelection(2);
        }

        //recording pasted
        List<Note> pasteNotes = new List<Note>();

        pasteStartTime = NoteIndicatorHolder.InverseTransformPoint(startSelObject.position).x / xoffsetval;
        pasteEndTime = NoteIndicatorHolder.InverseTransformPoint(endSelObject.position).x / xoffsetval;
        foreach (Note selected  in copyArray) {

            Note copyselected = new Note(selected);
            pasteNotes.Add(copyselected);
            copyselected.time = Snap(copyselected.time + (pasteStartTime - copyStartTime));
            copyselected.isSelected = true;
            // This follows the same order as the ripple paste: deleted while the undo is taken,
            // revived afterwards, so undo removes the pasted notes.
            copyselected.isDeleted = true;
            copyselected.time = Mathf.Clamp(copyselected.time, 0, 100000000);
            // The temptime is set to the snapped, clamped time so later drags start from the
            // pasted position.
            copyselected.temptime = copyselected.time;
            //add to current strip
            //strip should be responsible for manipulating actual data
            currentStrip.addNote(copyselected);

        }
        //now undo is for the paste we can't undo select for user
        touchManager.ActiveUndoObject = createUndo(pasteNotes);
		foreach(Note selected in pasteNotes){
			selected.isDeleted=false;
		}

		storeRedo(touchManager.ActiveUndoObject, 1000);

		buildDisplayNodesFromStrip(currentStrip, 0);
        currentStrip.notesNeedCleanup = true;
    }


    public void saveTextToFile(string filename, TextAsset fileToSave) {
        StreamWriter sw = new StreamWriter(filename);
        sw.Write(fileToSave.text);
        sw.Close();

    }


    public bool DoesSaveFileExist(string filename) {

        string filePath = string.Empty;

        if (touchManager.isMacStore) {
            filePath = Application.persistentDataPath + "/";
        }
        else {
            // Outside the Mac store build, songs are kept in a MusicBoxComposer folder under
            // Documents, which is created if it is missing.
            filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
        }

        if (!Directory.Exists(filePath)) {
            Directory.CreateDirectory(filePath);
        }

        //retrieve the music box composer dir, should hold files
        //bundled into a single file, all information is repeated here
        //where
        //Version=1.0
        //Speed=100 // in beats per min
        //TexInd = 4..//which note skin based on len of 
        //SName = Song Name // song name to show up
        //SCredits = Song Credits //username
        //NCount = 3// # of NOTES listed below, followed by
        //n=0  //note value change pitch to 0
        //p=34 //pitch
        //t=6  //time
        //s=0 //unused
        //a=1  //active
        //i=0 //is illegal flag

        string savePath = filePath + filename + ".mbc";
        // The .mbc extension is appended, so callers pass the name without it.
        return File.Exists(savePath);
    }


    /// <summary>
    /// This routine gets the song from the strip at whichStrip as a single string
    /// </summary>
    public string GetStripAsString(int whichStrip) {
        //Version=1.0
        //Speed=100 // in beats per min
        //TexInd = 4..//which note skin based on len of 
        //SName = Song Name // song name to show up
        //SCredits = Song Credits //username
        //SContact = Contat Information // can be email or web site
        //SInfo = More Song description //description
        //NCount = 3// # of NOTES listed below, followed by
        //n=0  //note value change pitch to 0
        //p=34 //pitch
        //t=6  //time
        //v=0 //volume
        //s=0 //unused
        //a=1  //active
        //i=0 //is illegal flag

        Strip currentStrip = currentStrips[whichStrip]; // the requested strip, not always the edited one
        int noteCount = 0;
        foreach (Note selected  in currentStrip.noteArray) {
            if (selected.isDeleted == false) {
                noteCount++;
            }

        }

        // An empty song returns the marker "noNotes" rather than a header with no notes; callers
        // must check for it.
        if (noteCount == 0) {
            return "noNotes";
        }

        string fileString = string.Empty;

        // Fields are separated by pipes. The name, credits, contact and info are written as they
        // are, so a pipe inside them would break the field split.
        fileString = fileString + "FVersion=1.0|";
        fileString = fileString + "Speed=" + currentStrip.beatsPerMinute.ToString() + "|";
        fileString = fileString + "TexInd=" + currentStrip.noteTextureIndex.ToString() + "|";
        fileString = fileString + "SName=" + currentStrip.name + "|";
        fileString = fileString + "SCredits=" + currentStrip.credits + "|";
        fileString = fileString + "SContact=" + currentStrip.contact + "|";
        fileString = fileString + "SInfo=" + currentStrip.info + "|";
        // NCount counts only live notes, matching the note records written below.
        fileString = fileString + "NCount=" + noteCount.ToString() + "|";

        foreach (Note selected  in currentStrip.noteArray) {
            if (selected.isDeleted == true) {
                continue;
            }
            fileString += "n=0" + "|";
            fileString += "p=" + selected.pitch.ToString() + "|";
            // Times are written with three decimals in the current culture format.
            fileString += "t=" + selected.time.ToString("0.000") + "|";
            fileString += "v=" + selected.volume.ToString() + "|";
            fileString += "s=0" + "|";
            if (selected.isActive == true) fileString += "a=1" + "|";
            else fileString += "a=0" + "|";

            if (selected.isIllegal == true) fileString += "i=1" + "|";
            else fileString += "i=0" + "|";
        }
        return fileString;
    }

	public IEnumerator uploadStripToDB(int isPublic, int displayStyle, int doLoop, int autoplay, string notes, string username, string credits, string message, string uploadTitle){
		lastUniqueKey = string.Empty;
		uploadResult = string.Empty;
		
		string origName = currentStrip.name;
		// The upload title is swapped in only while the temp file is written, and the real name is
		// restored before any yield.
		currentStrip.name = uploadTitle;
        SaveStripToFile("UploadTempFile.bytes", true);
		currentStrip.name = origName;
		string filePath = string.Empty;
		
		if (touchManager.isMacStore){
			filePath = Application.persistentDataPath + "/";
		}
		else{
			filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
		}
        if (!Directory.Exists(filePath)) {
            Directory.CreateDirectory(filePath);
        }
		
		string stripDataFilename = filePath + "UploadTempFile" + ".bytes";

		yield return StartCoroutine(databaseAccess.uploadStripAsFile(credits, username, version, stripDataFilename, message, isPublic, doLoop, autoplay, displayStyle, notes, uploadTitle));
		lastUniqueKey = databaseAccess.returnValue;
		
		
		// Line breaks are stripped from the server reply so the key can be used directly.
		lastUniqueKey = lastUniqueKey.Replace("\n", string.Empty);
		lastUniqueKey = lastUniqueKey.Replace("\r", string.Empty);
		//delete the file after the db cross
		System.IO.File.Delete(stripDataFilename);
		
	}
	
	
	
	public IEnumerator downloadStripFromDB(string key){
		yield return StartCoroutine(databaseAccess.downloadStrip(key));
		Debug.Log(databaseAccess.returnValue);
	}
	
	
	
	public void SplatPaint (Texture2D texTarg, Texture2D tex, Vector2 pos) {

			bool updateMipmaps = false;
			
			Color[] pixels = tex.GetPixels();
			int posX = (int)pos.x;
			int posY = (int)pos.y;
			// The source is copied pixel by pixel with its bottom-left corner at pos. The pixels
			// only appear once Apply runs, after the loop.
			for(int x = 0; x < tex.width; x ++){
				for(int y = 0; y < tex.height; y ++){
					texTarg.SetPixel(posX+x, posY+y, tex.GetPixel(x,y));
				}
			}
			
			texTarg.Apply(updateMipmaps);
	}
	
	public void writePNGBase() {
	}
}
