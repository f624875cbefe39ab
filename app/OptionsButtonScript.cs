/*
 * Holds only inspector fields: a button name, a text mesh and a child plane. Start and Main do
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class OptionsButtonScript : MonoBehaviour {

public RaycastHit[] hits;
public RaycastHit hit;
private Ray ray;
public Touch evt;

public string buttonName;
public TextMesh buttonText;

public Transform childPlane;

// Use this for initialization
public virtual void Start () {
	
}

public virtual void Main () {}
}
