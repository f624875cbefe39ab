/*
 * When enabled, or when DoTrigger is called, calls MakeLine on this object and its children if
 * they define it.
 */
using System;
using UnityEngine;

[Serializable]
public class TriggerVectorRedraw : MonoBehaviour {
	
	public TriggerVectorRedraw() {
	}
	
	public virtual void OnEnable() {
		this.DoTrigger();
		return;
	}
	
	public virtual void DoTrigger() {
		this.gameObject.BroadcastMessage("MakeLine", SendMessageOptions.DontRequireReceiver);
		return;
	}
	
	public virtual void Main() {
	}
}
