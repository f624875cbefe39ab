/*
 * Places this object so that, seen through the camera named HelpCamera, it sits at the same screen
 * point and depth as target does in the main camera; set at Start and on each OnEnable.
 */
using UnityEngine;

[System.Serializable]
public class MatchOtherCameraPos : MonoBehaviour {

// match helpcamera based on camera.main's position
public Camera helpCamera;
public Transform target;

public virtual void Awake ()
{
	helpCamera = GameObject.Find("HelpCamera").camera;
}

// Use this for initialization
public virtual void Start () {
	transform.position = helpCamera.ScreenToWorldPoint( Camera.main.WorldToScreenPoint( target.position ) );
}

public virtual void OnEnable () {
	transform.position = helpCamera.ScreenToWorldPoint( Camera.main.WorldToScreenPoint( target.position ) );
}

public virtual void Main () {}
}
