/*
 * Runs each modal dialog of TouchManager (share, player, options, alert, file loader, paste
 * warnings) as a Boo-style generator that Unity can run as a coroutine. Each generator stores its
 * arguments and hands them to a fresh nested enumerator, whose MoveNext is a switch on _state: the
 * entry branch sets the dialog up and each wait branch re-yields once per frame. The dialogs talk
 * to the UI through static TouchManager strings (alertResult, socialResult, playerResult,
 * pickedFilename). The entry step clears the string and a wait step polls it until the UI writes a
 * non-empty value. State 1 marks an enumerator as finished.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

public partial class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Share dialog generator. It only stores the owner, so it can be enumerated more than once,
	/// and each enumeration gets its own state.
	/// </summary>
	[Serializable]
	internal sealed class ShareGenerator : GenericGenerator<object>
	{
		internal TouchManager owner;

		public ShareGenerator(TouchManager self_)
		{
			owner = self_;
		}

		/// <summary>
		/// A new enumerator per call keeps one finished run from blocking the next share dialog.
		/// </summary>
		public override IEnumerator<object> GetEnumerator()
		{
			return new ShareEnumerator(owner);
		}

		[Serializable]
		internal sealed class ShareEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal TouchManager owner;

			public ShareEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			/// <summary>
			/// States: the first call takes the default branch and yields one empty frame before
			/// doing any setup. State 2 opens the share UI, state 3 polls for the result, and state
			/// 1 returns false for good.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// Cleared before the UI opens, so an answer left over from an earlier share is
					// not taken as this run's result.
					TouchManager.socialResult = string.Empty;
					owner.isSharing = true;
					owner.sharingCamera.enabled = true;
					// Stores strip 0 in PlayerPrefs before SocialManager starts. The UI is started
					// by SendMessage on the sharing camera's SocialManager.
					owner.audioManager.SaveStripToPrefs(0);
					owner.sharingCamera.GetComponent(typeof(SocialManager)).SendMessage("InitUI");
					// Checks right away in the same frame, so a result set during InitUI ends the
					// dialog without an extra yield.
					return WaitForResult();
				case 3:
					return WaitForResult();
				default:
					return YieldDefault(2);
				}
			}

			/// <summary>
			/// Yields into state 3 while socialResult is empty. Once it is set, it turns off the
			/// sharing flag and camera and marks the enumerator finished.
			/// </summary>
			private bool WaitForResult()
			{
				if (TouchManager.socialResult.Length == 0)
				{
					return YieldDefault(3);
				}
				owner.isSharing = false;
				owner.sharingCamera.enabled = false;
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Player dialog generator. isWeb is copied into every enumerator and decides whether the strip
	/// is restored from prefs afterwards.
	/// </summary>
	[Serializable]
	internal sealed class PlayerGenerator : GenericGenerator<object>
	{
		internal bool isWeb;

		internal TouchManager owner;

		public PlayerGenerator(bool isWeb, TouchManager self_)
		{
			this.isWeb = isWeb;
			owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PlayerEnumerator(isWeb, owner);
		}

		[Serializable]
		internal sealed class PlayerEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// True only when SaveStripToPrefs(0) reported success. The strip is reloaded from
			/// prefs only in that case, so a failed save never overwrites the current strip with
			/// stale prefs.
			/// </summary>
			internal bool savedToPrefs;

			internal float timelineX;

			internal Vector3 timelinePosition;

			internal bool isWeb;

			internal TouchManager owner;

			public PlayerEnumerator(bool isWeb, TouchManager self_)
			{
				this.isWeb = isWeb;
				owner = self_;
			}

			/// <summary>
			/// Same layout as the share dialog: the default branch yields one frame first, state 2
			/// sets up, state 3 waits and state 1 is finished.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// Marks the audio manager as waiting for a strip load only for web playback.
					AudioManager.waitingForStripLoad = isWeb;
					owner.playerCameraScript.haveSetStripData = true;
					owner.rewindTimeline();
					// Moves the timeline just left of zero after rewinding, keeping y and z.
					// Vector3 is a struct, so it is copied, changed and assigned back.
					timelineX = -0.01f;
					timelinePosition = owner.timeLineTarget.localPosition;
					timelinePosition.x = timelineX;
					owner.timeLineTarget.localPosition = timelinePosition;
					// Reset before the player starts, so only a result written by this run ends
					// the wait.
					TouchManager.playerResult = string.Empty;
					owner.isPlaying = true;
					owner.playerCamera.enabled = true;
					owner.enableBaseCameras(false);
					RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
					// The save happens after the base cameras are turned off and the ambient light
					// is dimmed to 0.2 grey, but before InitPlayer runs on the owner's coroutine
					// scheduler.
					savedToPrefs = owner.audioManager.SaveStripToPrefs(0);
					owner.StartCoroutine_Auto(owner.playerCameraScript.InitPlayer(false, string.Empty));
					return WaitForPlayer();
				case 3:
					return WaitForPlayer();
				default:
					return YieldDefault(2);
				}
			}

			/// <summary>
			/// Polls playerResult. Any non-empty value ends playback, hides the player and
			/// refreshes the note display.
			/// </summary>
			private bool WaitForPlayer()
			{
				if (TouchManager.playerResult.Length == 0)
				{
					return YieldDefault(3);
				}
				// Example: web playback closed with "Done" after a successful save reloads strip 0
				// from prefs. A result of "DoEdit" keeps whatever strip the player left loaded.
				if (isWeb && TouchManager.playerResult != "DoEdit" && savedToPrefs)
				{
					owner.audioManager.LoadStripFromPrefs(0);
				}
				owner.isPlaying = false;
				owner.hidePlayer();
				owner.audioManager.UpdateNoteDisplay();
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Options dialog generator. It yields Coroutine values so it can wait on the save coroutine
	/// when the user picks Save in the strip-size alert.
	/// </summary>
	[Serializable]
	internal sealed class OptionsGenerator : GenericGenerator<Coroutine>
	{
		internal TouchManager owner;

		public OptionsGenerator(TouchManager self_)
		{
			owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new OptionsEnumerator(owner);
		}

		[Serializable]
		internal sealed class OptionsEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			/// <summary>
			/// Snapshot of the option values when the dialog opens. ApplyOptions compares against
			/// it to decide what to rebuild, and Cancel restores oldStripSize from it.
			/// </summary>
			internal int oldColorSet;

			internal int oldSmallScreenLayout;

			internal int oldAllowNonMusicBoxNotes;

			internal int oldHighlightIllegalNotes;

			internal int oldStripSize;

			internal int oldPianoMode30;

			internal int oldAutoAdvance;

			internal TouchManager owner;

			public OptionsEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			/// <summary>
			/// Unlike the share and player dialogs, the default branch sets up right away. State 2
			/// waits for the options UI, state 3 waits for the conversion alert, state 4 resumes
			/// after a save, and state 1 is finished.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return WaitForOptions();
				case 3:
					return WaitForConversionAlert();
				case 4:
					return CloseConversionAlert();
				default:
					// The options UI and the conversion alert both report through alertResult, so
					// it is cleared here and cleared again before the alert opens.
					TouchManager.alertResult = string.Empty;
					owner.isOptioning = true;
					owner.optionsCamera.enabled = true;
					owner.helpManager.openFlyouts(false);
					oldColorSet = TouchManager.colorSet;
					oldSmallScreenLayout = TouchManager.useSmalScreenLayout;
					oldAllowNonMusicBoxNotes = TouchManager.allowNonMusicBoxNotes;
					oldHighlightIllegalNotes = TouchManager.highlightIllegalNotes;
					oldStripSize = TouchManager.currentStripSize;
					oldPianoMode30 = TouchManager.pianoMode30;
					oldAutoAdvance = TouchManager.autoAdvance;
					owner.optionsCamera.GetComponent(typeof(OptionsManager)).SendMessage("InitUI");
					return WaitForOptions();
				}
			}

			/// <summary>
			/// After the options UI answers, every option is written to PlayerPrefs whatever the
			/// answer is. Then either the changes are applied at once or the unsaved-changes alert
			/// is shown first.
			/// </summary>
			private bool WaitForOptions()
			{
				if (TouchManager.alertResult.Length == 0)
				{
					return YieldDefault(2);
				}
				owner.isOptioning = false;
				owner.optionsCamera.enabled = false;
				// currentStripSize is not written here. ApplyOptions writes it after a possible
				// Cancel has restored the old size.
				PlayerPrefs.SetInt("UseSmallScreenLayout", TouchManager.useSmalScreenLayout);
				PlayerPrefs.SetInt("AllowNonMusicBoxNotes", TouchManager.allowNonMusicBoxNotes);
				PlayerPrefs.SetInt("HighlightIllegalNotes", TouchManager.highlightIllegalNotes);
				PlayerPrefs.SetInt("playwhilescrubbing", TouchManager.playwhilescrubbing);
				PlayerPrefs.SetInt("playwhilescrolling", TouchManager.playwhilescrolling);
				PlayerPrefs.SetInt("playAllNotesOnCreateTap", TouchManager.playAllNotesOnCreateTap);
				PlayerPrefs.SetInt("snapDivider", TouchManager.snapDivider);
				PlayerPrefs.SetInt("autoMagnifierOn", TouchManager.autoMagnifierOn);
				PlayerPrefs.SetInt("enableReverb", TouchManager.enableReverb);
				PlayerPrefs.SetInt("quicksaveon", TouchManager.quicksaveon);
				PlayerPrefs.SetInt("colorSet", TouchManager.colorSet);
				PlayerPrefs.SetInt("piano30mode", TouchManager.pianoMode30);
				PlayerPrefs.SetInt("autoAdvance", TouchManager.autoAdvance);
				// The alert is skipped when the strip size did not change, the strip is not dirty,
				// or the strip has no notes. Example: size changed and strip dirty but empty goes
				// straight to ApplyOptions.
				if (oldStripSize == TouchManager.currentStripSize || !owner.audioManager.saveFlagDirty || owner.audioManager.currentStrip.noteArray.Count == 0)
				{
					return ApplyOptions();
				}
				// Buttons 0 and 1 are made active here, while button 2 only gets a name, text and
				// border.
				TouchManager.alertResult = string.Empty;
				owner.alertCamera.enabled = true;
				owner.isAlerting = true;
				owner.alertManager.init();
				owner.alertManager.titleText.text = "Strip size change detected - unsaved changes alert";
				owner.alertManager.bodyText0.text = "Current Strip hasn't been saved, you may lose work.";
				owner.alertManager.bodyText1.text = "Do you want to save your changes before conversion?";
				owner.alertManager.button0go.SetActive(true);
				owner.alertManager.button0_border.enabled = true;
				owner.alertManager.button0.buttonName = "Cancel";
				owner.alertManager.button0txt.text = "Cancel";
				owner.alertManager.button1go.SetActive(true);
				owner.alertManager.button1.buttonName = "Save";
				owner.alertManager.button1txt.text = "Save";
				owner.alertManager.button1_border.enabled = true;
				owner.alertManager.button2.buttonName = "Continue";
				owner.alertManager.button2txt.text = "Continue";
				owner.alertManager.button2_border.enabled = true;
				return WaitForConversionAlert();
			}

			/// <summary>
			/// Cancel puts back the old strip size and then falls through to close the alert. Save
			/// starts saveData and yields its Coroutine, resuming in state 4. Any other answer,
			/// such as Continue, closes the alert and converts.
			/// </summary>
			private bool WaitForConversionAlert()
			{
				if (TouchManager.alertResult.Length == 0)
				{
					return YieldDefault(3);
				}
				if (TouchManager.alertResult == "Cancel")
				{
					TouchManager.currentStripSize = oldStripSize;
				}
				if (TouchManager.alertResult == "Save")
				{
					return Yield(4, owner.StartCoroutine_Auto(owner.saveData(false)));
				}
				return CloseConversionAlert();
			}

			/// <summary>
			/// Entry point for state 4, after the save coroutine finishes, and for the Cancel and
			/// Continue answers.
			/// </summary>
			private bool CloseConversionAlert()
			{
				owner.alertCamera.enabled = false;
				owner.isAlerting = false;
				return ApplyOptions();
			}

			/// <summary>
			/// Example: the size changed and the user chose Cancel, so currentStripSize equals
			/// oldStripSize again. justDidOptionsNeedConvert stays unset and setLayout runs only if
			/// the small-screen layout also changed.
			/// </summary>
			private bool ApplyOptions()
			{
				PlayerPrefs.SetInt("currentStripSize", TouchManager.currentStripSize);
				// setLayout is started as a coroutine and not awaited, so the code below runs
				// before the layout change completes.
				if (oldSmallScreenLayout != TouchManager.useSmalScreenLayout || oldStripSize != TouchManager.currentStripSize)
				{
					if (oldStripSize != TouchManager.currentStripSize)
					{
						owner.justDidOptionsNeedConvert = true;
					}
					owner.StartCoroutine_Auto(owner.setLayout(TouchManager.useSmalScreenLayout));
				}
				// Layers and colours are reapplied only when the colour set changed. bgColor and
				// stripColor are indexed by colorSet, so the value must be a valid index into
				// both.
				if (oldColorSet != TouchManager.colorSet)
				{
					if (TouchManager.useSmalScreenLayout == 1)
					{
						owner.setLayoutLayers(TouchManager.useSmalScreenLayout);
						owner.setColors(owner.bgColor[TouchManager.colorSet], owner.stripColor[TouchManager.colorSet], TouchManager.useSmalScreenLayout);
					}
					else
					{
						owner.setLayoutLayers(TouchManager.useSmalScreenLayout);
						owner.setColors(owner.bgColor[TouchManager.colorSet], owner.stripColor[TouchManager.colorSet], TouchManager.useSmalScreenLayout);
					}
				}
				owner.audioManager.updateStripInfo();
				owner.audioManager.UpdateNoteDisplay();
				// Keys are rebuilt when the piano mode changed or when strip 0 exists, so almost
				// every options close rebuilds them.
				if (oldPianoMode30 != TouchManager.pianoMode30 || (owner.audioManager.currentStrips.Length > 0 && owner.audioManager.currentStrips[0] != null))
				{
					owner.pianoManager.BuildKeys(1);
				}
				// Hinge visibility is updated only on an actual piano-mode change.
				if (oldPianoMode30 != TouchManager.pianoMode30)
				{
					owner.redoHingeVisibility();
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// One-button informational alert: the three strings become the title and the two body lines.
	/// </summary>
	[Serializable]
	internal sealed class AlertGenerator : GenericGenerator<object>
	{
		internal string title;

		internal string message1;

		internal string message2;

		internal TouchManager owner;

		public AlertGenerator(string title, string message1, string message2, TouchManager self_)
		{
			this.title = title;
			this.message1 = message1;
			this.message2 = message2;
			owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new AlertEnumerator(title, message1, message2, owner);
		}

		[Serializable]
		internal sealed class AlertEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal string title;

			internal string message1;

			internal string message2;

			internal TouchManager owner;

			public AlertEnumerator(string title, string message1, string message2, TouchManager self_)
			{
				this.title = title;
				this.message1 = message1;
				this.message2 = message2;
				owner = self_;
			}

			/// <summary>
			/// The default branch sets up at once. State 2 polls for the answer and state 1 is
			/// finished.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return WaitForAlert();
				default:
					TouchManager.alertResult = string.Empty;
					owner.alertCamera.enabled = true;
					owner.isAlerting = true;
					owner.alertManager.init();
					owner.alertManager.titleText.text = title;
					owner.alertManager.bodyText0.text = message1;
					owner.alertManager.bodyText1.text = message2;
					// Buttons 0 and 1 are named and labelled but hidden, so only button 2,
					// labelled OK, can be pressed.
					owner.alertManager.button0go.SetActive(false);
					owner.alertManager.button0_border.enabled = false;
					owner.alertManager.button0.buttonName = "Cancel";
					owner.alertManager.button0txt.text = "Cancel";
					owner.alertManager.button1go.SetActive(false);
					owner.alertManager.button1.buttonName = "Save";
					owner.alertManager.button1txt.text = "Save";
					owner.alertManager.button1_border.enabled = false;
					owner.alertManager.button2.buttonName = "OK";
					owner.alertManager.button2txt.text = "OK";
					owner.alertManager.button2_border.enabled = true;
					return WaitForAlert();
				}
			}

			/// <summary>
			/// Any non-empty alertResult closes the alert. The value itself is not checked.
			/// </summary>
			private bool WaitForAlert()
			{
				if (TouchManager.alertResult.Length == 0)
				{
					return YieldDefault(2);
				}
				owner.alertCamera.enabled = false;
				owner.isAlerting = false;
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// File-open flow. It offers to save unsaved changes, lists .mbc files in the composer folder,
	/// waits for a pick, then loads the file, restores the autobackup, or cancels.
	/// </summary>
	[Serializable]
	internal sealed class LoadFileGenerator : GenericGenerator<Coroutine>
	{
		internal TouchManager owner;

		public LoadFileGenerator(TouchManager self_)
		{
			owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new LoadFileEnumerator(owner);
		}

		[Serializable]
		internal sealed class LoadFileEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			/// <summary>
			/// The fields keep the enumerator's working values between steps, because each MoveNext
			/// call resumes inside a switch and cannot keep them in locals.
			/// </summary>
			internal string fileName;

			internal string folderPath;

			internal DirectoryInfo directory;

			internal FileInfo[] files;

			internal UnityScript.Lang.Array nameList;

			internal UnityScript.Lang.Array dateList;

			internal string baseName;

			internal UnityScript.Lang.Array stripObjects;

			internal UnityScript.Lang.Array fileLoadObjects;

			internal int fileCounter;

			internal Vector3 stripOffset;

			internal Transform stripTransform;

			internal FileLoadScript fileLoadScript;

			internal SetVColor vertexColor;

			internal FileInfo currentFile;

			internal int index;

			internal FileInfo[] fileArray;

			internal int fileArrayLength;

			internal float storedTimelineX;

			internal Vector3 timelinePosition;

			internal float storedStripX;

			internal Vector3 stripPosition;

			internal int resetX;

			internal Vector3 resetTimelinePosition;

			internal TouchManager owner;

			public LoadFileEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			/// <summary>
			/// The default branch yields one empty frame. State 2 checks for unsaved changes, state
			/// 3 waits for the save choice, state 4 resumes after saving, state 5 shows the
			/// browser, and states 6 and 7 both poll for the picked file.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return ConfirmUnsavedChanges();
				case 3:
					return WaitForSaveChoice();
				case 4:
					return CloseSaveAlert();
				case 5:
					return ShowFileBrowser();
				// Both values reach the same poll: ShowFileBrowser yields 6 and the waiting loop
				// yields 7.
				case 6:
				case 7:
					return WaitForPickedFile();
				default:
					return YieldDefault(2);
				}
			}

			/// <summary>
			/// A clean strip goes straight to the file browser in the same frame. A dirty strip
			/// shows a Cancel, Save or Discard alert first.
			/// </summary>
			private bool ConfirmUnsavedChanges()
			{
				// Set again after a file is picked and once more before the timeline is reset.
				owner.audioManager.StartTimelineMove = true;
				if (!owner.audioManager.saveFlagDirty)
				{
					return ShowFileBrowser();
				}
				TouchManager.alertResult = string.Empty;
				owner.alertCamera.enabled = true;
				owner.isAlerting = true;
				owner.alertManager.init();
				owner.alertManager.titleText.text = "Unsaved changes detected";
				owner.alertManager.bodyText0.text = "Current Strip hasn't been saved.";
				owner.alertManager.bodyText1.text = "Do you want to save your changes?";
				owner.alertManager.button0go.SetActive(true);
				owner.alertManager.button0_border.enabled = true;
				owner.alertManager.button0.buttonName = "Cancel";
				owner.alertManager.button0txt.text = "Cancel";
				owner.alertManager.button1go.SetActive(true);
				owner.alertManager.button1.buttonName = "Save";
				owner.alertManager.button1txt.text = "Save";
				owner.alertManager.button1_border.enabled = true;
				owner.alertManager.button2.buttonName = "Discard";
				owner.alertManager.button2txt.text = "Discard";
				owner.alertManager.button2_border.enabled = true;
				return WaitForSaveChoice();
			}

			/// <summary>
			/// Cancel closes the alert and ends the enumerator without setting state 1. Save yields
			/// the saveData Coroutine and resumes in state 4. Discard, or any other answer, closes
			/// the alert.
			/// </summary>
			private bool WaitForSaveChoice()
			{
				if (TouchManager.alertResult.Length == 0)
				{
					return YieldDefault(3);
				}
				if (TouchManager.alertResult == "Cancel")
				{
					owner.alertCamera.enabled = false;
					owner.isAlerting = false;
					return false;
				}
				if (TouchManager.alertResult == "Save")
				{
					return Yield(4, owner.StartCoroutine_Auto(owner.saveData(false)));
				}
				return CloseSaveAlert();
			}

			/// <summary>
			/// Yields one frame in state 5 before opening the browser, so the browser never opens
			/// in the same step that hid the alert.
			/// </summary>
			private bool CloseSaveAlert()
			{
				owner.alertCamera.enabled = false;
				owner.isAlerting = false;
				return YieldDefault(5);
			}

			/// <summary>
			/// Saves the timeline and strip positions before opening the loader. The pick handler
			/// restores the x values from these copies.
			/// </summary>
			private bool ShowFileBrowser()
			{
				owner.isLoading = true;
				owner.storedTimeline = owner.timeLineTarget.localPosition;
				owner.storedStripPosition = owner.strip.localPosition;
				fileName = owner.audioManager.currentStrip.name;
				owner.keyboardOutput = string.Empty;
				folderPath = string.Empty;
				// On the Mac store build files live in Unity's persistentDataPath. Otherwise they
				// live in a MusicBoxComposer folder under the user's Documents, which is created
				// when missing.
				if (owner.isMacStore)
				{
					folderPath = Application.persistentDataPath + "/";
				}
				else
				{
					folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
				}
				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}
				directory = new DirectoryInfo(folderPath);
				files = directory.GetFiles();
				// The file array is passed to SortByName before any names are collected.
				owner.SortByName(files);
				nameList = new UnityScript.Lang.Array();
				dateList = new UnityScript.Lang.Array();
				baseName = null;
				// This checks every file in the folder, not only .mbc files. An empty folder
				// restores full lighting and the base cameras and ends without opening the
				// browser.
				if (files.Length == 0)
				{
					owner.isLoading = false;
					owner.loadingCamera.enabled = false;
					RenderSettings.ambientLight = new Color(1f, 1f, 1f);
					owner.enableBaseCameras(true);
					return false;
				}
				// intFileCount gets the count of all files, while fileCounter below counts only
				// .mbc files.
				owner.intFileCount = files.Length;
				TouchManager.pickedFilename = string.Empty;
				stripObjects = new UnityScript.Lang.Array();
				fileLoadObjects = new UnityScript.Lang.Array();
				fileCounter = 0;
				stripOffset = Vector3.zero;
				stripTransform = null;
				fileLoadScript = null;
				vertexColor = null;
				TouchManager.sortByDate = false;
				owner.manageLoaderStrips.fileNameList.Clear();
				owner.manageLoaderStrips.fileDateList.Clear();
				index = 0;
				fileArray = files;
				fileArrayLength = fileArray.Length;
				// The extension test is an exact string comparison, so only ".mbc" in lower case
				// counts. Each match adds its name without extension and a short date plus short
				// time string to the loader lists.
				for (; index < fileArrayLength; index++)
				{
					if (Path.GetExtension(fileArray[index].FullName) != ".mbc")
					{
						continue;
					}
					baseName = Path.GetFileNameWithoutExtension(fileArray[index].FullName);
					owner.manageLoaderStrips.fileNameList.Add(baseName);
					owner.manageLoaderStrips.fileDateList.Add(fileArray[index].LastWriteTime.ToShortDateString() + " " + fileArray[index].LastWriteTime.ToShortTimeString());
					fileCounter++;
				}
				// Pads the name list with empty names up to 7, so the loader always gets at least
				// 7 entries. Example: 3 .mbc files give 3 names plus 4 blanks.
				while (owner.manageLoaderStrips.fileNameList.Count < 7)
				{
					owner.manageLoaderStrips.fileNameList.Add(string.Empty);
				}
				owner.manageLoaderStrips.initStrips();
				owner.fileCount.text = "File Count: " + fileCounter.ToString();
				FileLoadCameraScript.fileLoadGOs = fileLoadObjects;
				FileLoadCameraScript.openTime = Time.time;
				owner.manageLoaderStrips.positionStrips();
				owner.filloadscript.Init();
				owner.loadingCamera.enabled = true;
				RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
				owner.enableBaseCameras(false);
				// From here the enumerator waits in state 6 until the loader UI writes
				// pickedFilename.
				return YieldDefault(6);
			}

			/// <summary>
			/// pickedFilename is either "Cancel", "AutoSave", or a file name to load. An empty
			/// value keeps the enumerator polling in state 7.
			/// </summary>
			private bool WaitForPickedFile()
			{
				if (TouchManager.pickedFilename.Length == 0)
				{
					return YieldDefault(7);
				}
				owner.audioManager.StartTimelineMove = true;
				owner.manageLoaderStrips.fileNameList.Clear();
				// Only x is restored from the stored positions, so any y or z change made while
				// browsing stays.
				storedTimelineX = owner.storedTimeline.x;
				timelinePosition = owner.timeLineTarget.localPosition;
				timelinePosition.x = storedTimelineX;
				owner.timeLineTarget.localPosition = timelinePosition;
				storedStripX = owner.storedStripPosition.x;
				stripPosition = owner.strip.localPosition;
				stripPosition.x = storedStripX;
				owner.strip.localPosition = stripPosition;
				// Stops any timeline preview the loader started before the strip changes.
				if (owner.timelinePreviewPlaying)
				{
					owner.timelinePreviewPlaying = false;
					owner.doTimelinePreviewPlay = false;
				}
				// Cancel hides the loader and resets currentStripSize from the current strip. The
				// size may have been changed while browsing, and setLayoutStripSize brings the
				// layout back in line.
				if (TouchManager.pickedFilename == "Cancel")
				{
					owner.isLoading = false;
					owner.loadingCamera.enabled = false;
					RenderSettings.ambientLight = new Color(1f, 1f, 1f);
					owner.enableBaseCameras(true);
					owner.filloadscript.turnOffLoaderButtons();
					// This early exit, like the AutoSave one, does not set state 1.
					TouchManager.currentStripSize = owner.audioManager.currentStrip.stripSize;
					owner.setLayoutStripSize(false, false);
					owner.audioManager.cleanUpLoadingData();
					return false;
				}
				// AutoSave restores strip 0 from PlayerPrefs and marks it clean, since it now
				// matches the stored backup.
				if (TouchManager.pickedFilename == "AutoSave")
				{
					owner.isLoading = false;
					owner.loadingCamera.enabled = false;
					RenderSettings.ambientLight = new Color(1f, 1f, 1f);
					owner.enableBaseCameras(true);
					owner.audioManager.LoadStripFromPrefs(0);
					owner.audioManager.saveFlagDirty = false;
					owner.audioManager.UpdateNoteDisplay();
					owner.showStatus("Autobackup Loaded");
					owner.filloadscript.turnOffLoaderButtons();
					owner.audioManager.cleanUpLoadingData();
					return false;
				}
				// A non-empty strip is backed up to prefs slot 0 before the chosen file replaces
				// it. The same backup runs again inside the load branch.
				if (owner.audioManager.currentStrip.noteArray.Count != 0)
				{
					owner.audioManager.SaveStripToPrefs(0);
				}
				fileName = TouchManager.pickedFilename;
				// The name is passed through StripIllegalCharacters before the load, and the tempo
				// labels show the loaded strip's beats per minute with one decimal place.
				if (fileName.Length != 0)
				{
					fileName = owner.StripIllegalCharacters(fileName);
					owner.isLoading = false;
					if (owner.audioManager.currentStrip.noteArray.Count != 0)
					{
						owner.audioManager.SaveStripToPrefs(0);
					}
					owner.audioManager.LoadStripFromFile(fileName, 0);
					owner.PlayBackValue.text = owner.audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					owner.PlayBackValue_phone.text = owner.audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					owner.showStatus("Loaded " + fileName);
				}
				owner.isLoading = false;
				// After any file load, strip 0 becomes the active strip, full lighting and the
				// base cameras come back, and the note display is refreshed.
				AudioManager.activeStripIndex = 0;
				owner.loadingCamera.enabled = false;
				RenderSettings.ambientLight = new Color(1f, 1f, 1f);
				owner.enableBaseCameras(true);
				owner.filloadscript.turnOffLoaderButtons();
				owner.audioManager.UpdateNoteDisplay();
				owner.audioManager.StartTimelineMove = true;
				// The timeline is reset to x = -1 even though its stored x was restored above. The
				// camera reset and the clamped end time then match the newly loaded strip.
				resetX = -1;
				resetTimelinePosition = owner.timeLineTarget.localPosition;
				resetTimelinePosition.x = resetX;
				owner.timeLineTarget.localPosition = resetTimelinePosition;
				owner.resetCameraPosition();
				AudioManager.stripLength = owner.audioManager.getEndTimeRangeClamped();
				owner.makeSureScrubIsOnScreen();
				owner.audioManager.cleanUpLoadingData();
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Warning shown when Paste is used without a selection. Only the Ok button is visible.
	/// </summary>
	[Serializable]
	internal sealed class PasteAlertGenerator : GenericGenerator<object>
	{
		internal TouchManager owner;

		public PasteAlertGenerator(TouchManager self_)
		{
			owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PasteAlertEnumerator(owner);
		}

		[Serializable]
		internal sealed class PasteAlertEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal TouchManager owner;

			public PasteAlertEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			/// <summary>
			/// The default branch builds the alert at once. State 2 polls for the answer and state
			/// 1 is finished.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return WaitForAlert();
				default:
					TouchManager.alertResult = string.Empty;
					owner.alertCamera.enabled = true;
					owner.isAlerting = true;
					owner.alertManager.init();
					owner.alertManager.titleText.text = "Paste needs Selection";
					owner.alertManager.bodyText0.text = "Paste needs the area of strip you wish to paste to";
					owner.alertManager.bodyText1.text = "selected with the 'Select' tool";
					owner.alertManager.button0go.SetActive(false);
					owner.alertManager.button0.buttonName = "Cancel";
					owner.alertManager.button0txt.text = "Cancel";
					owner.alertManager.button0_border.enabled = false;
					owner.alertManager.button1go.SetActive(false);
					owner.alertManager.button1_border.enabled = false;
					owner.alertManager.button2.buttonName = "Ok";
					owner.alertManager.button2txt.text = "Ok";
					owner.alertManager.button2_border.enabled = true;
					return WaitForAlert();
				}
			}

			/// <summary>
			/// On "Ok" the alert is hidden and the method returns false without setting state 1.
			/// Any other non-empty answer leaves the alert visible and marks the enumerator
			/// finished.
			/// </summary>
			private bool WaitForAlert()
			{
				if (TouchManager.alertResult.Length == 0)
				{
					return YieldDefault(2);
				}
				if (TouchManager.alertResult == "Ok")
				{
					owner.alertCamera.enabled = false;
					owner.isAlerting = false;
				}
				else
				{
					YieldDefault(1);
				}
				return false;
			}
		}
	}

	/// <summary>
	/// Uses the same title, body text, buttons and close handling as PasteAlertEnumerator.
	/// </summary>
	[Serializable]
	internal sealed class PasteSelectionAlertGenerator : GenericGenerator<object>
	{
		internal TouchManager owner;

		public PasteSelectionAlertGenerator(TouchManager self_)
		{
			owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PasteSelectionAlertEnumerator(owner);
		}

		[Serializable]
		internal sealed class PasteSelectionAlertEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal TouchManager owner;

			public PasteSelectionAlertEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return WaitForAlert();
				default:
					TouchManager.alertResult = string.Empty;
					owner.alertCamera.enabled = true;
					owner.isAlerting = true;
					owner.alertManager.init();
					owner.alertManager.titleText.text = "Paste needs Selection";
					owner.alertManager.bodyText0.text = "Paste needs the area of strip you wish to paste to";
					owner.alertManager.bodyText1.text = "selected with the 'Select' tool";
					owner.alertManager.button0go.SetActive(false);
					owner.alertManager.button0.buttonName = "Cancel";
					owner.alertManager.button0txt.text = "Cancel";
					owner.alertManager.button0_border.enabled = false;
					owner.alertManager.button1go.SetActive(false);
					owner.alertManager.button1_border.enabled = false;
					owner.alertManager.button2.buttonName = "Ok";
					owner.alertManager.button2txt.text = "Ok";
					owner.alertManager.button2_border.enabled = true;
					return WaitForAlert();
				}
			}

			/// <summary>
			/// Same result handling as PasteAlertEnumerator: only "Ok" hides the alert camera and
			/// clears isAlerting.
			/// </summary>
			private bool WaitForAlert()
			{
				if (TouchManager.alertResult.Length == 0)
				{
					return YieldDefault(2);
				}
				if (TouchManager.alertResult == "Ok")
				{
					owner.alertCamera.enabled = false;
					owner.isAlerting = false;
				}
				else
				{
					YieldDefault(1);
				}
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class CustomAlertGenerator : GenericGenerator<object>
	{
		/// <summary>
		/// Title and the two body lines for the custom alert, stored so each enumeration starts
		/// with the same values.
		/// </summary>
		internal string title;

		internal string body0;

		internal string body1;

		/// <summary>
		/// The dobutton flags and the two button captions are passed through to every enumerator
		/// unchanged.
		/// </summary>
		internal bool dobutton0;

		internal bool dobutton1;

		internal string button1text;

		internal string button2text;

		internal TouchManager owner;

		public CustomAlertGenerator(string title, string body0, string body1, bool dobutton0, bool dobutton1, string button1text, string button2text, TouchManager self_)
		{
			this.title = title;
			this.body0 = body0;
			this.body1 = body1;
			this.dobutton0 = dobutton0;
			this.dobutton1 = dobutton1;
			this.button1text = button1text;
			this.button2text = button2text;
			owner = self_;
		}

		/// <summary>
		/// Each enumeration gets its own copy of all seven values plus the owner.
		/// </summary>
		public override IEnumerator<object> GetEnumerator()
		{
			return new CustomAlertEnumerator(title, body0, body1, dobutton0, dobutton1, button1text, button2text, owner);
		}

		[Serializable]
		internal sealed partial class CustomAlertEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal string title;

			internal string body0;

			internal string body1;

			internal bool dobutton0;

			internal bool dobutton1;

			internal string button1text;

			internal string button2text;

			internal TouchManager owner;

			/// <summary>
			/// Copies the values into the enumerator's fields so it carries them across its steps.
			/// </summary>
			public CustomAlertEnumerator(string title, string body0, string body1, bool dobutton0, bool dobutton1, string button1text, string button2text, TouchManager self_)
			{
				this.title = title;
				this.body0 = body0;
				this.body1 = body1;
				this.dobutton0 = dobutton0;
				this.dobutton1 = dobutton1;
				this.button1text = button1text;
				this.button2text = button2text;
				owner = self_;
			}
		}
	}
}
