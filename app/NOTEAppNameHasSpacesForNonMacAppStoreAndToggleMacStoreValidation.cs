using UnityEngine;

/// <summary>
/// Carries no behaviour; its name only serves as a note in the scene.
/// </summary>
[System.Serializable]
public class NOTEAppNameHasSpacesForNonMacAppStoreAndToggleMacStoreValidation : MonoBehaviour {

// Use this for initialization
public virtual void Start () {

}

// Update is called once per frame
public virtual void Update () {

}

public virtual void Main () {}
}
