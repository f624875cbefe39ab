/*
 * Holds one button's state. UpdateColor paints the button's mesh in the highlight color when it is
 * active and in the basic color otherwise. It also sets a lighter grey on the optional back plane
 * when active and a darker grey otherwise.
 */
using UnityEngine;
using System;

[Serializable]
public class UIButton
{
	public string name;
	public bool didMouseDown;
	public bool isActive;
	public AudioClip audioClip;
	public Transform buttonTransform;
	public string helpText;
	public SetVColor backPlane;

	public virtual void UpdateColor(Color basicColor, Color highlightColor)
	{
		var doIt = true;
		var mesh = (MeshFilter)(buttonTransform.GetComponent(typeof(MeshFilter)));
		var meshMesh = mesh.mesh;
		// Exactly four colours are written, so the mesh must have four vertices to accept them.
		Color[] meshColor = new Color[4];
		int count;
		if (isActive == doIt)
		{
			count = 0;
			for (; count < 4; count++) meshColor[count] = highlightColor;
			if (backPlane)
			{
				backPlane.setColor = new Color(0.3f, 0.3f, 0.3f);
				backPlane.doColor = true;
			}
		}
		else
		{
			count = 0;
			for (; count < 4; count++) meshColor[count] = basicColor;
			if (backPlane)
			{
				backPlane.setColor = new Color(0.12f, 0.12f, 0.12f);
				backPlane.doColor = true;
			}
		}
		meshMesh.colors = meshColor;
	}
}
