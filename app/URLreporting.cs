/*
 * Shows the current screen width and height on a text mesh, rewriting it on each Update, which
 * ExecuteInEditMode also runs in the editor.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class URLreporting : MonoBehaviour {
		[NonSerialized]
		public static string havedone;

	public TouchManager touchManager;
	
	public HandleTurn handleTurn;
	
	public TextMesh tm;
	
	public URLreporting() {
	}
	
	public virtual void Start() {
		this.tm.text = string.Empty;
		return;
	}
	
	public virtual void Update() {
		
		this.tm.text = "screen width:" + Screen.width;
		this.tm.text += "\nscreen height:" + Screen.height;
	}
	
	public virtual void Main() {
	}
}
