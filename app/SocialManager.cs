/*
 * Runs the share screen for the current strip. Each frame, Update casts the mouse position through
 * socialCamera against layer 19. A button action fires only when the press and the release land on
 * buttons with the same buttonName. Actions toggle publish flags that are written back to the
 * audio manager's current strip, start the upload or preview coroutines, or choose which text
 * field gets focus. InitUI must run whenever the screen opens: it starts the reachability poll and
 * loads the strip's texts and flags into the edit fields, which OnGUI then draws over world-space
 * boxes while isKeyboardEntering is set. Uploads run UploadStrip, then PrepForSharing, then
 * uploadStripToDB, with isSending blocking overlapping sends.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SocialManager : MonoBehaviour {
	public RaycastHit[] hits;
	/// <summary>
	/// Shared by every raycast in Update; each cast overwrites it.
	/// </summary>
	public RaycastHit hit;
	public Touch evt;
	private Ray ray;
	private Ray rayMain;
	public TouchManager touchManager;
	public Camera socialCamera;
	
	/// <summary>
	/// Button under the pointer at the last press that hit one. A release fires an action only if
	/// it matches this by buttonName. A press that misses every button leaves the old value in
	/// place, and nothing clears it on release.
	/// </summary>
	public SocialButtonScript startHitObject;
	public SocialButtonScript hitscript;
	public SocialButtonScript optionsButtonScript;
	public Vector3 startMovingPos;
	public Vector3 movePos;
	public Vector3 SmovePos;
	public Vector3 slideStartPos;
	
	/// <summary>
	/// World z of the top and bottom viewport edges, taken from the w and y parts of
	/// getScreenEdgePosition.
	/// </summary>
	public float screenTop;
	public float screenBottom;
	
	public Renderer facebookSwitchRend;
	public Renderer twitterSwitchRend;
	
	/// <summary>
	/// Holds 0 or 1 and is flipped by the facebookToggle button. Only its renderer's tick or cross
	/// material follows it here.
	/// </summary>
	public int facebookSwitch;
	public int twitterSwitch;
	
	public TextMesh sendEmailText;
	public TextMesh sendTwitterText;
	public TextMesh sendTwitterLoginText;
	public TextMesh sendFacebookText;
	public TextMesh sendFacebookLoginText;
	public bool isEmailValid;
	public bool isTwitterValid;
	public bool isFacebookValid;
	
	public string twitterloginname;
	
	public Material greyText;
	public Material whiteText;
	public Material greyRegularText;
	public Material whiteRegularText;
	private float testSize = 4.7f;

	/// <summary>
	/// Kept in step with Application.internetReachability. While it is true, UploadStrip,
	/// SendFacebook and SendTwitter return before doing any work.
	/// </summary>
	public bool cannotConnect;
	public bool isConnectChecking;
	
	private bool haveInited;
	
	/// <summary>
	/// Polls reachability every 2 seconds and calls UpdateConnectionDisplay only when the state
	/// flips. The guard flag is set before the first wait and is not reset in this loop, so
	/// repeated InitUI calls start a single poller.
	/// </summary>
	public IEnumerator connectionChecker(){
		if(isConnectChecking == true){ yield break; }
		isConnectChecking = true;
		while(true){
			if(Application.internetReachability != NetworkReachability.NotReachable){
				if(cannotConnect == true){
					cannotConnect = false;
					UpdateConnectionDisplay();
				}
			}else{
				if(cannotConnect == false){
					cannotConnect = true;
					UpdateConnectionDisplay();
				}
			}
			yield return new WaitForSeconds(2);
		}
	}
	
	/// <summary>
	/// Reads reachability directly instead of trusting cannotConnect, so InitUI can also use it as
	/// a one-off check. Coming back online does not rewrite sendEmailText here.
	/// </summary>
	public virtual void UpdateConnectionDisplay(){
		if(Application.internetReachability != NetworkReachability.NotReachable){
			cannotConnect = false;
			return;
		}
		cannotConnect = true;
		sendEmailText.text="No Network!";
	}

	public TriggerVectorRedraw[] vectorButtonList;
	
	public TextMesh titleEntryText;
	public TextMesh creditsEntryText;
	public TextMesh messageEntryText;
	public Renderer messageBase;
	
	public OptionsManager optionsManager;
	
	public Renderer allowEditingRend;
	public int allowEditing;
	public Renderer doLoopRend;
	/// <summary>
	/// Defaults to 1, but InitUI replaces it with the strip's doLoopPublish value.
	/// </summary>
	public int doLoop=1;
	public Renderer autoPlayRend;
	public int autoPlay=1;
	public int i;
	
	public float lowerRange=28.27729f;
	public float upperRange=28.27729f;
	
	public Material tick;
	public Material cross;
	
	public SetVColor playerButton;
	public SetVColor sendEmailButton;
	public SetVColor DoneButton;
	public SetVColor TwitterPostButton;
	public SetVColor FacebookPostButton;
	
	public GameObject backbuttonhelpmessage;

	/// <summary>
	/// Call this each time the share screen opens. It resets isSecondYielding and isSending, turns
	/// the text fields back on and reloads every edit string and publish flag from the current
	/// strip.
	/// </summary>
	public void InitUI(){
		Vector4 screenEdgeArray = getScreenEdgePosition();
		isSecondYielding = false;
		screenTop = screenEdgeArray.w;
		screenBottom = screenEdgeArray.y;
		StartCoroutine(connectionChecker());
		ShowBackButtonHelp(false);
		isKeyboardEntering = true;
		// Each TriggerVectorRedraw gets a single DoTrigger call as the screen opens.
		foreach(TriggerVectorRedraw temp in vectorButtonList){temp.DoTrigger();}
		UpdateConnectionDisplay();

		// Usable text area is the message base's world bounds minus a margin scaled by
		// dialogScaleValue. For example, a width of 10 with scale 1.7 gives 10 - (2/1.7)*1.7 = 8,
		// and a depth of 10 gives 10 - 3 = 7.
		textWidthValue = messageBase.bounds.size.x-(2f/1.7f)*touchManager.dialogScaleValue;
		textBaseHeightValue = messageBase.bounds.size.z-(3f/1.7f)*touchManager.dialogScaleValue;
		// Either branch leaves titleStringEdit equal to the strip's name. The same holds for
		// credits and info below.
		if(touchManager.audioManager.currentStrip.name != string.Empty){
			titleStringEdit = touchManager.audioManager.currentStrip.name;
		}else{
			titleStringEdit = string.Empty;
		}
		
		if(touchManager.audioManager.currentStrip.credits != string.Empty){
			authorStringEdit = touchManager.audioManager.currentStrip.credits;
		}else{
			authorStringEdit = string.Empty;
		}
		
		if(touchManager.audioManager.currentStrip.info != string.Empty){
			messageStringEdit = touchManager.audioManager.currentStrip.info;
		}else{
			messageStringEdit = string.Empty;
		}
		
		// The return field always starts empty; only a successful UploadStrip fills it.
		returnStringEdit = string.Empty;
		
		// Publish flags are ints: 1 shows optionsManager.tick and any other value shows
		// optionsManager.cross.
		allowEditing = touchManager.audioManager.currentStrip.allowEditingPublish;
		if(allowEditing == 1){
			allowEditingRend.material = optionsManager.tick;
		}else{
			allowEditingRend.material=optionsManager.cross;
		}
		
		doLoop = touchManager.audioManager.currentStrip.doLoopPublish;
		if(doLoop == 1){
			doLoopRend.material = optionsManager.tick;
		}else{
			doLoopRend.material=optionsManager.cross;
		}

		autoPlay = touchManager.audioManager.currentStrip.autoPlayPublish;
		
		if(autoPlay == 1){
			autoPlayRend.material = optionsManager.tick;
		}else{
			autoPlayRend.material=optionsManager.cross;
		}
		
		isSending=false;
	}

	/// <summary>
	/// Keeps socialCamera off until the share screen is used. Edge values are computed here too, so
	/// they exist before InitUI runs.
	/// </summary>
	public void Start(){
		Vector4 screenEdgeArray = getScreenEdgePosition();
		screenTop = screenEdgeArray.w;
		screenBottom = screenEdgeArray.y;
		socialCamera.enabled = false;
	}
	
	public Color setColor;
	
	public bool isSecondYielding;
	public bool dontEditText;
	public bool isKeyboardCalled;
	
	public void Update(){
		// Input is ignored unless sharing is active and no help, player or second-yield state is
		// set.
		if(touchManager.isSharing != true){ return; }
		if(touchManager.isHelping == true){ return; }
		if(touchManager.isPlaying == true){ return; }
		if(touchManager.isHelping == true){ return; }
		if(isSecondYielding == true){ return; }
		
		int isClicked;
		
		// Covers both held and just-released frames, so rays are built on release as well. The
		// press and release branches below each check their own event.
		if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)){
			isClicked = 1;
		}else{
			isClicked = 0;
		}	
		
		if(isClicked == 1){
			Vector3 mousePos = Input.mousePosition;
			ray = socialCamera.ScreenPointToRay (mousePos);
			// The main-camera ray is used only to catch the Mode_help object; button hits come
			// from the social camera.
			rayMain = Camera.main.ScreenPointToRay(mousePos);
			if(Input.GetMouseButtonDown(0)){		
				if(Physics.Raycast (rayMain, out hit, 200)){
					if(hit.collider.name == "Mode_help"){
						StartCoroutine(touchManager.flashHelpButton());
						StartCoroutine(touchManager.showHelp());
					}
				}
				// 1<<19 limits the cast to layer 19, within 200 units of the camera.
				if(Physics.Raycast (ray, out hit, 200,1<<19)){
					hitscript = hit.collider.gameObject.GetComponent(typeof(SocialButtonScript)) as SocialButtonScript;
					// The collider may belong to a child object, so the parent is tried when the
					// hit object has no SocialButtonScript.
					if(!hitscript){
						hitscript = hit.collider.transform.parent.gameObject.GetComponent(typeof(SocialButtonScript)) as SocialButtonScript;
					}
					if(hitscript){
						startHitObject = hitscript;
					}		
				}	
			}

			if (Input.GetMouseButtonUp (0)) {		
				if(Physics.Raycast(ray,out hit,200,1<<19)){
					var tempName = hit.collider.name;
					hitscript = hit.collider.gameObject.GetComponent(typeof(SocialButtonScript)) as SocialButtonScript;
					if(!hitscript){
						hitscript = hit.collider.transform.parent.gameObject.GetComponent(typeof(SocialButtonScript)) as SocialButtonScript;
					}
					
					// Dragging from one button and releasing on another fires nothing, because the
					// names must match.
					if(hitscript && startHitObject && hitscript.buttonName==startHitObject.buttonName){
						if(hitscript.buttonName == "facebookToggle"){
							// Flips 0 and 1; any value other than 1 becomes 1, then the material
							// is set from the new value.
							if(facebookSwitch == 1){
								facebookSwitch = 0;
							}else{
								facebookSwitch = 1;
							}
							if(facebookSwitch == 1){							
								facebookSwitchRend.material = tick;
							}else{
								facebookSwitchRend.material = cross;
							}
						}else if(hitscript.buttonName == "twitterToggle"){
							if(twitterSwitch == 1){
								twitterSwitch = 0;
							}else{
								twitterSwitch = 1;
							}
							if(twitterSwitch == 1){							
								twitterSwitchRend.material = tick;
							}else{
								twitterSwitchRend.material = cross;
							}
						}else if(hitscript.buttonName =="facebookSetup"){
							FacebookLogin();
						}else if(hitscript.buttonName =="twitterSetup"){
							TwitterLogin();
						}else if(hitscript.buttonName == "Upload_Strip"){
							StartCoroutine(flashButton(sendEmailButton));
							StartCoroutine(UploadStrip());
						}else if(hitscript.buttonName == "PreviewPlayer"){
							StartCoroutine(flashButton(playerButton));
							StartCoroutine(PreviewPlayer());
						}else if(hitscript.buttonName == "doLoop"){
							if(doLoop == 1){
								doLoop = 0;
							}else{
								doLoop = 1;
							}
							
							if(doLoop == 1){
								doLoopRend.material = optionsManager.tick;
							}else{
								doLoopRend.material=optionsManager.cross;
							}
							
							// Written straight back to the strip, so the next InitUI and the
							// upload in PrepForSharing see the change.
							touchManager.audioManager.currentStrip.doLoopPublish=doLoop;
						}else if(hitscript.buttonName == "autoPlay"){
							if(autoPlay == 1){
								autoPlay = 0;
							}else{
								autoPlay = 1;
							}
							
							if(autoPlay == 1){
								autoPlayRend.material = optionsManager.tick;
							}else{
								autoPlayRend.material=optionsManager.cross;
							}
							touchManager.audioManager.currentStrip.autoPlayPublish=autoPlay;
							
						}else if(hitscript.buttonName == "allowEditing"){
							if(allowEditing == 1){
								allowEditing = 0;
							}else{
								allowEditing = 1;
							}
							
							if(allowEditing == 1){
								allowEditingRend.material = optionsManager.tick;
							}else{
								allowEditingRend.material=optionsManager.cross;
							}
							touchManager.audioManager.currentStrip.allowEditingPublish=allowEditing;
						}else if(hitscript.buttonName == "SetMessage"){
							// whichTextActive picks the field OnGUI focuses: 0 title, 1 author, 2
							// message, 3 return.
							whichTextActive = 2;
						}else if(hitscript.buttonName == "SetAuthor"){
							whichTextActive = 1;
						}else if(hitscript.buttonName == "SetTitle"){
							whichTextActive = 0;
						}else if(hitscript.buttonName == "ReturnURL"){
							whichTextActive = 3;
						}else if(hitscript.buttonName == "Done"){
							StartCoroutine(flashButton(DoneButton));
							isSending=false;
							// Done reports through the static TouchManager.socialResult and hides
							// the text fields by clearing isKeyboardEntering.
							TouchManager.socialResult = hitscript.buttonName;
							isKeyboardEntering = false;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Tints the button with the first background colour, then after one second sets it back to
	/// white. doColor is raised after each colour change.
	/// </summary>
	public IEnumerator flashButton(SetVColor button){
		button.setColor = touchManager.bgColor[0];
		button.doColor=true; 
		yield return  new WaitForSeconds(1);
		button.setColor=Color.white;
		button.doColor=true;
	}
	
	public float textWidthValue=6;
	public float textBaseHeightValue=6;
	public float scalval=1;
	
	public virtual void ShowBackButtonHelp(bool state){
		backbuttonhelpmessage.SetActive(state);
	}

	public virtual void CallKeyboard(string type,bool multiline, string emptyString){}

	/// <summary>
	/// Hands control to the player and then polls each frame until TouchManager.playerResult is
	/// non-empty. After that it restores the share screen, ambient light and cameras. playerResult
	/// is cleared first; otherwise a stale result would end the wait at once.
	/// </summary>
	public virtual IEnumerator PreviewPlayer(){
		// jump to player
		AudioManager.waitingForStripLoad=false;
		TouchManager.playerResult = string.Empty;
		touchManager.isPlaying = true;
		StartCoroutine(touchManager.playerCameraScript.InitPlayer(true,titleStringEdit));
		touchManager.playerCamera.enabled = true;
		RenderSettings.ambientLight = new Color(0.2f,0.2f,0.2f);
		touchManager.playerCameraScript.haveSetStripData=false;
		
		var didSaveToPrefs = touchManager.audioManager.SaveStripToPrefs(0);
		touchManager.urlData = string.Empty;
		touchManager.rewindTimeline();
		// Hides the OnGUI text fields while the player is showing; they return once the player
		// reports a result.
		isKeyboardEntering = false;
		while(TouchManager.playerResult.Length == 0) yield return null;
		isKeyboardEntering = true;
		
		touchManager.isPlaying = false;
		touchManager.playerCamera.enabled = false;	
		RenderSettings.ambientLight = new Color(1,1,1);

	}
	
	/// <summary>
	/// Projects the viewport corners at a depth equal to the camera's height, which lands on the y
	/// = 0 plane when the camera looks straight down. Returns (left x, bottom z, right x, top z).
	/// </summary>
	public Vector4 getScreenEdgePosition(){
		var cameraHeight = socialCamera.transform.position.y;
		var lowerLeftScreenWorldPoint = socialCamera.ViewportToWorldPoint(new Vector3(0,0,cameraHeight));
		var upperRightScreenWorldPoint = socialCamera.ViewportToWorldPoint(new Vector3(1,1,cameraHeight));
		return new Vector4(lowerLeftScreenWorldPoint.x,lowerLeftScreenWorldPoint.z,upperRightScreenWorldPoint.x,upperRightScreenWorldPoint.z);
	}
	
	/// <summary>
	/// Output of PrepForSharing. It is reset to empty when an upload starts and set to the upload
	/// key only on success. Callers test it against the empty string.
	/// </summary>
	public string passedUniqueKey = "";
	
	/// <summary>
	/// Counts non-deleted notes. If there are none, it shows an alert with only the Cancel button,
	/// waits for TouchManager.alertResult to become non-empty, and returns without uploading.
	/// </summary>
	public IEnumerator PrepForSharing(){
		var noteCount = 0;
		foreach (Note note in touchManager.audioManager.currentStrip.noteArray) {
			if(!note.isDeleted){
				noteCount++;
			}
		}
		
		if(noteCount == 0){
			print ("no notes, cancelling upload");
			TouchManager.alertResult = string.Empty;
			touchManager.alertCamera.enabled = true;
			touchManager.isAlerting = true;
			touchManager.alertManager.titleText.text = "No Notes";
			touchManager.alertManager.bodyText0.text = "No active notes are in the current strip!";
			touchManager.alertManager.bodyText1.text = "Cancelling email";
			
			touchManager.alertManager.button1go.SetActive(false);
			touchManager.alertManager.button0go.SetActive(false);
			
			touchManager.alertManager.button2.buttonName = "Cancel";
			touchManager.alertManager.button2txt.text = "Cancel";
			
			while(TouchManager.alertResult.Length == 0) yield return null;
			
			touchManager.alertCamera.enabled = false;
			touchManager.isAlerting = false;
			yield break;
		}
		
		// isSending is raised only after the note check, so the alert path cannot leave it set.
		if (isSending == true){
			yield break;
		}
		isSending = true;
		passedUniqueKey = "";
		var isPublic = touchManager.audioManager.currentStrip.allowEditingPublish;
		var displayStyle = 0;
		var loopPublish = touchManager.audioManager.currentStrip.doLoopPublish;
		var autoplay = touchManager.audioManager.currentStrip.autoPlayPublish;
		var notes = "";
		var username = "";
		var author = "";
		var message = "";
		var uploadTitle = titleStringEdit;
		// Waits for the database upload. Notes, username, author and message are sent empty with
		// displayStyle 0; only the title and the three publish flags come from this screen.
		yield return StartCoroutine(touchManager.audioManager.uploadStripToDB(isPublic,displayStyle,loopPublish,autoplay,notes,username,author,message,uploadTitle));
		// On a noNotes result the method returns with passedUniqueKey still empty from the reset
		// above.
		if(touchManager.audioManager.uploadResult == "noNotes"){
			touchManager.showStatus("No notes to upload! Cancelled.");
			isSending =false;
			yield break;
		}
		
		var uniqueKey = touchManager.audioManager.lastUniqueKey;
		// The key is also kept in PlayerPrefs under LastUniqueKey.
		PlayerPrefs.SetString("LastUniqueKey",uniqueKey);
		passedUniqueKey=uniqueKey;
		isSending = false;
		yield break;
	}

	public virtual void SendEmailTask(System.Object uniqueKey){
		var messageText = "I'd like you to listen to this<br><br>"+"www.musicbox.example/mbc/mbp.php?"+uniqueKey+"<br><br>Created with Music Box Composer";
		var subjectText="Music Box Composition: "+titleStringEdit;
		isSending=false;
	}

	public virtual void FacebookLogin(){
		if(loggingInToFacebook == true){
			return;
		}
		loggingInToFacebook = true;
		loggingInToFacebook=false;
	}
	
	/// <summary>
	/// Overridable send step. This version only clears isSending, which ends SendFacebook's wait
	/// loop on its next frame.
	/// </summary>
	public virtual void SendFacebookTask(System.Object uniqueKey){
		isSending = false;
	}
	
	public virtual void TwitterLogin(){
		if(loggingInToTwitter == true){
			return;
		}
		loggingInToTwitter=true;
		loggingInToTwitter=false;
	}
	
	/// <summary>
	/// Overridable send step. This version only clears isSending, which lets SendTwitter's wait
	/// loop finish.
	/// </summary>
	public virtual void SendTwitterTask(System.Object uniqueKey){
		isSending = false;
	}
	
	public bool loggingInToTwitter;
	public bool loggingInToFacebook;
		
	/// <summary>
	/// Returns early when offline or already sending. Otherwise it yields one frame after starting
	/// the timed status, runs PrepForSharing, and fills the return field with the share address
	/// built from the key, or clears the field on failure.
	/// </summary>
	public IEnumerator UploadStrip(){
		if(cannotConnect == true){
			touchManager.showStatus("Upload cancelled, no connectivity");
			yield break;
		}
		if(isSending == true){ yield break; }
		returnStringEdit = "";
			
		StartCoroutine(touchManager.showStatusTimed("Uploading, please wait...",3));

		yield return null;
		yield return StartCoroutine(PrepForSharing());
		if(passedUniqueKey != string.Empty){
			touchManager.showStatus("Uploaded. Share the URL from the return field.");
			returnStringEdit = "www.musicbox.example/mbc/mbp.php?"+passedUniqueKey;
		}else{
			touchManager.showStatus("Upload Failed.");
			returnStringEdit = "";
		}

	}
	
	
	public bool isSending;
	
	public IEnumerator SendFacebook(){
		if(cannotConnect == true){
			touchManager.showStatus("No Connectivity");
			yield break;
		}
		if(isSending == true){ yield break; }
		StartCoroutine(touchManager.showStatusTimed("Opening Facebook...",1));
		yield return null;
		yield return StartCoroutine(PrepForSharing());
		SendFacebookTask(passedUniqueKey);
		// Waits for the send task to clear isSending, and holds the static isYielding flag raised
		// meanwhile.
		while(isSending == true){
			isYielding=true;
			yield return null;

		}
		isYielding=false;

		touchManager.showStatus("Facebook Complete");
	}
	
	
	/// <summary>
	/// Static, so every SocialManager instance shares this flag.
	/// </summary>
	[System.NonSerialized]
	public static bool isYielding;

	public IEnumerator SendTwitter(){
		if(cannotConnect == true){
			touchManager.showStatus("No Connectivity");
			yield break;
		}
		if(isSending == true){ yield break; }

		StartCoroutine(touchManager.showStatusTimed("Posting to Twitter...",1));
		yield return null;
		yield return StartCoroutine(PrepForSharing());
		SendTwitterTask(passedUniqueKey);
		while(isSending == true){
			isYielding=true;
			yield return null;
		}
		isYielding=false;

	}

	
	public Transform moreSocialStuffHolder;
	public bool isKeyboardEntering;
	
	public string titleStringEdit = "";
	public string authorStringEdit = "";
	public string messageStringEdit = "";
	public string returnStringEdit = "";
	
	public GUIStyle customGuiStyle;
	
	public bool haveDonePos;
	public bool haveDonePosAuthor;
	public bool haveDonePosMessage;
	public bool haveDonePosReturn;
	public int haveDoneCount=0;
	public int haveDoneCountAuthor=0;
	public int haveDoneCountMessage=0;
	public int haveDoneCountReturn=0;
	
	public Rect textRectTitle;
	public Renderer textRectTitleObject;
	public Rect textRectAuthor;
	public Renderer textRectAuthorObject;
	public Rect textRectMessage;
	public Renderer textRectMessageObject;
	public Rect textRectReturn;
	public Renderer textRectReturnObject;
	
	public int whichTextActive;
	
	
	/// <summary>
	/// Converts a renderer's world bounds into a GUI rect. Screen y grows upward but GUI y grows
	/// downward, so the top is Screen.height minus the max corner's y. For example, height 768, min
	/// y 100 and max y 160 give top 608 and height 60.
	/// </summary>
	public virtual Rect getObjectPixelPosition(Camera cam, Renderer @object){
		Vector2 tempMinPosition = cam.WorldToScreenPoint(@object.bounds.min);
		Vector2 tempMaxPosition = cam.WorldToScreenPoint(@object.bounds.max);
		return new Rect(tempMinPosition.x,Screen.height-tempMaxPosition.y,tempMaxPosition.x-tempMinPosition.x,tempMaxPosition.y-tempMinPosition.y);
	}
	
	/// <summary>
	/// Runs on every GUI event. The rects are recomputed each time, so the fields follow their
	/// world-space boxes when the camera or screen changes.
	/// </summary>
	public void OnGUI () {
		
		if (isKeyboardEntering) {
			customGuiStyle.alignment=TextAnchor.MiddleLeft;
			customGuiStyle.padding=new RectOffset(8, 8, 8, 8);
			textRectTitle = getObjectPixelPosition(socialCamera,textRectTitleObject);
			customGuiStyle.fontSize = 22;
			// The font shrinks linearly on screens under 1024 pixels high. For example, 768 pixels
			// gives (int)(22*0.75) = 16.
			if(Screen.height < 1024){ 
				customGuiStyle.fontSize = (int)(22 * (Screen.height/1024f));
			}
			customGuiStyle.clipping = TextClipping.Clip;
			GUI.SetNextControlName("Text1");
			GUI.skin.settings.cursorColor = Color.black;
			
			// TextField returns the edited text, so assigning it back is what keeps the user's
			// typing.
			titleStringEdit = GUI.TextField (textRectTitle, titleStringEdit,customGuiStyle); 
			var activeControl1 = GUIUtility.GetStateObject(typeof(TextEditor),GUIUtility.keyboardControl) as TextEditor;

			customGuiStyle.alignment=TextAnchor.MiddleLeft;
			
			textRectAuthor = getObjectPixelPosition(socialCamera,textRectAuthorObject);
			customGuiStyle.fontSize = 22;
			if(Screen.height < 1024){ 
				customGuiStyle.fontSize = (int)(22 * (Screen.height/1024f));
			}
			customGuiStyle.clipping = TextClipping.Clip;
			GUI.SetNextControlName("Text2");
			GUI.skin.settings.cursorColor = Color.black;
			authorStringEdit = GUI.TextField (textRectAuthor, authorStringEdit,customGuiStyle);
			var activeControl2 = GUIUtility.GetStateObject(typeof(TextEditor),GUIUtility.keyboardControl) as TextEditor;
			
			
			customGuiStyle.alignment=TextAnchor.UpperLeft;
			textRectMessage = getObjectPixelPosition(socialCamera,textRectMessageObject);
			customGuiStyle.fontSize = 22;
			if(Screen.height < 1024){ 
				customGuiStyle.fontSize = (int)(22 * (Screen.height/1024f));
			}
			customGuiStyle.clipping = TextClipping.Clip;
			GUI.SetNextControlName("Text3");
			GUI.skin.settings.cursorColor = Color.black;
			messageStringEdit = GUI.TextField (textRectMessage, messageStringEdit,customGuiStyle);
			var activeControl3 = GUIUtility.GetStateObject(typeof(TextEditor),GUIUtility.keyboardControl) as TextEditor;
					
			customGuiStyle.alignment=TextAnchor.MiddleLeft;
			textRectReturn = getObjectPixelPosition(socialCamera,textRectReturnObject);
			customGuiStyle.fontSize = 22;
			if(Screen.height < 1024){ 
				customGuiStyle.fontSize = (int)(22 * (Screen.height/1024f));
			}
			customGuiStyle.clipping = TextClipping.Clip;
			GUI.SetNextControlName("Text4");
			GUI.skin.settings.cursorColor = Color.black;
			returnStringEdit = GUI.TextField (textRectReturn, returnStringEdit,customGuiStyle);
			var activeControl4 = GUIUtility.GetStateObject(typeof(TextEditor),GUIUtility.keyboardControl) as TextEditor;
			
			// Focus is forced on every pass, so keyboard input goes to the field last chosen by
			// the SetTitle, SetAuthor, SetMessage or ReturnURL buttons.
			if(whichTextActive == 0){
				GUI.FocusControl("Text1");
			}else if(whichTextActive == 1){
				GUI.FocusControl("Text2");
			}else if(whichTextActive == 2){
				GUI.FocusControl("Text3");
			}else if(whichTextActive == 3){
				GUI.FocusControl("Text4");
			}
		
		// Message and author are copied into the strip on every pass. The title stays in
		// titleStringEdit and reaches the strip only as the upload title.
		touchManager.audioManager.currentStrip.info = messageStringEdit;
		touchManager.audioManager.currentStrip.credits = authorStringEdit;
		
		}

	}
	
	public void Main(){}
}
