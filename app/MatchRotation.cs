/*
 * Copies match's rotation, or its inverse when neg is set, every frame, in edit mode as well.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class MatchRotation : MonoBehaviour {

public Transform match;
public bool neg;

// Update is called once per frame
public virtual void Update () {
	if(neg) transform.rotation = Quaternion.Inverse(match.rotation);
	else transform.rotation = match.rotation;
}

public virtual void Main () {}
}
