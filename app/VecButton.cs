/*
 * Builds a rectangular outline mesh around a target button's bounds, sizing the line width in
 * screen pixels. MakeLine moves this object to the target, measures world units per pixel, reads
 * the world scale, then fills a mesh through BuildMesh and makeLinePoints. It runs on Start and
 * OnEnable, and TriggerVectorRedraw can rerun it by broadcast.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class VecButton : MonoBehaviour {
	
	public Transform targetButton;
	
	public Mesh mesh;
	
	public float smallMultipler = 0.5f;
	public bool useSmallMult;
	
	public float retinaMultipler = 2;
	
	public float retinaMultiplerResult = 2;
	
	public bool IsRetinaClass;
	
	public MeshFilter meshFilter;
	
	private Vector3[] lineVertices;
	
	private Vector2[] lineUVs;
	
	private int[] newTriangles;
	
	private Color[] lineColors;

	public int lineWidthx = 1;
	
	public int lineWidthy = 1;
	
	public float xoffset;
	
	public float yoffset;
	
	public float worldUnit = 1;
	
	public Vector3 localScaleValues;
	
	public float zoffset = 0.1f;
	
	public Color vcolor = new Color(0.4f, 0.4f, 0.4f);
	
	public bool isInside = true;
	
	public Camera thisCam;
	
	public Vector2 bottomLeft;
	
	public Vector2 topRight;
	
	public int i;
	
	public VecButton() {
	}
	
	public virtual void Start() {
		this.IsRetinaClass = TouchManager.IsRetinaClass;
		this.MakeLine();
		return;
	}
	
	public virtual void MakeLine() {
		this.transform.position = this.targetButton.position;
		this.calcWorldUnit();
		this.calcLocalScales();
		// An existing mesh is cleared and refilled. If its name differs from this object's name, a
		// fresh mesh is made instead and named below.
		if (!(bool)this.mesh) {
			this.mesh = new Mesh();
			this.mesh.name = this.transform.name;
		} else {
			this.mesh.Clear();
		}
		if (this.mesh.name != this.transform.name) {
			this.mesh = new Mesh();
		}
		if (!(bool)this.meshFilter) {
			this.meshFilter = (MeshFilter)this.gameObject.AddComponent(typeof(MeshFilter));
		}
		this.meshFilter.mesh = this.mesh;
		this.mesh.name = this.transform.name;
		this.BuildMesh(4);
		this.mesh.RecalculateBounds();
		return;
	}
	
	public virtual void OnEnable() {
		this.MakeLine();
		
		
		
		return;
	}
	
	public virtual void Update() {
		return;
	}
	
	/// <summary>
	/// Projects screen points (0,0) and (1,1) at depth 10 and takes the x distance, giving world
	/// units per pixel. If TouchManager.screenRatio is still negative, it is set to the screen
	/// width in world units.
	/// </summary>
	public virtual void calcWorldUnit() {
		Vector3 camBottomLeftWorldPosition = this.thisCam.ScreenToWorldPoint(new Vector3(0, 0, 10f));
		Vector3 camTopRightWorldPosition = this.thisCam.ScreenToWorldPoint(new Vector3(1, 1, 10f));
		this.worldUnit = Mathf.Abs((camTopRightWorldPosition - camBottomLeftWorldPosition).x);
		if (TouchManager.screenRatio<0)
			TouchManager.screenRatio = Screen.width*this.worldUnit;
		return;

	}
	
	public virtual void calcLocalScales() {
		this.localScaleValues = this.transform.lossyScale;
	}
	
	public virtual void makeLinePoints() {
		bool doResult = true;
		
		// For example, on retina with multiplier 2 and a small multiplier of 0.5, a 320-wide
		// screen gives 2 × 0.5 = 1.
		if (TouchManager.IsRetinaClass) 
			this.retinaMultiplerResult = this.retinaMultipler; else 
				this.retinaMultiplerResult=1;
		
		
		if (useSmallMult==doResult && Screen.width<500) 
			this.retinaMultiplerResult*=this.smallMultipler;
		// Pixels times world units per pixel, divided by world scale, gives the width in local
		// units. For example, worldUnit 0.01, scale 2, width 1 and multiplier 2 give 0.01.
		float lineWx = this.retinaMultiplerResult * this.lineWidthx * (this.worldUnit / this.localScaleValues.x);
		float lineWy = this.retinaMultiplerResult * this.lineWidthy * (this.worldUnit / this.localScaleValues.y);
		// The target's world half extents in x and z form a rectangle centred on the origin, with
		// z used as the mesh's y.
		this.bottomLeft = new Vector2(-this.targetButton.renderer.bounds.extents.x, -this.targetButton.renderer.bounds.extents.z);
		this.topRight = new Vector2(this.targetButton.renderer.bounds.extents.x, this.targetButton.renderer.bounds.extents.z);
		
		// Each corner has an inner and an outer vertex: top-left 0 and 3, top-right 1 and 2,
		// bottom-right 4 and 5, bottom-left 6 and 7. In inside mode the outer edge lies on the
		// bounds; otherwise the inner edge does.
		if (this.isInside) {
			this.lineVertices[0] = new Vector3(this.bottomLeft.x + lineWx, this.topRight.y - lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[1] = new Vector3(this.topRight.x - lineWx, this.topRight.y - lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[2] = new Vector3(this.topRight.x, this.topRight.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[3] = new Vector3(this.bottomLeft.x, this.topRight.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[4] = new Vector3(this.topRight.x - lineWx, this.bottomLeft.y + lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[5] = new Vector3(this.topRight.x, this.bottomLeft.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[6] = new Vector3(this.bottomLeft.x + lineWx, this.bottomLeft.y + lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[7] = new Vector3(this.bottomLeft.x, this.bottomLeft.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
		} else {
			this.lineVertices[0] = new Vector3(this.bottomLeft.x, this.topRight.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[1] = new Vector3(this.topRight.x, this.topRight.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[2] = new Vector3(this.topRight.x + lineWx, this.topRight.y + lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[3] = new Vector3(this.bottomLeft.x - lineWx, this.topRight.y + lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[4] = new Vector3(this.topRight.x, this.bottomLeft.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[5] = new Vector3(this.topRight.x + lineWx, this.bottomLeft.y - lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[6] = new Vector3(this.bottomLeft.x, this.bottomLeft.y, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
			this.lineVertices[7] = new Vector3(this.bottomLeft.x - lineWx, this.bottomLeft.y - lineWy, this.zoffset) + new Vector3(this.xoffset, this.yoffset, 0f);
		}
		// Four quads join the inner and outer edges: top, right, bottom and left.
		this.newTriangles = new int[]{
				0, 1, 2, 0, 2, 3
				, 1, 4, 5, 1, 5, 2
				, 4, 6, 7, 4, 7, 5
				, 6, 0, 3, 6, 3, 7
			};
	}
	
	/// <summary>
	/// Each point gives two vertices, and makeLinePoints writes eight, so pointsLength must be at
	/// least 4. The vertex array is reused when its size matches. UVs stay zero and every vertex
	/// gets vcolor. Triangles are assigned after vertices, since Unity checks indices against the
	/// vertex count.
	/// </summary>
	public virtual void BuildMesh(int pointsLength) {
		int _numVertices = 0;
		_numVertices = pointsLength * 2;
		if (this.lineVertices == null || this.lineVertices.Length != _numVertices) {
			this.lineVertices = new Vector3[_numVertices];
		}
		this.lineUVs = new Vector2[_numVertices];
		this.lineColors = new Color[_numVertices];
		
		this.i = 0;
		for (; this.i < _numVertices; this.i++){
			this.lineColors[i] = this.vcolor;
		} 		
		makeLinePoints();
		this.mesh.vertices = this.lineVertices;
		this.mesh.uv = this.lineUVs;
		this.mesh.colors = this.lineColors;
		this.mesh.triangles = this.newTriangles;
	}
	
	public virtual void Main() {
	}
}
