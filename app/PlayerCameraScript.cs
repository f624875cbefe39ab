/*
 * Drives a music-box player screen: it loads a strip either from local data or from the web,
 * builds pins on a cylinder from the strip's notes, and turns mouse clicks on layer-20 buttons
 * into play, rewind, loop, close and edit actions. InitPlayer is the entry coroutine: it preloads
 * resources, resets state through InitPlayerInitial, then calls setupPins. After that, Update runs
 * each frame, but only while touchManager.isPlaying is true. Flags such as haveSetStripData,
 * movingPins and isUpdatingShadowPos keep one-time work from repeating and stop coroutines from
 * running twice at once. Tines vibrate through animateTine, and updateShadowPos moves a shadow
 * object each frame while playing.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;


[System.Serializable]
public class PlayerCameraScript : MonoBehaviour{
	public RaycastHit[] hits;
	public RaycastHit hit;
	public Touch evt;
	Ray ray;
	public TouchManager touchManager;
	public AudioManager audioManager;
	public Camera loadCamera;
	/// <summary>
	/// Set on mouse press to the FileLoadScript under the cursor. A release triggers an action only
	/// when it lands on this same object, and the field is cleared after every release.
	/// </summary>
	public FileLoadScript startHitObject;
	public FileLoadScript hitscript;
	public FileLoadScript hitFileLoadScript;
	public Vector3 startMovingPos;
	public Vector3 movePos;
	public Vector3 SmovePos;
	public Vector3 slideStartPos;
	public Transform loadSlider;
	public GameObject previewButton;
	public GameObject loopButton;
	public GameObject editButton;
	public GameObject closeButton;
	
	public float screenTop;
	public float screenBottom;
	
	public StickToEdge[] stickList;
	
	public int urlSplitCount;
	
	/// <summary>
	/// Entries may be null; preloadResources and unloadResources skip them.
	/// </summary>
	public LoadMyResources[] playerResourceObjects;
	
	static public Array fileLoadGOs;
	public int i;
	
	
	// strip dependant
	public float lowerRange = 28.27729f;
	/// <summary>
	/// While these two defaults are equal, the clamp in Start forces loadSlider's local z to
	/// exactly 28.27729, whatever it was before.
	/// </summary>
	public float upperRange = 28.27729f;
	
	public FileLoadScript currentActiveObject;
	public GameObject currentActiveGameObject;
	public GameObject touchedGOForHighlight;
	
	static public float openTime;
	
	static public float StripProggression;
	static public float StripSpeed;
	static public bool AutoPlay;
	
	public Vector3 mousePos;
	public Transform handlePivot;
	public Transform rotationTarget;
	public Transform endHandle;
	public TextMesh  stripNameText;
	public TextMesh  stripAuthorText;
	public TextMesh  stripNoteText;
	public TextMesh  striMessageText;
	
	public bool haveSetStripData;
	
	public float zoffset;
	public int numTouches;
	public HandleTurn handleTurn;
	public Transform pinPrefab;
	
	/// <summary>
	/// Holds the pin Transforms created by setupPins. cleanupPins destroys and empties it, and
	/// movePinsIntoPosition walks it in order.
	/// </summary>
	public Array pinsArray;
	public Transform mainCylinder;
	public Transform pinsHolder;
	
	public Transform upperPitch;
	public Transform lowerPitch;
	
	public float cylOffset = 2.68f;
	
	public bool haveSetupPins;
	
	public Transform[] tines;
	/// <summary>
	/// Rest height of each tine, captured in Start so that animTine can return a tine to it
	/// exactly.
	/// </summary>
	public float[] tineBases;
	public float tineOffset = 0.08f;
	public float waitOffset = 0.1f;
	
	public bool haveMovedPinsIntoPosition;
	public bool movingPins;
	
	public Transform shadowObjectMain;
	public Transform shadowObjectSecondary;
	
	public Transform[] shadowMain;
	public Transform[] shadowSecondary;
	
	public bool isUpdatingShadowPos;
	
	public Transform lighter;
	public Transform handle;
	public RaycastHit hitter;
	public Ray rayer;
	
	
	public PlayerCameraScript () {
	}
	
	public void Start () {
		// Created only when absent, so pins already listed are kept.
		if(pinsArray == null){ pinsArray = new Array(); };
		
		haveMovedPinsIntoPosition = false;
		
		// Must be filled before any animTine call, because animTine reads tineBases by index.
		tineBases = new float[ tines.Length];
		
		
		var tineCount = 0;
		foreach (Transform tine in tines) {
			tineBases[tineCount] = tine.position.y;
			tineCount += 1;
		}
		
		// getScreenEdgePosition packs (left x, bottom z, right x, top z), so w and y give the top
		// and bottom world z.
		Vector4 getpos = getScreenEdgePosition();
	
		screenTop 	 = getpos.w;
		screenBottom = getpos.y;
		
		if (loadSlider) {
			float sy = Mathf.Clamp(loadSlider.localPosition.z, lowerRange, upperRange);
			Vector3 pos = loadSlider.localPosition;
			pos.z = sy;
        	loadSlider.localPosition = pos;
        }
        InitButtons();
	}
	
	// START
	public bool InitButtons () {
		return true;
	}
	
	public void updateStickToEdges () {
		foreach (StickToEdge stk in stickList) {
			stk.DoStick();
		}
	}
	public void preloadResources () {
		// The field i serves as the loop counter, so it is left at the array length afterwards.
		for (i = 0; i < playerResourceObjects.Length; i ++) {
	    	if (playerResourceObjects[i])playerResourceObjects[i].LoadResourcesNow();
	  	}
	}
	public void unloadResources () {
		for (i = 0; i < playerResourceObjects.Length; i ++) {
	    	if (playerResourceObjects[i])playerResourceObjects[i].UnLoadResourcesNow();
	  	}
	}
	
	
	/// <summary>
	/// Resets per-strip state. Pins are destroyed and the flags cleared so that setupPins and the
	/// strip text in Update run again. The shadow coroutine is started here, and it returns at once
	/// if one is already running.
	/// </summary>
	public void InitPlayerInitial () {
		touchManager.rewindTimeline();
		cleanupPins();
		
		haveMovedPinsIntoPosition = false;
		haveSetupPins = false;
		haveSetStripData = false;
		StartCoroutine(updateShadowPos());
		urlSplitCount = 0;
		handleTurn.Init();
		touchManager.rewindTimeline();
		
		updateStickToEdges();
		
	}
	
	public void finishWithPlayer () {
		unloadResources();
	}
	
	/// <summary>
	/// Picks the load source from touchManager.urlData. An empty value, or one that does not split
	/// on '?' into exactly two parts, loads the current local strip; otherwise the text after the
	/// '?' is the web key. Example: "abc?xyz" gives two parts and key "xyz", while "a?b?c" gives
	/// three parts and loads locally.
	/// </summary>
	public   System.Collections.IEnumerator InitPlayer (bool isSocialPreview, string nameOverride){
		preloadResources();
		InitPlayerInitial();
		
		if(touchManager.urlData != string.Empty) {
			string[] splitName = touchManager.urlData.Split('?');
			urlSplitCount = splitName.Length;
		}
		// do we grap from resources or the web ??
		if(touchManager.urlData == string.Empty || urlSplitCount != 2) {
			AudioManager.waitingForStripLoad = false;
			stripAuthorText.text = string.Empty;
			stripNoteText.text = string.Empty;
			striMessageText.text = string.Empty;
		
			// The bool results of InitButtons and setupPins are yielded. The pins are therefore
			// built synchronously, and the coroutine resumes on a later frame.
			yield return InitButtons();
			yield return setupPins();
			
			if(isSocialPreview){	
				stripNameText.text = nameOverride;	
			} else {
				stripNameText.text = touchManager.audioManager.currentStrip.name;
			}
		} else {
			
			string[] splitName2 = touchManager.urlData.Split('?');
			
			string uniqueKey = splitName2[splitName2.Length-1];
			touchManager.lastUniqueKeyLoaded = uniqueKey;
			
			// An empty key, as from "abc?", skips loading and leaves urlData set.
			if(uniqueKey != string.Empty){
		        yield return StartCoroutine(touchManager.audioManager.LoadStripFromWeb(uniqueKey));
		        yield return InitButtons();
		        yield return setupPins();
		        
		        // The edit button's parent is shown only when the loaded strip permits web
		        // editing.
		        if(touchManager.audioManager.allowWebEditing == true) {editButton.transform.parent.gameObject.SetActive(true);
		        }else{editButton.transform.parent.gameObject.SetActive(false);}
		        
		        // Auto-play waits half a second after the pins are built before it starts the
		        // timeline.
		        if(touchManager.audioManager.currentStrip.autoPlayPublish == 1){
		        	yield return new WaitForSeconds(0.5f);	
		        	touchManager.doTimelinePlay = true;
					
		        	StartCoroutine(touchManager.PlayTimeline());
		        	URLreporting.havedone = "true";
		        }
		        
		        // Clearing urlData and the saved "url" preference stops the same link from loading
		        // again on the next InitPlayer.
		        touchManager.urlData = string.Empty;
				PlayerPrefs.SetString("url", string.Empty);
			}
		}
	}
	
	
	
	/// <summary>
	/// Greys the button to 0.45 for one frame plus 0.4 seconds, then sets it back to white.
	/// </summary>
	public   System.Collections.IEnumerator  flashButton (GameObject button){
		var cscript = (SetVColor)button.GetComponent(typeof(SetVColor));
		 		cscript.setColor = new Color(0.45f,0.45f,0.45f);
		 		cscript.doColor  = true; 
		yield return null;
		yield return new WaitForSeconds(0.4f);
		 		cscript.doColor = true;
		 		cscript.setColor = new Color(1,1,1);
	}
	
	/// <summary>
	/// The colours used across these helpers are white for off, grey 0.45 for pressed, and green
	/// (0.11, 0.8, 0) for an active preview or loop.
	/// </summary>
	public void turnOffButton (GameObject button) {
		var cscript = (SetVColor)button.GetComponent(typeof(SetVColor));
		if(cscript){
			cscript.doColor = true;
			cscript.setColor = new Color(1,1,1);
		}
	}
	public void turnOnButton  (GameObject button) {
		var cscript = (SetVColor)button.GetComponent(typeof(SetVColor));
		if(cscript){
			cscript.doColor = true;
			cscript.setColor = new Color(0.45f,0.45f,0.45f);
		}
	}
	
	public void turnOnPreview  (GameObject button) {
		var cscript = (SetVColor)button.GetComponent(typeof(SetVColor));
		if(cscript){
		
			cscript.doColor = true;
			cscript.setColor = new Color(0.11f,0.8f,0);
		}
	}
	
	public void turnOffPreview (GameObject button) {
		var cscript = (SetVColor)button.GetComponent(typeof(SetVColor));
		cscript.doColor = true;
		cscript.setColor = new Color(1,1,1);
	}
	
	
	// UPDATE
	
	public void Update () {
		if(!touchManager.isPlaying) return;
		
		// While a strip is still loading, the text fields show only a wait message.
		// haveSetStripData is cleared so the strip's own text is written once loading ends.
		if (AudioManager.waitingForStripLoad){
			stripNameText.text = "Please be patient, loading music...";
			stripAuthorText.text = string.Empty;
			striMessageText.text =  string.Empty;
			stripNoteText.text = string.Empty;
			haveSetStripData = false;
			return;
		}
		
		updateButtons();
		touchedGOForHighlight = null;
		
		// Escape takes the same path as the Close button.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			//	rewind
			Rewind();
			audioManager.StartTimelineMove = true;
			touchManager.doTimelinePlay    = false;
			TouchManager.playerResult = "JustClosed";
		} else {
		
			// Runs once per loaded strip. Empty credits, or credits of "anonymous", leave the
			// author text unchanged.
			if(haveSetStripData == false) {	
				
				
				if(touchManager.audioManager.currentStrip.name == string.Empty) stripNameText.text = string.Empty; else stripNameText.text  = touchManager.audioManager.currentStrip.name;
				if(touchManager.audioManager.currentStrip.credits != string.Empty &&  touchManager.audioManager.currentStrip.credits != "anonymous") stripAuthorText.text = touchManager.audioManager.currentStrip.credits;
				striMessageText.text = touchManager.audioManager.buildMessageTextOfCorrectWidth (touchManager.audioManager.currentStrip.info , striMessageText, 6) ;
				
				
				
				
				haveSetStripData = true;
			}
				
			
			
			// The press raycast hits only layer 20 within 200 units. An object counts as a button
			// only if its collider's parent carries a FileLoadScript.
			if(Input.GetButtonDown("MouseClick")) {
				
				mousePos = Input.mousePosition;
				ray = this.loadCamera.ScreenPointToRay(mousePos); 
				
				if (Physics.Raycast(ray, out hit, 200.0f, 1 << 20)){
					if(hit.collider.transform.parent){
						hitscript =   (FileLoadScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(FileLoadScript));
						
						if(hitscript) touchedGOForHighlight = hit.collider.gameObject;
					}
				}
			
				startMovingPos = mousePos;
				// Uses the camera's height as the depth when converting the press point to world
				// space.
				SmovePos = loadCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y,  this.loadCamera.transform.position.y));
				slideStartPos = loadSlider.localPosition;
				
				if (Physics.Raycast(ray, out hit, 200.0f, 1 << 20)){
					if(hit.collider.transform.parent){
						hitscript =   (FileLoadScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(FileLoadScript));
						if(hitscript) startHitObject = hitscript;
					}
				}
			
			 
			}
			
			if(Input.GetMouseButton(0)) {
				movePos = loadCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y,  this.loadCamera.transform.position.y));
				
				
				mousePos = Input.mousePosition;
				ray = this.loadCamera.ScreenPointToRay(mousePos); 
				
				// While a press that began on the "Rotate" object is held, rotationTarget follows
				// the cursor at the same distance from the camera as endHandle.
				if(startHitObject && startHitObject.filename == "Rotate") rotationTarget.transform.position = loadCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y,  (endHandle.transform.position - this.loadCamera.transform.position).magnitude));
				
			
			}
			
			// Release acts only when the ray hits the same FileLoadScript the press started on, so
			// dragging off a button cancels it.
			if(Input.GetMouseButtonUp(0)){
				if (Physics.Raycast(ray, out hit, 200.0f, 1 << 20)){
					if(hit.collider.transform.parent){
			        	hitscript =   hit.collider.transform.parent.gameObject.GetComponent(typeof(FileLoadScript)) as FileLoadScript;
				        if(hitscript && startHitObject == hitscript){
				        	
				        	// "Play" toggles. When playing, it sets StartTimelineMove, clears
				        	// doTimelinePlay and turns the button white; otherwise it turns the
				        	// button green and starts PlayTimeline.
				        	if(hitscript.filename == "Play") {if(touchManager.doTimelinePlay == true){ audioManager.StartTimelineMove = true; touchManager.doTimelinePlay = false; turnOffPreview (hit.collider.gameObject);}else{ turnOnPreview(hit.collider.gameObject); touchManager.doTimelinePlay = true; StartCoroutine( touchManager.PlayTimeline()); }}
				        	// Same reset as Rewind, except that handleTurn.otherGear keeps its
				        	// angle.
				        	if(hitscript.filename == "Rewind") {
				        		touchManager.rewindTimeline();
				        		
				        		var tangle = 0;
								Vector3 pivotAngles = handlePivot.localEulerAngles;
								pivotAngles.z = tangle;
								handlePivot.localEulerAngles = pivotAngles;
				        		
				        		handleTurn.rotationTarget.position = handleTurn.endHandle.position;
				        		var rotPos = -3.906377f;
								Vector3 targetPosition = handleTurn.rotationTarget.localPosition;
								targetPosition.y = rotPos;
								handleTurn.rotationTarget.localPosition = targetPosition;
								
								handleTurn.rotationMultiplier = 0;
								handleTurn.lastzrotation = 0;
				        		
				        	};
				        	
				        	if(hitscript.filename == "Loop")  ToggleLoop();
				        	
				        	// "Close" and "Edit" both rewind and stop play. They differ only in
				        	// the playerResult value left on TouchManager.
				        	if(hitscript.filename == "Close") {
				        		Rewind();
				        		
				        		audioManager.StartTimelineMove = true;
				        		touchManager.doTimelinePlay    = false;
								TouchManager.playerResult = "JustClosed";
				        	}
				        	
				        	if(hitscript.filename == "Edit") {
				        		Rewind();
				        		audioManager.StartTimelineMove = true;
				        		touchManager.doTimelinePlay    = false; 	        		
								TouchManager.playerResult = "DoEdit";
				        	}
				        	
				        }
						
				        
			        }
			    }
		        startHitObject = null;
			}
		}
	}
	
	/// <summary>
	/// Puts the crank back to its start. The timeline is rewound, and the pivot and
	/// handleTurn.otherGear are set to z angle 0. rotationTarget is moved onto endHandle and then
	/// to local y -3.906377, and handleTurn's rotation tracking is zeroed.
	/// </summary>
	public void Rewind () {
		touchManager.rewindTimeline();	
			
			var tangle = 0f;
			Vector3 pivotAngles = handlePivot.localEulerAngles;
			pivotAngles.z = tangle;
			handlePivot.localEulerAngles = pivotAngles;
			
			handleTurn.rotationTarget.position = handleTurn.endHandle.position;
    		
    		var rotPos = -3.906377f;
			Vector3 targetPosition = handleTurn.rotationTarget.localPosition;
			targetPosition.y = rotPos;
			handleTurn.rotationTarget.localPosition = targetPosition;
			
			handleTurn.rotationMultiplier = 0;
			handleTurn.lastzrotation = 0;
			
			var tangle2 = 0;
			Vector3 gearAngles = handleTurn.otherGear.localEulerAngles;
			gearAngles.z = tangle2;
			handleTurn.otherGear.localEulerAngles = gearAngles;
			
	}
	
	public void ToggleLoop () {
		// Any doLoop value other than 1 becomes 1.
		if(touchManager.audioManager.currentStrip.doLoop == 1) touchManager.audioManager.currentStrip.doLoop = 0; else touchManager.audioManager.currentStrip.doLoop = 1;
	}
	
	
	/// <summary>
	/// Called every frame from Update. The preview and loop buttons therefore show green exactly
	/// while their state is on, and the edit button stays white.
	/// </summary>
	public void updateButtons () {
		turnOffButton(editButton); 
		if(touchManager.doTimelinePlay == true) turnOnPreview(previewButton);  else  turnOffPreview(previewButton);
		if(touchManager.audioManager.currentStrip.doLoop == 1) turnOnPreview(loopButton); else  turnOffPreview(loopButton);
	}
	
	
	public Vector4 getScreenEdgePosition () {
		var originalCamerayPos = this.loadCamera.transform.position.y;
			var bottomLeft = loadCamera.ViewportToWorldPoint(new Vector3(0, 0, originalCamerayPos));
			var topRight = loadCamera.ViewportToWorldPoint(new Vector3(1, 1, originalCamerayPos));
			return new Vector4(bottomLeft.x, bottomLeft.z, topRight.x, topRight.z);
	}
	
	  
	/// <summary>
	/// Places one pin for each note that is neither deleted nor inactive. The note's time sets the
	/// pin's angle around mainCylinder, and its pitch sets its z between lowerPitch and upperPitch.
	/// The cylinder is held at euler (360, 180, 180) while the pins are made, and its local
	/// rotation is zeroed afterwards.
	/// </summary>
	public bool setupPins () {
		haveSetupPins = false;
		AudioManager.stripLength = audioManager.getEndTimeRange();
		var  stripLength = touchManager.audioManager.getEndTimeRange();
		
		var startAngles = new Vector3(360, 180, 180);
		var startRot = mainCylinder.rotation;
		startRot.eulerAngles = startAngles;
		mainCylinder.rotation = startRot;
		
		foreach (Note note in touchManager.audioManager.currentStrip.noteArray) {
			
			if(note.isDeleted == true) continue;
			if(!note.isActive) continue;
			
			float pitchMaxi = 25.0f;
			// The pitch scale is 25 by default, 34 for strip size 20 and 29 for size 30.
			// Mathf.Lerp clamps its factor, so higher pitches sit at upperPitch.
			if(TouchManager.currentStripSize == 20) pitchMaxi = 34; else if(TouchManager.currentStripSize == 30) pitchMaxi = 29;
			// calc pitch placement
			float pinLocPitch =  Mathf.Lerp(lowerPitch.position.z, upperPitch.position.z, note.pitch/pitchMaxi);
			// Converts to radians minus the note's fraction of the strip times 360. Example: a
			// note a quarter of the way along gives -90 degrees, about -1.5708 radians. With the
			// default cylOffset, calcX is then -2.68 and calcY is 0, placing the pin 2.68 below
			// the cylinder centre in y.
			var radOffset = 0.017453292f*-((note.time/stripLength) *360f);
			
			var calcX = Mathf.Sin(radOffset) * cylOffset;
			var calcY =  Mathf.Cos(radOffset) * cylOffset;
			Vector3 pos = mainCylinder.position;
			pos.x = pos.x + calcY;
			pos.y = pos.y + calcX;
			// The pin faces outward from the cylinder axis, and that facing is the forward
			// direction movePinsIntoPosition pushes along. z is set only afterwards, so the facing
			// depends on the x and y offset alone.
			var quat =  Quaternion.LookRotation (pos - mainCylinder.position, mainCylinder.up);
			pos.z = pinLocPitch;
			Transform newPin = (Transform)Instantiate(pinPrefab,  pos, quat);
			newPin.name = note.pitch.ToString() + " " +   radOffset.ToString();
			
			
			
			newPin.parent = pinsHolder;
			pinsArray.Add(newPin);
			
			
		}
		Vector3 newAngles = new Vector3(0,0,0);
		var rot = mainCylinder.localRotation;
        rot.eulerAngles = newAngles;
        mainCylinder.localRotation = rot;
        
		haveSetupPins = true;
		return true;
		
	}
	
	public void cleanupPins () {
		
		if(pinsArray != null && pinsArray.length > 0) {
			// Unity defers Destroy to the end of the frame even with zero delay. The list is
			// emptied right away.
			foreach (Transform pin in pinsArray)  Destroy(pin.gameObject, 0);
			pinsArray.Clear();
		}
		
	}
	
	/// <summary>
	/// Maps a note index to a tine. Size 15 uses the index directly; size 20 scales it by 25/35 and
	/// size 30 by 25/29, both truncated and clamped to 0..25; other sizes animate nothing. Example:
	/// index 14 on size 20 gives 10, and index 29 on size 30 gives 25. Indices up to 25 need at
	/// least 26 tines.
	/// </summary>
	public void animateTine (int whichTine) {
		int newTineIndex;
		if(TouchManager.currentStripSize == 15) StartCoroutine ( animTine(tines[whichTine], whichTine)); else
		if(TouchManager.currentStripSize == 20) {
			newTineIndex = (int)Mathf.Clamp((whichTine/35f)*25, 0, 25);
			StartCoroutine ( animTine(tines[newTineIndex], newTineIndex));
		} else
		if(TouchManager.currentStripSize == 30) {
			newTineIndex = (int)Mathf.Clamp((whichTine/29f)*25, 0, 25);
			StartCoroutine ( animTine(tines[newTineIndex], newTineIndex));
		}
	}
	
	
	/// <summary>
	/// Shakes a tine about its rest height with amplitudes of tineOffset times 1, 0.9, 0.6, 0.4 and
	/// 0.2, each up then down, holding each for waitOffset. It then returns the tine to tineBases.
	/// With the defaults that is ten 0.1-second waits, about one second in total, moving up to 0.08
	/// units.
	/// </summary>
	public   System.Collections.IEnumerator animTine (Transform tine, int which) {
		var basepos = tineBases[which];
		Vector3 pos = tine.position;
		pos.y = basepos+tineOffset;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos-tineOffset;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos+tineOffset*0.9f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos-tineOffset*0.9f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos+tineOffset*0.6f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos-tineOffset*0.6f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos+tineOffset*0.4f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos-tineOffset*0.4f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos+tineOffset*0.2f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = basepos-tineOffset*0.2f;
		tine.position = pos;
		
		yield return new WaitForSeconds(waitOffset);
		
		pos = tine.position;
		pos.y = tineBases[which];
		tine.position = pos;
		
	}
	
	/// <summary>
	/// Slides every pin 0.43 units along its forward direction. prog grows by 1.5 per second, so
	/// the move takes about two thirds of a second, and Vector3.Lerp clamps the last step onto the
	/// target. basePos and targetPos follow pinsArray's order, so cnt indexes both.
	/// </summary>
	public   System.Collections.IEnumerator movePinsIntoPosition () {
	
		if(movingPins == true)yield break;
		movingPins = true;
		
		var basePos 	 = new Array();
		var targetPos    = new Array();
		
		float cnt = 0;
		foreach (Transform trm in pinsArray) {
			basePos.Add(trm.position);
			targetPos.Add(trm.position + trm.forward*0.43f);
		}	
		float prog = 0;
		while(prog < 1) {
				prog += Time.deltaTime*1.5f;
				cnt = 0;
				foreach (Transform trm in pinsArray) {
					trm.position = Vector3.Lerp((Vector3)basePos[(int)cnt], (Vector3)targetPos[(int)cnt], prog);
					cnt += 1;
				}
				yield return null;
		}
		
		// The flag is set only if the player is still playing when the move ends.
		if(touchManager.isPlaying == true) haveMovedPinsIntoPosition = true;
		movingPins = false;
	}
	
	/// <summary>
	/// Each frame while playing, places shadowObjectMain where a ray from lighter through handle
	/// hits layer 22, lifted 0.2 in y. Its rotation and scale are blended between two of the four
	/// shadowMain transforms according to the pivot's z angle.
	/// </summary>
	public   System.Collections.IEnumerator updateShadowPos () {
		if(isUpdatingShadowPos == true) yield break;
		isUpdatingShadowPos = true;
		
		var planeProg = 0.0f;
		var prog = 0.0f;
		Transform mobjprev = null;
		
		Transform mobjnext = null;
		
		while (touchManager.isPlaying == true) {
			// get next and prev
			planeProg = (360 - handlePivot.rotation.eulerAngles.z)/90;
			planeProg %= 4;
			
			if(planeProg < 1) {
				prog = planeProg;
				mobjprev = shadowMain[0];
				mobjnext = shadowMain[1];
		
			} else if(planeProg < 2) {
				prog = planeProg-1;
				mobjprev = shadowMain[1];
				mobjnext = shadowMain[2];
				
			} else if(planeProg < 3) {
				prog = planeProg-2;
				mobjprev = shadowMain[2];
				mobjnext = shadowMain[3];
				
			} else if(planeProg < 4) {
				prog = planeProg-3;
				mobjprev = shadowMain[3];
				mobjnext = shadowMain[0];
				
			}
			
			     rayer = new Ray(lighter.position, handle.position -lighter.position);
			Debug.DrawRay(rayer.origin,rayer.direction);
				 // With no hit, the shadow keeps its last position but still receives the blended
				 // rotation and scale.
				 if(Physics.Raycast (rayer, out hitter, 10000, 1 << 22)) {
					shadowObjectMain.position = hitter.point;
					
					float sy = shadowObjectMain.position.y+0.2f;
					Vector3 pos = shadowObjectMain.position;
					pos.y = sy;
					
					shadowObjectMain.position = pos;
				
				}
			
			shadowObjectMain.rotation = Quaternion.Slerp(mobjprev.rotation, mobjnext.rotation, prog);
			shadowObjectMain.localScale = Vector3.Lerp(mobjprev.localScale, mobjnext.localScale, prog);
			
			yield return null;
		}
		
		// Cleared when playing stops, so the next InitPlayerInitial can start the loop again.
		isUpdatingShadowPos = false;
	}
}
