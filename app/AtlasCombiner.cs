/*
 * Holds input textures, an output texture and horizontal and vertical counts defaulting to 1; it
 * does no work itself.
 */
using System;
using UnityEngine;

[Serializable]
public class AtlasCombiner : MonoBehaviour
{
    public Texture2D[] inputTextures;

    public Texture2D outputAtlas;

    public int hcount;

    public int vcont;

    public AtlasCombiner()
    {
        hcount = 1;
        vcont = 1;
    }

    public virtual void Main()
    {
    }
}
