/*
 * Keeps upload state in PlayerPrefs: Start writes 1 under a layout key and caches it in a static
 * field, purchaseUpload writes 2 under that key, and IncrementUpload raises a stored count.
 */
using UnityEngine;
using System;

[Serializable]
public class SocialStuff : MonoBehaviour
{
	[NonSerialized]
	public static int havePurchasedUpload;
	[NonSerialized]
	public static int facebookSwitch;
	[NonSerialized]
	public static int twitterSwitch;

	public virtual void Start()
	{
		PlayerPrefs.SetInt("TestSmallScreenLayout", 1);
		havePurchasedUpload = PlayerPrefs.GetInt("TestSmallScreenLayout", 0);
	}

	public virtual void purchaseUpload()
	{
		PlayerPrefs.SetInt("TestSmallScreenLayout", 2);
	}

	public virtual void IncrementUpload()
	{
		var uploads = PlayerPrefs.GetInt("UploadCount", 0);
		var limit = PlayerPrefs.GetInt("NoteLimit", 0);
		uploads++;
		// Both keys get the new count, so with nothing stored one call leaves each at 1.
		PlayerPrefs.SetInt("UploadCount", uploads);
		PlayerPrefs.SetInt("NoteLimit", uploads);
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
