/*
 * Holds a button name, text mesh, child plane, and raycast and touch fields; its Start and Main
 * bodies are empty.
 */
using System;
using UnityEngine;

[System.Serializable] 
public class SocialButtonScript : MonoBehaviour
{
    public string buttonName;

    public TextMesh buttonText;

    public Transform childPlane;

    public RaycastHit[] hits;

    public RaycastHit hit;

    public Touch evt;

    private Ray ray;

    public SocialButtonScript()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Main()
    {
    }
}
