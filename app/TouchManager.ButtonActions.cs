/*
 * Coroutines behind TouchManager's toolbar buttons and its note-editing touch tools, plus the
 * zoom-camera follow and the choice of camera for a screen point. Each flash routine sets a
 * button's isActive, recolors it, waits, then clears the flag and recolors again, giving a short
 * highlight. The note tools (piano key, add, move, delete, active toggle, ripple) share one
 * pattern: wait up to DualTouchDelay while polling numTouches, give up if a second finger appears,
 * treat a lift as a tap that only changes selection, and otherwise commit an edit through
 * audioManager with an undo record. Fields written here, such as ActiveUndoObject, movedNotes,
 * addedNote, didAddNote, didGrabNote and audioManager.MoveIsActive, remain set as class state
 * after each coroutine ends.
 */
using UnityEngine;
using System.Collections;

public partial class TouchManager : MonoBehaviour
{

	/// <summary>
	/// UpdateColor is called after each isActive change so the drawn color follows the flag; like
	/// every flash routine here it does nothing unless started with StartCoroutine, as
	/// doClearStripOps does with flashEraseAll.
	/// </summary>
	public virtual IEnumerator flashExtendButton ()
	{
		UIExtendStrip.isActive = true;
		UIExtendStrip.UpdateColor (Color.white, Color.yellow);
		yield return new WaitForSeconds(0.4f);
		UIExtendStrip.isActive = false;
		UIExtendStrip.UpdateColor (Color.white, Color.yellow);
	}

	public virtual IEnumerator flashReduceButton ()
	{
		UIReduceStrip.isActive = true;
		UIReduceStrip.UpdateColor (Color.white, Color.yellow);
		yield return new WaitForSeconds(0.4f);
		UIReduceStrip.isActive = false;
		UIReduceStrip.UpdateColor (Color.white, Color.yellow);
	}
	
