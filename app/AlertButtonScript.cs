/*
 * Marks an alert button; AlertManager reads buttonName from it on release and reports it as the
 * alert result.
 */
using System;
using UnityEngine;

[Serializable]
public class AlertButtonScript : MonoBehaviour
{
    public string buttonName;

    public TextMesh buttonText;

    public Transform childPlane;

    public RaycastHit[] hits;

    public RaycastHit hit;

    public Touch evt;

    private Ray ray;

    public virtual void Start()
    {
    }

    public virtual void Main()
    {
    }
}
