/*
 * Each LateUpdate replaces the camera's projection with an off-centre perspective frustum built
 * from left, right, bottom and top. While resetCamera is set, the default projection is restored
 * instead. Awake caps the frame rate at 60.
 */
using UnityEngine;
using System;

[Serializable]
[ExecuteInEditMode]
public class StripCameraManager : MonoBehaviour
{
	public float left;
	public float right;
	public float top;
	public float bottom;
	public float aspect;
	public Camera cam;
	public float height;
	public bool resetCamera;

	public StripCameraManager()
	{
		left = -0.2f;
		right = 0.2f;
		top = 0.2f;
		bottom = -0.2f;
		aspect = 1;
	}

	public virtual void Awake()
	{
		Application.targetFrameRate = 60;
	}

	public virtual void Start()
	{
		cam = camera;
	}

	public virtual void LateUpdate()
	{
		if (!resetCamera)
		{
			height = Screen.height;
			// Aspect is forced to 1 every frame, so the frustum edges are used exactly as set.
			aspect = 1;
			cam.projectionMatrix = PerspectiveOffCenter(left * aspect, right * aspect, bottom, top, cam.nearClipPlane, cam.farClipPlane);
		}
		else
		{
			cam.ResetProjectionMatrix();
		}
	}

	/// <summary>
	/// Builds an off-centre frustum whose left, right, bottom and top edges lie on the near plane,
	/// so x = 2 * near / (right - left); with near 1, width 0.4, x = 5.
	/// </summary>
	public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
		var x = 2.0F * near / (right - left);
		var y = 2.0F * near / (top - bottom);
		// The doubling cancels, so this is (right + left) / (right - left). It is 0 for the
		// centred defaults and shifts the frustum sideways otherwise.
		var a = (right * 2 + left * 2) / (right * 2 - left * 2);
		var b = ((top * 2) + (bottom * 2)) / ((top * 2) - (bottom * 2));
		// c and d map depth from near to far onto -1 to 1, and e puts -z into w for the
		// perspective divide.
		var c = -(far + near) / (far - near);
		var d = -(2.0F * far * near) / (far - near);
		var e = -1.0F;
		var m = new Matrix4x4();
		m[0, 0] = x;
		m[0, 1] = 0;
		m[0, 2] = a;
		m[0, 3] = 0;
		m[1, 0] = 0;
		m[1, 1] = y;
		m[1, 2] = b;
		m[1, 3] = 0;
		m[2, 0] = 0;
		m[2, 1] = 0;
		m[2, 2] = c;
		m[2, 3] = d;
		m[3, 0] = 0;
		m[3, 1] = 0;
		m[3, 2] = e;
		m[3, 3] = 0;
		return m;
	}

	public virtual void Main()
	{
	}
}