	/// <summary>
	/// Same on/wait/off shape as the strip buttons but with a yellow and green color pair.
	/// </summary>
	public virtual IEnumerator flashHelpButton ()
	{
		UIHelpButton.isActive = true;
		UIHelpButton.UpdateColor (Color.yellow, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIHelpButton.isActive = false;
		UIHelpButton.UpdateColor (Color.yellow, Color.green);
	}
	
	/// <summary>
	/// From here on the first color passed is baseButtonColor and only the second argument differs
	/// per button.
	/// </summary>
	public virtual IEnumerator flashOptionsButton ()
	{
		UIOptionsButton.isActive = true;
		UIOptionsButton.UpdateColor (baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIOptionsButton.isActive = false;
		UIOptionsButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashSpeedup ()
	{
		UISpeedUpButton.isActive = true;
		UISpeedUpButton.UpdateColor (baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UISpeedUpButton.isActive = false;
		UISpeedUpButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashSpeeddown ()
	{
		UISpeedDownButton.isActive = true;
		UISpeedDownButton.UpdateColor (baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UISpeedDownButton.isActive = false;
		UISpeedDownButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashRewind ()
	{
		UIRewindButton.isActive = true;
		UIRewindButton.UpdateColor (baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIRewindButton.isActive = false;
		UIRewindButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashDelete ()
	{
		UIDeleteButton.isActive = true;
		UIDeleteButton.UpdateColor (baseButtonColor, Color.red);
		yield return new WaitForSeconds(0.4f);
		UIDeleteButton.isActive = false;
		UIDeleteButton.UpdateColor (baseButtonColor, Color.red);
	}
	
	public virtual IEnumerator flashInactive ()
	{
		UIActiveButton.isActive = true;
		UIActiveButton.UpdateColor (baseButtonColor, new Color(0.5f, 0.0f, 0.0f));
		yield return new WaitForSeconds(0.4f);
		UIActiveButton.isActive = false;
		UIActiveButton.UpdateColor (baseButtonColor, new Color(0.5f, 0.0f, 0.0f));
	}
	
	/// <summary>
	/// The color and hold time depend on whether there is anything to undo: a non-empty undoStack
	/// gives a 0.4 s green flash, an empty one a 0.2 s red flash.
	/// </summary>
	public virtual IEnumerator flashUndo ()
	{
		if (audioManager.undoStack.Count > 0) {
			UIUndoButton.isActive = true;
			UIUndoButton.UpdateColor (baseButtonColor, Color.green);
			// Yielding null first holds the highlight for one extra frame before the timed wait
			// starts.
			yield return null;
			yield return new WaitForSeconds(0.4f);
			UIUndoButton.isActive = false;
			UIUndoButton.UpdateColor (baseButtonColor, Color.green);
		} else {
			// Empty-stack branch: the same sequence with red and half the wait.
			UIUndoButton.isActive = true;
			UIUndoButton.UpdateColor (baseButtonColor, Color.red);
			yield return null;
			yield return new WaitForSeconds(0.2f);
			UIUndoButton.isActive = false;
			UIUndoButton.UpdateColor (baseButtonColor, Color.red);
		}
	}
	
	public virtual IEnumerator flashRedo ()
	{
		if (audioManager.redoStack.Count > 0) {
			UIRedoButton.isActive = true;
			UIRedoButton.UpdateColor (baseButtonColor, Color.green);
			yield return null;
			yield return new WaitForSeconds(0.4f);
			UIRedoButton.isActive = false;
			UIRedoButton.UpdateColor (baseButtonColor, Color.green);
		} else {
			UIRedoButton.isActive = true;
			UIRedoButton.UpdateColor (baseButtonColor, Color.red);
			yield return null;
			yield return new WaitForSeconds(0.2f);
			UIRedoButton.isActive = false;
			UIRedoButton.UpdateColor (baseButtonColor, Color.red);
		}
	}
	
	/// <summary>
	/// Like undo and redo, this and the following save, load, paste and export flashes add one
	/// frame before the 0.4 s wait; the extend/reduce group and the last three flashes do not.
	/// </summary>
	public virtual IEnumerator flashCopy ()
	{
		UICopyButton.isActive = true;
		UICopyButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UICopyButton.isActive = false;
		UICopyButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashShare ()
	{
		UIShareButton.isActive = true;
		UIShareButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIShareButton.isActive = false;
		UIShareButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashPlayer ()
	{
		UIPlayerButton.isActive = true;
		UIPlayerButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIPlayerButton.isActive = false;
		UIPlayerButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashSave ()
	{
		UISaveButton.isActive = true;
		UISaveButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UISaveButton.isActive = false;
		UISaveButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashSaveAs ()
	{
		UISaveAsButton.isActive = true;
		UISaveAsButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UISaveAsButton.isActive = false;
		UISaveAsButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashLoad ()
	{
		UILoadButton.isActive = true;
		UILoadButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UILoadButton.isActive = false;
		UILoadButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashPaste ()
	{
		UIPasteButton.isActive = true;
		UIPasteButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIPasteButton.isActive = false;
		UIPasteButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashPastePlain ()
	{
		UIPastePlainButton.isActive = true;
		UIPastePlainButton.UpdateColor (baseButtonColor, Color.green);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIPastePlainButton.isActive = false;
		UIPastePlainButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashPNG ()
	{
		UIPNGButton.isActive = true;
		UIPNGButton.UpdateColor (baseButtonColor, Color.yellow);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIPNGButton.isActive = false;
		UIPNGButton.UpdateColor (baseButtonColor, Color.yellow);
	}
	
	public virtual IEnumerator flashURL ()
	{
		UIURLButton.isActive = true;
		UIURLButton.UpdateColor (baseButtonColor, Color.yellow);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIURLButton.isActive = false;
		UIURLButton.UpdateColor (baseButtonColor, Color.yellow);
	}
	
	public virtual IEnumerator flashUpload ()
	{
		UIUploadButton.isActive = true;
		UIUploadButton.UpdateColor (baseButtonColor, Color.yellow);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIUploadButton.isActive = false;
		UIUploadButton.UpdateColor (baseButtonColor, Color.yellow);
	}
	
	public virtual IEnumerator flashMidi ()
	{
		UIMidiButton.isActive = true;
		UIMidiButton.UpdateColor (baseButtonColor, Color.yellow);
		yield return null;
		yield return new WaitForSeconds(0.4f);
		UIMidiButton.isActive = false;
		UIMidiButton.UpdateColor (baseButtonColor, Color.yellow);
	}
	
	/// <summary>
	/// No extra frame yield here, so the highlight lasts only the 0.4 s wait.
	/// </summary>
	public virtual IEnumerator flashPasteRipple ()
	{
		UIPasteRippleButton.isActive = true;
		UIPasteRippleButton.UpdateColor (baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIPasteRippleButton.isActive = false;
		UIPasteRippleButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashClearSelection ()
	{
		UIClearSelectButton.isActive = true;
		UIClearSelectButton.UpdateColor (baseButtonColor, Color.green);
		yield return new WaitForSeconds(0.4f);
		UIClearSelectButton.isActive = false;
		UIClearSelectButton.UpdateColor (baseButtonColor, Color.green);
	}
	
	public virtual IEnumerator flashEraseAll ()
	{
		UIClearButton.isActive = true;
		UIClearButton.UpdateColor (baseButtonColor, Color.red);
		yield return new WaitForSeconds(0.4f);
		UIClearButton.isActive = false;
		UIClearButton.UpdateColor (baseButtonColor, Color.red);
	}
	
	/// <summary>
	/// Clears the current strip. A strip with notes first gets a Cancel/Continue alert, and the
	/// strip is saved to prefs slot 0 before anything is wiped; an empty strip skips both. It then
	/// resets tools to add plus move, stops play and record, sets tempo to 1, empties both undo
	/// stacks and flashes the clear button.
	/// </summary>
	public virtual IEnumerator doClearStripOps ()
	{

		//check for empty strip
			if (audioManager.currentStrip.noteArray.Count!=0){
					// alertResult must be emptied before the alert opens, because the wait loop
					// below only blocks while its length is zero; a leftover value would skip the
					// prompt.
					alertResult = string.Empty;
					alertCamera.enabled = true;
			
					isAlerting=true;
					alertManager.init();
					alertManager.titleText.text="Clear Strip?";
					alertManager.bodyText0.text="This will clear the current strip notes, strip name,";
				alertManager.bodyText1.text="and also the undo stack.";
					
					// Only two choices are offered: button0 as Cancel and button2 as Continue,
					// with button1 hidden.
					alertManager.button0go.SetActive(true);
					alertManager.button0_border.enabled=true;
					alertManager.button0.buttonName="Cancel";
					alertManager.button0txt.text="Cancel";
					alertManager.button1go.SetActive(false);
					alertManager.button1_border.enabled=false;
					alertManager.button2.buttonName="Continue";
					alertManager.button2txt.text="Continue";
					alertManager.button2_border.enabled=true;
					
					while (alertResult.Length == 0) yield return null;
	
					// Only the exact string "Cancel" aborts; any other non-empty result falls
					// through to the clear.
					if (alertResult=="Cancel"){
						alertCamera.enabled = false;
						isAlerting=false;
						yield break;
					}
					// The alert camera and isAlerting are reset on both branches so input is not
					// left blocked.
					alertCamera.enabled = false;
					isAlerting=false;
					yield return null;

					// Saving happens before clearData so the strip's content is stored before it
					// is removed.
					audioManager.SaveStripToPrefs(0);

	} //end check

		// Tool flags are reset so the next touch adds or moves notes, with playback and recording
		// switched off.
		audioManager.selectionScript.isActive = false;
		clearData(false);
		
		UIAddButton.isActive = true;
		UIMoveButton.isActive = true;
		UIDeleteButton.isActive = false;
		UIActiveButton.isActive = false;
		UISelectButton.isActive = false;
		UIRippleButton.isActive = false;
		UIPlayButton.isActive = false;
		doTimelinePlay=false;
		UIRecordButton.isActive = false;
		
		// StopRecording is started as its own coroutine and runs alongside the rest of this
		// routine rather than finishing first.
		if (isRecording)
			StartCoroutine(StopRecording(0));
		
		// Tempo is reset to 1, shown on both labels with one decimal, giving "1.0".
		audioManager.currentStrip.beatsPerMinute = 1;
		PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
		PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
		
		audioManager.undoStack.Clear();
		audioManager.redoStack.Clear();
		
		// With the piano view showing, -1 is passed instead of a pitch, the same value used after
		// delete and taps elsewhere here.
		if (pianoCamera.enabled==true)
			pianoManager.activateOneKey(-1);
		
		updateButtons();
		StartCoroutine(flashEraseAll());
	}
	
	/// <summary>
	/// Runs forever and must be started once; a second start would run two loops writing the same
	/// camera. Only x moves, toward zoomCameraTarget, which the overload below sets.
	/// </summary>
	public virtual IEnumerator moveZoomCamera ()
	{
		while (true) {
			Vector3 zoomPos = zoomCamera.transform.position;
			// Mode 0 eases in: each frame covers deltaTime*zoomMatchSpeed of the remaining gap,
			// e.g. 0.02 s times speed 5 closes 10% per frame; any other mode snaps at once.
			if (motionTypeValue == 0) {
				zoomPos.x = Mathf.Lerp(
					zoomPos.x, zoomCameraTarget.x, Time.deltaTime * zoomMatchSpeed);
			} else {
				zoomPos.x = zoomCameraTarget.x;
			}
			zoomCamera.transform.position = zoomPos;
			yield return null;
		}
	}
	
	/// <summary>
	/// Only stores target and mode; the running loop applies them on its next frame, and only
	/// notePos.x is used.
	/// </summary>
	public virtual void moveZoomCamera (Vector3 notePos, int motionType)
	{
		motionTypeValue = motionType;
		zoomCameraTarget = notePos;
	}
	

	/// <summary>
	/// Picks a camera by comparing screen y with each viewport's bottom edge (rect.y times
	/// Screen.height). With height 1000, strip rect.y 0.7 and zoom rect.y 0.4: y 800 gives
	/// stripCamera, y 300 gives myCamera, and y 500 gives zoomCamera unless useSmalScreenLayout is
	/// 1, which gives myCamera.
	/// </summary>
	public virtual Camera getTouchCamera (Vector3 mousepos)
	{
		if (mousepos.y > Screen.height * stripCamera.rect.y)
			return stripCamera;
		else if (mousepos.y <= Screen.height * zoomCamera.rect.y) 
						return myCamera;
				else if (useSmalScreenLayout == 1) 
						return myCamera;
				else
						return zoomCamera;

	}


	/// <summary>
	/// Handles a touch on a piano key collider. Key interaction is switched off while the touch is
	/// judged; noteIndex -1000 and 1000 step the timeline by -1 and +1 instead of playing a note.
	/// </summary>
	public virtual IEnumerator doPianoNote (Collider keyCollider)
	{
		pianoKeyboardInteractionEnabled = false;
		
		//get data from hit key
		pianoData = (PianoKeyData)keyCollider.GetComponent (typeof(PianoKeyData));
		
		//catch mouse down on timeline arrows
		if (pianoData.noteIndex == -1000) {
			audioManager.MoveTimelineByIncrement (-1);
			pianoKeyboardInteractionEnabled = true;
			yield break;
		}
		if (pianoData.noteIndex == 1000) {
			audioManager.MoveTimelineByIncrement (1);
			pianoKeyboardInteractionEnabled = true;
			yield break;
		}
		//wait a bit for drag in either direction
		float prog=0;
		// Waits up to DualTouchDelay; a lift ends the wait early as a tap, a second finger ends
		// the coroutine without playing.
		while (prog < DualTouchDelay){
			prog += Time.deltaTime;
			if (numTouches==0){ //key was tapped - leave this loop early
				break;
			}
			if (numTouches>1) yield break; //truely a dual touch?
			yield return null;
		}
		// Interaction is re-enabled only on the paths that reach a note action or an arrow step.
		pianoKeyboardInteractionEnabled = true;
		donePianoStuff = true;

					//set default set modes if none set
					if (!UIAddButton.isActive && 
					    !UIMoveButton.isActive && 
					    !UIDeleteButton.isActive) {
						// No add, move or delete tool was on, so the add plus move default is
						// restored and the selection cleared before the key is used.
						UIAddButton.isActive = true;
						UIMoveButton.isActive = true;
						UIDeleteButton.isActive = false;
						UIActiveButton.isActive = false;
						UISelectButton.isActive = false;
						UIRippleButton.isActive = false;
						audioManager.clearSelection(456);
						updateButtons();
					}
		
		//pass it key index and tell it which tool is active
		audioManager.doPianoNote (pianoData.noteIndex, 
		                          UIAddButton.isActive, 
		                          UIMoveButton.isActive, 
		                          UIDeleteButton.isActive);
		
	// The tool flags were passed to audioManager.doPianoNote above; afterwards no key stays lit
	// under the delete tool, otherwise the touched key is lit.
	if (UIDeleteButton.isActive)
		pianoManager.activateOneKey (-1);
	else
		pianoManager.activateOneKey (pianoData.noteIndex);
	}
	
	/// <summary>
	/// Add tool. A touch on an existing note that lifts within DualTouchDelay only changes
	/// selection; a held touch moves movedNote, or with no note adds a new one at screenPos, and
	/// records an undo for it.
	/// </summary>
	public virtual IEnumerator doAddButton (Vector3 screenPos, Note movedNote)
	{
		//wait a bit for a quick double finger tap to undo (multi-touch)
		float prog=0;
		// Shift or Control toggles the tapped note's selection; otherwise it becomes the only
		// selected note, and a selected note's pitch is sent to addNoteToPlayByPitch.
		while (prog < DualTouchDelay){
			prog += Time.deltaTime;
			if (numTouches==0 && movedNote != null){
				wasSelected = movedNote.isSelected;
				
				if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
					movedNote.isSelected = !movedNote.isSelected;
				} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
						movedNote.isSelected = !movedNote.isSelected;
				} else {
					audioManager.clearSelection (10);
					movedNote.isSelected = true;
					};
				
			
				
				if (movedNote.isSelected)
					audioManager.addNoteToPlayByPitch (movedNote.pitch);
				
				movedNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
				
				if (pianoCamera.enabled==true)
					pianoManager.activateOneKey(-1);
				
				yield break; //a single finger tap
			}
			if (numTouches>1) yield break; //truely a dual touch?
			yield return null;
		}
		
		// Catches a lift during the loop's last frame: the loop yields after its checks, so a
		// release then is only seen here.
		if (numTouches==0 && movedNote != null){
			wasSelected = movedNote.isSelected;
			if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
				movedNote.isSelected = !movedNote.isSelected;
			} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
				movedNote.isSelected = !movedNote.isSelected;
				
			} else {
				audioManager.clearSelection (10);
				movedNote.isSelected = true;
				
				
			};

			if (movedNote.isSelected)
				audioManager.addNoteToPlayByPitch (movedNote.pitch);
			
			movedNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
			
			if (pianoCamera.enabled==true)
				pianoManager.activateOneKey(-1);
			
			yield break; //a single finger tap
		}

		// Shift and Control keep the current selection; otherwise it is cleared unless the touched
		// note is already selected.
		if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) { 
			
			
		} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
			
		} else {
			if (movedNote == null)
				audioManager.clearSelection (10);
			else {
				if (!movedNote.isSelected)
					audioManager.clearSelection (10);
			}//end if (movedNote==null)
		}//end if pressedshift
		
		//------------------
		stripIndex=0;
		
		// The camera's y position is passed as the distance in front of touchCamera for the
		// screen-to-world conversion.
		notePos = touchCamera.ScreenToWorldPoint (new Vector3 (screenPos.x, screenPos.y, touchCamera.transform.position.y));
		
		//select distance for sensititivy of "closeness"
		if (touchCamera==myCamera && useSmalScreenLayout == 0)
			audioManager.selectDist = 0.1f;
		else
			audioManager.selectDist = 0.1f;
		
		//shared code - make a new note at that strip
		if (movedNote == null)
			addedNote = audioManager.AddNoteByPosition (notePos, UIMoveButton.isActive, stripIndex);
		else {
			// A move reuses the touched note; an add creates a note through AddNoteByPosition with
			// stripIndex 0.
			audioManager.thisIsAMoveNotAnAdd = true;
			addedNote = movedNote;
			audioManager.addNoteToPlayByPitch (movedNote.pitch);
		}
		
			
		//move zoom camera near created note
		if (touchCamera != zoomCamera){
			// The zoom camera jumps to the note's x unless the touch came from the zoom camera
			// itself; the secondary zoom camera always follows.
			Vector3 zoomPos = zoomCamera.transform.position;
			zoomPos.x = notePos.x;
			zoomCamera.transform.position = zoomPos;
		}
		
		Vector3 secondaryPos = zoomCameraSecondary.transform.position;
		secondaryPos.x = notePos.x;
		zoomCameraSecondary.transform.position = secondaryPos;
		
		
		didAddNote = true;
		
		addedNotes = new System.Collections.Generic.List<Note> ();
		// For a new note the undo record is taken while the note is flagged deleted, so undoing
		// removes it; the flag is cleared straight after so the note exists.
		if (!audioManager.thisIsAMoveNotAnAdd)
			addedNote.isDeleted = true; // trick undo into deleting note
		
		addedNotes.Add (addedNote);
		
		addedNote.isSelected = true;
		ActiveUndoObject = audioManager.createUndo (addedNotes);
		addedNote.isDeleted = false; // trick redo into making note
		
		//update color
		addedNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		// Marks a drag as in progress after the undo record and highlight are set.
		audioManager.MoveIsActive = true;
		
		if (pianoCamera.enabled==true)
			pianoManager.activateOneKey(addedNote.pitch);
	}

	/// <summary>
	/// Delete tool. After the delay, a tap or a hold both delete; a selected note deletes the whole
	/// selection, an unselected one replaces the selection and is deleted alone.
	/// </summary>
	public virtual IEnumerator doDeleteButton (Note deleteNote)
	{
		//wait a bit before we decide to delete
		float prog=0;
		while (prog < DualTouchDelay){
			prog += Time.deltaTime;
			if (numTouches==0){ //true tap
				break;
			}
			if (numTouches>1) yield break; //truely a dual touch?
			yield return null;
		}
		
		
		// Checked again because a second finger can arrive on the loop's final frame.
		if (numTouches>1) yield break; //truely a dual touch?
		
		//true single touch
		if (deleteNote.isSelected == true){
			// Undo is recorded before isDeleted is set, capturing the state before the delete;
			// storeRedo afterwards captures the state after it.
			deleteArray = audioManager.getSelected();
			ActiveUndoObject = audioManager.createUndo(deleteArray);
			
		} else {
			// kill active selection and delete tapped on
			audioManager.clearSelection (6);
			deleteArray = new System.Collections.Generic.List<Note> ();
			
			deleteArray.Add (deleteNote);
			ActiveUndoObject = audioManager.createUndo(deleteArray);
			deleteNote.isSelected = true;
			deleteNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
			
			
		}
		
		// Deletion here only sets isDeleted and recolors; no note is removed from a list in this
		// method.
		foreach (Note note in deleteArray) {
			note.isDeleted = true;
			
			//update color
			note.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		}
		audioManager.storeRedo(ActiveUndoObject, 54);
	}
	
	/// <summary>
	/// Active-toggle tool with the same selection rule and undo/redo order as doDeleteButton.
	/// </summary>
	public virtual IEnumerator doActiveButton (Note activeNote)
	{
		//wait a bit before we decide to toggle
		float prog=0;
		while (prog < DualTouchDelay){
			prog += Time.deltaTime;
			if (numTouches==0){ //true tap
				break;
			}
			if (numTouches>1) yield break; //truely a dual touch?
			yield return null;
		}
		
		if (numTouches>1) yield break; //truely a dual touch?
		
		//true single touch
		if (activeNote.isSelected == true){
			deleteArray = audioManager.getSelected();
			ActiveUndoObject = audioManager.createUndo(deleteArray);
			
		} else {
			// kill active selection and toggle tapped on
			audioManager.clearSelection (7);
			deleteArray = new System.Collections.Generic.List<Note> ();
			
			deleteArray.Add (activeNote);
			ActiveUndoObject = audioManager.createUndo(deleteArray);
		}
		
		foreach (Note note in deleteArray) {
			// Each note is flipped on its own, so in a mixed selection active notes become
			// inactive and inactive ones active.
			note.isActive = !note.isActive;
			
			note.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
		}
		audioManager.storeRedo(ActiveUndoObject, 89);

	}
	
	/// <summary>
	/// Ripple tool: needs exactly one finger still down after the wait, so unlike the other tools a
	/// lift cancels it.
	/// </summary>
	public virtual IEnumerator doRippleButton (Vector3 startTouchPos, Vector3 endTouchPos)
	{
		//wait for dual touch
		float prog=0;
		while (prog < DualTouchDelay){
			prog += Time.deltaTime;
			if (numTouches==0){
				break;
			}
			if (numTouches>1) yield break; //truely a dual touch?
			yield return null;
		}
		
		if (numTouches != 1) yield break;
		
		doingRipple = true;
		audioManager.clearSelection (8);
		// The notes RippleEdit returns are handed to createUndo, and doingRipple records that a
		// ripple was started.
		ActiveUndoObject = audioManager.createUndo (audioManager.RippleEdit(startTouchPos, endTouchPos, 0));
	}
	
	/// <summary>
	/// Move tool. Within the delay a tap changes selection; once the delay passes, a lift still
	/// counts as a tap and a held touch picks up the note (or the whole selection if it is
	/// selected) for dragging.
	/// </summary>
	public virtual IEnumerator doMoveButton (Note movedNote)
	{
		//wait a bit for a quick double finger tap to undo (multi-touch)
	float prog=0;
		while (prog < DualTouchDelay){
			prog += Time.deltaTime;
			if (numTouches==0){ //single finger tap on a note?
				if (movedNote != null) {
					// Only this early-tap path records undo around a selection change: undo before
					// it, redo after.
					ActiveUndoObject = audioManager.createUndo (movedNote);
					
					if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
						movedNote.isSelected = !movedNote.isSelected;
					} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
							movedNote.isSelected = !movedNote.isSelected;
					} else {
						audioManager.clearSelection (10);
						movedNote.isSelected = true;
					}
					
					audioManager.storeRedo(ActiveUndoObject, 23);
					
					if (movedNote.isSelected)
						audioManager.addNoteToPlayByPitch (movedNote.pitch);
					movedNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
					if (pianoCamera.enabled==true)
						pianoManager.activateOneKey(-1);
				} else
					audioManager.clearSelection (434); //nobody picked up
				yield break;
			}
			if (numTouches>1) yield break; //truely a dual touch?
			yield return null;
		}
		
		//already passed a pause (a single touch?)
		if (numTouches==0){ //single finger tap
			// A tap after the delay changes selection the same way but records no undo, and
			// refreshes movedNotes from the selection.
			if (movedNote != null) {
				
				if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
					movedNote.isSelected = !movedNote.isSelected;
				} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
						movedNote.isSelected = !movedNote.isSelected;
				} else {
					audioManager.clearSelection (10);
					movedNote.isSelected = true;
					
				}

				if (movedNote.isSelected)
					audioManager.addNoteToPlayByPitch (movedNote.pitch);
				movedNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
				movedNotes = audioManager.getSelected();
				if (pianoCamera.enabled==true)
					pianoManager.activateOneKey(-1);
			} else //tap selected nobody - kill
				audioManager.clearSelection (434);
			
			yield break;
		}//end single finger tap

		if (numTouches>1) yield break; //truely a dual touch?
		
		//picked up something
		if (movedNote != null) {

			// Held on a note: its pitch is sent to addNoteToPlayByPitch and didGrabNote is set
			// before deciding which notes move.
			audioManager.addNoteToPlayByPitch (movedNote.pitch);
			didGrabNote = true;
			
			// A note already selected drags the whole selection, with an undo over all of them.
			if (movedNote.isSelected == true) {
				movedNotes = audioManager.getSelected();
				ActiveUndoObject = audioManager.createUndo(movedNotes);
			} else {
				if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
					movedNote.isSelected = !movedNote.isSelected;
				} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
					movedNote.isSelected = !movedNote.isSelected;
						
				} else {
					audioManager.clearSelection (10);
					movedNote.isSelected = true;
						
				}

				// Otherwise the selection is adjusted first, then undo covers only the touched
				// note.
				movedNotes = audioManager.getSelected();
				ActiveUndoObject = audioManager.createUndo(movedNote);
				// The touched note is forced selected and put into movedNotes even if Shift or
				// Control just toggled it off, so it always moves.
				movedNote.isSelected = true;
				if (!movedNotes.Contains (movedNote)) movedNotes.Add (movedNote);
				movedNote.updateHighlightColor (audioManager.noteIndicatorColor, audioManager.noteHighlightColor, audioManager.warningDeleteColor, false);
				if (pianoCamera.enabled==true)
					pianoManager.activateOneKey(movedNote.pitch);
			}

		} else {
			//turned away from picking up note
			didGrabNote = false;
			// Held on empty space: nothing is grabbed and the selection is cleared.
			audioManager.clearSelection (434);
			yield break;
		}
		audioManager.MoveIsActive = true;
			
			//move zoom camera near created note
		if (touchCamera != zoomCamera){
			// notePos is not assigned in this method, so the zoom cameras move to whatever x that
			// field already holds.
			Vector3 zoomPos = zoomCamera.transform.position;
			zoomPos.x = notePos.x;
			zoomCamera.transform.position = zoomPos;
		}
		Vector3 secondaryPos = zoomCameraSecondary.transform.position;
		secondaryPos.x = notePos.x;
		zoomCameraSecondary.transform.position = secondaryPos;
	}
	
}
