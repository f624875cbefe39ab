/*
 * Each frame after updates, turns this object toward target and, when doScale is set, stretches
 * its local z scale to scaleMult times the distance to target.
 */
using UnityEngine;

[System.Serializable]
public class LookAt : MonoBehaviour{
  public Transform target;
  public float scaleMult  = 0.60972F;
  public bool doScale  = true;
  
  public virtual void  LateUpdate (){
    transform.LookAt(target);
    if (doScale){
      float dist = scaleMult * (target.position - transform.position).magnitude;
      Vector3 scale = transform.localScale;
      scale.z = dist;
      transform.localScale = scale;
    }
  }

  public virtual void  Main (){}
}
