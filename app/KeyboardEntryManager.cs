/*
 * Runs a text-entry dialog shown through a separate alert camera. init fills the field with a
 * filename and redraws the vector buttons. OnGUI lays an IMGUI text field over the screen
 * rectangle of a scene object, and Update turns button clicks or an Enter/Return key into a
 * result. Everything runs only while touchManager.isKeyboardEntering is true. Results leave
 * through the static TouchManager.keyboardEntryResult and keyboardEntryText fields. The highlight
 * methods share the disableHightlight flag, which a button release sets and only init clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class KeyboardEntryManager : MonoBehaviour{
  public RaycastHit[] hits;
  public RaycastHit hit;
  public Touch evt;
  
  private Ray ray;
  
  public TouchManager touchManager;
  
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
  
  public int i;
  
  public float lowerRange  = 28.27729F;
  public float upperRange  = 28.27729F;
  
  public TriggerVectorRedraw[] vectorButtonList;
  
  public Rect textRect;
  public Renderer textRectObject;
  public SetVColor button0v;
  public SetVColor button1v;
  public SetVColor button2v;
  /// <summary>
  /// When true, highlightButton and unHighLightButtons return at once; set when a button is
  /// released, cleared by init.
  /// </summary>
  public bool disableHightlight;
  public string stringToEdit = "";
  public GUIStyle customGuiStyle;
  /// <summary>
  /// haveDonePos and haveDoneCount limit how many OnGUI calls force the caret to the end of the
  /// text.
  /// </summary>
  public bool haveDonePos;
  public int haveDoneCount;
  public int numTouches;
  
  public virtual void  Start (){
    // The vector is (left, bottom, right, top), so w is the top edge and y the bottom edge.
    Vector4 screenTopBottomPos = getScreenEdgePosition();
    screenTop = screenTopBottomPos.w;
    screenBottom = screenTopBottomPos.y;
    alertCamera.enabled = false;
  }

  /// <summary>
  /// Projects the corners of the renderer's bounds to screen pixels and flips y, because
  /// WorldToScreenPoint measures from the bottom-left while GUI rectangles measure from the
  /// top-left. Example: with screen height 768 and bounds at screen y 300 to 340, the rect gets y
  /// 428 and height 40.
  /// </summary>
  public virtual Rect getObjectPixelPosition ( Camera cam ,   Renderer _object  ){
    Vector2 minCorner = cam.WorldToScreenPoint(_object.bounds.min);
    Vector2 maxCorner = cam.WorldToScreenPoint(_object.bounds.max);
    return new Rect(minCorner.x , Screen.height - maxCorner.y , maxCorner.x - minCorner.x , maxCorner.y - minCorner.y );
  }

  public virtual void  init ( string filename  ){
    filenameText.text = filename;
    stringToEdit = filename;
    foreach ( TriggerVectorRedraw _object in vectorButtonList  ){
      _object.DoTrigger();
    }
    disableHightlight = false;
    // Recomputed on every OnGUI call, so this value only covers the time before the first GUI
    // pass.
    textRect = getObjectPixelPosition(alertCamera , textRectObject);
    haveDonePos = false;
    haveDoneCount = 0;
  }

  /// <summary>
  /// Greys the button for one second, then sets it back to white; it sets the colors directly, so
  /// it still works while disableHightlight is on.
  /// </summary>
  public virtual IEnumerator flashButton ( SetVColor _button  ){
    _button.setColor = Color.grey;
    _button.doColor = true;
    yield return new WaitForSeconds(1);
    _button.setColor = Color.white;
    _button.doColor = true;
  }

  /// <summary>
  /// Resets all three buttons to white, then greys the one matching _button; doColor is set on all
  /// three so each applies its new color, and a _button matching none leaves all white.
  /// </summary>
  public virtual void  highlightButton ( SetVColor _button  ){
    if (disableHightlight){
      return;
    }
    unHighLightButtons();
    if (_button == button0v){
      button0v.setColor = Color.grey;
    }
    if (_button == button1v){
      button1v.setColor = Color.grey;
    }
    if (_button == button2v){
      button2v.setColor = Color.grey;
    }
    button2v.doColor = true;
    button0v.doColor = true;
    button1v.doColor = true;
  }

  public virtual void  unHighLightButtons (){
    if (disableHightlight){
      return;
    }
    button0v.setColor = Color.white;
    button0v.doColor = true;
    button1v.setColor = Color.white;
    button1v.doColor = true;
    button2v.setColor = Color.white;
    button2v.doColor = true;
  }

  public virtual void  OnGUI (){
    if (!touchManager.isKeyboardEntering){
      return;
    }
    customGuiStyle.fontSize = 26;
    // Scales the font for screens shorter than 1024 px: at 768 px, 26 * 0.75 = 19.5, truncated to
    // 19.
    if (Screen.height < 1024){
      customGuiStyle.fontSize = (int)(26 * (Screen.height / 1024F));
    }
    customGuiStyle.clipping = TextClipping.Clip;
    textRect = getObjectPixelPosition(alertCamera, textRectObject);
    // The name lets FocusControl keep keyboard focus on this field on every call.
    GUI.SetNextControlName("Text1");
    GUI.skin.settings.cursorColor = Color.black;
    stringToEdit = GUI.TextField(textRect, stringToEdit, customGuiStyle);
    GUI.FocusControl("Text1");
    // Fetches the editor state of the focused field so its caret can be moved.
    TextEditor textEditor = (TextEditor)(GUIUtility.GetStateObject(typeof(TextEditor) , GUIUtility.keyboardControl ));
    // Puts the caret and selection at the end of the text on the first six OnGUI calls after init
    // (count 1 to 6), so typing appends instead of replacing a selection.
    if (!haveDonePos){
      textEditor.pos = stringToEdit.Length;
      textEditor.selectPos = stringToEdit.Length;
      haveDoneCount ++;
      if (haveDoneCount > 5){
        haveDonePos = true;
      }
    }
  }

  public virtual void  Update (){
    if (!touchManager.isKeyboardEntering){
      return;
    }
    // The pointer counts as down while held and also on the release frame, so the release branch
    // below is reached.
    if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)){
      numTouches = 1;
    }
    else{
      numTouches = 0;
    }
    // A newline or carriage return in this frame's typed input reports "Save" with the current
    // text.
    foreach (char c in Input.inputString){
      if (c == "\n"[0] || c == "\r"[0]){
        TouchManager.keyboardEntryResult = "Save";
        TouchManager.keyboardEntryText = stringToEdit;
      }
    }
    if (numTouches == 1){
      Vector3 inputPos = Input.mousePosition;
      ray = alertCamera.ScreenPointToRay(inputPos);
      if (Input.GetMouseButtonDown(0)){
        // Casts up to 200 units against layer 13 only (mask 1 << 13); the AlertButtonScript is
        // taken from the collider's parent, and the SetVColor from the collider itself.
        if (Physics.Raycast(ray, out hit, 200, 1 << 13 )){
          hitscript = (AlertButtonScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
          if (hitscript){
            startHitObject = hitscript;
            highlightButton((SetVColor)hit.collider.gameObject.GetComponent(typeof(SetVColor)));
          }
        }
        else{
          // A press that hits no button clears any highlight.
          unHighLightButtons();
        }
      }
      if (Input.GetMouseButtonUp(0)){
        if (Physics.Raycast(ray, out hit, 200, 1 << 13 )){
          string hitName = hit.collider.name;
          hitscript = (AlertButtonScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
          if (hitscript){
            // The result is the button under the release, whether or not it matches startHitObject
            // from the press. Highlighting then stays off until init.
            disableHightlight = true;
            StartCoroutine(flashButton((SetVColor)hit.collider.gameObject.GetComponent(typeof(SetVColor))));
            TouchManager.keyboardEntryResult = hitscript.buttonName;
            TouchManager.keyboardEntryText = stringToEdit;
          }
        }
      }
    }
    else{
      // No pointer down this frame, so all buttons go back to white.
      unHighLightButtons();
    }
  }

  /// <summary>
  /// Uses the camera's y position as the viewport depth. It then reads x from the bottom-left and
  /// top-right viewport corners for left and right, and z for bottom and top.
  /// </summary>
  public virtual Vector4 getScreenEdgePosition (){
    float dist = alertCamera.transform.position.y;
    var Left = alertCamera.ViewportToWorldPoint(new Vector3(0, 0, dist)).x;
    var Right = alertCamera.ViewportToWorldPoint(new Vector3(1, 1, dist)).x;

    var Bottom = alertCamera.ViewportToWorldPoint(new Vector3(0, 0, dist)).z;
    var Top = alertCamera.ViewportToWorldPoint(new Vector3(1, 1, dist)).z;

    return new Vector4(Left , Bottom , Right , Top);
  }

  public virtual void  Main (){}
}
