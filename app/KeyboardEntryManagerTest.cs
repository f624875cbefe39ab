/*
 * A code-entry version of the same dialog, driven by its own isKeyboardEntering flag instead of
 * TouchManager's. init sets that flag to true. Results are written to fields on isenabled.
 * Releasing on "Enter" passes the text to isenabled.checkdata: a true answer ends entry with
 * result "Good", and anything else shows the invalidCode object while entry continues. Any other
 * button ends entry and reports its name with the text. The field is inset, padded and centered,
 * and typed Enter keys are not handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class KeyboardEntryManagerTest : MonoBehaviour{
  public RaycastHit[] hits;
  public RaycastHit hit;
  public Touch evt;
  
  private Ray ray;
  
  public TouchManager touchManager;
  
  public hb isenabled;
  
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
  /// <summary>
  /// Gates OnGUI and Update; set by init and cleared when a button ends entry.
  /// </summary>
  public bool isKeyboardEntering;
  
  public int i;
  
  public float lowerRange  = 28.27729F;
  public float upperRange  = 28.27729F;
  
  public TriggerVectorRedraw[] vectorButtonList;
  
  public Rect textRect;
  public Renderer textRectObject;
  public SetVColor button0v;
  public SetVColor button1v;
  public SetVColor button2v;
  public bool disableHightlight;
  public string stringToEdit = "";
  public GUIStyle customGuiStyle;
  public bool haveDonePos;
  public int haveDoneCount;
  public int numTouches;
  /// <summary>
  /// Hidden by init and shown when checkdata rejects the text.
  /// </summary>
  public GameObject invalidCode;
  
  public virtual void  Start (){
    Vector4 screenTopBottomPos = getScreenEdgePosition();
    screenTop = screenTopBottomPos.w;
    screenBottom = screenTopBottomPos.y;
    alertCamera.enabled = false;
  }

  /// <summary>
  /// Same projection and y flip as the plain dialog, but the left and top edges move in by off
  /// pixels. Width and height shrink by the same amount, so the right and bottom edges stay put.
  /// Example: screen x 100 to 300 gives x 103 and width 197, still ending at 300.
  /// </summary>
  public virtual Rect getObjectPixelPosition ( Camera cam ,   Renderer _object  ){
    Vector2 tlRect = cam.WorldToScreenPoint(_object.bounds.min);
    Vector2 trRect = cam.WorldToScreenPoint(_object.bounds.max);
    int off = 3;
    return new Rect(tlRect.x + off , Screen.height - trRect.y + off , trRect.x - tlRect.x - off , trRect.y - tlRect.y - off );
  }

  public virtual void  init ( string filename  ){
    // Turns the dialog on; Update and OnGUI do nothing until this runs.
    isKeyboardEntering = true;
    stringToEdit = filename;
    foreach ( TriggerVectorRedraw _object in vectorButtonList  ){
      _object.DoTrigger();
    }
    disableHightlight = false;
    textRect = getObjectPixelPosition(alertCamera , textRectObject);
    haveDonePos = false;
    haveDoneCount = 0;
    // Adds 3 px of inner padding on every side, on top of the 3 px inset of the rectangle.
    customGuiStyle.padding = new RectOffset(3, 3, 3, 3);
    // Clears any rejection message from a previous entry.
    invalidCode.active = false;
  }

  public virtual IEnumerator flashButton ( SetVColor _button  ){
    _button.setColor = Color.grey;
    _button.doColor = true;
    yield return new WaitForSeconds(1);
    _button.setColor = Color.white;
    _button.doColor = true;
  }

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
    if (!isKeyboardEntering){
      return;
    }
    customGuiStyle.alignment = (TextAnchor.MiddleCenter);
    textRect = getObjectPixelPosition(alertCamera, textRectObject);
    customGuiStyle.fontSize = 22;
    if (Screen.height < 1024){
      // At 768 px, 22 * 0.75 = 16.5, truncated to 16.
      customGuiStyle.fontSize = (int)(22 * (Screen.height / 1024F));
    }
    customGuiStyle.clipping = TextClipping.Clip;
    GUI.SetNextControlName("Text1");
    GUI.skin.settings.cursorColor = Color.black;
    stringToEdit = GUI.TextField(textRect, stringToEdit, customGuiStyle);
    GUI.FocusControl("Text1");
    TextEditor textEditor = (TextEditor)(GUIUtility.GetStateObject(typeof(TextEditor) , GUIUtility.keyboardControl ));
    // Forces the caret and selection to the end of the text for the first six OnGUI calls after
    // init.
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
    bool testB = true;
    if (!isKeyboardEntering){
      return;
    }
    // Held or just released counts as one touch, so the release branch can run.
    if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)){
      numTouches = 1;
    }
    else{
      numTouches = 0;
    }
    if (numTouches == 1){
      Vector3 inputPos = Input.mousePosition;
      ray = alertCamera.ScreenPointToRay(inputPos);
      if (Input.GetMouseButtonDown(0)){
        // Only layer 13 colliders within 200 units are hit; the button script sits on the
        // collider's parent.
        if (Physics.Raycast(ray, out hit, 200, 1 << 13 )){
          hitscript = (AlertButtonScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
          if (hitscript){
            startHitObject = hitscript;
            highlightButton((SetVColor)hit.collider.gameObject.GetComponent(typeof(SetVColor)));
          }
        }
        else{
          unHighLightButtons();
        }
      }
      if (Input.GetMouseButtonUp(0)){
        if (Physics.Raycast(ray, out hit, 200, 1 << 13 )){
          string hitName = hit.collider.name;
          hitscript = (AlertButtonScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
          if (hitscript){
            // From here highlighting stays off until init, even if entry continues after a
            // rejected code.
            disableHightlight = true;
            StartCoroutine(flashButton((SetVColor)hit.collider.gameObject.GetComponent(typeof(SetVColor))));
            // The typed text is accepted only when checkdata returns true; only result "Good" is
            // written, and keyboardEntryText is left unchanged.
            if (hitscript.buttonName == "Enter"){
              if (isenabled.checkdata(stringToEdit) == testB){
                isKeyboardEntering = false;
                isenabled.keyboardEntryResult = "Good";
              }
              else{
                // Entry stays active, so the user can edit and press Enter again.
                invalidCode.active = true;
              }
            }
            else{
              // Both "Try" and any other button end entry and report the button's name and the
              // current text.
              if (hitscript.buttonName == "Try"){
                isKeyboardEntering = false;
                isenabled.keyboardEntryResult = hitscript.buttonName;
                isenabled.keyboardEntryText = stringToEdit;
              }
              else{
                isKeyboardEntering = false;
                isenabled.keyboardEntryResult = hitscript.buttonName;
                isenabled.keyboardEntryText = stringToEdit;
              }
            }
          }
        }
      }
    }
    else{
      unHighLightButtons();
    }
  }

  /// <summary>
  /// The vector is (left, bottom, right, top), taken from the x and z of two viewport corners at a
  /// depth equal to the camera's y position.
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
