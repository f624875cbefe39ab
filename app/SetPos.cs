/*
 * Pins this object's local position to sx, sy and sz, which Start seeds from the object's starting
 * local position.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SetPos : MonoBehaviour
{
    public float sx;

    public float sy;

    public float sz;

    public SetPos()
    {
    }

    public virtual void Start()
    {
        sx = transform.localPosition.x;
        sy = transform.localPosition.y;
        sz = transform.localPosition.z;
    }

    public virtual void Update()
    {
        // Writes each axis back every frame, so changing sx, sy or sz moves the object, and any
        // other change to its local position is overwritten on its next Update.
        Vector3 positionX = transform.localPosition;
        positionX.x = sx;
        transform.localPosition = positionX;
        Vector3 positionY = transform.localPosition;
        positionY.y = sy;
        transform.localPosition = positionY;
        Vector3 positionZ = transform.localPosition;
        positionZ.z = sz;
        transform.localPosition = positionZ;
        sx = transform.localPosition.x;
        sy = transform.localPosition.y;
        sz = transform.localPosition.z;
    }

    public virtual void Main()
    {
    }
}
