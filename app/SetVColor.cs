/*
 * Paints every vertex of this object's mesh with setColor once each time doColor is turned on,
 * then clears the flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SetVColor : MonoBehaviour
{
    public bool doColor;

    public Color setColor;

    private MeshFilter meshf;

    private Mesh mesh;

    private Color[] colors;

    private Vector2[] uvs;

    private int i;

    public SetVColor()
    {
        setColor = new Color(0.25f, 0.25f, 0.25f);
    }

    public virtual void Awake()
    {
        meshf = GetComponent<MeshFilter>();
        // Reading MeshFilter.mesh gives this object its own mesh instance, so the colors are not
        // written to a shared mesh asset.
        mesh = meshf.mesh;
        colors = new Color[meshf.mesh.vertices.Length];
        uvs = mesh.uv;
    }

    public virtual void Update()
    {
        if(doColor)
        {
            SetColor();
        }
    }

    public virtual void SetColor()
    {
        // Fills the cached references first if SetColor is called before Awake has run.
        if(!meshf)
        {
            Awake();
        }
        for(i = 0; i < meshf.mesh.vertices.Length; i++)
        {
            colors[i] = setColor;
        }
        mesh.colors = colors;
        doColor = false;
    }

    public virtual void Main()
    {
    }
}
