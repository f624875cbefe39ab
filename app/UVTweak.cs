/*
 * Holds UV tweak values and a reset flag; enabling it does nothing.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class UVTweak : MonoBehaviour {
	
	public float xtweak0;
	
	public float xtweak1;
	
	public float ytweak0;
	
	public float ytweak1;
	
	public bool doReset;
	
	public UVTweak() {
	}
	
	public virtual void OnEnable() {
	}
	
	public virtual void Main() {
	}
}
