using UnityEngine;
using System.Collections;

/// <summary>
/// The registration check. Saving, recording, MIDI, image/PDF export and upload ask it first:
/// while doRegistration is on and no code has been accepted, showLicensing opens the code entry
/// (KeyboardEntryManagerTest) and checkdata asks the licence service about the typed code.
/// </summary>
[System.Serializable]
public class hb : MonoBehaviour{
  public bool doRegistration = true;
  public bool waitFor;
  public string keyboardEntryResult = "";
  public string keyboardEntryText = "";
  public KeyboardEntryManagerTest keyboardEntry;
  bool registered;

  public bool islic{
    get { return registered; }
  }

  /// <summary>Clears a wait left from an earlier check before the state is read.</summary>
  public virtual void initaliseView(){
    waitFor = false;
  }

  public virtual bool isEnabled(){
    return registered;
  }

  /// <summary>
  /// Opens the code entry and waits until it answers into keyboardEntryResult and
  /// keyboardEntryText, then closes it.
  /// </summary>
  public virtual IEnumerator showLicensing(){
    keyboardEntryResult = "";
    keyboardEntryText = "";
    keyboardEntry.alertCamera.enabled = true;
    keyboardEntry.init("");
    while (keyboardEntryResult == ""){
      yield return null;
    }
    keyboardEntry.isKeyboardEntering = false;
    keyboardEntry.alertCamera.enabled = false;
    waitFor = false;
  }

  /// <summary>True when the licence service accepts the code; the state is kept.</summary>
  public virtual bool checkdata(string code){
    registered = LicenceService.Verify(code);
    return registered;
  }
}
