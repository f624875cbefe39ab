/*
 * Turns on the MeshRenderer of the same object at start and again each time it is enabled, so it
 * becomes visible whenever the component activates.
 */
using System;
using UnityEngine;

[Serializable]
public class ActivateMeshRenderer : MonoBehaviour
{
    public virtual void Start()
    {
        MeshRenderer meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
        meshRenderer.enabled = true;
    }

    public virtual void OnEnable()
    {
        MeshRenderer meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
        meshRenderer.enabled = true;
    }

    public virtual void Main()
    {
    }
}
