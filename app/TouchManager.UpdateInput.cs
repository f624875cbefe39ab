/*
 * Turns keyboard and mouse input into editing actions on a note strip, once per frame. Keyboard
 * shortcuts switch editing modes, start and stop playback, copy, paste, undo, redo, save and open,
 * and nudge notes or the timeline. The three mouse buttons are treated as a single simulated
 * touch. A left press picks the camera under the pointer, raycasts, and sets gesture flags. Drag
 * frames and the release frame read those flags, and the release commits edits through
 * audioManager.BakeNoteTimes and storeRedo. The first frame with no button held clears the flags,
 * so a gesture's state lasts from the press until that frame.
 */
using UnityEngine;
using System;

public partial class TouchManager : MonoBehaviour
{

	/// <summary>
	/// The order of the blocks matters. Later blocks read touchCamera, mousePos and the gesture
	/// flags that earlier blocks set in this frame or an earlier one.
	/// </summary>
	public virtual void Update (){

		// If any of these modal states is set, the whole frame is skipped, including the flag
		// reset at the end. Gesture flags that were set before a modal opened therefore stay set
		// until input handling resumes.
		if(isLoading == true)return;
		if(isAlerting == true)return;
		if(isKeyboardEntering == true)return;
		if(isOptioning == true)return;
		if(isHelping == true)return;
		if(isWelcoming == true)return;
		if(isSharing == true)return;
		if(isPlaying == true)return;
		if(isPrepping == true)return;
		if(isSavingPNG == true)return;
		if(keyboardentrymanagertest.isKeyboardEntering == true)return;
		// keyCount is compared exactly by every shortcut below. A plain letter needs 1, Command
		// plus a letter needs 2, and Command+Shift+S needs 3. So M pressed while another key is
		// held does nothing, and plain C cannot fire alongside Command+C.
		keyCount = countKeys();

		// These timers only grow here and are never reset in this method. They keep adding
		// Time.deltaTime each frame that passes the guards.
		timelinemoverepeatdelaytimer += Time.deltaTime;
		notemoverepeatdelaytimer += Time.deltaTime;

		// The scroll wheel acts on whichever camera is under the pointer, and touchCamera keeps
		// that choice for later code in this frame. On the main camera the strip slides 4 units
		// per axis unit, so an axis of 0.1 moves it +0.4. On the zoom camera the camera itself
		// moves 6 units per axis unit.
		if(Input.GetAxis("Mouse ScrollWheel") != 0){
			mousePos = Input.mousePosition;
			touchCamera = getTouchCamera(mousePos);
			
			if(touchCamera == myCamera){
				strip.position = new Vector3(strip.position.x + 4*Input.GetAxis("Mouse ScrollWheel"), strip.position.y, strip.position.z);
			}
			else if(touchCamera == zoomCamera){
				zoomCamera.transform.position = new Vector3(zoomCamera.transform.position.x + 6*Input.GetAxis("Mouse ScrollWheel"), zoomCamera.transform.position.y, zoomCamera.transform.position.z);
			}
			else if(touchCamera == stripCamera){
				// Only the sign of the wheel value counts here. Any negative value steps the
				// timeline by -1 and any positive value by +1, whatever its size.
				if(Input.GetAxis("Mouse ScrollWheel") < 0) moveTimeline(-1,true);
				else moveTimeline(1,true);
			}
		}
			
		if(Input.GetKeyDown(KeyCode.M) && keyCount == 1){//move
				if(Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl) || 
				Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)
				){}else{

					// M toggles Move and turns off Delete, Active, Select, Ripple and the
					// selection rectangle, but leaves Add unchanged. Add mode therefore keeps Move
					// switched on.
					UIMoveButton.isActive = !UIMoveButton.isActive;
					UIDeleteButton.isActive = false;
					UIActiveButton.isActive = false;
					UISelectButton.isActive = false;
					UIRippleButton.isActive = false;
					audioManager.selectionScript.isActive = false;
					updateButtons();
				}
		}
		
		if(Input.GetKeyDown(KeyCode.I) && keyCount == 1){//add
				if(Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl) || 
				Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)
				){}else{
					// Turning Add on also turns Move on, so a freshly added note can be dragged
					// straight away. Turning Add off leaves Move as it was.
					UIAddButton.isActive = !UIAddButton.isActive;
					if(UIAddButton.isActive == true) UIMoveButton.isActive = true;
					UIDeleteButton.isActive = false;
					UIActiveButton.isActive = false;
					UISelectButton.isActive = false;
					UIRippleButton.isActive = false;
					audioManager.selectionScript.isActive = false;
					updateButtons();
				}
		}
		
		if(Input.GetKeyDown(KeyCode.D)&& keyCount == 1){//delete
				if(Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl) || 
				Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)
				){}else{
					// Unlike M and I, D clears both Add and Move, so Delete is the only editing
					// mode left on.
					UIDeleteButton.isActive = !UIDeleteButton.isActive;
					UIAddButton.isActive = false;
					UIMoveButton.isActive = false;
					UIActiveButton.isActive = false;
					UISelectButton.isActive = false;
					UIRippleButton.isActive = false;
					audioManager.selectionScript.isActive = false;
					updateButtons();
				}
		}
		
		// S and R have no Control or Command check. Command+S gives keyCount 2, which already
		// fails the keyCount == 1 test.
		if(Input.GetKeyDown(KeyCode.S)&& keyCount == 1){//select
				UISelectButton.isActive = !UISelectButton.isActive;
				UIAddButton.isActive = false;
				UIMoveButton.isActive = false;
				UIDeleteButton.isActive = false;
				UIActiveButton.isActive = false;
				UIRippleButton.isActive = false;
				audioManager.selectionScript.isActive = false;
				updateButtons();
		}
		
		if(Input.GetKeyDown(KeyCode.R)&& keyCount == 1){//ripple
				UIRippleButton.isActive = !UIRippleButton.isActive;
				UIAddButton.isActive = false;
				UIMoveButton.isActive = false;
				UIDeleteButton.isActive = false;
				UIActiveButton.isActive = false;
				UISelectButton.isActive = false;
				audioManager.selectionScript.isActive = false;
				updateButtons();
		}
		
		// Only an exact single key deletes. With an empty selection nothing happens, not even the
		// flash.
		if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete) ){//delete
			if(keyCount == 1){
				deleteArray = audioManager.getSelected();
				if(deleteArray.Count != 0){
					deleteArray = audioManager.getSelected();
					// The undo snapshot is taken before the notes are flagged, so it holds their
					// state from before the delete.
					ActiveUndoObject = audioManager.createUndo(deleteArray);
					
					foreach(Note n in deleteArray){
						// The notes stay in the array with isDeleted set. The position and display
						// updates that follow run after every note is flagged.
						n.isDeleted = true;
					}
					resetButtonInternals();
					audioManager.UpdateNotesByPosition(audioManager.currentStrip);
					audioManager.UpdateNoteDisplay();
					audioManager.storeRedo(ActiveUndoObject,4);
					StartCoroutine(flashDelete());
				}
			}
		}
		
		// While recording, only UIPlayButton.isActive flips and updateButtons is not called. The
		// stop and start logic runs only when not recording.
		if(Input.GetKeyDown(KeyCode.Space)&& keyCount == 1){//play
		
			// The positions are captured only on a press that starts playback, so a stop can
			// return to them.
			if(timelinePlaying == false){
				// These positions are captured before the button is toggled. A later stop with
				// Follow off restores them.
				storedTimeline = timeLineTarget.localPosition;
				storedStripPosition = strip.localPosition;
			}
			UIPlayButton.isActive = !UIPlayButton.isActive;
			if(isRecording == false){
				// A stop with Follow off sets StartTimelineMove, puts the timeline and strip back
				// at the saved x positions, and re-centres the zoom camera on the timeline. With
				// Follow on, everything stays where playback left it.
				if(timelinePlaying == true){
					UIPlayButton.isActive = false;
					doTimelinePlay = false;
					if (UIFollowButton.isActive == false){
						audioManager.StartTimelineMove = true;
						timeLineTarget.localPosition = new Vector3(storedTimeline.x, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						strip.localPosition = new Vector3(storedStripPosition.x, strip.localPosition.y, strip.localPosition.z);
						zoomCamera.transform.position = new Vector3(timeLineTarget.position.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
					}
				}
				else{
						// Starting playback stores the return positions and launches PlayTimeline.
						// doTimelinePlay is the flag that the stop paths clear.
						storedTimeline = timeLineTarget.localPosition;
						storedStripPosition = strip.localPosition;
						UIPlayButton.isActive = true;
						doTimelinePlay = true;
						StartCoroutine(PlayTimeline());
				}
				updateButtons();
			}
		
		}
		
		
		//cmd-c copy
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){// copy
			// With the selection rectangle active, the copy covers the range between the two
			// selection markers, passed left one first by world x. Otherwise doCopy is called with
			// no range. dofocushack is set on any Command+C, even when keyCount is not 2.
			if(Input.GetKeyDown(KeyCode.C)) {
				if(keyCount == 2){
					if(audioManager.selectionScript.isActive){
						if(selectionStart.position.x < selectionEnd.position.x) audioManager.doCopy(selectionStart, selectionEnd);
						else audioManager.doCopy(selectionEnd, selectionStart);
					}
					else audioManager.doCopy();
					StartCoroutine(flashCopy());
				}
				dofocushack = true;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.C)) {//clear selection
			if(keyCount == 1){
				// The keyCount == 1 check keeps this clear from firing together with Command+C,
				// which has keyCount 2.
				audioManager.clearSelection(3444);
				StartCoroutine(flashClearSelection());
			}
		}


		//cmd-v paste
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){// paste
			if(Input.GetKeyDown(KeyCode.V)) {
				if(keyCount == 2){
						// A paste needs a non-empty copy buffer. With no active selection the
						// timeline marker is passed as both ends, so the paste lands at the
						// timeline. Otherwise the selection ends are passed left one first.
						if(audioManager.copyArray != null && audioManager.copyArray.Count > 0){
							//if selection

							if(audioManager.selectionScript.isActive == false) audioManager.doPasteNoRipple(timeLineTarget,timeLineTarget);
							else{
								if(selectionStart.position.x < selectionEnd.position.x) audioManager.doPasteNoRipple(selectionStart, selectionEnd);
								else audioManager.doPasteNoRipple(selectionEnd, selectionStart);
							}
							StartCoroutine(flashPastePlain());
							// The paste flyout is closed only if it is open, so a keyboard paste
							// also resets the paste button's state.
							if (pasteflyout.isOpen == true){
									StartCoroutine(pasteflyout.closeFlyout());
									UIPasteButton.isActive = false;
									UIPasteButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
							}
						}
						else{
							StartCoroutine(showWarning("Paste Failed", "Nothing in Copy Buffer", "", false, false, "eek","Erk","OK"));
						}

				}
				dofocushack = true;
			}
		}
		
		//cmd-z undo
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){//undo
			// Keyboard undo and redo follow the action with the same refresh: playback speed,
			// button internals, note positions, then note display.
			if(Input.GetKeyDown(KeyCode.Z)) {
	
				if(keyCount == 2){
					StartCoroutine(flashUndo());
					audioManager.myUndo();
					updatePlaybackSpeed();
					resetButtonInternals();
					audioManager.UpdateNotesByPosition(audioManager.currentStrip);
					audioManager.UpdateNoteDisplay();
				}
				dofocushack = true;
			}
		}
		
		//cmd-y redo
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){//redo
			if(Input.GetKeyDown(KeyCode.Y)) {
	
				if(keyCount == 2){
					StartCoroutine(flashRedo());
					audioManager.myRedo();
					updatePlaybackSpeed();
					resetButtonInternals();
					audioManager.UpdateNotesByPosition(audioManager.currentStrip);
					audioManager.UpdateNoteDisplay();
				}
				dofocushack = true;
			}
		}
		
		
		
		//cmd-SHIFT-s Save As
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){//save As
			// Shift chooses Save As, which needs three held keys. Unlike copy, paste, undo and
			// open, dofocushack is set here only when the key count matched.
			if(Input.GetKeyDown(KeyCode.S)) {//save As
				if(Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)){
					if(keyCount == 3){
						StartCoroutine(saveData(true));
						dofocushack = true;
					}
				}
				else{//cmd-s SAVE
					if(keyCount == 2){
						StartCoroutine(saveData(false));
						dofocushack = true;
					}
				}
			}
		}

		//cmd-o open
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){//open
			if(Input.GetKeyDown(KeyCode.O)) {
	
				if(keyCount == 2){
					StartCoroutine(loadData());
				}
				dofocushack = true;
			}
		}

		//cmd-f leave fullscreen
		if(Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftCommand)){//fullscreen
			if(Input.GetKeyDown(KeyCode.F)) {
				// Command+F only leaves fullscreen. It never enters it.
				if (Screen.fullScreen == true) Screen.fullScreen = false;
				dofocushack = true;
			}
		}
		
		// The direction code is 0 for up, 1 for down, 2 for right and 3 for left. The second
		// argument is true only on the press frame and false on held frames, so the callee can
		// tell the first step from repeats.
		if (Input.GetKeyDown(KeyCode.UpArrow)){
			moveSelectedNotes(0,true);
		}
		else if (Input.GetKey(KeyCode.UpArrow)){
			moveSelectedNotes(0,false);
		}

		if (Input.GetKeyDown(KeyCode.DownArrow)){
			moveSelectedNotes(1,true);
		}
		else if (Input.GetKey(KeyCode.DownArrow)){
			moveSelectedNotes(1,false);
		}

		// With Shift held, the left and right arrows move the timeline instead of the selected
		// notes, using the same press and held pattern.
		if (Input.GetKeyDown(KeyCode.RightArrow)){//shift right arrow
			if(Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)){	
				moveTimeline(1,true);
			}
			else moveSelectedNotes(2,true);
		}
		else if (Input.GetKey(KeyCode.RightArrow)){//shift right arrow
			if(Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)){	
				moveTimeline(1,false);
			}
			else moveSelectedNotes(2,false);
		}


		if (Input.GetKeyDown(KeyCode.LeftArrow)){//shift left arrow
			if(Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)){
				moveTimeline(-1,true);
			}
			else moveSelectedNotes(3,true);
		}
		else if (Input.GetKey(KeyCode.LeftArrow)){//shift left arrow
			if(Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)){
				moveTimeline(-1,false);
			}
			else moveSelectedNotes(3,false);
		}

		// Releasing either Command key sets dofocushack.
		if(Input.GetKeyUp(KeyCode.LeftCommand) || Input.GetKeyUp(KeyCode.RightCommand)) dofocushack = true;
		
		//simualte touch interaction
		if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(1) || Input.GetMouseButton(2) || Input.GetMouseButtonUp(2) ) numTouches = 1;
		else numTouches = 0;

		if(numTouches > 0){
		
			// needsScrubTest is consumed on the first frame with no button held, where it triggers
			// makeSureScrubIsOnScreen.
			needsScrubTest = true;
			
			mousePos = Input.mousePosition;
			// This ray uses the camera chosen earlier. On a left press it is rebuilt below after
			// touchCamera is refreshed. On drag frames the press camera is kept, so a drag stays
			// bound to that view even if the pointer crosses into another one.
			ray = touchCamera.ScreenPointToRay(mousePos);
			if(Input.GetMouseButtonDown(0)){
				// The press time and position feed the later thresholds: 0.2 seconds for tap or
				// hold, and 1 world unit for tap distance.
				touchPosAtMouseDown = mousePos;
				beginTouchTimeSingle = Time.time;
				stationeryTimer = 0;
				mouseBeginPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
				touchCamera = getTouchCamera(mousePos);
				ray = touchCamera.ScreenPointToRay(mousePos);
				// The selection-handle flags are cleared on every new left press.
				LeftSelectionHandleBegan = false;
				RightSelectionHandleBegan = false;
				MiddleSelectionHandleBegan = false;
				// StartTimelineMove is set on the press. The first frame the pointer moves clears
				// it again.
				audioManager.StartTimelineMove = true;

				// A press on the mini strip never reaches the button or note raycasts below.
				// miniStripMode routes the drag and release code away from them.
				if(touchCamera == stripCamera){//mini strip touched
					miniStripMode = true;
					
					//first check for piano activation
					if(pianoCamera.enabled == true){


						rayPiano = pianoCamera.ScreenPointToRay(mousePos);
						// The mask 1 << 25 limits the hit to objects on layer 25, which is where
						// the piano keys are expected to be.
						if (Physics.Raycast (rayPiano, out hit, 200, 1 << 25)){
							StartCoroutine( doPianoNote(hit.collider)	);
						}
					}
					
					
					else{

						// The depth given is the strip camera's height, and the result's x is used
						// to jump the view. The timeline's local x is clamped to [-1, stripMax].
						notePos = stripCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,stripCamera.transform.position.y));
						zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						timeLineTarget.position = new Vector3(notePos.x, timeLineTarget.position.y, timeLineTarget.position.z);
						timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-1,audioManager.stripMax), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						// The strip shifts so the timeline sits under the main camera's x. For
						// example, with the camera at x 0 and the timeline at world x 3, the strip
						// moves by -3.
						strip.position = new Vector3(strip.position.x + (myCamera.transform.position.x - timeLineTarget.position.x), strip.position.y, strip.position.z);
					}
				}
				else{
					bool rayHit = false;
					// From the zoom camera, only layer 0 (mask 1) is hit. The other cameras hit
					// any layer, up to 200 units.
					if (touchCamera == zoomCamera) rayHit = Physics.Raycast(ray, out hit, 200, 1);
					else rayHit = Physics.Raycast(ray, out hit, 200);
					if (rayHit){
	
	
						hitName = hit.collider.name;
	
						// didMouseDown marks the button as pressed. Most release handlers require
						// it, so a click must start and end on the same button. AddToStrip and
						// TakeFromStrip take the press from any camera, while other buttons take
						// it only from the main camera.
						ButtonConnection buttonConnection = hit.collider.GetComponent<ButtonConnection>();
						if (buttonConnection != null){
								if (hitName == "AddToStrip" || hitName == "TakeFromStrip"){	
									buttonConnection.uiButton.didMouseDown = true;
								}
								else{
									if(touchCamera == myCamera) buttonConnection.uiButton.didMouseDown = true;
								}
						}

						// The timeline marker can be grabbed only in the main camera's view.
						if (hitName == "TimeLineTarget" && touchCamera == myCamera){
							MoveTimeline = true;
						}
						else if (hitName == "NotesTouch"){

							// The note-area dispatch takes the first active mode in this order:
							// Add, Delete, Active, Ripple, Move, Select, then the default. Because
							// Add turns Move on, the Add+Move case passes the closest note to
							// doAddButton.
							NotesTouch = true;
							startTouchPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
							
							if(UIAddButton.isActive == true) {//do add button
								if(UIMoveButton.isActive == false) StartCoroutine(doAddButton(mousePos, null));
								else{
									movedNote = audioManager.GetClosestNote(startTouchPos,stripIndex);
									StartCoroutine(doAddButton(mousePos, movedNote));
								}
							}
							else if(UIDeleteButton.isActive == true) {//do delete button
								notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
								var noteToDelete = audioManager.GetDeleteObject(notePos);
								// Delete and Active act only when GetDeleteObject finds something
								// at the point. A null result does nothing.
								if(noteToDelete != null ) StartCoroutine(doDeleteButton(noteToDelete));
							}
							else if(UIActiveButton.isActive == true) {//do active button
								notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
								var noteToToggle = audioManager.GetDeleteObject(notePos);
								if(noteToToggle != null ) StartCoroutine(doActiveButton(noteToToggle));
							}
							else if(UIRippleButton.isActive == true) {//do ripple button
								StartCoroutine(doRippleButton(startTouchPos,startTouchPos));
							}
							else if(UIMoveButton.isActive == true) {//do move button
								notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
								
								// Both branches set the same 0.1 select distance, so the camera
								// makes no difference here.
								if(touchCamera == myCamera) audioManager.selectDist = 0.1f;
								else audioManager.selectDist = 0.1f;
								movedNote = audioManager.GetClosestNote(notePos,stripIndex);
								StartCoroutine(doMoveButton(movedNote));
								
							}
							else if(UISelectButton.isActive == true) {//do select button
								SelectionModeStartPoint = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
								movedNote = audioManager.GetClosestNote(SelectionModeStartPoint,stripIndex);
								StartCoroutine(doSelectionButton(movedNote, mousePos));
								
							}
							else {//need default behavior with no button active
								notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
								if(touchCamera == myCamera) audioManager.selectDist = 0.1f;
								else audioManager.selectDist = 0.1f;
								// The default path looks up the closest note with index 0, not
								// stripIndex.
								movedNote = audioManager.GetClosestNote(notePos,0);
								doDefaultTouchOperation(movedNote);
							}
							
						}
						else if (hitName == "MoveStripTouch"){
							
							// Panning from the note area starts only when no editing mode is
							// active, so it cannot interfere with an edit gesture.
							if(UIMoveButton.isActive == false && UIAddButton.isActive == false && UIDeleteButton.isActive == false && UIActiveButton.isActive == false && UISelectButton.isActive == false && UIRippleButton.isActive == false){
								MoveStrip = true;
								if(touchCamera == myCamera){
									startMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
									// The offset keeps the grabbed point under the pointer. Each
									// drag frame sets strip x to pointer x minus this offset.
									moveStripOffset = startMoveTouchPos - strip.position;
								}
								else if(touchCamera == zoomCamera){

	
									// For the zoom view, the start point is still converted with
									// the main camera. The zoom camera's start position is stored,
									// and the drag moves it opposite to the pointer.
									startMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
									startZoomPos = zoomCamera.transform.position;
									moveStripOffset = zoomCamera.transform.position - startMoveTouchPos;
								}
							}
						}
						else if(hitName == "PlaySpeedValue"){
							AdjustPlaybackSpeed = true;
							startMoveTouchPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
							// All three speed targets start the same drag. originalBeatsValue is
							// the base that the drag offsets from.
							originalBeatsValue = audioManager.currentStrip.beatsPerMinute;
						}
						else if(hitName == "playspeed_up"){
							AdjustPlaybackSpeed = true;
							startMoveTouchPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
							originalBeatsValue = audioManager.currentStrip.beatsPerMinute;
						}
						else if(hitName == "playspeed_down"){
							AdjustPlaybackSpeed = true;
							startMoveTouchPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
							originalBeatsValue = audioManager.currentStrip.beatsPerMinute;
						}
	
	
					}
				}
				
			}
			else{
				// stationeryTimer is reset only on a new press or when no button is held. It
				// therefore measures time since the press, not time without movement.
				stationeryTimer += Time.deltaTime;
				if(stationeryTimer > 0.2f){
					// After 0.2 seconds holding an added or grabbed note, the zoom views follow
					// notePos. The magnifier runs on the small layout, or on the large layout only
					// when the pointer is in the zoom view.
					if(UIAddButton.isActive == true && didAddNote == true) {
						
						if(touchCamera != zoomCamera){
							zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						}
						zoomCameraSecondary.transform.position = new Vector3(notePos.x, zoomCameraSecondary.transform.position.y, zoomCameraSecondary.transform.position.z);
						if(autoMagnifierOn == 1){
							if(useSmalScreenLayout == 1) doMagnifyingCode();
							if(useSmalScreenLayout == 0 && touchCamera == zoomCamera) doMagnifyingCode();
						}
						
						
					}
					else if(UIMoveButton.isActive == true && didGrabNote == true){

						if(touchCamera != zoomCamera){
							zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						}
						zoomCameraSecondary.transform.position = new Vector3(notePos.x, zoomCameraSecondary.transform.position.y, zoomCameraSecondary.transform.position.z);
						if(autoMagnifierOn == 1){
							// For Move, the magnifier also requires exactly one moved note.
							if(useSmalScreenLayout == 1 && movedNotes != null && movedNotes.Count == 1) doMagnifyingCode();
							if(useSmalScreenLayout == 0 && touchCamera == zoomCamera && movedNotes != null && movedNotes.Count == 1) doMagnifyingCode();
						}
					}
				}
			}

			
			
			
			// This block runs only on frames where the pointer moved, because lastMousePos is
			// updated at the end of the touch branch. Any movement clears StartTimelineMove.
			if(lastMousePos != Input.mousePosition){
				
				audioManager.StartTimelineMove = false;
				if(miniStripMode == true){
					
					if(pianoCamera.enabled == true){//hit detection for piano
							if(pianoKeyboardInteractionEnabled == true){//hit test for soundin
							
								
								// rect.y is the strip camera viewport's bottom edge as a fraction
								// of screen height. With rect.y 0.2 and a height of 1000, pointers
								// above 200 px are cast directly. Lower pointers are cast from 10
								// px below the top edge at the same x.
								if(  mousePos.y > Screen.height*stripCamera.rect.y){
								
								
									rayPiano = pianoCamera.ScreenPointToRay(mousePos);
								}
								
								else{
									rayPiano = pianoCamera.ScreenPointToRay( new Vector2(mousePos.x, Screen.height - 10));
								}			
								
								if (Physics.Raycast (rayPiano, out hit, 200, 1 << 25)){

									hitKey = hit.collider.gameObject;
									pianoData = hitKey.GetComponent<PianoKeyData>();
									
									// The key is highlighted for any hit, but a note is played
									// only for indices 0 through 99.
									pianoManager.activateOneKey(pianoData.noteIndex);
									if(pianoData.noteIndex >= 0 && pianoData.noteIndex < 100) audioManager.doPianoNote(pianoData.noteIndex, UIAddButton.isActive, UIMoveButton.isActive,UIDeleteButton.isActive);
								}
							}
					}
					else if(miniStripMode == true){
						// Dragging on the mini strip allows a wider range than the press does:
						// [-0.8, stripMax + 0.4] instead of [-1, stripMax].
						notePos = stripCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,stripCamera.transform.position.y));
						zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						timeLineTarget.position = new Vector3(notePos.x, timeLineTarget.position.y, timeLineTarget.position.z);
						timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-0.8f,audioManager.stripMax+0.4f), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						strip.position = new Vector3(strip.position.x + (myCamera.transform.position.x - timeLineTarget.position.x), strip.position.y, strip.position.z);
					}

						
				}
				else if(MoveTimeline == true){
					// A timeline drag clamps local x to [-1, stripMax + 0.4]. The main zoom camera
					// follows the timeline unless the drag is inside it, and the secondary zoom
					// camera follows the pointer.
					notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
					timeLineTarget.position = new Vector3(notePos.x, timeLineTarget.position.y, timeLineTarget.position.z);
					timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-1,audioManager.stripMax+0.4f), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
					if(touchCamera != zoomCamera){
						zoomCamera.transform.position = new Vector3(timeLineTarget.position.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
					}
					zoomCameraSecondary.transform.position = new Vector3(notePos.x, zoomCameraSecondary.transform.position.y, zoomCameraSecondary.transform.position.z);
					// The highlighted piano key is cleared once the timeline has moved more than
					// 0.05 since the last clear. For example, from 2.00 to 2.06 it clears and
					// records 2.06.
					if(pianoCamera.enabled == true) if(Mathf.Abs(timeLineTarget.localPosition.x - lasttimelineposfortesting) > 0.05f) {pianoManager.activateOneKey(-1); lasttimelineposfortesting = timeLineTarget.localPosition.x;}
				}
				else if(UIAddButton.isActive == true && didAddNote == true){//do add buton
					notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
					
					// The selected notes are re-read on every frame and moved by the full offset
					// from the press point to the pointer, not by the change since the last frame.
					movedNotes = audioManager.getSelected();
					audioManager.MoveNotes(movedNotes, startTouchPos, notePos);
					if(touchCamera != zoomCamera){
						zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
					}
					zoomCameraSecondary.transform.position = new Vector3(notePos.x, zoomCameraSecondary.transform.position.y, zoomCameraSecondary.transform.position.z);
					
					if(autoMagnifierOn == 1){
						// The magnifier waits until 0.2 seconds have passed since the press, so a
						// quick add does not open it.
						if(useSmalScreenLayout == 1 && (Time.time - beginTouchTimeSingle > 0.2f)) doMagnifyingCode();
						if(useSmalScreenLayout == 0 && touchCamera == zoomCamera && (Time.time - beginTouchTimeSingle > 0.2f)) doMagnifyingCode();
					}
					
				}
				else if(UIMoveButton.isActive == true){//do move button

					if(didGrabNote == true){
						notePos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));	
						
						// Unlike the Add branch, movedNotes is not refreshed here. It keeps the
						// notes gathered when the grab started.
						audioManager.MoveNotes(movedNotes, startTouchPos, notePos);
						
						if(touchCamera != zoomCamera){
							zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						}
						zoomCameraSecondary.transform.position = new Vector3(notePos.x, zoomCameraSecondary.transform.position.y, zoomCameraSecondary.transform.position.z);
						
						if(autoMagnifierOn == 1 && (Time.time - beginTouchTimeSingle > 0.2f)) {
							if(useSmalScreenLayout == 1 && movedNotes != null && movedNotes.Count == 1) doMagnifyingCode();
							if(useSmalScreenLayout == 0 && touchCamera == zoomCamera && movedNotes != null && movedNotes.Count == 1) doMagnifyingCode();
						}
					}
		
				}
				else if(UIRippleButton.isActive == true && doingRipple == true){//do ripple button
					currentMoveTouchPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
					// RippleEdit gets the press point and the current point on every moved frame.
					audioManager.RippleEdit(startTouchPos, currentMoveTouchPos, 0);
				}
				else if(UISelectButton.isActive == true && MoveTimeline == false){//do select button
					// The rectangle updates only after selectionActionIsValidNow is set. A drag
					// shorter than 0.5 units hides the rectangle. A longer one selects the notes
					// inside it and shows the rectangle.
					if(selectionActionIsValidNow == true){
						SelectionModeWorldEndPoint = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
						
						if(NotesTouch == true){
							// The end point is converted into NoteIndicatorHolder's local space
							// only for a drag that began on the notes. The marker is placed in
							// that space.
							SelectionModeEndPoint = audioManager.NoteIndicatorHolder.InverseTransformPoint(SelectionModeWorldEndPoint);
							selectionEnd.localPosition = SelectionModeEndPoint;
						}
						if((SelectionModeEndPoint - SelectionModeStartPoint).magnitude < 0.5f){//min drag length
							audioManager.selectionScript.isActive = false;
						}
						else{
							audioManager.SelectNotesByRect(SelectionModeStartPoint,SelectionModeEndPoint);
							audioManager.selectionScript.isActive = true;
						}
					}
			
				}
				else if(MoveStrip == true){
					if(touchCamera == myCamera){
						currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
		
						// Only x follows the pointer. The strip's y and z stay fixed.
						strip.position = new Vector3((currentMoveTouchPos - moveStripOffset).x, strip.position.y, strip.position.z);
					}
					else if(touchCamera == zoomCamera){
						currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
						// The zoom camera moves opposite to the drag. Dragging 2 units right moves
						// the camera 2 units left from where it started, so the content follows
						// the pointer.
						zoomCamera.transform.position = new Vector3(startZoomPos.x + (startMoveTouchPos - currentMoveTouchPos).x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						
					}
				}
				
				if(AdjustPlaybackSpeed == true){
					currentMoveTouchPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
					
					// Speed changes by 0.25 per world unit of horizontal drag, is rounded to one
					// decimal, and is clamped to [-4, 4]. From 1.0, a drag of +2 gives 1.5, while
					// a drag of +30 gives 8.5, clamped to 4.
					audioManager.currentStrip.beatsPerMinute = originalBeatsValue + (currentMoveTouchPos.x - startMoveTouchPos.x)*0.25f;
					
					audioManager.currentStrip.beatsPerMinute = Mathf.Clamp(Mathf.Round(audioManager.currentStrip.beatsPerMinute*10)/10, -4,4);
					PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
				
				}

			}

			// On left release, the phone and tablet magnifier views and their note-text displays
			// are turned off.
			if(Input.GetMouseButtonUp(0) ){
					audioManager.StartTimelineMove = false;
					noteTextZoomDisplayParent.parent = null;
					if(zoomCameraPhone.enabled == true){
						zoomCameraPhone.enabled = false;
						zoomCameraPhoneObjects.gameObject.SetActive(false);
						noteTextZoomDisplay.isActive = false;
						noteTextZoomDisplayTablet.isActive = false;
					}
					if(zoomCameraTablet.enabled == true){
						zoomCameraTablet.enabled = false;
						zoomCameraTabletObjects.gameObject.SetActive(false);
						noteTextZoomDisplay.isActive = false;
						noteTextZoomDisplayTablet.isActive = false;
					}
				
				
				//simulate add click
				
					if(didGrabNote == false){
						var currentPos = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
						if((startTouchPos - currentPos).magnitude < 1){
							
							if(UIMoveButton.isActive == false && UIAddButton.isActive == false && UIDeleteButton.isActive == false && UIActiveButton.isActive == false && UISelectButton.isActive == false && UIRippleButton.isActive == false){
								UIAddButton.isActive = !UIAddButton.isActive;
								UIMoveButton.isActive = true;
								UIDeleteButton.isActive = false;
								UIActiveButton.isActive = false;
								UISelectButton.isActive = false;
								UIRippleButton.isActive = false;
								if(pianoCamera.enabled == true) audioManager.clearSelection(456);
								updateButtons();
							}
						}
					}
				
				// A note entered from the piano is committed on release: note times are baked and
				// a redo entry is stored.
				if (donePianoStuff == true){
					audioManager.BakeNoteTimes();
					audioManager.storeRedo(ActiveUndoObject,2);
					donePianoStuff = false;
				}
				
				// During a speed drag the button handlers below are skipped, so a tap on the up or
				// down arrow is handled here. The raycast uses this frame's ray, and each tap
				// steps by 0.1 within [-4, 4].
				if (AdjustPlaybackSpeed == true){
					if (Physics.Raycast (ray, out hit, 200)){
						hitName = hit.collider.name;
						if (hitName == "playspeed_down" && UISpeedDownButton.didMouseDown == true){
							StartCoroutine(flashSpeeddown());
							audioManager.currentStrip.beatsPerMinute = Mathf.Clamp(audioManager.currentStrip.beatsPerMinute - 0.1f, -4, 4);
							PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
							PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
						}
						else if (hitName == "playspeed_up" && UISpeedUpButton.didMouseDown == true){
							StartCoroutine(flashSpeedup());
							audioManager.currentStrip.beatsPerMinute = Mathf.Clamp(audioManager.currentStrip.beatsPerMinute + 0.1f, -4, 4);
							PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
							PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
						}
						
						
					}
				}
				else if(miniStripMode == false && NotesTouch == false && AdjustPlaybackSpeed == false ){//check button touches include notesTouch is false
					
					if (Physics.Raycast (ray, out hit, 200)){
						hitName = hit.collider.name;
						
						if (hitName == "Mode_Add" && UIAddButton.didMouseDown == true){
							UIAddButton.isActive = !UIAddButton.isActive;
							if(UIAddButton.isActive == true) UIMoveButton.isActive = true;
							UIDeleteButton.isActive = false;
							UIActiveButton.isActive = false;
							UISelectButton.isActive = false;
							UIRippleButton.isActive = false;
							audioManager.selectionScript.isActive = false;
							updateButtons();
	
						}
						else if (hitName == "Play" && UIPlayButton.didMouseDown == true){
							// The Play button repeats the Space-key behaviour, but only when not
							// recording. Stopping with Follow off returns to the positions saved
							// at start.
							if(isRecording == false){
								if(timelinePlaying == true){
										UIPlayButton.isActive = false;
										doTimelinePlay = false;
										if (UIFollowButton.isActive == false){
											audioManager.StartTimelineMove = true;
											timeLineTarget.localPosition = new Vector3(storedTimeline.x, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
											strip.localPosition = new Vector3(storedStripPosition.x, strip.localPosition.y, strip.localPosition.z);
											zoomCamera.transform.position = new Vector3(timeLineTarget.position.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
										}
								}
								else{

										storedTimeline = timeLineTarget.localPosition;
										storedStripPosition = strip.localPosition;
										UIPlayButton.isActive = true;
										doTimelinePlay = true;
										StartCoroutine(PlayTimeline());
								}

								updateButtons();
							}
						}
						else if(hitName == "rewind" && UIRewindButton.didMouseDown == true){
							// Rewind acts as a toggle. If playing, it stops after rewinding.
							// Otherwise it starts playback from the rewound position. The saved
							// return positions are those from before the rewind.
							if(isRecording == false){
								storedTimeline = timeLineTarget.localPosition;
								storedStripPosition = strip.localPosition;
								rewindTimeline();
								if(timelinePlaying == true){
									UIPlayButton.isActive = false;
									doTimelinePlay = false;
								}
								else{
									StartCoroutine(flashRewind());
									UIPlayButton.isActive = true;
									doTimelinePlay = true;
									StartCoroutine(PlayTimeline());
								}
								updateButtons();
							}
						}
						else if (hitName == "loop" && UILoopButton.didMouseDown == true){

							// The loop state is stored on the current strip as 1 or 0.
							UILoopButton.isActive = !UILoopButton.isActive;
							if (UILoopButton.isActive == true) audioManager.currentStrip.doLoop = 1;
							else audioManager.currentStrip.doLoop = 0;
							updateButtons();

						}
						else if (hitName == "Record" && UIRecordButton.didMouseDown == true){
							// Record first stops any playback. If not already recording, it jumps
							// the timeline to local x -1 before starting RecordNow. Otherwise it
							// asks for the recording to stop.
							if(timelinePlaying == true){
								UIPlayButton.isActive = false;
								doTimelinePlay = false;
							}
							updateButtons();
							if(isRecording == false){
								audioManager.StartTimelineMove = true;
								timeLineTarget.localPosition = new Vector3(-1, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
								UIRecordButton.isActive = true;
								doRecord = true;
								StartCoroutine(RecordNow());

							}
							else{
								StopRecordWhenWaitingFinished();

							}
							updateButtons();
						}
						else if(hitName == "PNG"&& UIPNGButton.didMouseDown == true){
							updateButtons();
							// Saving a PNG starts only when none is already in progress. The Utils
							// flyout is closed afterwards if it is open.
							if(isSavingPNG == false){
								StartCoroutine(flashPNG());
								StartCoroutine(SavePNGNow());
								if (Utilsflyout.isOpen == true){
									StartCoroutine(Utilsflyout.closeFlyout());
									UIUtilsButton.isActive = false;
									UIUtilsButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
								}
							}
						updateButtons();
						
						}
						else if(hitName == "URL" && UIURLButton.didMouseDown == true){
						updateButtons();
						StartCoroutine(flashURL());
							StartCoroutine(DoURLNow());
							if (Utilsflyout.isOpen == true){
								StartCoroutine(Utilsflyout.closeFlyout());
									UIUtilsButton.isActive = false;
									UIUtilsButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
							}
						updateButtons();
						
						}
						else if(hitName == "UPLOAD" && UIUploadButton.didMouseDown == true){
							updateButtons();
							StartCoroutine(flashUpload());
							StartCoroutine(DoUploadNow());
							if (Utilsflyout.isOpen == true){
								StartCoroutine(Utilsflyout.closeFlyout());
									UIUtilsButton.isActive = false;
									UIUtilsButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
							}
						updateButtons();
						
						}
						else if(hitName == "MIDI"&& UIMidiButton.didMouseDown == true){
							
							updateButtons();
							StartCoroutine(flashMidi());
							StartCoroutine(SaveMidiNow());
							if (Utilsflyout.isOpen == true){
								StartCoroutine(Utilsflyout.closeFlyout());
									UIUtilsButton.isActive = false;
									UIUtilsButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
							}
						updateButtons();
						}
						else if(hitName == "AddToStrip" && UIExtendStrip.didMouseDown == true){
							StartCoroutine(flashExtendButton());
							// Each press changes the strip length by one step: +1 to extend, -1 to
							// reduce.
							extendStripLength(1, true);
							
							updateButtons();
						}
						else if(hitName == "TakeFromStrip" && UIReduceStrip.didMouseDown == true){
							StartCoroutine(flashReduceButton());
							extendStripLength(-1, true);
							
							updateButtons();
						}
						else if(hitName == "togglePiano" && UIPianoMode.didMouseDown == true){
							// The piano mode flag is toggled first, and togglePianoMode is then
							// given its new value.
							UIPianoMode.isActive = !UIPianoMode.isActive;
							if(UIPianoMode.isActive == true) togglePianoMode(true);
							else togglePianoMode(false);
							updateButtons();
						}
						else if (hitName == "Mode_Move" && UIMoveButton.didMouseDown == true){
							
							UIDeleteButton.isActive = false;
							UIActiveButton.isActive = false;
							UIMoveButton.isActive = !UIMoveButton.isActive;
							UISelectButton.isActive = false;
							UIRippleButton.isActive = false;
							audioManager.selectionScript.isActive = false;
							updateButtons();
						}
						else if (hitName == "Mode_Delete" && UIDeleteButton.didMouseDown == true){
							// If notes are selected, Mode_Delete deletes them with an undo record,
							// and the toggled flag stays as it is. With no selection, turning
							// Delete on clears the other modes.
							UIDeleteButton.isActive = !UIDeleteButton.isActive;
							deleteArray = audioManager.getSelected();
							if(deleteArray.Count != 0){
								deleteArray = audioManager.getSelected();
								ActiveUndoObject = audioManager.createUndo(deleteArray);
								
								foreach(Note n in deleteArray){
									n.isDeleted = true;
								}
								audioManager.storeRedo(ActiveUndoObject,4);
								
								StartCoroutine(flashDelete());
							}
							else{
								if(UIDeleteButton.isActive == true){
									UIActiveButton.isActive = false;
									UIMoveButton.isActive = false;
									UIRippleButton.isActive = false;
									UISelectButton.isActive = false;
									UIAddButton.isActive = false;
									audioManager.selectionScript.isActive = false;
								}
								
								updateButtons();
							}
						}
						else if(hitName == "Mode_Active" && UIActiveButton.didMouseDown == true){	
							// Turning Active on clears the other modes. Turning it off leaves them
							// untouched.
							UIActiveButton.isActive = !UIActiveButton.isActive;
							if(UIActiveButton.isActive == true){
								UIAddButton.isActive = false;
								UIDeleteButton.isActive = false;
								UIMoveButton.isActive = false;
								UIRippleButton.isActive = false;
								UISelectButton.isActive = false;
								audioManager.selectionScript.isActive = false;
							}
							updateButtons();	
						}
						else if(hitName == "Mode_ripple" && UIRippleButton.didMouseDown == true){//ripple button
							UIDeleteButton.isActive = false;
							UIActiveButton.isActive = false;
							UIMoveButton.isActive = false;
							UIAddButton.isActive = false;
							UIRippleButton.isActive = !UIRippleButton.isActive;
							UISelectButton.isActive = false;
							audioManager.selectionScript.isActive = false;
							updateButtons();
							
							//bake note times
							audioManager.BakeNoteTimes();
						}
						else if(hitName == "saveLoad_Flyout"){
							// The color is updated from the open state before the toggle, so
							// opening marks the button active and closing clears it.
							if (!saveflyout.isOpen){
								UISaveLoadButton.isActive = true;
								UISaveLoadButton.UpdateColor(baseButtonColor,Color.green);
							}
							else{
								UISaveLoadButton.isActive = false;
								UISaveLoadButton.UpdateColor(baseButtonColor,Color.green);
							}
	
							saveflyout.toggleFlyout();
						}
						else if(hitName == "Record_Flyout"){
							if (!Utilsflyout.isOpen){
								UIUtilsButton.isActive = true;
								UIUtilsButton.UpdateColor(baseButtonColor,Color.yellow);
							}
							else{
								UIUtilsButton.isActive = false;
								UIUtilsButton.UpdateColor(baseButtonColor,Color.yellow);
							}
							Utilsflyout.toggleFlyout();
						}
						else if(hitName == "save" && UISaveButton.didMouseDown == true){
						// The flash and any recording stop happen on every press. The save itself
						// runs only when the flyout is open, and is started after the flyout
						// begins closing.
						StartCoroutine(flashSave());
							if(isRecording == true)StartCoroutine(StopRecording(0));
							if (saveflyout.isOpen == true){
									StartCoroutine(saveflyout.closeFlyout());
									UISaveLoadButton.isActive = false;
									UISaveLoadButton.UpdateColor(baseButtonColor,Color.green);
									StartCoroutine(saveData(false));
									updateButtons();

							}
						}
						else if(hitName == "saveAs" && UISaveAsButton.didMouseDown == true){
							StartCoroutine(flashSaveAs());
							if(isRecording == true) StartCoroutine(StopRecording(0));
							if(timelinePlaying == true){
									UIPlayButton.isActive = false;
									doTimelinePlay = false;
							}
							if (saveflyout.isOpen == true){
										StartCoroutine(saveflyout.closeFlyout());
										UISaveLoadButton.isActive = false;
										UISaveLoadButton.UpdateColor(baseButtonColor,Color.green);
										StartCoroutine(saveData(true));
										updateButtons();
							}
						}
						else if(hitName == "load" && UILoadButton.didMouseDown == true){
							StartCoroutine(flashLoad());
							if(isRecording == true) StartCoroutine(StopRecording(0));
							if(timelinePlaying == true){
									UIPlayButton.isActive = false;
									doTimelinePlay = false;
							}
							// Load runs only from an open flyout. Buttons are updated before
							// loadData starts.
							if (saveflyout.isOpen == true){
										UISaveLoadButton.isActive = false;
										UISaveLoadButton.UpdateColor(baseButtonColor,Color.green);
										updateButtons();
										StartCoroutine(loadData());
										StartCoroutine(saveflyout.closeFlyout());
							}
						}
						else if(hitName == "share" && UIShareButton.didMouseDown == true){
							StartCoroutine(flashShare());
							if(isRecording == true) StartCoroutine(StopRecording(0));
							if(timelinePlaying == true){
									UIPlayButton.isActive = false;
									doTimelinePlay = false;
							}
							StartCoroutine(showSharing());
							updateButtons();
						}
						else if(hitName == "StartPlayer" && UIPlayerButton.didMouseDown == true){
							StartCoroutine(flashPlayer());
							if(timelinePlaying == true){
									UIPlayButton.isActive = false;
									doTimelinePlay = false;
							}
							StartCoroutine(showPlayer(false));
							updateButtons();
						}
						else if(hitName == "Clear_Notes" && UIClearButton.didMouseDown == true){
								StartCoroutine(doClearStripOps());
						}
					else if(hitName == "Mode_followTimeline" && UIFollowButton.didMouseDown == true){
	
						// Follow and Visible are mutually exclusive. Toggling either one clears
						// the other.
						UIFollowButton.isActive = !UIFollowButton.isActive;
						UIJustPlayVisSelectButton.isActive = false;
						updateButtons();
					}
					else if(hitName == "Mode_visible" && UIJustPlayVisSelectButton.didMouseDown == true){
	
						UIJustPlayVisSelectButton.isActive = !UIJustPlayVisSelectButton.isActive;
						UIFollowButton.isActive = false;
	
						updateButtons();
					}
					else if(hitName == "Mode_snap" && UISnapButton.didMouseDown == true){

						UISnapButton.isActive = !UISnapButton.isActive;
						updateButtons();
						// The snap setting is copied to audioManager after the button toggles.
						audioManager.DoSnap = UISnapButton.isActive;
					}
					else if(hitName == "Mode_Select" && UISelectButton.didMouseDown == true){

						UISelectButton.isActive = !UISelectButton.isActive;
						audioManager.selectionScript.isActive = false;
						UIDeleteButton.isActive = false;
						UIActiveButton.isActive = false;
						UIMoveButton.isActive = false;
						UIAddButton.isActive = false;
						UIRippleButton.isActive = false;
						updateButtons();
						// The selection step counter resets only when Select is being turned on.
						if(UISelectButton.isActive == true)SelectionModeCurrentStep = 0;
					} 
					else if(hitName == "Clear_Selection" && UIClearSelectButton.didMouseDown == true){
						updateButtons();
						audioManager.clearSelection(12);
						if(pianoCamera.enabled == true) pianoManager.activateOneKey(-1);
						StartCoroutine(flashClearSelection());
					}
					else if(hitName == "Undo" && UIUndoButton.didMouseDown == true){
						// Button undo and redo skip the inline refresh that the keyboard paths do.
						// The refresh comes from the common block after these handlers, which runs
						// only when playback is stopped.
						StartCoroutine(flashUndo());
						audioManager.myUndo();
						updatePlaybackSpeed();
					}
					else if(hitName == "Redo" && UIRedoButton.didMouseDown == true){
						StartCoroutine(flashRedo());
						audioManager.myRedo();
						updatePlaybackSpeed();
					}
					else if(hitName == "Mode_help" ){
						StartCoroutine(flashHelpButton());
						StartCoroutine(showHelp());
					}
					else if(hitName == "Mode_Options" && UIOptionsButton.didMouseDown == true){
						StartCoroutine(flashOptionsButton());
						StartCoroutine(showOptions());
				
					}
					else if(hitName == "Mode_Copy" && UICopyButton.didMouseDown == true){
						if(audioManager.selectionScript.isActive){
							if(selectionStart.position.x < selectionEnd.position.x) audioManager.doCopy(selectionStart, selectionEnd);
							else audioManager.doCopy(selectionEnd, selectionStart);
						}
						else audioManager.doCopy();
						StartCoroutine(flashCopy());
					}
					else if(hitName == "Mode_Paste" && UIPasteButton.didMouseDown == true){
						// The paste button only opens or closes the flyout. The actual paste comes
						// from paste_plain or paste_ripple.
						if(audioManager.copyArray != null && audioManager.copyArray.Count > 0){
							if (pasteflyout.isOpen == false){
								
								UIPasteButton.isActive = true;
								UIPasteButton.UpdateColor(baseButtonColor,Color.green);
							}
							else{
								UIPasteButton.isActive = false;
								UIPasteButton.UpdateColor(baseButtonColor,Color.green);
								
							}	
							pasteflyout.toggleFlyout();
						}
						else{
							StartCoroutine(showWarning("Paste Failed", "", "Nothing in Copy Buffer", false, false, "eek","Erk","OK"));
						}

					}
					else if(hitName == "paste_plain" && UIPastePlainButton.didMouseDown == true){
						if(audioManager.copyArray != null && audioManager.copyArray.Count > 0){
							if(audioManager.selectionScript.isActive == false) audioManager.doPasteNoRipple(timeLineTarget,timeLineTarget);
							else{
								if(selectionStart.position.x < selectionEnd.position.x) audioManager.doPasteNoRipple(selectionStart, selectionEnd);
								else audioManager.doPasteNoRipple(selectionEnd, selectionStart);
							}
							StartCoroutine(flashPastePlain());
							if (pasteflyout.isOpen == true){
									StartCoroutine(pasteflyout.closeFlyout());
									UIPasteButton.isActive = false;
									UIPasteButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
							}
						}
						else{
							StartCoroutine(showWarning("Paste Failed", "Nothing in Copy Buffer", "", false, false, "eek","Erk","OK"));
						}

					}
					else if(hitName == "paste_ripple" && UIPasteRippleButton.didMouseDown == true){
						if(audioManager.copyArray != null && audioManager.copyArray.Count > 0){
							// Ripple paste uses the same range rules as a plain paste: the
							// timeline as both ends, or the ordered selection ends.
							if(audioManager.selectionScript.isActive == false) audioManager.doPasteRipple(timeLineTarget,timeLineTarget);
							else{
								if(selectionStart.position.x < selectionEnd.position.x) audioManager.doPasteRipple(selectionStart, selectionEnd);
								else audioManager.doPasteRipple(selectionEnd, selectionStart);
							}
							StartCoroutine(flashPasteRipple());
							if (pasteflyout.isOpen == true){
									StartCoroutine(pasteflyout.closeFlyout());
									UIPasteButton.isActive = false;
									UIPasteButton.UpdateColor(baseButtonColor,Color.green);
									updateButtons();
							}
						}
						else{
							StartCoroutine(showWarning("Paste Failed", "Nothing in Copy Buffer", "", false, false, "eek","Erk","OK"));
						}

					}
					else if(hitName == "playspeed_down" && UISpeedDownButton.didMouseDown == true){
						StartCoroutine(flashSpeeddown());
						audioManager.currentStrip.beatsPerMinute = Mathf.Clamp(audioManager.currentStrip.beatsPerMinute - 0.1f, -4, 4);
						PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
						PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					}
					else if(hitName == "playspeed_up" && UISpeedUpButton.didMouseDown == true){
						StartCoroutine(flashSpeedup());
						audioManager.currentStrip.beatsPerMinute = Mathf.Clamp(audioManager.currentStrip.beatsPerMinute + 0.1f, -4, 4);
						PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
						PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					}
					else if(hitName == "TimeLineTarget" && touchCamera == myCamera){//if timeline is clicked...
						// A tap on the timeline toggles playback when it moved less than 1 unit
						// and lasted under 0.2 seconds. Unlike Space, stopping here restores the
						// saved positions even when Follow is on.
						if((mouseBeginPos - touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y))).magnitude < 1){//and no movement happened...
							if( !(Time.time - beginTouchTimeSingle >= 0.2f)){//and duration is short...
								if(isRecording == false){//and not recording
									//toggle play
									if(timelinePlaying == true){
											UIPlayButton.isActive = false;
											doTimelinePlay = false;
											
											audioManager.StartTimelineMove = true;
											timeLineTarget.localPosition = new Vector3(storedTimeline.x, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
											strip.localPosition = new Vector3(storedStripPosition.x, strip.localPosition.y, strip.localPosition.z);
											zoomCamera.transform.position = new Vector3(timeLineTarget.position.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
									}
									else{

											storedTimeline = timeLineTarget.localPosition;
											storedStripPosition = strip.localPosition;
											UIPlayButton.isActive = true;
											doTimelinePlay = true;
											StartCoroutine(PlayTimeline());
									}

									updateButtons();		
								}
							}
						}
					}
				}
				
				
				
				
				}
				else if(UIAddButton.isActive == true && didAddNote == true){//do add buton
					// Notes from the add gesture that were marked flagForDelete become deleted
					// before the times are baked and the redo is stored.
					foreach (Note note in addedNotes){
						if(note.flagForDelete == true){
							note.isDeleted = true;
						}
					}
					audioManager.BakeNoteTimes();
					audioManager.storeRedo(ActiveUndoObject,4); 
					audioManager.MoveIsActive = false;
				}
				else if(UIMoveButton.isActive == true){
					// A move release commits only if a note was actually grabbed, using the notes
					// gathered at the start of the grab.
					if(didGrabNote == true){
						foreach (Note note in movedNotes){
							if(note.flagForDelete == true){
								note.isDeleted = true;
							}
						}
						audioManager.BakeNoteTimes();
						audioManager.storeRedo(ActiveUndoObject,3);
						audioManager.MoveIsActive = false;
					}
	
				}

				else if(UIRippleButton.isActive == true && audioManager.didRipple == true){
					// didRipple and doingRipple are cleared so that the next ripple gesture starts
					// fresh.
					audioManager.BakeNoteTimes();
					audioManager.didRipple = false;
					doingRipple = false;
					audioManager.storeRedo(ActiveUndoObject,9993);
				}
				else if(UISelectButton.isActive == true && (miniStripMode == false && NotesTouch == true)){//do select button
					
						SelectionModeWorldEndPoint = touchCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,touchCamera.transform.position.y));
						
						
						// On release, only the x of the end point is copied to the marker. Its y
						// and z are kept.
						SelectionModeEndPoint = audioManager.NoteIndicatorHolder.InverseTransformPoint(SelectionModeWorldEndPoint);
						selectionEnd.localPosition = new Vector3(SelectionModeEndPoint.x, selectionEnd.localPosition.y, selectionEnd.localPosition.z);
						// The tap threshold is 0.75 units, or 1.5 on the small layout. A shorter
						// gesture toggles the closest note's selection and hides the rectangle.
						var minDist = 0.75f;
						if(useSmalScreenLayout == 1) minDist = 1.5f;
						if((SelectionModeEndPoint - SelectionModeStartPoint).magnitude < minDist){
							//single tap!! check the close note select activate or deactivate
							if(touchCamera == myCamera) audioManager.selectDist = 0.1f;
							else audioManager.selectDist = 0.1f;
							var closestNote = audioManager.GetClosestNote(SelectionModeWorldEndPoint, 0);
							if(closestNote != null){
								closestNote.isSelected = !closestNote.isSelected;
								closestNote.updateHighlightColor(audioManager.noteIndicatorColor,audioManager.noteHighlightColor,audioManager.warningDeleteColor,false);
							}
							
							audioManager.selectionScript.isActive = false;
						}
						// Temporary selections are baked after both taps and drags.
						audioManager.bakeTempSelections();
			
				}
				// While playback is stopped, every left release ends with the button reset and a
				// note refresh.
				if(timelinePlaying == false){
					resetButtonInternals();
					audioManager.UpdateNotesByPosition(audioManager.currentStrip);
					audioManager.UpdateNoteDisplay();
				}
			}
			
			
			// A held right button hides the magnifier views on every frame. It pans the strip, or
			// scrubs when pressed on the mini strip.
			if(Input.GetMouseButton(1)) {//right mouse button acts like middle mouse button
				
					mousePos = Input.mousePosition;
					ray = touchCamera.ScreenPointToRay(mousePos);
					
					if(zoomCameraPhone.enabled == true){
						zoomCameraPhone.enabled = false;
						zoomCameraPhoneObjects.gameObject.SetActive(false);
					}
					if(zoomCameraTablet.enabled == true){
						zoomCameraTablet.enabled = false;
						zoomCameraTabletObjects.gameObject.SetActive(false);
					}
				
				if(Input.GetMouseButtonDown(1)){
					beginTouchTimeSecondTouch = Time.time;
					touchCamera = getTouchCamera(mousePos);
					// The strip x and startTouchPos at the press let the pan below keep a
					// left-button edit's anchor in step with the moving strip.
					stripPosTemp = strip.position.x ;
					origstartTouchPos = startTouchPos;
					audioManager.StartTimelineMove = true;
					if(touchCamera == stripCamera){//mini strip touched
						miniStripMode = true;
						if(pianoCamera.enabled == true){
							// Scrubbing with the right button hides the piano view and sets the
							// timeline bars to alpha 0.75. The piano view is restored on the first
							// frame with no button held.
							enablePianoCamera(false);
							whiteTimeline.color = new Color(whiteTimeline.color.r, whiteTimeline.color.g, whiteTimeline.color.b, 0.75f);
							blackTimeline.color = new Color(blackTimeline.color.r, blackTimeline.color.g, blackTimeline.color.b, 0.75f);
						}

						notePos = stripCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,stripCamera.transform.position.y));
						zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						timeLineTarget.position = new Vector3(notePos.x, timeLineTarget.position.y, timeLineTarget.position.z);
						timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-1,audioManager.stripMax), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						strip.position = new Vector3(strip.position.x + (myCamera.transform.position.x - timeLineTarget.position.x), strip.position.y, strip.position.z);
					}
					else{
						MoveStrip = true;
						if(touchCamera == myCamera){
							startMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
							moveStripOffset = startMoveTouchPos - strip.position;
						}
						else if(touchCamera == zoomCamera){
							startMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
							startZoomPos = zoomCamera.transform.position;
							moveStripOffset = zoomCamera.transform.position - startMoveTouchPos;
						}
					}
				}
				
				if(!Input.GetMouseButtonDown(1)){
					
					audioManager.StartTimelineMove = false;
					if(miniStripMode == true){

						notePos = stripCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,stripCamera.transform.position.y));
						zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						timeLineTarget.position = new Vector3(notePos.x, timeLineTarget.position.y, timeLineTarget.position.z);
						timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-0.8f,audioManager.stripMax+0.4f), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						strip.position = new Vector3(strip.position.x + (myCamera.transform.position.x - timeLineTarget.position.x), strip.position.y, strip.position.z);
				
					}
					else if(MoveStrip == true){
						if(touchCamera == myCamera){
							currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
			
							strip.position = new Vector3((currentMoveTouchPos - moveStripOffset).x, strip.position.y, strip.position.z);
							// The anchor shifts by the same amount as the strip. For example, if
							// the strip moved from 5 to 3, startTouchPos.x drops by 2.
							startTouchPos.x = origstartTouchPos.x - (stripPosTemp - strip.position.x);
						}
						else if(touchCamera == zoomCamera){
							currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
							zoomCamera.transform.position = new Vector3(startZoomPos.x + (startMoveTouchPos - currentMoveTouchPos).x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
							
						}
					}
				}
				
						
					
				if(Input.GetMouseButtonUp(1) ){
					
					
					if(touchCamera == myCamera) currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
					else if(touchCamera == zoomCamera) currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
					// A right click whose squared movement is below 0.05 (about 0.22 units) clears
					// the selection.
					if(Mathf.Abs((startMoveTouchPos - currentMoveTouchPos).sqrMagnitude) < 0.05f)  audioManager.clearSelection(14);
					
					
					resetButtonInternals();
					audioManager.UpdateNoteDisplay();
					
				}
			}
			if(Input.GetMouseButton(2)) {//middle mouse button
					mousePos = Input.mousePosition;
					ray = touchCamera.ScreenPointToRay(mousePos);
					
					if(zoomCameraPhone.enabled == true){
						zoomCameraPhone.enabled = false;
						zoomCameraPhoneObjects.gameObject.SetActive(false);
					}
					if(zoomCameraTablet.enabled == true){
						zoomCameraTablet.enabled = false;
						zoomCameraTabletObjects.gameObject.SetActive(false);
					}
				
				// A middle press on the mini strip steps the timeline by one increment: forward
				// normally, or back with Shift held.
				if(Input.GetMouseButtonDown(2)){
					beginTouchTimeSecondTouch = Time.time;
					touchCamera = getTouchCamera(mousePos);
					stripPosTemp = strip.position.x ;
					origstartTouchPos = startTouchPos;
					audioManager.StartTimelineMove = true;
					if(touchCamera == stripCamera){//mini strip touched
						//if shift is pressed
						if(!Input.GetKey(KeyCode.LeftShift) &&  !Input.GetKey(KeyCode.RightShift)){
							audioManager.MoveTimelineByIncrement(1);
						}
						else{
							audioManager.MoveTimelineByIncrement(-1);
						}
					}
					else{
						// MoveStripB does not pan. Later frames put the timeline directly under
						// the pointer.
						MoveStripB = true;
						if(touchCamera == myCamera){
							startMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
							moveStripOffset = startMoveTouchPos - strip.position;
						}
						else if(touchCamera == zoomCamera){
							startMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
							startZoomPos = zoomCamera.transform.position;
							moveStripOffset = zoomCamera.transform.position - startMoveTouchPos;
						}
						pianoManager.activateOneKey(-1);
					}
				}
				
				if(!Input.GetMouseButtonDown(2)){
					
					audioManager.StartTimelineMove = false;
					if(miniStripMode == true){

						notePos = stripCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,stripCamera.transform.position.y));
						zoomCamera.transform.position = new Vector3(notePos.x, zoomCamera.transform.position.y, zoomCamera.transform.position.z);
						timeLineTarget.position = new Vector3(notePos.x, timeLineTarget.position.y, timeLineTarget.position.z);
						timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-0.8f,audioManager.stripMax+0.4f), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						strip.position = new Vector3(strip.position.x + (myCamera.transform.position.x - timeLineTarget.position.x), strip.position.y, strip.position.z);
				
					}
					else if(MoveStripB == true){
						if(touchCamera == myCamera){
							currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
							
							// A jump of more than 2 units sets StartTimelineMove, and the position
							// is then clamped to [-0.8, stripMax + 0.4].
							if(Mathf.Abs(timeLineTarget.position.x - currentMoveTouchPos.x) > 2) audioManager.StartTimelineMove = true;
							timeLineTarget.position = new Vector3(currentMoveTouchPos.x, timeLineTarget.position.y, timeLineTarget.position.z);
							timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-0.8f,audioManager.stripMax+0.4f), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						}
						else if(touchCamera == zoomCamera){
							// In the zoom view, the pointer is converted with the zoom camera
							// itself, unlike right-button panning.
							currentMoveTouchPos = zoomCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,zoomCamera.transform.position.y));
							if(Mathf.Abs(timeLineTarget.position.x - currentMoveTouchPos.x) > 2) audioManager.StartTimelineMove = true;
							timeLineTarget.position = new Vector3(currentMoveTouchPos.x, timeLineTarget.position.y, timeLineTarget.position.z);
							timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-0.8f,audioManager.stripMax+0.4f), timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
						}
					}
				}
				
						
					
				if(Input.GetMouseButtonUp(2) ){
					if(touchCamera == myCamera) currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));
					else if(touchCamera == zoomCamera) currentMoveTouchPos = myCamera.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,myCamera.transform.position.y));

					if(Mathf.Abs((startMoveTouchPos - currentMoveTouchPos).sqrMagnitude) < 0.05f)  audioManager.clearSelection(14);

					resetButtonInternals();
					audioManager.UpdateNoteDisplay();
					
				}
				// The highlighted piano key is cleared on every frame the middle button is held.
				if(pianoCamera.enabled == true) pianoManager.activateOneKey(-1);
			}

			
			
			// lastMousePos is recorded only on touch frames. The next gesture's movement is
			// measured from here.
			lastMousePos = Input.mousePosition;
		 }
		 else{
		 
		 	
			// With no button held, pending temporary selections are baked and the hold timer is
			// reset. The piano view is restored if piano mode is on.
			if(audioManager.needsBakeTemp == true) audioManager.bakeTempSelections();
			stationeryTimer = 0;
			
		 	if(pianoModeActive == true && pianoCamera.enabled == false) enablePianoCamera(true);
			if(pianoCamera.enabled == true && isPlaying == false){
				// A note just created from the piano is deselected and its key cleared after a
				// delay. Otherwise, after a timeline drag, the key for the first selected note's
				// pitch is lit.
				if(audioManager.noteThatWasJustCreatedByPianoValid == 1){
					audioManager.noteThatWasJustCreatedByPiano.isSelected = false;
					audioManager.noteThatWasJustCreatedByPiano.updateHighlightColor(audioManager.noteIndicatorColor,audioManager.noteHighlightColor,audioManager.warningDeleteColor,false);
					audioManager.noteThatWasJustCreatedByPianoValid = 0;
					StartCoroutine(pianoManager.activateOneKeyDelayed(-1));
				}
				else if(MoveTimeline == true){
					movedNotes = audioManager.getSelected();
					if(movedNotes.Count > 0 )pianoManager.activateOneKey(movedNotes[0].pitch);
					else pianoManager.activateOneKey(-1);
				}
				
				
				if(audioManager.didPianoNote == true){
					whiteTimeline.color = new Color(whiteTimeline.color.r, whiteTimeline.color.g, whiteTimeline.color.b, 0.75f);
					blackTimeline.color = new Color(blackTimeline.color.r, blackTimeline.color.g, blackTimeline.color.b, 0.75f);
					audioManager.didPianoNote = false;
				
				}
			}
			
				
			// These gesture flags live from a press until the first frame with no button held.
			// Every new gesture therefore starts from cleared state.
			MoveTimeline = false;
			NotesTouch = false;
			MoveStrip = false;
			MoveStripB = false;
			didAddNote = false;
			didGrabNote = false;
			selectionActionIsValidNow = false;
			miniStripMode = false;
			AdjustPlaybackSpeed = false;
			doingRipple = false;
			didMouseDownOnStripTip = false;
			audioManager.isMovingNote = false;
			if(zoomCameraPhone.enabled == true){
				zoomCameraPhone.enabled = false;
				zoomCameraPhoneObjects.gameObject.SetActive(false);
			}
			if(zoomCameraTablet.enabled == true){
				zoomCameraTablet.enabled = false;
				zoomCameraTabletObjects.gameObject.SetActive(false);
			}
		
			
			
			// The scrub check runs once per gesture, on the first idle frame after one.
			if(needsScrubTest == true){
					pianoManager.activateOneKey(-1);
					makeSureScrubIsOnScreen();
				needsScrubTest = false;
			}
			// Duplicate notes are cleaned up only when not playing, using the block count cast to
			// int.
			if(audioManager.currentStrip.notesNeedCleanup == true && isPlaying == false){
				audioManager.currentStrip.removeDuplicateNotes((int)audioManager.stripBlockCount);
				audioManager.UpdateNotesByPosition(audioManager.currentStrip);
			}
			// The selection rectangle's active flag is cleared on every frame with no button held.
			audioManager.selectionScript.isActive = false;
			
			// A pending undo snapshot is stored with the current ActiveUndoObject.
			if(audioManager.isUndoCreateActive) audioManager.storeRedo(ActiveUndoObject,56);
			
		}
	}
}
