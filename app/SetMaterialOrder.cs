/*
 * Runs in edit mode too, and every frame writes renderQueVal into the shared material's render
 * queue, so every renderer using that material is affected.
 */
using System;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class SetMaterialOrder : MonoBehaviour
{
    public int renderQueVal;

    public SetMaterialOrder()
    {
        renderQueVal = 2040;
    }

    public virtual void Update()
    {
        GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueVal;
    }

    public virtual void Main()
    {
    }
}
