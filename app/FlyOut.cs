/*
 * Slides its object along world z between basePos and expandedPos, touching only z. The isOpening
 * and isClosing flags make toggleFlyout and both coroutines ignore requests while a move runs, and
 * isOpen records which end was reached.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlyOut : MonoBehaviour
	{
	public Transform basePos;
	public Transform expandedPos;
	 
	public bool isOpening = false;
	public bool isClosing = false;
	public bool isOpen = false;

	public float flyoutSpeed = 8.0f;
	 
	public void toggleFlyout() { 
		if( isOpening == true ) { return; }
		if( isClosing == true ) { return; }
		 
		if( isOpen == true ) {
			StartCoroutine( closeFlyout());
		} else {
			StartCoroutine( openFlyout());
		}
	}

	public IEnumerator openFlyout  ()	 {
		if( isOpen == true ) { yield break; }
		if( isOpening == true ) { yield break; }
		if( isClosing == true ) { yield break; }
		isOpening = true;
		
		float prog = 0; 
		// prog grows by deltaTime times flyoutSpeed, so at 8 the slide takes about 1/8 s. The last
		// step can overshoot 1, so the position is then snapped to the exact end.
		while( prog < 1 ) {
			prog += Time.deltaTime * flyoutSpeed;
			
			var pos = transform.position;
			pos.z = Mathf.Lerp( basePos.position.z, expandedPos.position.z, prog );
			transform.position = pos;
			yield return null;
		}
		var endPos = transform.position;
		endPos.z = expandedPos.position.z;
		transform.position = endPos;
		isOpening = false;
		isOpen = true;
	}
		
	public void UpdatePos() { 
		var pos = transform.position;
		pos.z = basePos.position.z;
		transform.position = pos;
		
	}
	
	public IEnumerator closeFlyout  ()	 {
		if( isOpen == false ) { yield break; }
		if( isOpening == true ) { yield break; }
		if( isClosing == true ) { yield break; }
		
		isClosing = true;
		
		// Closing waits 0.1 s before moving, with isClosing already set so other requests are
		// refused.
		yield return new WaitForSeconds(0.1f);
		
		float cprog = 0; 
		while( cprog < 1 ) {
			cprog += Time.deltaTime * flyoutSpeed;
			
			var pos = transform.position;
			pos.z = Mathf.Lerp( expandedPos.position.z, basePos.position.z, cprog );
			transform.position = pos;
			yield return null;
		}
		var endPos = transform.position;
		endPos.z = basePos.position.z;
		transform.position = endPos;
		isClosing = false;
		isOpen = false;
	}
	
	/// <summary>
	/// Start, OnEnable and UpdatePos all snap the object to the base z.
	/// </summary>
	public virtual void Start (){
		var pos = transform.position;
		pos.z = basePos.position.z;
		transform.position = pos;
	}
	
	public virtual void OnEnable (){
		var pos = transform.position;
		pos.z = basePos.position.z;
		transform.position = pos;
	}
	
	public virtual void Update () {
	}
	
    public void Main() {}
}
