/*
 * Runs the file-loading screen. While touchManager.isLoading is set, Update reads the mouse,
 * scrolls loadSlider along local z within lowerRange..upperRange, and raycasts on layer 12 to find
 * FileLoadScript buttons. A button acts only when it is pressed and released over the same
 * FileLoadScript, and its filename picks the action: load, cancel, auto-save, delete or preview.
 * Loading, cancelling and auto-save end in setPickedFilename, which clears notes and unused assets
 * and then sets TouchManager.pickedFilename. Buttons are coloured through their SetVColor setColor
 * and doColor, and the turnOnCorrectPreviewButton coroutine repaints the seven preview slots every
 * frame from previewingString.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FileLoadCameraScript : MonoBehaviour
{
	public RaycastHit[] hits;	
	public RaycastHit hit;
	public Touch evt;
	private Ray ray;
	public TouchManager touchManager;
	public AudioManager audioManager;
	public ManageLoaderStrips manageLoaderStrips;
	
	public Camera loadCamera;
	
	public FileLoadScript startHitObject;		
	public FileLoadScript hitscript;
	public FileLoadScript hitFileLoadScript;
	
	public Vector3 startMovingPos = new Vector3( 0, 0, 0 );
	public Vector3 movePos = new Vector3( 0, 0, 0 );
	/// <summary>
	/// World point under the pointer at press; each drag frame measures its z offset from here.
	/// </summary>
	public Vector3 SmovePos = new Vector3( 0, 0, 0 );
	/// <summary>
	/// Slider local position at press. The drag offset is added to this rather than to the current
	/// position, so per-frame steps do not pile up.
	/// </summary>
	public Vector3 slideStartPos = new Vector3( 0, 0, 0 );
	public Transform loadSlider;
	
	public GameObject previewButton;
	public GameObject loadButton;
	public GameObject cancelButton;
	public GameObject AutoSaveLoadButton;

	public float screenTop;
	public float screenBottom;
	
	public int i = 0;

	[System.NonSerialized]
	public static UnityScript.Lang.Array fileLoadGOs;
	/// <summary>
	/// Scroll limits for loadSlider's local z. Both start equal, so the slider cannot move until
	/// Update widens upperRange for a list taller than the screen.
	/// </summary>
	public float lowerRange = 28.27729f;
	public float upperRange = 28.27729f;
	public FileLoadScript currentActiveObject;
	public GameObject currentActiveGameObject;
	/// <summary>
	/// Set by flashActuallyLoading and cleared by Init. While it is true, turnOnButton paints
	/// highlights green instead of grey.
	/// </summary>
	public bool actuallyLoading = false;
	
	/// <summary>
	/// The collider under the current press, or null; updateButtons highlights it.
	/// </summary>
	public GameObject touchedGOForHighlight;
	/// <summary>
	/// The button updateButtons last painted, kept so it can be whitened once the press ends.
	/// </summary>
	public GameObject lasttouchedGOForHighlight;
	
	/// <summary>
	/// The preview button now lit, or null.
	/// </summary>
	public GameObject previewGOobject;
	/// <summary>
	/// Filename being previewed, empty when none; turnOnCorrectPreviewButton reads it every frame.
	/// </summary>
	public string previewingString;
	
	[System.NonSerialized]
	public static float openTime = 0;
	
	public bool firstLog = false;
	
	/// <summary>
	/// 1 while the left button is held or on its release frame, else 0.
	/// </summary>
	public int numTouches = 0;
	
	/// <summary>
	/// Lets only one copy of the turnOnCorrectPreviewButton loop run at a time.
	/// </summary>
	private bool isTurnOnisRunning = false;
	
	public Color origColor;
	
	/// <summary>
	/// Each entry has DoStick called from Init.
	/// </summary>
	public StickToEdge[] stickList;
		
	public virtual void  Start ()
	{
		// getScreenEdgePosition packs (left x, bottom z, right x, top z), so w is the top edge and
		// y the bottom.
		Vector4 sizeSet = getScreenEdgePosition();
		screenTop = sizeSet.w;
		screenBottom = sizeSet.y;
		loadCamera.enabled = false;
		
		if( loadSlider )
			{
			var sliderPos = loadSlider.localPosition; 
			// With the default equal ranges this pins z to 28.27729.
			sliderPos.z = Mathf.Clamp(loadSlider.localPosition.z, lowerRange, upperRange); 
			loadSlider.localPosition = sliderPos;
			}
		
		// The loop exits at once if touchManager.isLoading is false or another copy is already
		// running.
		StartCoroutine(turnOnCorrectPreviewButton());
		
		turnOffLoaderButtons();
	}
	
	 /// <summary>
	 /// Paints the button grey, waits one frame plus 0.4 s, then paints it white.
	 /// </summary>
	 public IEnumerator  flashButton ( GameObject button  ){
		var cscript = button.GetComponent<SetVColor>();
		cscript.setColor = new Color(0.45f,0.45f,0.45f);
		cscript.doColor = true;
		yield return null;
		yield return new WaitForSeconds (0.4f);
		cscript.doColor = true;
		cscript.setColor = new Color(1,1,1);
	}
	
	/// <summary>
	/// Like flashButton but blue, and it sets actuallyLoading first, so later turnOnButton calls
	/// use green.
	/// </summary>
	public IEnumerator flashActuallyLoading( GameObject button ) {
		actuallyLoading = true;
		var cscript = button.GetComponent<SetVColor>();
		cscript.setColor = new Color(0,0.5f,1);
		cscript.doColor = true;
		yield return null;
		yield return new WaitForSeconds (0.4f);
		cscript.doColor = true;
		cscript.setColor = new Color(1,1,1);
	}
	
	/// <summary>
	/// Resets a button to white. Null is ignored, and a button without SetVColor only has its name
	/// printed.
	/// </summary>
	public void turnOffButton( GameObject button ) {
		if( !button ) { return; }
		var cscript = button.GetComponent<SetVColor>();
		if( cscript ) {
			cscript.doColor = true;
			cscript.setColor = new Color(1,1,1);
		} else {
			print( button.name );
		}
	}
	
	/// <summary>
	/// Stops preview playback and clears previewingString even when no preview button is lit; the
	/// lit button, if any, is whitened and forgotten.
	/// </summary>
	public void turnOffPreviewButton() {
		 previewingString = "";
		
		touchManager.doTimelinePreviewPlay = false;
		
		if( !previewGOobject ) { return; }
		var cscript = previewGOobject.GetComponent<SetVColor>();
		if( cscript ) {
			cscript.doColor = true;
			cscript.setColor = new Color(1,1,1);
		}
		previewGOobject = null;
	}

	/// <summary>
	/// Highlights a pressed button: green once a load has started, grey otherwise. Unlike
	/// turnOffButton it needs a non-null button with SetVColor.
	/// </summary>
	public void turnOnButton( GameObject button ) {
		var cscript = button.GetComponent<SetVColor>();
		cscript.doColor = true;
		if( actuallyLoading ) {
			cscript.setColor = new Color(0.2f, 0.8f, 0);
		} else { 
			cscript.setColor = new Color(0.45f,0.45f,0.45f);
		}
	}
	
	/// <summary>
	/// Red for one frame plus 0.4 s, then white; a null button does nothing.
	/// </summary>
	public IEnumerator flashDelete( GameObject button ) {
		if( button ) {
			var cscript = button.GetComponent<SetVColor>();
			cscript.doColor = true;
			cscript.setColor = new Color(1,0,0);
			yield return null;
			yield return new WaitForSeconds (0.4f);
			cscript.doColor = true;
			cscript.setColor = new Color(1,1,1);
		}
	}
	
	public  void turnOnPreview( GameObject button ) {
		var cscript = button.GetComponent<SetVColor>();
		cscript.doColor = true;
		cscript.setColor = new Color(0.2f, 0.8f, 0);
	}
	
	/// <summary>
	/// Does nothing unless the loader is open. Button colours refresh every frame, but input is
	/// read only from 0.25 s after openTime.
	/// </summary>
	public virtual void  Update (){
		
		if( !touchManager.isLoading ) { return; }
		
		updateButtons();
		
		if( Time.time < openTime + 0.25f ){
			return;
			}
		
		
		if( Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ) {
			numTouches = 1;
		} else {
			numTouches = 0;
		}
		
		// Escape does the same as the Cancel button: preview stops, strips 1 and 2 are cleared,
		// strip 0 becomes active and the centred strip's filename is saved as lastFileLoaded.
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			touchManager.doTimelinePreviewPlay = false;
			audioManager.clearStripNow( audioManager.currentStrips[1] );
			audioManager.clearStripNow( audioManager.currentStrips[2] );
			AudioManager.activeStripIndex = 0;
			previewingString = "";
			PlayerPrefs.SetString( "lastFileLoaded", manageLoaderStrips.loadedFilenameList[ manageLoaderStrips.centerStripIndex() ] );
			
			turnOffButton( cancelButton );
			StartCoroutine(setPickedFilename( "Cancel" ));
			
		}
		
		if(numTouches == 1)
		{
			var mousePos = Input.mousePosition;
			ray = loadCamera.ScreenPointToRay(mousePos);
			
			// On press, record the pointer and slider start and remember the button hit. A hit
			// collider whose parent has no FileLoadScript highlights nothing.
			if( Input.GetMouseButtonDown(0) ) {
				startMovingPos = mousePos;
				SmovePos = loadCamera.ScreenToWorldPoint( new Vector3(mousePos.x,mousePos.y, loadCamera.transform.position.y) );
				
				slideStartPos = loadSlider.localPosition;
				
				// Mask 4096 limits the ray to layer 12, up to 200 units.
				if (Physics.Raycast(ray, out hit, 200f, 4096)){
					
					hitscript = hit.collider.transform.parent.gameObject.GetComponent<FileLoadScript>();
					if( hitscript ) {
						startHitObject = hitscript;
						touchedGOForHighlight = hit.collider.gameObject;
					} else {
						touchedGOForHighlight = null;
					}
				} else {
					touchedGOForHighlight = null;
				}
			}
			
			// Runs on every held frame and on the release frame too, so taps and drags share the
			// slider code.
			if( !Input.GetMouseButtonDown(0) ) {
				movePos = loadCamera.ScreenToWorldPoint( new Vector3(mousePos.x,mousePos.y, loadCamera.transform.position.y) );
				
				var offSetDif = movePos - SmovePos;
				var zDif = offSetDif.z;
				
				
				// The list scrolls only when its rows, at 2.5 units each, exceed the screen height
				// less 1.3. Example: 10 files and a 15-unit screen give 25 > 13.7, so upperRange =
				// 28.27729 + 11.3 = 39.57729. Otherwise upperRange keeps its last value.
				if( touchManager.intFileCount * 2.5f > ((screenTop-screenBottom)-1.3f) ) {
					upperRange = lowerRange + (touchManager.intFileCount * 2.5f) - ((screenTop-screenBottom)-1.3f);
				}
				
				if (Physics.Raycast(ray, out hit, 200f, 4096)){
					hitscript = hit.collider.transform.parent.gameObject.GetComponent<FileLoadScript>();
					
					// The highlight holds only while the pointer stays on the button first
					// pressed; sliding off removes it.
					if( hitscript && hitscript == startHitObject ) {
						touchedGOForHighlight = hit.collider.gameObject;
					} else {
						touchedGOForHighlight = null;
					}
				} else { 
					touchedGOForHighlight = null;
				}
				
				
				// Clamping keeps the slider between lowerRange and upperRange however far the
				// pointer moves.
				var testPos = Mathf.Clamp(slideStartPos.z+zDif, lowerRange, upperRange);
				var tempSliderpos = loadSlider.localPosition;
				tempSliderpos.z = testPos;
				loadSlider.localPosition = tempSliderpos;
				
			}
			// A release acts only over the same FileLoadScript as the press, so a release after
			// dragging onto another button triggers nothing.
			if( Input.GetMouseButtonUp(0) ) {
				
				if (Physics.Raycast(ray, out hit, 200f, 4096)){
					
					hitscript = hit.collider.transform.parent.gameObject.GetComponent<FileLoadScript>();
					if( hitscript && startHitObject == hitscript ) {
						
						// The filename is saved as lastFileLoaded even when empty, but loading
						// starts only for a slot with a non-empty name.
						if( hitscript.filename == "LoadNow" ) {
							previewingString = "";
							StartCoroutine(flashActuallyLoading( hit.collider.gameObject ));
							
							audioManager.clearStripNow( audioManager.currentStrips[1] );
							audioManager.clearStripNow( audioManager.currentStrips[2] );
							AudioManager.activeStripIndex = 0;
							PlayerPrefs.SetString( "lastFileLoaded", manageLoaderStrips.loadedFilenameList[ hitscript.index ] );
							
							if( manageLoaderStrips.loadedFilenameList[ hitscript.index ] != "" ) {
								StartCoroutine(setPickedFilename( manageLoaderStrips.loadedFilenameList[ hitscript.index ] ));
							}
						} 
						else if( hitscript.filename == "Cancel" ) {
							touchManager.doTimelinePreviewPlay = false;
							audioManager.clearStripNow( audioManager.currentStrips[1] );
							audioManager.clearStripNow( audioManager.currentStrips[2] );
							AudioManager.activeStripIndex = 0;
							previewingString = "";
							PlayerPrefs.SetString( "lastFileLoaded", manageLoaderStrips.loadedFilenameList[ manageLoaderStrips.centerStripIndex() ] );
							
							turnOffButton( cancelButton );
							StartCoroutine(setPickedFilename( "Cancel" ));
						} 
						else if( hitscript.filename == "AutoSave" ) {
							touchManager.doTimelinePreviewPlay = false;
							audioManager.clearStripNow( audioManager.currentStrips[1] );
							audioManager.clearStripNow( audioManager.currentStrips[2] );
							AudioManager.activeStripIndex = 0;
							manageLoaderStrips.clearAllNotes();
							previewingString = "";
							StartCoroutine(setPickedFilename( "AutoSave" ));
						} 
						else if( hitscript.filename == "Delete" ) {
							if( touchManager.doTimelinePreviewPlay == true ) {
								touchManager.doTimelinePreviewPlay = false;
								
								turnOffButton( previewGOobject );
								previewGOobject = null;
								
								previewingString = "";
							}
							StartCoroutine(flashDelete( touchedGOForHighlight ));
							StartCoroutine( DeleteStrip( manageLoaderStrips.loadedFilenameList[ hitscript.index ] ) );
						}
						else if( hitscript.filename == "PreviewNow" ) {
							if( touchManager.doTimelinePreviewPlay == true && previewingString == manageLoaderStrips.loadedFilenameList[ hitscript.index ] ) {
								AudioManager.activeStripIndex = 0;
								
								touchManager.doTimelinePreviewPlay = false;
								
								turnOffButton( previewGOobject );
								previewGOobject = null;
								touchedGOForHighlight = null;
								
								previewingString = "";
							} else {
								if( touchManager.doTimelinePreviewPlay == true ) {
									touchManager.doTimelinePreviewPlay = false;
									
									turnOffButton( previewGOobject );
									previewGOobject = null;
								}
								
								if( manageLoaderStrips.loadedFilenameList[ hitscript.index ] != "" ) {
									previewingString = manageLoaderStrips.loadedFilenameList[ hitscript.index ];
									previewGOobject = touchedGOForHighlight;
									
									AudioManager.activeStripIndex = 1;
									audioManager.LoadStripFromFile( manageLoaderStrips.loadedFilenameList[ hitscript.index ], 1 );
									turnOnPreview( hit.collider.gameObject );
									touchManager.rewindTimeline();
									touchManager.doTimelinePreviewPlay = true;
									StartCoroutine( touchManager.PlayPreviewTimeline() );
								}
							}
						}
					}
				} 
			} 
			
		}
	}

	 /// <summary>
	 /// Shows an opening status for any choice but Cancel and waits one frame. It then clears notes
	 /// and unused assets, and sets TouchManager.pickedFilename last.
	 /// </summary>
	 public IEnumerator  setPickedFilename ( string input  ){
		if( input != "Cancel" ) {
			StartCoroutine(touchManager.showStatusTimed( "Opening "+ input +", please wait...", 10 ));
		}
		yield return null;
		
		manageLoaderStrips.clearAllNotes();
		
		// cleanup memory and all the objects
		Resources.UnloadUnusedAssets();
		
		TouchManager.pickedFilename = input;
	}

	 public void  updateStickToEdges (){
		foreach(var stick in stickList)
			{
			stick.DoStick();
			}
	}

	/// <summary>
	/// Shows a confirm dialog with Delete and Cancel, the middle button hidden, and waits for an
	/// answer. On Delete the file is removed, its name blanked and updateStripLoading called.
	/// </summary>
	public IEnumerator DeleteStrip( string filename ){
    
	    // Cleared first so an answer left from an earlier alert cannot end the wait at once.
	    TouchManager.alertResult = "";
	    touchManager.alertCamera.enabled = true;
	    touchManager.isAlerting = true;
	    touchManager.alertManager.init();
	    touchManager.alertManager.titleText.text = "Confirm Delete";
	    touchManager.alertManager.bodyText0.text = "Delete the strip from local storage?";
	    touchManager.alertManager.bodyText1.text = "";
	    touchManager.alertManager.button0go.SetActive(true);
	    touchManager.alertManager.button0_border.enabled = true;
	    touchManager.alertManager.button0.buttonName = "Delete";
	    touchManager.alertManager.button0txt.text = "Delete";
	    touchManager.alertManager.button1go.SetActive(false);
	    touchManager.alertManager.button1.buttonName = "";
	    touchManager.alertManager.button1txt.text = "";
	    touchManager.alertManager.button1_border.enabled = false;
	    touchManager.alertManager.button2go.SetActive(true);
	    touchManager.alertManager.button2.buttonName = "Cancel";
	    touchManager.alertManager.button2txt.text = "Cancel";
	    touchManager.alertManager.button2_border.enabled = true;
	
	    // Checks once per frame. Any non-empty result closes the dialog, but only "Delete" removes
	    // the file.
	    while ( TouchManager.alertResult.Length == 0 ){
	        yield return null;
	    }
	    touchManager.alertCamera.enabled = false;
	    touchManager.isAlerting = false;
	
	    if( TouchManager.alertResult == "Delete" ) {
	        audioManager.DeleteFile( filename );
	        // Only the name slot is blanked, so the list keeps its length and indexes stay valid.
	        // A name missing from the list (IndexOf gives -1) leaves the list as it is.
	        var nameIndex = manageLoaderStrips.fileNameList.IndexOf( filename );
	        if( nameIndex != -1 ) manageLoaderStrips.fileNameList[ nameIndex ] = "";
	        manageLoaderStrips.updateStripLoading();
	    }
	}
	
	/// <summary>
	/// Resets highlight, preview and loading state, restarts the preview repaint loop if it is not
	/// running, whitens the load buttons and realigns stickList.
	/// </summary>
	public void Init() {
		touchedGOForHighlight = null;
		previewingString = "";
		actuallyLoading = false;
		StartCoroutine(turnOnCorrectPreviewButton());
		turnOffLoaderButtons();
		updateStickToEdges();
	}
	
	public void turnOffLoaderButtons() {
		// Assumes exactly 7 visible strip slots.
		for( var j=0; j<7; j++) {
			manageLoaderStrips.stripLoadButtons[ j ].setColor = new Color(1,1,1);
			manageLoaderStrips.stripLoadButtons[ j ].doColor = true;
		}
	}
	
	/// <summary>
	/// While the loader is open, every frame paints each of the seven preview buttons white, or
	/// green where the slot's loaded filename equals previewingString. With an empty
	/// previewingString all are white, and two slots holding the same name both turn green.
	/// </summary>
	public IEnumerator turnOnCorrectPreviewButton(){
		if( isTurnOnisRunning ) { yield break; }
		isTurnOnisRunning = true;
		while ( touchManager.isLoading == true ){
			if( previewingString == "" ){
				for( var slot=0; slot<7; slot++) {
					manageLoaderStrips.stripPreviewButtons[ slot ].setColor = new Color(1,1,1);
					manageLoaderStrips.stripPreviewButtons[ slot ].doColor = true;
				}
			yield return null;
			
			} else {
				for( var slot=0; slot<7; slot++) {
					var loadedstring = manageLoaderStrips.loadedFilenameList[ slot ];
					
						
					if( loadedstring == previewingString ){
						manageLoaderStrips.stripPreviewButtons[ slot ].setColor = new Color(0.2f, 0.8f, 0);
					} else {
						manageLoaderStrips.stripPreviewButtons[ slot ].setColor = new Color(1,1,1);
					}
					manageLoaderStrips.stripPreviewButtons[ slot ].doColor = true;
				}
				yield return null;
			}
		}
		// Cleared when the loader closes, so a later Start or Init can run the loop again.
		isTurnOnisRunning = false;
	}
	
	/// <summary>
	/// Every frame the cancel button is forced white. A touched button is highlighted and
	/// remembered, except PreviewNow and Delete buttons, which are coloured by the preview loop and
	/// flashDelete. Once nothing is touched, the remembered button is whitened.
	/// </summary>
	public void updateButtons() {
		turnOffButton( cancelButton );
		
		if( touchedGOForHighlight ) {
			
			if( touchedGOForHighlight.transform.parent.gameObject.GetComponent<FileLoadScript>().filename == "PreviewNow" ) {
				
			} else {			
				if( touchedGOForHighlight.transform.parent.gameObject.GetComponent<FileLoadScript>().filename == "Delete" ) {
					
				} else {
					turnOnButton( touchedGOForHighlight );
					lasttouchedGOForHighlight = touchedGOForHighlight;
				}
			}
		} else {
			if( lasttouchedGOForHighlight ) {
					turnOffButton( lasttouchedGOForHighlight );
					lasttouchedGOForHighlight = null;
			}
		}
	}
	
	/// <summary>
	/// Projects the viewport corners at a depth equal to the camera's height. For a camera looking
	/// straight down this lands on the y = 0 plane. Returns (left x, bottom z, right x, top z).
	/// </summary>
	public virtual Vector4 getScreenEdgePosition() {
		var height = loadCamera.transform.position.y; 
		Vector3 ll = loadCamera.ViewportToWorldPoint(new Vector3(0, 0, height));
		Vector3 ur = loadCamera.ViewportToWorldPoint(new Vector3(1, 1, height));
		return new Vector4( ll.x, ll.z, ur.x, ur.z);
	}

    public void Main() {}
}
