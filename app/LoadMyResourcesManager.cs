/*
 * An empty component; its only member, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class LoadMyResourcesManager : MonoBehaviour{
  public virtual void  Main (){
  }
}
