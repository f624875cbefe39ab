/*
 * Holds gizmo size, type and color settings; nothing in this class reads them.
 */
using UnityEngine;

[System.Serializable]
public class Locator : MonoBehaviour{
  public float gizmoSize  = 0.1F;
  public int gizmoType;
  public Color gizmoColor  = new Color(1.0F , 0F , 0F , 0.25F);
  
  public virtual void  Main (){}
}
