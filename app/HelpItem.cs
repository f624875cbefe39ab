/*
 * Shows or hides a help marker's MeshRenderer, but only when needsExternalDisplay is false;
 * otherwise the renderer is left alone and ToggleHelp reports true. The marker is hidden each time
 * the object is enabled, and the text, offsets and UI mode are only stored here.
 */
using UnityEngine;
using System;

#pragma warning disable 618,219,168,108,162

[System.Serializable]
public class HelpItem : MonoBehaviour{
    public bool needsExternalDisplay;
    public bool skipCircleThing;
    public int whichUIMode=-1;
    public MeshRenderer mr;
    public string helpText;
    public Vector3 helpTextOffset=new Vector3(0, 0, 0);
    public Vector3 helpTextOffsetSmall=new Vector3(0, 0, 0);
    public Vector3 circleOffset=new Vector3(0, 0, 0);
    public Vector3 circleOffsetSmall=new Vector3(0, 0, 0);
    
    public virtual void Start (){
        mr=(MeshRenderer)GetComponent(typeof(MeshRenderer));
    }
    
    /// <summary>
    /// OnEnable runs before Start, so the renderer must be fetched here too before it is hidden.
    /// </summary>
    public virtual void OnEnable (){
        mr=(MeshRenderer)GetComponent(typeof(MeshRenderer));
        if(!needsExternalDisplay){
        mr.enabled=false;
        }
    }
    
    /// <summary>
    /// Returns the renderer's state after it is flipped.
    /// </summary>
    public virtual bool ToggleHelp (){
        if(!needsExternalDisplay){
        mr.enabled=!mr.enabled;
        return mr.enabled;
        }else{
        return true;
        }
    }
    
    public virtual void HideMe (){
        if(!needsExternalDisplay){
        mr.enabled=false;
        }
    }
    
    public virtual void ShowMe (){
        if(!needsExternalDisplay){
        mr.enabled=true;
        }
    }
    
    public virtual void Main(){
    }
    
}
