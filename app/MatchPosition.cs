/*
 * While touchManager.isPlaying, copies match's position onto this object each frame, either fully
 * or, when matchSome is set, only on the flagged axes. The touch manager is found by the object
 * name "--TouchManager" in Start.
 */
using UnityEngine;

[System.Serializable]
public class MatchPosition : MonoBehaviour {

public Transform match;

/// <summary>
/// When false, the axis flags are ignored and the whole position is copied.
/// </summary>
public bool matchSome;

public bool matchX;
public bool matchY;
public bool matchZ;

public TouchManager touchManager;

// Use this for initialization
public virtual void Start () {
	touchManager = (TouchManager)GameObject.Find("--TouchManager").GetComponent(typeof(TouchManager));
}

// Update is called once per frame
public virtual void Update () {
	if( touchManager.isPlaying ) {
		if( !matchSome ) transform.position = match.position;
		else {
			if( matchX ) {
				Vector3 pos = transform.position;
				pos.x = match.position.x;
				transform.position = pos;
			}
			
			if( matchY ) {
				Vector3 pos = transform.position;
				pos.y = match.position.y;
				transform.position = pos;
			}
			
			if( matchZ ) {
				Vector3 pos = transform.position;
				pos.z = match.position.z;
				transform.position = pos;
			}
		}
	}
}

public virtual void Main () {}
}
