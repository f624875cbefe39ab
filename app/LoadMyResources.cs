/*
 * Loads a main texture, an alpha texture and two mask textures from Resources by path and assigns
 * them to the object's material. It also clears them again, and Start clears them at once. Each
 * slot is handled only when its path is non-empty. A slot already holding a texture is not
 * reloaded. The main and alpha slots use the x,y of their Vector4 as tiling scale and z,w as
 * offset.
 */
using UnityEngine;

[System.Serializable]
public class LoadMyResources : MonoBehaviour{
  public string TextureToLoad;
  /// <summary>
  /// Default (1, 1, 0, 0) means scale 1 and offset 0, leaving the texture untouched.
  /// </summary>
  public Vector4 TextureOffset  = new Vector4(1, 1, 0, 0);
  public string AlphaToLoad;
  public Vector4 AlphaOffset  = new Vector4(1, 1, 0, 0);
  public string MaskToLoad;
  public string Mask2ToLoad;
  public Texture2D loadedTex;
  public Texture2D loadedAlpha;
  public Texture2D loadedMask;
  public Texture2D loadedMask2;
  
  public AudioClip audioComp;
  public AudioClip[] audioTrig;
  
  public int i;
  
  //controls the mipmap bias of the texture	
  //use -0.5 for a lighter map (pixelates when viewed at distances
  //use 0.5 fora blurrier, larger map (texture gets blurry as you move in)

  public bool doSetMipMapBias;
  public float mipMapValue;
  
  public virtual void  Start (){
    // Starts with every named slot emptied; LoadResourcesNow must be called to fill them.
    UnLoadResourcesNow();
  }

  public virtual void  LoadResourcesNow (){
    // A disabled component loads nothing.
    if (!enabled){
      return;
    }
    if (!string.IsNullOrEmpty(TextureToLoad)){
      // Loads from Resources only when the material has no main texture. If the material already
      // has one and loadedTex is empty, nothing is assigned.
      if (!loadedTex || !renderer.material.mainTexture){
        if (!renderer.material.mainTexture){
          loadedTex = (Texture2D)Resources.Load(TextureToLoad , typeof(Texture2D) );
        }
        if (loadedTex){
          renderer.material.mainTexture = loadedTex;
          renderer.material.SetTextureScale("_MainTex" , new Vector2(TextureOffset.x , TextureOffset.y));
          renderer.material.SetTextureOffset("_MainTex" , new Vector2(TextureOffset.z , TextureOffset.w));
        }
      }
      else if (loadedTex){
        renderer.material.mainTexture = loadedTex;
        renderer.material.SetTextureScale("_MainTex" , new Vector2(TextureOffset.x , TextureOffset.y));
        renderer.material.SetTextureOffset("_MainTex" , new Vector2(TextureOffset.z , TextureOffset.w));
      }
      // The bias is set on whatever main texture the material now holds, loaded or not.
      if (doSetMipMapBias && renderer.material.mainTexture){
        renderer.material.mainTexture.mipMapBias = mipMapValue;
      }
    }
    if (Mask2ToLoad != null && Mask2ToLoad != string.Empty){
      // A mask is loaded only when neither the cache nor the material slot holds one. A slot
      // already filled from elsewhere is left as it is.
      if (!loadedMask2 && !renderer.material.GetTexture("_Mask2")){
        loadedMask2 = (Texture2D)Resources.Load(Mask2ToLoad , typeof(Texture2D) );
      }
      if (loadedMask2){
        renderer.material.SetTexture("_Mask2" , loadedMask2);
      }
    }
    if (MaskToLoad != null && MaskToLoad != string.Empty){
      if (!loadedMask && !renderer.material.GetTexture("_Mask")){
        loadedMask = (Texture2D)Resources.Load(MaskToLoad , typeof(Texture2D) );
      }
      if (loadedMask){
        renderer.material.SetTexture("_Mask" , loadedMask);
      }
    }
    if (AlphaToLoad != null && AlphaToLoad != string.Empty){
      if (!loadedAlpha && !renderer.material.GetTexture("_Alpha")){
        loadedAlpha = (Texture2D)Resources.Load(AlphaToLoad , typeof(Texture2D) );
      }
      if (loadedAlpha){
        renderer.material.SetTexture("_Alpha" , loadedAlpha);
        // Alpha uses AlphaOffset x,y as scale and z,w as offset, like the main texture.
        renderer.material.SetTextureScale("_Alpha" , new Vector2(AlphaOffset.x , AlphaOffset.y));
        renderer.material.SetTextureOffset("_Alpha" , new Vector2(AlphaOffset.z , AlphaOffset.w));
      }
    }
  }

  /// <summary>
  /// Drops the cached reference and empties the material slot, but only for slots that have a path
  /// set.
  /// </summary>
  public virtual void  UnLoadResourcesNow (){
    if (TextureToLoad != null && TextureToLoad != string.Empty){
      loadedTex = null;
      renderer.material.mainTexture = null;
    }
    if (MaskToLoad != null && MaskToLoad != string.Empty){
      loadedMask = null;
      renderer.material.SetTexture("_Mask" , null);
    }
    if (Mask2ToLoad != null && Mask2ToLoad != string.Empty){
      loadedMask2 = null;
      renderer.material.SetTexture("_Mask2" , null);
    }
    if (AlphaToLoad != null && AlphaToLoad != string.Empty){
      loadedAlpha = null;
      renderer.material.SetTexture("_Alpha" , null);
    }
  }

  public virtual void  Main (){}
}
