using UnityEngine;

/// <summary>
/// The note-name text shown in the zoom view; isActive is cleared when the zoom view closes.
/// </summary>
[System.Serializable]
public class ZoomTextDisplay : MonoBehaviour{
  public bool isActive;
}
