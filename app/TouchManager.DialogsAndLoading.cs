/*
 * Runs the editor's modal screens (alert, warning, help, sharing, player, file loader and keyboard
 * entry), grows or shrinks the extra 30-note strip meshes, and holds small flash and wait
 * coroutines. Most dialogs follow one pattern: clear a result string, enable that dialog's camera
 * and busy flag, then poll each frame until some other code writes a non-empty result, then
 * disable them again. The player and loader also turn off the base cameras and dim the ambient
 * light to 0.2 grey, and restore both on exit. loadData chains steps: an optional unsaved-changes
 * prompt, a listing of .mbc files, a wait for pickedFilename, then the load. The strip is saved to
 * prefs slot 0 at several points, and the loader's "AutoSave" choice reads it back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityScript.Lang;
using Boo.Lang;
using System.IO;
using Array = UnityScript.Lang.Array;

public partial class TouchManager : MonoBehaviour {
	/// <summary>
	/// Adds or removes extra 30-strip note nodes plus matching vertical lines for both the main and
	/// zoom views, with the sign of amount choosing the direction. For example, amount 9 becomes 6,
	/// so 6 note nodes are added and the line loop runs while i &lt; 4.5, adding 5 lines to each
	/// view.
	/// </summary>
	public virtual void buildExtraMesh30( int amount  )
	{
		// Float division truncated toward zero, so amount 1 becomes 0 and falls into the shrink
		// branch, which then removes nothing.
		amount = (int) (amount / 1.5f);
		int i  = 0;
		if(amount > 0)
		{
			for(i = 0; i < amount; i++)
			{
				extraNode = (Transform) Instantiate(ThirtyNotePrefab, ThirtyExtrasHolder.position, ThirtyExtrasHolder.rotation);
				extraNode.parent = ThirtyExtrasHolder;
				// Counted before the Add below, so the k-th new node (k from 0) sits k*increment20
				// from the prefab's local x.
				float cellX = extraNode.localPosition.x + (increment20 * extraNodes30.Count);
				var cellPos = new Vector3(extraNode.localPosition.x, extraNode.localPosition.y, extraNode.localPosition.z);
				cellPos.x = cellX;
				extraNode.localPosition = cellPos;
				extraNodes30.Add(extraNode);
			}		
			// Compared as a float, so 6 gives 5 iterations (0..4 < 4.5) and 4 gives 3.
			for(i = 0; i < amount*.75f; i++)
			{
				extraNode = (Transform) Instantiate(verticalPrefab, verticalPrefabRotationMatcher30.position, verticalPrefabRotationMatcher30.rotation);
				extraVerticals30_main.Add(extraNode);
				extraNode.parent = verts_30_main_parent;
				// The main copy goes on the mainOnly layer and the zoom copy below on zoomCam, so
				// each camera renders only its own copy.
				extraNode.gameObject.layer = mainOnly;
				// Line spacing is 4/3 of the note spacing, so 0.75 as many lines span about the
				// same length as the notes. The Count is read after the Add, so the first new line
				// is already offset by one spacing.
				float mainLineX = extraNode.localPosition.x + (increment20*1.3333334f * extraVerticals30_main.Count);
				var mainLinePos = new Vector3(extraNode.localPosition.x, extraNode.localPosition.y, extraNode.localPosition.z);
				mainLinePos.x = mainLineX;
				extraNode.localPosition = mainLinePos;
	
				extraNode = (Transform) Instantiate(verticalPrefab, verticalPrefabRotationMatcher30.position, verticalPrefabRotationMatcher30.rotation);
				extraVerticals30_zoom.Add(extraNode);
				extraNode.parent = verts_30_zoom_parent;
				float zoomLineX = extraNode.localPosition.x + (increment20*1.3333334f * extraVerticals30_zoom.Count);
				var zoomLinePos = new Vector3(extraNode.localPosition.x, extraNode.localPosition.y, extraNode.localPosition.z);
				zoomLinePos.x = zoomLineX;
				extraNode.localPosition = zoomLinePos;
				extraNode.gameObject.layer = zoomCam;
				
			}		
		}else{
			// Shrinks only when at least -amount nodes exist; otherwise nothing is removed from
			// any list.
			if(extraNodes30.Count >= -amount)
			{
				// GameObjects are destroyed first because RemoveRange only drops the list
				// references.
				for(i = extraNodes30.Count + amount; i < extraNodes30.Count; i++)
				{
					Destroy(extraNodes30[i].gameObject);			
				}
				extraNodes30.RemoveRange(extraNodes30.Count + amount, -amount);
				// The start index is truncated. With Count 10 and amount -6 it is (int)5.5 = 5, so
				// indices 5..9 are destroyed.
				for(i = (int) (extraVerticals30_main.Count + (amount*.75f)); i < extraVerticals30_main.Count; i++)
				{
					Destroy(extraVerticals30_main[i].gameObject);			
				}
				for(i = (int) (extraVerticals30_zoom.Count + (amount*.75f)); i < extraVerticals30_zoom.Count; i++)
				{
					Destroy(extraVerticals30_zoom[i].gameObject);			
				}
				// CeilToInt(4.5) = 5 matches the five lines destroyed in the example above.
				extraVerticals30_main.RemoveRange((int) (extraVerticals30_main.Count + (amount*.75f)), Mathf.CeilToInt(-amount*.75f));
				extraVerticals30_zoom.RemoveRange((int) (extraVerticals30_zoom.Count + (amount*.75f)), Mathf.CeilToInt(-amount*.75f));
			}
		}
	}
	/// <summary>
	/// The resolution watch and the layout switch return coroutines for StartCoroutine. The work
	/// happens in their generator classes.
	/// </summary>
	public virtual IEnumerator checkScreenRes(){
		return new ScreenResolutionWatchGenerator(this).GetEnumerator();
	}
	
	public virtual IEnumerator setLayout( int whichLayout  )
	{
		return new SetLayoutGenerator(whichLayout, this).GetEnumerator();
	}
	
	/// <summary>
	/// Calls DoTrigger on every entry in vectorButtonList, in array order, with the length read
	/// once.
	/// </summary>
	public virtual void updateVectors(){
		for(int i = 0, l = vectorButtonList.Length; i < l; i++)
		{
			vectorButtonList[i].DoTrigger();	
		}
	}
	// used when we switch betwee the 2 layouts since either do a different degree of zoom.
	public virtual void enableBaseCameras( bool state  )
	{
		// our main camera. Does basic ui and physical object layout.
		myCamera.enabled = state;
		// tiny overlay camera for the zoom progress bar / timeline scrubber.
		stripCamera.enabled = state;
		// if we're using the large screen, the zoom camera follows too.
		if(useSmalScreenLayout == 0) 
		{
			// In the small-screen layout the zoom camera keeps whatever enabled state it already
			// had.
			zoomCamera.enabled = state;
		} 
	}

	/// <summary>
	/// Waits one frame, saves the current strip to prefs slot 0, asks the SocialManager on the
	/// sharing camera to run InitUI, then stays open until socialResult is non-empty.
	/// </summary>
	public virtual IEnumerator showSharing(  )
	{
		yield return null;
		socialResult = string.Empty;
		isSharing = true;
		sharingCamera.enabled = true;
		audioManager.SaveStripToPrefs(0);
		((SocialManager) sharingCamera.GetComponent(typeof(SocialManager))).SendMessage("InitUI");
		while (socialResult.Length == 0)
		{
			yield return null;
		}
		isSharing = false;
		sharingCamera.enabled = false;
	}
	
	/// <summary>
	/// Undoes showPlayer's visual changes: finishes the player, hides its camera, re-enables the
	/// base cameras and resets ambient light to white.
	/// </summary>
	public virtual void hidePlayer(){
		playerCameraScript.finishWithPlayer();
		playerCamera.enabled = false;
		enableBaseCameras(true);
		RenderSettings.ambientLight = new Color(1,1,1);
	}
	
	/// <summary>
	/// Shows the player over a rewound strip with the base cameras off. isWeb is passed on to
	/// AudioManager.waitingForStripLoad and also controls the restore step after playback.
	/// </summary>
	public virtual IEnumerator showPlayer( bool isWeb  ){
		yield return null;
		AudioManager.waitingForStripLoad = isWeb;
		playerCameraScript.haveSetStripData = true;
		rewindTimeline();
		timeLineTarget.localPosition = new Vector3(-0.01f, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
		playerResult = string.Empty;
		isPlaying = true;
		playerCamera.enabled = true;
		enableBaseCameras(false);
		RenderSettings.ambientLight = new Color(.2f,.2f,.2f);
		
		// The success flag of this save decides later whether slot 0 may be reloaded.
		bool didSaveToPrefs = audioManager.SaveStripToPrefs(0);
		StartCoroutine_Auto(playerCameraScript.InitPlayer( false , string.Empty ));
		while (playerResult.Length == 0)
		{
			yield return null;
		}
		// For web playback, unless the player returned "DoEdit", the strip saved before the player
		// opened is reloaded from slot 0. The reload is skipped if that save reported failure.
		if (isWeb == true && playerResult != "DoEdit" && didSaveToPrefs == true)
		{
			audioManager.LoadStripFromPrefs(0);
		}
		isPlaying = false;
		hidePlayer();
		audioManager.UpdateNoteDisplay();
	}
	
	public virtual IEnumerator showOptions(  )
	{
		return new OptionsGenerator(this).GetEnumerator();
	}
	/// <summary>
	/// Only strip size 30 is handled; other sizes leave all letter objects as they are. pianoMode30
	/// == 0 shows the Old letter set and hides the New set; any other value does the reverse.
	/// </summary>
	public virtual void redoHingeVisibility(){
		switch (currentStripSize){
			case 30:
			if(pianoMode30 == 0){
				foreach(GameObject go in PaperStrip_30Letters_Old)
				{
					go.SetActive(true);	
				}
				foreach(GameObject go in PaperStrip_30Letters_New)
				{
					go.SetActive(false);	
				}
			}else{
				foreach(GameObject go in PaperStrip_30Letters_Old)
				{
					go.SetActive(false);	
				}
				foreach(GameObject go in PaperStrip_30Letters_New)
				{
					go.SetActive(true);	
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Deactivates the three flyout buttons. Each UpdateColor call gets baseButtonColor plus that
	/// button's own second colour.
	/// </summary>
	public virtual void resetFlyoutColours(){
		UIUtilsButton.isActive = false;
		UIUtilsButton.UpdateColor(baseButtonColor, Color.yellow);

		UIPasteButton.isActive = false;
		UIPasteButton.UpdateColor(baseButtonColor, Color.green);
		
		UISaveLoadButton.isActive = false;
		UISaveLoadButton.UpdateColor(baseButtonColor, Color.green);
	}
	
	/// <summary>
	/// Stops preview and timeline playback before opening help. Unlike showSharing there is no
	/// initial yield, so the help camera turns on in the same frame.
	/// </summary>
	public virtual IEnumerator showHelp(  )
	{
		if (timelinePreviewPlaying == true)
		{
			timelinePreviewPlaying = false;
			doTimelinePreviewPlay = false;
		}
		if (timelinePlaying == true)
		{
			timelinePlaying = false;
			doTimelinePlay = false;
		}
		helpResult = string.Empty;
		isHelping = true;
		helpCamera.enabled = true;
		((HelpManager) helpCamera.GetComponent(typeof(HelpManager))).SendMessage("InitUI");
		while (helpResult.Length == 0)
		{
			yield return null;
		}
		isHelping = false;
		helpCamera.enabled = false;
	}
	
	/// <summary>
	/// Linear scan of a UnityScript Array. The foreach casts each element to int, so a non-int
	/// element throws InvalidCastException.
	/// </summary>
	public virtual bool contains( Array doneArray , int wantedNote ){
		foreach ( int containNote in doneArray ){
			if(containNote == wantedNote){
				return true;
			}			
		}
		return false;
	}
	
	// displays alert popup camera

	public virtual IEnumerator showAlert( string title , string message1 , string message2  )
	{
		// The result is cleared first so the wait loop below ends only after a new non-empty value
		// is written. Buttons 0 and 1 are hidden, leaving only the OK button shown with a border.
		alertResult = string.Empty;
		alertCamera.enabled = true;
		isAlerting = true;
		alertManager.init();
		alertManager.titleText.text = title;
		alertManager.bodyText0.text = message1;
		alertManager.bodyText1.text = message2;
		alertManager.button0go.SetActive(false);
		alertManager.button0_border.enabled = false;
		alertManager.button0.buttonName = "Cancel";
		alertManager.button0txt.text = "Cancel";
		alertManager.button1go.SetActive(false);
		alertManager.button1.buttonName = "Save";
		alertManager.button1txt.text = "Save";
		alertManager.button1_border.enabled = false;
		alertManager.button2.buttonName = "OK";
		alertManager.button2txt.text = "OK";
		alertManager.button2_border.enabled = true;
		while (alertResult.Length == 0)
		{
			yield return null;
		}
		alertCamera.enabled = false;
		isAlerting = false;
	}
	
	/// <summary>
	/// Not a coroutine: it only opens the entry screen and clears keyboardEntryResult. The caller
	/// must wait for a result itself and then call endKeyboardEntryData.
	/// </summary>
	public virtual void showKeyboardEntryData( string title , string filename  )
	{
		keyboardEntryResult = string.Empty;
		keyboardEntryCamera.enabled = true;
		isKeyboardEntering = true;
		keyboardEntryManager.init(filename);
		keyboardEntryManager.titleText.text = title;
	}
	
	public virtual void endKeyboardEntryData(  )
	{
		keyboardEntryCamera.enabled = false;
		isKeyboardEntering = false;
	}
	
	/// <summary>
	/// Case-insensitive comparison made by lowercasing both strings. string.CompareTo uses the
	/// current culture, and a null x throws.
	/// </summary>
	public virtual int CompareStrings( string x , string y  ){
		return x.ToLower().CompareTo(y.ToLower());
	}
	
	/// <summary>
	/// Sorts the array in place by name, ignoring case. fileInfoList keeps the original order, so
	/// writing into list cannot lose entries. For each sorted name the first FileInfo with that
	/// exact name is copied into slot i. For example, "b.mbc","A.mbc" becomes "A.mbc","b.mbc".
	/// </summary>
	public virtual void SortByName( FileInfo[] list  )
	{
		string name = null;
		var strList = new System.Collections.Generic.List<string>();
		var fileInfoList = new System.Collections.Generic.List<FileInfo>();
		
		foreach(FileInfo F in list)
		{
			strList.Add(F.Name);
			fileInfoList.Add(F);
		}
		
		// The method group converts to a Comparison<string>.
		strList.Sort(CompareStrings);
		for (int i = 0; i < strList.Count; i++)
		{
			for (int j =0; j < fileInfoList.Count; j++)
			{
				name = strList[i];
				if (name ==fileInfoList[j].Name)
				{
					list[i]=fileInfoList[j];
					break;
				}
			}
		}
		fileInfoList.Clear();
		strList.Clear();
	}
	
	/// <summary>
	/// Lets the user pick a strip file and loads it, restoring the view afterwards; "Cancel" and
	/// "AutoSave" are handled as special picks.
	/// </summary>
	public virtual IEnumerator loadData(  ){
		yield return null;
		audioManager.StartTimelineMove = true;
		// With unsaved changes: Cancel aborts the whole load, Save runs saveData(false) to
		// completion first, and Discard goes straight on.
		if (audioManager.saveFlagDirty == true)
		{
			alertResult = string.Empty;
			alertCamera.enabled = true;
			isAlerting = true;
			alertManager.init();
			alertManager.titleText.text = "Unsaved changes detected";
			alertManager.bodyText0.text = "Current Strip hasn't been saved.";
			alertManager.bodyText1.text = "Do you want to save your changes?";
			alertManager.button0go.SetActive(true);
			alertManager.button0_border.enabled = true;
			alertManager.button0.buttonName = "Cancel";
			alertManager.button0txt.text = "Cancel";
			alertManager.button1go.SetActive(true);
			alertManager.button1.buttonName = "Save";
			alertManager.button1txt.text = "Save";
			alertManager.button1_border.enabled = true;
			alertManager.button2.buttonName = "Discard";
			alertManager.button2txt.text = "Discard";
			alertManager.button2_border.enabled = true;
			while (alertResult.Length == 0)
			{
				yield return null;
			}
			if (alertResult == "Cancel")
			{
				alertCamera.enabled = false;
				isAlerting = false;
				yield break;
			}
			if (alertResult == "Save")
			{
				// Yielding the started coroutine makes this routine resume only after the save
				// finishes.
				yield return StartCoroutine_Auto(saveData(false));
			}
			alertCamera.enabled = false;
			isAlerting = false;
			yield return null;
		}
		isLoading = true;
		// Saved so the timeline and strip x positions can be put back once the picker closes.
		storedTimeline = timeLineTarget.localPosition;
		storedStripPosition = strip.localPosition;
		string fileName = audioManager.currentStrip.name;
		keyboardOutput = string.Empty;
		string filePath = string.Empty;

		// Store builds read from persistentDataPath; other builds use a MusicBoxComposer folder
		// under Documents, which is created if missing.
		if (isMacStore)
		{
			filePath = Application.persistentDataPath + "/";
		}
		else
		{
			filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
		}
		if (!Directory.Exists(filePath))
		{
			Directory.CreateDirectory(filePath);
		}
		DirectoryInfo info = new DirectoryInfo(filePath);
		FileInfo[] fileInfo = info.GetFiles();
		SortByName(fileInfo);
		string filenameOnly = null;
		// Only a completely empty folder ends here. A folder holding only other file types
		// continues and shows the picker with a count of 0.
		if (fileInfo.Length == 0)
		{
			isLoading = false;
			loadingCamera.enabled = false;
			RenderSettings.ambientLight = new Color(1,1,1);
			enableBaseCameras(true);
			yield break;
		}
		intFileCount = fileInfo.Length;
		pickedFilename = string.Empty;
		Array childers = new Array();
		int cnt = 0;
		sortByDate = false;
		if (sortByDate == true)
		{
		}
		else
		{
			// Rebuilds the picker lists in the name-sorted order. The extension check is an
			// ordinal comparison, so ".MBC" files are skipped. Dates use the current culture's
			// short date and time.
			manageLoaderStrips.fileNameList.Clear();
			manageLoaderStrips.fileDateList.Clear();
			foreach (FileInfo file in fileInfo)
			{
				if (Path.GetExtension(file.FullName) != ".mbc")
				{
					continue;
				}
				filenameOnly = Path.GetFileNameWithoutExtension(file.FullName);
				manageLoaderStrips.fileNameList.Add(filenameOnly);
				manageLoaderStrips.fileDateList.Add(file.LastWriteTime.ToShortDateString() + " " + file.LastWriteTime.ToShortTimeString());
				cnt++;
			}
		}
		// Only the name list is padded, to at least 7 entries. With 3 files, 4 empty names are
		// added and the date list stays at 3.
		while (manageLoaderStrips.fileNameList.Count < 7)
		{
			manageLoaderStrips.fileNameList.Add(string.Empty);
		}
		manageLoaderStrips.initStrips();
		fileCount.text = "File Count: " + cnt.ToString();
		FileLoadCameraScript.fileLoadGOs = childers;
		FileLoadCameraScript.openTime = Time.time;
		manageLoaderStrips.positionStrips();
		filloadscript.Init();
		loadingCamera.enabled = true;
		RenderSettings.ambientLight = new Color(.2f,.2f,.2f);
		enableBaseCameras(false);
		yield return null;

		// Waits until the picker writes a non-empty pickedFilename; any value other than the two
		// special ones is treated as a file name.
		while (pickedFilename.Length == 0)
		{
			yield return null;
		}
		audioManager.StartTimelineMove = true;
		manageLoaderStrips.fileNameList.Clear();
		timeLineTarget.localPosition = new Vector3(storedTimeline.x, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
		strip.localPosition = new Vector3(storedStripPosition.x, strip.localPosition.y, strip.localPosition.z);
		if (timelinePreviewPlaying == true)
		{
			timelinePreviewPlaying = false;
			doTimelinePreviewPlay = false;
		}

	
		// Cancel restores the layout from the current strip's size and keeps that strip.
		if (pickedFilename == "Cancel")
		{
			isLoading = false;
			loadingCamera.enabled = false;
			RenderSettings.ambientLight = new Color(1,1,1);
			enableBaseCameras(true);
			filloadscript.turnOffLoaderButtons();
			currentStripSize = audioManager.currentStrip.stripSize;
			setLayoutStripSize(false,false);
			
			audioManager.cleanUpLoadingData();
			yield break;
		}
		// AutoSave loads prefs slot 0 and clears the dirty flag, so no unsaved-changes prompt
		// follows.
		if (pickedFilename == "AutoSave")
		{
			isLoading = false;
			loadingCamera.enabled = false;
			RenderSettings.ambientLight = new Color(1,1,1);
			enableBaseCameras(true);
			audioManager.LoadStripFromPrefs(0);
			audioManager.saveFlagDirty = false;
			audioManager.UpdateNoteDisplay();
			showStatus("Autobackup Loaded");
			filloadscript.turnOffLoaderButtons();
			audioManager.cleanUpLoadingData();
			yield break;
		}
		// Backs up a non-empty current strip to slot 0 before it is replaced.
		if (audioManager.currentStrip.noteArray.Count != 0)
		{
			audioManager.SaveStripToPrefs(0);
		}
		fileName = pickedFilename;
		if (fileName.Length != 0)
		{
			// The picked name is passed through StripIllegalCharacters before it reaches
			// LoadStripFromFile.
			fileName = StripIllegalCharacters(fileName);
			isLoading = false;
			if (audioManager.currentStrip.noteArray.Count != 0)
			{
				audioManager.SaveStripToPrefs(0);
			}
			
			audioManager.LoadStripFromFile(fileName, 0);
			// One decimal place, so 120 is shown as "120.0" in both labels.
			PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
			PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
			showStatus("Loaded " + fileName);
		}
		isLoading = false;
		AudioManager.activeStripIndex = 0;
		loadingCamera.enabled = false;
		RenderSettings.ambientLight = new Color(1,1,1);
		enableBaseCameras(true);
		filloadscript.turnOffLoaderButtons();
		audioManager.UpdateNoteDisplay();
		audioManager.StartTimelineMove = true;
		// After a load the timeline is parked at x = -1, the camera is reset and stripLength is
		// recomputed from the clamped end time.
		timeLineTarget.localPosition = new Vector3(-1f, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
		resetCameraPosition();
		AudioManager.stripLength = audioManager.getEndTimeRangeClamped();
		makeSureScrubIsOnScreen();
		audioManager.cleanUpLoadingData();
	}
	
	/// <summary>
	/// Moves the strip to a layout-specific x, recentres the zoom camera and parks the timeline at
	/// -0.1. progressionValue is -0.1 / xoffsetval, so an xoffsetval of 2 gives -0.05, and 0 gives
	/// negative infinity rather than an exception.
	/// </summary>
	public virtual void rewindTimeline(  ){
		if(useSmalScreenLayout == 1)
		{
			strip.position = new Vector3(14.46843f, strip.position.y, strip.position.z);
			zoomCamera.transform.localPosition = new Vector3(0, zoomCamera.transform.localPosition.y, zoomCamera.transform.localPosition.z);
		}else{
			strip.position = new Vector3(3.756826f, strip.position.y, strip.position.z);
			zoomCamera.transform.localPosition = new Vector3(0, zoomCamera.transform.localPosition.y, zoomCamera.transform.localPosition.z);
		}
		audioManager.StartTimelineMove = true;
		timeLineTarget.localPosition = new Vector3(-0.1f, timeLineTarget.localPosition.y, timeLineTarget.localPosition.z);
		AudioManager.progressionValue = timeLineTarget.localPosition.x / audioManager.xoffsetval;
	}
	
	/// <summary>
	/// Single-button notice; only an "Ok" result closes the camera and clears isAlerting here.
	/// </summary>
	public virtual IEnumerator showNoSelectionWarning(  )
	{
		alertResult = string.Empty;
		alertCamera.enabled = true;
		isAlerting = true;
		alertManager.init();
		alertManager.titleText.text = "Paste needs Selection";
		alertManager.bodyText0.text = "Paste needs the area of strip you wish to paste to";
		alertManager.bodyText1.text = "selected with the 'Select' tool";
		alertManager.button0go.SetActive(false);
		alertManager.button0.buttonName = "Cancel";
		alertManager.button0txt.text = "Cancel";
		alertManager.button0_border.enabled = false;
		alertManager.button1go.SetActive(false);
		alertManager.button1_border.enabled = false;
		alertManager.button2.buttonName = "Ok";
		alertManager.button2txt.text = "Ok";
		alertManager.button2_border.enabled = true;
		while (alertResult.Length == 0)
		{
			yield return null;
		}
		if (alertResult == "Ok")
		{
			alertCamera.enabled = false;
			isAlerting = false;
			yield break;
		}
	}
	
	public virtual IEnumerator showNoPasteBufferWarning(  )
	{
		alertResult = string.Empty;
		alertCamera.enabled = true;
		isAlerting = true;
		alertManager.init();
		alertManager.titleText.text = "Paste Failed";
		alertManager.bodyText0.text = "Nothing in Copy Buffer";
		alertManager.bodyText1.text = "";
		alertManager.button0go.SetActive(false);
		alertManager.button0.buttonName = "Cancel";
		alertManager.button0txt.text = "Cancel";
		alertManager.button0_border.enabled = false;
		alertManager.button1go.SetActive(false);
		alertManager.button1_border.enabled = false;
		alertManager.button2.buttonName = "Ok";
		alertManager.button2txt.text = "Ok";
		alertManager.button2_border.enabled = true;
		while (alertResult.Length == 0)
		{
			yield return null;
		}
		if (alertResult == "Ok")
		{
			alertCamera.enabled = false;
			isAlerting = false;
			yield break;
		}
	}
	
	/// <summary>
	/// General alert. Buttons 0 and 1 appear only when their flags are true, and button 2 is always
	/// shown with a border. Any non-empty result closes it through hideWarning.
	/// </summary>
	public virtual IEnumerator showWarning( string title , string body0 , string body1, bool dobutton0 , bool dobutton1 , string button0text , string button1text , string button2text  )
	{
		alertResult = string.Empty;
		alertCamera.enabled = true;
		isAlerting = true;
		alertManager.init();
		alertManager.titleText.text = title;
		alertManager.bodyText0.text = body0;
		alertManager.bodyText1.text = body1;
		alertManager.button0go.SetActive(dobutton0);
		alertManager.button0.buttonName = button0text;
		alertManager.button0txt.text = button0text;
		alertManager.button0_border.enabled = dobutton0;
		alertManager.button1go.SetActive(dobutton1);
		alertManager.button1.buttonName = button1text;
		alertManager.button1txt.text = button1text;
		alertManager.button1_border.enabled = dobutton1;
		alertManager.button2.buttonName = button2text;
		alertManager.button2txt.text = button2text;
		alertManager.button2_border.enabled = true;
		while (alertResult.Length == 0)
		{
			yield return null;
		}
		hideWarning();
	}
	
	/// <summary>
	/// Shared teardown for alerts; calling it directly also dismisses an alert.
	/// </summary>
	public virtual void hideWarning(){
		alertCamera.enabled = false;
		isAlerting = false;
	}

	/// <summary>
	/// Unity calls this on quit. Saving to slot 0 is what the loader's "AutoSave" option later
	/// restores.
	/// </summary>
	public virtual void OnApplicationQuit(  ){
		audioManager.SaveStripToPrefs(0);
	}
	
	/// <summary>
	/// Only waits one second and then ends.
	/// </summary>
	public virtual IEnumerator cancelEventListenersAfterPause(  ){
		yield return new WaitForSeconds(1f);
	}
		
	/// <summary>
	/// Uses the camera's world y as the viewport depth and projects two opposite viewport corners
	/// into camera space. It returns half the x span, so corners at -8 and 8 give 8.
	/// </summary>
	public virtual float getScreenEdgeOffset( Camera myCam  )
	{
		float camZOffset = myCam.transform.position.y;
		float leftX = myCam.transform.InverseTransformPoint(myCam.ViewportToWorldPoint(new Vector3(0,0,camZOffset))).x;
		float rightX = myCam.transform.InverseTransformPoint(myCam.ViewportToWorldPoint(new Vector3(1,1,camZOffset))).x;
		return (rightX - leftX)/2;
	}
	public virtual void doMagnifyingCode(){
	}
	public virtual void Main(){
	}
	/// <summary>
	/// Flash for UIExtendStrip: active for 0.4 s, then inactive. Both steps pass the same colour
	/// pair, so only isActive differs between them.
	/// </summary>
	[System.Serializable]
	internal sealed class ExtendStripFlash : GenericGenerator<WaitForSeconds>
	{
		internal TouchManager owner;
		
		public ExtendStripFlash( TouchManager self_ )  {
			owner = self_;
		}
		
		public override IEnumerator<WaitForSeconds> GetEnumerator(){
			return new ExtendStripFlash.ExtendStripFlashEnumerator(owner);
		}
		
		[System.Serializable]
		internal sealed class ExtendStripFlashEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal TouchManager owner;
			
			public ExtendStripFlashEnumerator( TouchManager self_ )  {
				owner = self_;
			}
			
			/// <summary>
			/// The first call runs the default branch and yields a 0.4 s wait as state 2. The
			/// second call clears the flag and returns false, so the coroutine ends without another
			/// frame. Later calls hit state 1 and return false.
			/// </summary>
			public override  bool MoveNext(){
				switch (_state)
				{
				default:
				{
					owner.UIExtendStrip.isActive = true;
					owner.UIExtendStrip.UpdateColor(Color.white, Color.yellow);
					return Yield(2, new WaitForSeconds(.4f));
				}
				case 2:
				{
					owner.UIExtendStrip.isActive = false;
					owner.UIExtendStrip.UpdateColor(Color.white, Color.yellow);
					// YieldDefault's return value is ignored; it only sets state 1, so later calls
					// fall into the empty case.
					YieldDefault(1);
					break;
				}
				case 1:
					break;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Same two-step flash as ExtendStripFlash, applied to UIReduceStrip.
	/// </summary>
	[System.Serializable]
	internal sealed class ReduceStripFlash : GenericGenerator<WaitForSeconds>
	{
		internal TouchManager owner;
		
		public ReduceStripFlash( TouchManager self_ )  {
			owner = self_;
		}
		
		public override IEnumerator<WaitForSeconds> GetEnumerator(){
			return new ReduceStripFlash.ReduceStripFlashEnumerator(owner);
		}
		
		[System.Serializable]
		internal sealed class ReduceStripFlashEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal TouchManager owner;
			
			public ReduceStripFlashEnumerator( TouchManager self_ )  {
				owner = self_;
			}
			
			public override  bool MoveNext(){
				switch (_state)
				{
				default:
				{
					owner.UIReduceStrip.isActive = true;
					owner.UIReduceStrip.UpdateColor(Color.white, Color.yellow);
					return Yield(2, new WaitForSeconds(.4f));
				}
				case 2:
				{
					owner.UIReduceStrip.isActive = false;
					owner.UIReduceStrip.UpdateColor(Color.white, Color.yellow);
					YieldDefault(1);
					break;
				}
				case 1:
					break;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Same two-step flash for UIHelpButton, with its own yellow and green colour pair.
	/// </summary>
	[System.Serializable]
	internal sealed class HelpButtonFlash : GenericGenerator<WaitForSeconds>
	{
		internal TouchManager owner;
		
		public HelpButtonFlash( TouchManager self_ )  {
			owner = self_;
		}
		
		public override IEnumerator<WaitForSeconds> GetEnumerator(){
			return new HelpButtonFlash.HelpButtonFlashEnumerator(owner);
		}
		
		[System.Serializable]
		internal sealed class HelpButtonFlashEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal TouchManager owner;
			
			public HelpButtonFlashEnumerator( TouchManager self_ )  {
				owner = self_;
			}
			
			public override  bool MoveNext(){
				switch (_state)
				{
				default:
				{
					owner.UIHelpButton.isActive = true;
					owner.UIHelpButton.UpdateColor(Color.yellow, Color.green);
					return Yield(2, new WaitForSeconds(.4f));
				}
				case 2:
				{
					owner.UIHelpButton.isActive = false;
					owner.UIHelpButton.UpdateColor(Color.yellow, Color.green);
					YieldDefault(1);
					break;
				}
				case 1:
					break;
				}
				return false;
			}
		}
	}
	[System.Serializable]
	internal sealed partial class WaitRoutine : GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// Captured TouchManager passed on to each enumerator; the waiting itself never touches it.
		/// </summary>
		internal TouchManager owner;
		
		public WaitRoutine( TouchManager self_ )  {
			owner = self_;
		}
		
		public override IEnumerator<WaitForSeconds> GetEnumerator(){
			return new WaitRoutine.WaitRoutineEnumerator(owner);
		}
		
		[System.Serializable]
		internal sealed partial class WaitRoutineEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal TouchManager owner;
			
			public WaitRoutineEnumerator( TouchManager self_ )  {
				owner = self_;
			}
			
			/// <summary>
			/// Waits one second (state 2), then finishes (state 1).
			/// </summary>
			public override  bool MoveNext(){
				switch (_state)
				{
				default:
					// The default branch is the starting state; the one-second wait is yielded as
					// state 2.
					return Yield(2, new WaitForSeconds(1f));
				case 2:
					YieldDefault(1);
					break;
				case 1:
					break;
				}
				return false;
			}
		}
	}
}
