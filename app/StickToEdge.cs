/*
 * Pins the object to chosen screen edges seen by whichCamera, with each axis optional. Edge 0 is
 * the left or bottom edge and adds its offset; edge 1 is the right or top edge and subtracts it.
 * With doLocal, the edges are taken in the camera's local space and written into localPosition by
 * a coroutine that runs now and again one frame later. Otherwise MatchEdgeReal sets world x and z.
 * Start and OnEnable trigger a pass, and LateUpdate does too when doEveryFrame or
 * TouchManager.UpdateEdges is true or the width is stale.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class StickToEdge : MonoBehaviour
{
	public Camera whichCamera;
	public bool doHorizontal;
	public int whichHorizontalEdge;
	public bool doVertical;
	public int whichVerticalEdge;
	public Transform horizontalMatchObject;
	public bool useOffsetObject;
	public Transform offsetObject;
	public bool doLocal;
	public bool doEveryFrame;
	public float xOffset;
	public float yOffset;
	public float smallScreenXOffset;
	public TouchManager touchManager;
	public int lastScreenWidth;
	private float camOffset;

	public virtual void MatchEdge()
	{
		MatchEdgeReal();
	}

	public virtual void MatchEdgeReal()
	{
		lastScreenWidth = Screen.width;
		Vector4 edges = getScreenEdgePosition();
		var mypos = transform.localPosition.x;
		// Local y is saved before any move so that each branch can restore it after changing world
		// x or z.
		var myposy = transform.localPosition.y;
		if (doHorizontal)
		{
			var localXOffset = xOffset;
			if (TouchManager.useSmalScreenLayout == 1)
			{
				localXOffset += smallScreenXOffset;
				// The 1f forces float division, since with ints 1920/1080 would give 1. Both
				// factors can apply: an offset of 1 plus a small-screen offset of 0.5 at an aspect
				// of 1.78 becomes 1.5 × 1.07 × 1.12 ≈ 1.80.
				if (Screen.width / (Screen.height * 1f) > 1.45f)
				{
					localXOffset *= 1.07f;
				}
				if (Screen.width / (Screen.height * 1f) > 1.7f)
				{
					localXOffset *= 1.12f;
				}
			}
			int horizontalEdge = whichHorizontalEdge;
			if (horizontalEdge == 0)
			{
				var newx = edges.x + localXOffset;
				var newpos = transform.position;
				newpos.x = newx;
				transform.position = newpos;
				var newposy = myposy;
				var newEmpPos = transform.localPosition;
				newEmpPos.y = newposy;
				transform.localPosition = newEmpPos;
			}
			else if (horizontalEdge == 1)
			{
				var newx = edges.z - localXOffset;
				var newpos = transform.position;
				newpos.x = newx;
				transform.position = newpos;
				var newposy = myposy;
				var newEmpPos = transform.localPosition;
				newEmpPos.y = newposy;
				transform.localPosition = newEmpPos;
			}
		}
		if (doVertical)
		{
			int verticalEdge = whichVerticalEdge;
			if (verticalEdge == 0)
			{
				var newz = edges.y + yOffset;
				var newpos = transform.position;
				newpos.z = newz;
				transform.position = newpos;
				var newposy = myposy;
				var newEmpPos = transform.localPosition;
				newEmpPos.y = newposy;
				transform.localPosition = newEmpPos;
			}
			else if (verticalEdge == 1)
			{
				var newz = edges.w - yOffset;
				var newpos = transform.position;
				newpos.z = newz;
				transform.position = newpos;
				var newposy = myposy;
				var newEmpPos = transform.localPosition;
				newEmpPos.y = newposy;
				transform.localPosition = newEmpPos;
			}
		}
		// This runs after the edge logic, so it replaces any horizontal edge result.
		if (horizontalMatchObject != null)
		{
			var nx = horizontalMatchObject.position.x;
			var npos = transform.position;
			npos.x = nx;
			transform.position = npos;
		}
	}

	public virtual IEnumerator MatchEdgeLocal()
	{
		MatchEdgeLocalReal();
		yield return null;
		MatchEdgeLocalReal();
	}

	public virtual void MatchEdgeLocalReal()
	{
		// No small-screen adjustment is made on this path, and the camera-space values go straight
		// into localPosition.
		lastScreenWidth = Screen.width;
		var edges = getScreenEdgePosition();
		if (doHorizontal)
		{
			int horizontalEdge = whichHorizontalEdge;
			if (horizontalEdge == 0)
			{
				var tempx = edges.x + xOffset;
				var newpos = transform.localPosition;
				newpos.x = tempx;
				transform.localPosition = newpos;
			}
			else if (horizontalEdge == 1)
			{
				var tempx = edges.z - xOffset;
				var newpos = transform.localPosition;
				newpos.x = tempx;
				transform.localPosition = newpos;
			}
		}
		if (doVertical)
		{
			int verticalEdge = whichVerticalEdge;
			if (verticalEdge == 0)
			{
				var tempy = edges.y + yOffset;
				var newpos = transform.localPosition;
				newpos.y = tempy;
				transform.localPosition = newpos;
			}
			else if (verticalEdge == 1)
			{
				var tempy = edges.w - yOffset;
				var newpos = transform.localPosition;
				newpos.y = tempy;
				transform.localPosition = newpos;
			}
		}
		if (horizontalMatchObject != null)
		{
			var nx = horizontalMatchObject.position.x;
			var npos = transform.position;
			npos.x = nx;
			transform.position = npos;
		}
	}

	public virtual void Start()
	{
		if (!touchManager)
		{
			touchManager = (TouchManager)(GameObject.Find("--TouchManager").GetComponent(typeof(TouchManager)));
		}
		if (doLocal)
		{
			StartCoroutine_Auto(MatchEdgeLocal());
		}
		else
		{
			MatchEdge();
		}
	}

	public virtual void DoStick()
	{
		// Coroutines can't be started on an inactive object, so nothing is done until it is
		// active.
		if (gameObject.activeInHierarchy)
		{
			if (doLocal)
			{
				StartCoroutine_Auto(MatchEdgeLocal());
			}
			else
			{
				MatchEdge();
			}
		}
	}

	public virtual void OnEnable()
	{
		DoStick();
	}

	public virtual void LateUpdate()
	{
		var redo = true;
		// When doLocal is set, each qualifying frame starts another MatchEdgeLocal coroutine.
		if (doEveryFrame == redo || TouchManager.UpdateEdges == redo || lastScreenWidth != touchManager.screenWidth)
		{
			if (doLocal)
			{
				StartCoroutine_Auto(MatchEdgeLocal());
			}
			else
			{
				MatchEdge();
			}
		}
	}

	public virtual Vector4 getScreenEdgePosition()
	{
		camOffset = whichCamera.transform.position.y;
		if (useOffsetObject)
		{
			// The depth then becomes the straight-line distance from the camera to offsetObject
			// instead of the camera's height.
			camOffset = (whichCamera.transform.position - offsetObject.position).magnitude;
		}
		var bottomLeft = whichCamera.ViewportToWorldPoint(new Vector3(0, 0, camOffset));
		var topRight = whichCamera.ViewportToWorldPoint(new Vector3(1, 1, camOffset));
		Vector4 returnVector;
		if (doLocal)
		{
			// Camera-space corners give x and y, while the world branch below gives x and z
			// instead.
			bottomLeft = whichCamera.transform.InverseTransformPoint(bottomLeft);
			topRight = whichCamera.transform.InverseTransformPoint(topRight);
			returnVector = new Vector4(bottomLeft.x, bottomLeft.y, topRight.x, topRight.y);
		}
		else
		{
			returnVector = new Vector4(bottomLeft.x, bottomLeft.z, topRight.x, topRight.z);
		}
		return returnVector;
	}

	public virtual void Main()
	{
	}
}
