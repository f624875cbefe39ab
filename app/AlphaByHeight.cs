/*
 * While playing, fades this object's material by its distance to targ: tval = clamp(distLimit −
 * distance, 0, distLimit) / distLimit, and alpha = tval × maxValue. With the defaults 5 and 0.2,
 * distance 2 gives 0.6 and alpha 0.12, and distance 5 or more gives 0.
 */
using System;
using UnityEngine;

[Serializable]
public class AlphaByHeight : MonoBehaviour
{
    public Transform targ;

    public float distLimit;

    public float maxValue;

    public float tval;

    public TouchManager touchManager;

    public AlphaByHeight()
    {
        distLimit = 5;
        maxValue = 0.2f;
    }

    public virtual void Start() => touchManager = (TouchManager)GameObject.Find("--TouchManager").GetComponent(typeof(TouchManager));

    public virtual void Update()
    {
        if (touchManager.isPlaying)
        {
            tval = Mathf.Clamp(distLimit - (targ.position - this.transform.position).magnitude, 0, distLimit) / distLimit;
            float alpha = tval * maxValue;
            Color color = this.renderer.material.color;
            color.a = alpha;
            this.renderer.material.color = color;
        }
    }

    public virtual void Main()
    {
    }
}
