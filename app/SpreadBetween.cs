/*
 * Spaces the spreadItems evenly along x between the left and right world edges that whichCamera
 * sees, each edge shifted by its own offset. Awake lays them out once. OnEnable starts DoSpread,
 * and LateUpdate starts it again whenever TouchManager.UpdateEdges is true or the stored width
 * differs from touchManager.screenWidth. DoSpread lays the items out at once and again one frame
 * later.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
[ExecuteInEditMode]
public class SpreadBetween : MonoBehaviour
{
	public float leftOffset;
	public float rightOffset;
	public Transform[] spreadItems;
	public Vector4 edgeData;
	public float cellSize;
	public int lastScreenWidth;
	public TouchManager touchManager;
	public Camera whichCamera;
	public float camOffset;
	public Vector3 bottomLeft;
	public Vector3 topRight;

	public virtual void Awake()
	{
		lastScreenWidth = Screen.width;
		var edgeData = getScreenEdgePosition();
		var leftBounds = edgeData.x + leftOffset;
		var rightBounds = edgeData.z + rightOffset;
		// Each item sits in the middle of an equal cell: bounds -5 to 5 with four items give cells
		// of 2.5 and x at -3.75, -1.25, 1.25 and 3.75. Awake works on locals, so only DoSpreadReal
		// sets the cellSize field.
		var cellSize = (rightBounds - leftBounds) / (spreadItems.Length);
		var firstPosition = leftBounds + (cellSize / 2);
		for (int count = 0; count < spreadItems.Length; count++)
		{
			var newXPosition = firstPosition + (count * cellSize);
			var newPosition = spreadItems[count].position;
			newPosition.x = newXPosition;
			spreadItems[count].position = newPosition;
		}
	}

	public virtual void Start()
	{
		if (!touchManager)
		{
			// When no TouchManager is assigned in the Inspector, it is found by GameObject name,
			// because LateUpdate reads its screenWidth every frame.
			touchManager = (TouchManager)(GameObject.Find("--TouchManager").GetComponent(typeof(TouchManager)));
		}
	}

	public virtual IEnumerator DoSpread()
	{
		DoSpreadReal();
		yield return null;
		DoSpreadReal();
	}

	public virtual void DoSpreadReal()
	{
		lastScreenWidth = Screen.width;
		var edgeData = getScreenEdgePosition();
		var leftBounds = edgeData.x + leftOffset;
		var rightBounds = edgeData.z + rightOffset;
		cellSize = (rightBounds - leftBounds) / (spreadItems.Length);
		var firstPosition = leftBounds + (cellSize / 2);
		for (int count = 0; count < spreadItems.Length; count++)
		{
			var newXPosition = firstPosition + (count * cellSize);
			var newPosition = spreadItems[count].position;
			newPosition.x = newXPosition;
			spreadItems[count].position = newPosition;
		}
	}

	public virtual void OnEnable()
	{
		StartCoroutine_Auto(DoSpread());
	}

	public virtual void LateUpdate()
	{
		var redo = true;
		if (TouchManager.UpdateEdges == redo || lastScreenWidth != touchManager.screenWidth)
		{
			StartCoroutine_Auto(DoSpread());
		}
	}

	public virtual Vector4 getScreenEdgePosition()
	{
		// Corners are taken at a depth equal to the camera's height, and their x and z are packed
		// as (left x, bottom z, right x, top z).
		camOffset = whichCamera.transform.position.y;
		bottomLeft = whichCamera.ViewportToWorldPoint(new Vector3(0, 0, camOffset));
		topRight = whichCamera.ViewportToWorldPoint(new Vector3(1, 1, camOffset));
		return new Vector4(bottomLeft.x, bottomLeft.z, topRight.x, topRight.z);
	}

	public virtual void Main()
	{
	}
}
