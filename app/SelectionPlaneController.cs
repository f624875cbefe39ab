/*
 * Stretches a flat selection plane between two handle transforms while isActive is set, and hides
 * it and its mode indicators otherwise. Each frame Update clamps both handles' local z, then
 * either switches itself off when the handles are closer than threshold or centers and scales this
 * transform to span them. Main raises the threshold when the small-screen layout flag is 1.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SelectionPlaneController : MonoBehaviour
{
    public Transform sStart;

    public Transform sEnd;

    public bool isActive;

    public MeshRenderer meshRenderer;

    public AudioManager audioManager;

    public MeshRenderer[] SelectionModeIndicators;

    public float threshold;

    public SelectionPlaneController()
    {
        threshold = 0.75f;
    }

    public virtual void Start()
    {
        // Start hides the plane and every indicator; the code here only re-enables the plane
        // renderer, never the indicators.
        meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
        
        foreach (MeshRenderer indicator in SelectionModeIndicators)
        {
            indicator.enabled = false;
        }
    }

    public virtual void disable()
    {
        meshRenderer.enabled = false;
        
        foreach (MeshRenderer indicator in SelectionModeIndicators)
        {
            indicator.enabled = false;
        }
    }

    public virtual void Update()
    {
        if(isActive)
        {
            // Keeps both handles within -4.5 to 4.5 on local z before measuring, and writes the
            // clamped value back into each handle.
            float startZ = Mathf.Clamp(sStart.localPosition.z, -4.5f, 4.5f);
            Vector3 startPosition = sStart.localPosition;
            startPosition.z = startZ;
            sStart.localPosition = startPosition;
            float endZ = Mathf.Clamp(sEnd.localPosition.z, -4.5f, 4.5f);
            Vector3 endPosition = sEnd.localPosition;
            endPosition.z = endZ;
            sEnd.localPosition = endPosition;
            // Written as a negated >= so a distance exactly equal to threshold still shows the
            // plane; falling below it clears isActive, so the plane stays hidden until isActive is
            // set again.
            if(!((sStart.position - sEnd.position).magnitude >= threshold))
            {
                isActive = false;
                disable();
            }
            else
            {
                // Example: handles at world (0,0,0) and (2,0,1) give position (1,0,0.5) and scale
                // (2,1,1); the world z-span goes into scale y.
                transform.position = (sStart.position + sEnd.position) / 2f;
                float width = Mathf.Abs(sStart.position.x - sEnd.position.x);
                Vector3 widthScale = transform.localScale;
                widthScale.x = width;
                transform.localScale = widthScale;
                float depth = Mathf.Abs(sStart.position.z - sEnd.position.z);
                Vector3 depthScale = transform.localScale;
                depthScale.y = depth;
                transform.localScale = depthScale;
                Vector3 flatScale = transform.localScale;
                flatScale.z = 1f;
                transform.localScale = flatScale;
                meshRenderer.enabled = true;
            }
        }
        else
        {
            disable();
        }
    }

    public virtual void Main()
    {
        if(TouchManager.useSmalScreenLayout == 1)
        {
            threshold = 1.5f;
        }
    }
}
