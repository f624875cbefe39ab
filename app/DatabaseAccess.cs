using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Client of the strip server. An upload sends the strip file with its publish settings and
/// leaves the new key in returnValue; a download by key leaves the strip text in returnValue.
/// A failed request leaves returnValue empty, which the callers read as "no key" / "no strip".
/// </summary>
[System.Serializable]
public class DatabaseAccess : MonoBehaviour{
	// Address of the strip server, ending with '/'.
	public string serverURL = "http://127.0.0.1:8080/";
	public string returnValue = string.Empty;

	public virtual IEnumerator uploadStripAsFile(string credits, string username, string version, string filePath, string message, int isPublic, int doLoop, int autoplay, int displayStyle, string notes, string title){
		returnValue = string.Empty;
		if(!File.Exists(filePath)){
			Debug.Log("Upload cancelled, no strip file at " + filePath);
			yield break;
		}
		byte[] stripBytes = File.ReadAllBytes(filePath);

		WWWForm form = new WWWForm();
		form.AddField("credits", credits);
		form.AddField("username", username);
		form.AddField("version", version);
		form.AddField("message", message);
		form.AddField("isPublic", isPublic.ToString());
		form.AddField("doLoop", doLoop.ToString());
		form.AddField("autoplay", autoplay.ToString());
		form.AddField("displayStyle", displayStyle.ToString());
		form.AddField("notes", notes);
		form.AddField("title", title);
		form.AddBinaryData("stripFile", stripBytes, Path.GetFileName(filePath));

		WWW www = new WWW(serverURL + "upload", form);
		yield return www;

		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log("Strip upload failed: " + www.error);
			yield break;
		}
		returnValue = www.text;
	}

	public virtual IEnumerator downloadStrip(string key){
		returnValue = string.Empty;
		WWW www = new WWW(serverURL + "download?key=" + WWW.EscapeURL(key));
		yield return www;

		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log("Strip download failed: " + www.error);
			yield break;
		}
		returnValue = www.text;
	}
}
