/*
 * Holds serialized tile counts, integer offsets with Android variants, float tweaks, a last-set
 * vector and a custom color, with counts and offsets defaulting to 1; its OnEnable and Main bodies
 * are empty, so this class applies none of them itself.
 */
using System;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class SetUVTile : MonoBehaviour
{
    public int numX;

    public int numY;

    public int xoffset;

    public int yoffset;

    public int xoffsetAndroid;

    public int yoffsetAndroid;

    public bool doAndroid;

    public float xtweak;

    public float ytweak;

    public Vector4 lastSet;

    public bool docustomcolor;

    public Color setColor;

    public bool doSharedMesh;

    public SetUVTile()
    {
        numX = 1;
        numY = 1;
        xoffset = 1;
        yoffset = 1;
        xoffsetAndroid = 1;
        yoffsetAndroid = 1;
    }

    public virtual void OnEnable()
    {
    }

    public virtual void Main()
    {
    }
}
