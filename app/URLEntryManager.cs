/*
 * Runs an on-screen URL entry dialog seen through an alert camera. init resets the text and state.
 * While isKeyboardEntering is set, OnGUI draws an IMGUI text field over the screen rectangle of
 * textRectObject, and Update raycasts mouse input against the dialog buttons to highlight on press
 * and act on release. Releasing on Enter or Cancel ends entry and writes the outcome into the
 * URLHandler, whose showUI coroutine polls for it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class URLEntryManager : MonoBehaviour {
	public RaycastHit[] hits;

	public RaycastHit hit;

	public Touch evt;
	
	private Ray ray;
	
	public TouchManager touchManager;
	
	public URLHandler urlhandler;
	
	public Camera alertCamera;
	
	public AlertButtonScript startHitObject;
	
	public AlertButtonScript hitscript;
	
	public AlertButtonScript hitFileLoadScript;
	
	public Vector3 startMovingPos;
	
	public Vector3 movePos;
	
	public Vector3 SmovePos;
	
	public Vector3 slideStartPos;
	
	public TextMesh titleText;
	
	public TextMesh bodyText0;
	
	public TextMesh bodyText1;
	
	public AlertButtonScript button0;
	
	public TextMesh button0txt;
	
	public GameObject button0go;
	
	public MeshRenderer button0_border;
	
	public AlertButtonScript button1;
	
	public TextMesh button1txt;
	
	public GameObject button1go;
	
	public MeshRenderer button1_border;
	
	public AlertButtonScript button2;
	
	public TextMesh button2txt;
	
	public GameObject button2go;
	
	public MeshRenderer button2_border;
	
	public float screenTop;
	
	public float screenBottom;
	
	public TextMesh filenameText;
	
	public bool isKeyboardEntering;
	
	public int i;
	
	public float lowerRange = 28.27729f;
	
	public float upperRange = 28.27729f;
	
	public TriggerVectorRedraw[] vectorButtonList;
	
	public Rect textRect = new Rect(0f, 0f, 0f, 0f);
	
	public Renderer textRectObject;
	
	public SetVColor button0v;
	
	public SetVColor button1v;
	
	public SetVColor button2v;
	
	public bool disableHightlight;
	
	public string stringToEdit = string.Empty;
	
	public GUIStyle customGuiStyle;
	
	public bool haveDonePos;
	
	public int haveDoneCount;
	
	public int numTouches;
	
	public GameObject invalidCode;

	public URLEntryManager() {
	}
	
	/// <summary>
	/// Caches the world z of the bottom and top screen edges and starts with the alert camera off.
	/// </summary>
	public virtual void Start() {
		Vector4 edges = getScreenEdgePosition();
		this.screenTop = edges.w;
		this.screenBottom = edges.y;
		this.alertCamera.enabled = false;
		return;
	}
	
	/// <summary>
	/// Projects the bounds corners to screen space and flips y, because GUI y grows downward. The
	/// left and top edges move in by 3 pixels while the right and bottom edges stay put. For
	/// example, bounds from (100,200) to (300,260) on a 768-high screen give Rect(103, 511, 197,
	/// 57).
	/// </summary>
	public virtual Rect getObjectPixelPosition(Camera cam, Renderer obj) {
		Vector2 screenMin = cam.WorldToScreenPoint(obj.bounds.min);
		Vector2 screenMax = cam.WorldToScreenPoint(obj.bounds.max);
		int inset=3;
		return new Rect((screenMin.x+inset), Screen.height-screenMax.y+inset,(screenMax.x-screenMin.x-inset), (screenMax.y-screenMin.y-inset));
	}
	
	/// <summary>
	/// Starts an entry with the given text. It redraws every vector button, re-enables highlighting
	/// that a release switched off, and clears the caret counters so OnGUI places the caret again.
	/// </summary>
	public virtual void init(string filename) {
		this.isKeyboardEntering = true;
		this.stringToEdit = filename;
		foreach(TriggerVectorRedraw t in this.vectorButtonList)
			t.DoTrigger();
		this.disableHightlight = false;
		this.textRect = getObjectPixelPosition(this.alertCamera, this.textRectObject);
		this.haveDonePos = false;
		this.haveDoneCount = 0;
		this.customGuiStyle.padding = new RectOffset(3, 3, 3, 3);
		this.invalidCode.active = false;
		return;
	}

	/// <summary>
	/// Coroutine started on release: greys the button for one second, then sets it white.
	/// </summary>
	public virtual IEnumerator flashButton(SetVColor button) {
		
		button.setColor = Color.grey;
		button.doColor = true;
		yield return new WaitForSeconds(1f);
		button.setColor = Color.white;
		button.doColor = true;
	}
	
	/// <summary>
	/// Resets all three buttons to white, then greys the one matching the given component; a
	/// component matching none leaves all of them white. Ignored once a release has locked
	/// highlighting off.
	/// </summary>
	public virtual void highlightButton(SetVColor button) {
		if (this.disableHightlight)
			return;
		this.unHighLightButtons();
		if (button == this.button0v)
			this.button0v.setColor = Color.grey;
		if (button == this.button1v)
			this.button1v.setColor = Color.grey;
		if (button == this.button2v)
			this.button2v.setColor = Color.grey;
		this.button2v.doColor = true;
		this.button0v.doColor = true;
		this.button1v.doColor = true;
		return;
	}
	
	public virtual void unHighLightButtons() {
		if (this.disableHightlight)
			return;
		this.button0v.setColor = Color.white;
		this.button0v.doColor = true;
		this.button1v.setColor = Color.white;
		this.button1v.doColor = true;
		this.button2v.setColor = Color.white;
		this.button2v.doColor = true;
		return;
	}
	
	public virtual void OnGUI() {
		if (!(this.isKeyboardEntering)) {
			return;
		}
		this.customGuiStyle.alignment = TextAnchor.MiddleCenter;
		
		this.textRect = getObjectPixelPosition(this.alertCamera, this.textRectObject);
		this.customGuiStyle.fontSize=22;
		
		// Size is 22 at 1024 pixels high or more and scales linearly below that. For example, 768
		// high gives 16.5, truncated to 16.
		if( Screen.height < 1024 )
        {
            this.customGuiStyle.fontSize =(int)(22 * ((float)Screen.height / 1024));
        }
		
		
		this.customGuiStyle.clipping= TextClipping.Clip;
		
		// Naming the field and focusing it by that name on each pass keeps keyboard input on it.
		// The editor for the focused control is then fetched so the caret can be placed.
		GUI.SetNextControlName("Text1");
		GUI.skin.settings.cursorColor = Color.black;
		this.stringToEdit = GUI.TextField(this.textRect, this.stringToEdit, this.customGuiStyle);
		GUI.FocusControl ("Text1");
		TextEditor editor=GUIUtility.GetStateObject(typeof(TextEditor) ,GUIUtility.keyboardControl) as TextEditor;
		
		// The caret goes to the end of the text on the first six passes after init. Once
		// haveDoneCount reaches 6 this stops, so the user can move the caret.
		if (!this.haveDonePos) {
			
			editor.pos=this.stringToEdit.Length;
			editor.selectPos=this.stringToEdit.Length;
			this.haveDoneCount++;
			if (this.haveDoneCount>5) this.haveDonePos=true;
		}
		
		return;
	}
	
	public virtual void Update() {
		if (!(this.isKeyboardEntering)) {
			return;
		}
		// A held or just-released left button counts as one touch; otherwise all buttons are
		// un-highlighted.
		if (Input.GetMouseButton(0)||Input.GetMouseButtonUp(0))
			this.numTouches = 1;
		else
			this.numTouches = 0;
		
		if (this.numTouches == 1) {
			Vector3 userTouchPoint = Input.mousePosition;
			this.ray = this.alertCamera.ScreenPointToRay(userTouchPoint);
			// On press, a hit whose collider's parent has an AlertButtonScript is recorded and
			// highlighted; a miss clears all highlights.
			if (Input.GetMouseButtonDown(0)) {
				if (Physics.Raycast(this.ray, out this.hit, 200f, 8192)) {
					this.hitscript = (AlertButtonScript)this.hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
					if ((bool)this.hitscript) {
						this.startHitObject = this.hitscript;
						this.highlightButton((SetVColor)this.hit.collider.gameObject.GetComponent(typeof(SetVColor)));
					}
				}
				else {
					this.unHighLightButtons();
				}
			}
			// On release over a button, highlighting is locked off and the button flashes. Only
			// Enter and Cancel end entry: Enter passes the typed text and Cancel passes an empty
			// string. Writing keyboardEntryResult is what ends URLHandler.showUI's wait loop.
			if (Input.GetMouseButtonUp(0)) {
				if (Physics.Raycast(this.ray, out this.hit, 200f, 8192)) {
						this.hitscript = (AlertButtonScript)this.hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
						if((bool)this.hitscript ) {
							this.disableHightlight = true;
							StartCoroutine(this.flashButton((SetVColor)this.hit.collider.gameObject.GetComponent(typeof(SetVColor))));
							if (this.hitscript.buttonName == "Enter") {
								this.isKeyboardEntering = false;
								this.urlhandler.keyboardEntryResult = this.hitscript.buttonName;
								this.urlhandler.keyboardEntryText = this.stringToEdit;
							}
							if (this.hitscript.buttonName == "Cancel") {
								this.isKeyboardEntering = false;
								this.urlhandler.keyboardEntryResult = this.hitscript.buttonName;
								this.urlhandler.keyboardEntryText = string.Empty;
							}
						}
				}
			}
		} else {
			this.unHighLightButtons();
		}
		
		return;
	}
	
	/// <summary>
	/// Maps the viewport corners to world points at a depth equal to the camera's y position. It
	/// returns the bottom-left x and z, then the top-right x and z.
	/// </summary>
	public virtual Vector4 getScreenEdgePosition() {
		float distance = this.alertCamera.transform.position.y;
		Vector3 currentScreenMin = this.alertCamera.ViewportToWorldPoint(new Vector3(0,0,distance));
		Vector3 currentScreenMax = this.alertCamera.ViewportToWorldPoint(new Vector3(1,1, distance));
		return new Vector4(currentScreenMin.x, currentScreenMin.z, currentScreenMax.x, currentScreenMax.z);
	}
	
	public virtual void Main() {
	}
}
