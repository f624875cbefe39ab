using UnityEngine;

/// <summary>
/// Sits on each toolbar button's transform and points back at the UIButton that drives it, so a
/// raycast hit on the button finds its state.
/// </summary>
[System.Serializable]
public class ButtonConnection : MonoBehaviour{
  public UIButton uiButton;
}
