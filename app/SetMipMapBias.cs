/*
 * Sets the _MipBias float on this renderer's shared material when setMip is called and that
 * material has a main texture.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SetMipMapBias : MonoBehaviour
{
    public float mipmaplevel;

    public float mipmaplevelSmallScreen;

    public bool doOverrideWithValue;

    public bool doOpac;

    public bool doMask;

    public float lastStatic;

    public float lastuseSmalScreenLayout;

    public float lastStatic2;

    public bool doRetinaTest;

    public SetMipMapBias()
    {
        mipmaplevel = -0.5f;
        mipmaplevelSmallScreen = -0.5f;
    }

    public virtual void setMip()
    {
        if(GetComponent<Renderer>().sharedMaterial.mainTexture)
        {
            // With override on, the value depends on the small-screen flag; otherwise it uses
            // lastStatic, which holds AudioManager.MipBias as read by the previous setMip call, or
            // the field's own value on the first call.
            if(doOverrideWithValue)
            {
                if(TouchManager.useSmalScreenLayout == 0)
                {
                    GetComponent<Renderer>().sharedMaterial.SetFloat("_MipBias", mipmaplevel);
                }
                else
                {
                    GetComponent<Renderer>().sharedMaterial.SetFloat("_MipBias", mipmaplevelSmallScreen);
                }
            }
            else
            {
                GetComponent<Renderer>().sharedMaterial.SetFloat("_MipBias", lastStatic);
            }
            // When doRetinaTest is on, screens wider than 1500 pixels replace whichever value was
            // just set with AudioManager.MipBias2.
            if(doRetinaTest && Screen.width > 1500)
            {
                GetComponent<Renderer>().sharedMaterial.SetFloat("_MipBias", AudioManager.MipBias2);
            }
        }
        lastStatic = AudioManager.MipBias;
        lastuseSmalScreenLayout = TouchManager.useSmalScreenLayout;
    }

    public virtual void Main()
    {
    }
}
