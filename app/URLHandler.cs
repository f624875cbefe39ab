/*
 * Shows the URL entry dialog, waits for its outcome, then loads the URL through the TouchManager.
 * showUI clears keyboardEntryResult, enables the key camera and starts URLEntryManager, then
 * yields each frame until that manager writes Enter or Cancel.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class URLHandler : MonoBehaviour {
	public string keyboardEntryResult;
	
	public string keyboardEntryText;
	
	public URLEntryManager urlEntryCam;
	
	public Camera keycamera;

	public bool waitFor;
	
	public TouchManager touchmanager;

	public URLHandler() {
	}

	public virtual void Start() {
		return;
	}

	public IEnumerator showUI()
	{
		waitFor = true;	
			
		this.keyboardEntryResult = string.Empty;
		this.keycamera.enabled = true;
		this.urlEntryCam.init(string.Empty);
		while (this.keyboardEntryResult == string.Empty)
		{
			yield return null;
		}
		this.keycamera.enabled = false;
		if (this.keyboardEntryResult == "Enter")
			this.loadURL(this.keyboardEntryText);
		if (this.keyboardEntryResult == "Cancel")
			waitFor = false;
	}

	

	public virtual void loadURL(string urlData) {
		// The URL is accepted only if it is non-empty and has exactly one '?'. For example, "a?b"
		// gives two parts, while "ab" or "a?b?c" show a status message instead.
		string[] splitString = urlData.Split( "?"[0] );// split the string by the occurence of "?"
		int splits=splitString.Length;
		if (urlData!=string.Empty && splits == 2) {
			touchmanager.urlData=urlData;
			StartCoroutine(touchmanager.showPlayer(true));
		} 
		else
		{
			touchmanager.showStatus("URL doesn't seem to be valid");
		}
		return;
	}
	
	public virtual void Main() {
	}
}
