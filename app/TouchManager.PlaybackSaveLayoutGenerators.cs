/*
 * Runs the timed work of TouchManager as coroutines, each written as a Boo generator whose
 * enumerator keeps its locals in fields and resumes from `_state` on every MoveNext. They cover
 * timeline playback, preview playback of a second strip, saving a strip with registration, file
 * name and overwrite prompts, watching for screen resolution changes, and switching between phone
 * and tablet layouts. State 0 is the first call, state 1 means finished, and `YieldDefault(n)` or
 * `Yield(n, …)` pick the state the next frame resumes in. The coroutines talk to each other and to
 * the rest of TouchManager only through shared owner fields and statics. These include the
 * doTimelinePlay and doTimelinePreviewPlay loop flags, the timelinePlaying and
 * timelinePreviewPlaying busy flags, the keyboard and alert result strings, and UpdateEdges.
 */
using System;
using System.Collections;
using UnityEngine;
public partial class TouchManager : MonoBehaviour
{
	internal sealed partial class PlayTimelineGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal sealed partial class PlayTimelineEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			/// <summary>
			/// State 0 runs setup once, then falls into the per-frame body; later frames resume in
			/// state 2 and skip setup. Playback continues only while owner.doTimelinePlay stays
			/// true, so clearing it from outside ends the loop. If it is already false on the first
			/// call, cleanup runs at once.
			/// </summary>
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				if (_state == 0)
				{
					// The end limit sits one unit past stripMax, and -1 is the default start, so
					// the clamps below end up at -0.01.
					owner.stripEndPosition = owner.audioManager.stripMax + 1;
					rangeEnd = owner.stripEndPosition;
					rangeStart = -1;
					AudioManager.stripLength = owner.audioManager.getEndTimeRangeClamped();
					// A running preview is stopped by clearing its loop flag, so the preview
					// coroutine exits on its next frame.
					if (owner.timelinePreviewPlaying)
					{
						owner.timelinePreviewPlaying = false;
						owner.doTimelinePreviewPlay = false;
					}
					// Only one playback loop may drive the timeline. A second start exits here,
					// after it has already reset stripEndPosition and stopped any preview.
					if (owner.timelinePlaying)
					{
						return false;
					}
					// Without looping, a playhead that sits at or past the end is rewound first.
					// For example, stripLength 8 and xoffsetval 2 give rangeEnd 16, and rangeStart
					// -1 clamps to -0.01. A playhead at 15.9 is within 0.2 of 16, so it jumps to
					// -0.01.
					if (owner.audioManager.currentStrip.doLoop == 0)
					{
						rangeEnd = AudioManager.stripLength * owner.audioManager.xoffsetval;
						rangeEnd = Mathf.Clamp(rangeEnd, -0.01f, owner.stripEndPosition);
						rangeStart = Mathf.Clamp(rangeStart, -0.01f, owner.stripEndPosition);
						if (Mathf.Abs(owner.timeLineTarget.localPosition.x - rangeEnd) < 0.2f || owner.timeLineTarget.localPosition.x > rangeEnd)
						{
							owner.audioManager.StartTimelineMove = true;
							rewindX = rangeStart;
							rewindPosition = owner.timeLineTarget.localPosition;
							rewindPosition.x = rewindX;
							owner.timeLineTarget.localPosition = rewindPosition;
						}
					}
					// The busy flag is set only after the early exit, so a rejected second start
					// never clears it.
					owner.timelinePlaying = true;
					if (owner.pianoCamera.enabled)
					{
						owner.pianoManager.activateOneKey(-2);
					}
					owner.toggleReverb(true);
				}
				// Every frame of this block ends in YieldDefault(2) unless stopPlaying was set.
				if (owner.doTimelinePlay)
				{
					bool stopPlaying = false;
					// While the timeline is being moved by hand or the mini strip is shown, the
					// playhead stays put and the loop just keeps yielding.
					if (!owner.MoveTimeline && !owner.miniStripMode)
					{
						// The step is deltaTime × beatsPerMinute × xoffsetval, so a negative tempo
						// moves backwards. For example, 0.02 s × 2 × 1.5 gives 0.06 units this
						// frame.
						newX = owner.timeLineTarget.localPosition.x + Time.deltaTime * owner.audioManager.currentStrip.beatsPerMinute * owner.audioManager.xoffsetval;
						newPosition = owner.timeLineTarget.localPosition;
						newPosition.x = newX;
						owner.timeLineTarget.localPosition = newPosition;
						// The range is rebuilt every frame from stripLength and xoffsetval rather
						// than kept from setup.
						rangeEnd = AudioManager.stripLength * owner.audioManager.xoffsetval;
						rangeStart = Mathf.Clamp(rangeStart, -0.01f, owner.stripEndPosition);
						rangeEnd = Mathf.Clamp(rangeEnd, -0.01f, owner.stripEndPosition);
						// In this mode the range becomes what the main camera shows. It runs from
						// 1% to 99% of the viewport width, mapped into NoteIndicatorHolder local
						// x. It is clamped, and an inverted range collapses to its end.
						if (owner.UIJustPlayVisSelectButton.isActive)
						{
							rangeStart = owner.audioManager.NoteIndicatorHolder.InverseTransformPoint(owner.myCamera.ViewportToWorldPoint(new Vector3(0.01f, 0, owner.myCamera.transform.position.y))).x;
							rangeEnd = owner.audioManager.NoteIndicatorHolder.InverseTransformPoint(owner.myCamera.ViewportToWorldPoint(new Vector3(0.99f, 1, owner.myCamera.transform.position.y))).x;
							rangeStart = Mathf.Clamp(rangeStart, -1f, owner.stripEndPosition);
							rangeEnd = Mathf.Clamp(rangeEnd, -1f, (AudioManager.stripLength + 0.25f) * owner.audioManager.xoffsetval);
							if (rangeStart > rangeEnd)
							{
								rangeStart = rangeEnd;
							}
						}
						// A positive tempo checks the end. A tempo of zero or below takes the else
						// branch and checks only the start; at zero the playhead does not move at
						// all.
						if (owner.audioManager.currentStrip.beatsPerMinute > 0)
						{
							if (owner.timeLineTarget.localPosition.x > rangeEnd)
							{
								owner.audioManager.StartTimelineMove = true;
								// Without looping, playback stops and the play button is reset.
								// With looping, the playhead wraps to rangeStart, but while
								// recording a single wrap still ends playback.
								if (owner.audioManager.currentStrip.doLoop == 0)
								{
									owner.UIPlayButton.isActive = false;
									owner.doTimelinePlay = false;
									stopPlaying = true;
								}
								else
								{
									wrappedX = rangeStart;
									wrappedPosition = owner.timeLineTarget.localPosition;
									wrappedPosition.x = wrappedX;
									owner.timeLineTarget.localPosition = wrappedPosition;
									if (owner.isRecording)
									{
										owner.doTimelinePlay = false;
										stopPlaying = true;
									}
								}
							}
						}
						else if (owner.timeLineTarget.localPosition.x < rangeStart)
						{
							owner.audioManager.StartTimelineMove = true;
							if (owner.audioManager.currentStrip.doLoop == 0)
							{
								owner.UIPlayButton.isActive = false;
								owner.doTimelinePlay = false;
								stopPlaying = true;
							}
							else
							{
								// A reverse wrap jumps to the end of the range, the mirror of the
								// forward case.
								reverseWrappedX = rangeEnd;
								reverseWrappedPosition = owner.timeLineTarget.localPosition;
								reverseWrappedPosition.x = reverseWrappedX;
								owner.timeLineTarget.localPosition = reverseWrappedPosition;
								if (owner.isRecording)
								{
									owner.doTimelinePlay = false;
									stopPlaying = true;
								}
							}
						}
						// Follow mode shifts the strip so the playhead lands on the camera's x,
						// and centres the zoom camera on the playhead. For example, camera x 10,
						// playhead world x 13 and strip x 5 move the strip to 2.
						if (!stopPlaying && owner.UIFollowButton.isActive && !owner.isPlaying)
						{
							followStripX = owner.strip.position.x + (owner.myCamera.transform.position.x - owner.timeLineTarget.position.x);
							followStripPosition = owner.strip.position;
							followStripPosition.x = followStripX;
							owner.strip.position = followStripPosition;
							zoomX = owner.timeLineTarget.position.x;
							zoomPosition = owner.zoomCamera.transform.position;
							zoomPosition.x = zoomX;
							owner.zoomCamera.transform.position = zoomPosition;
						}
					}
					if (!stopPlaying)
					{
						return YieldDefault(2);
					}
				}
				// Cleanup runs once when the loop ends. It frees the busy flag, refreshes buttons,
				// starts StopRecording with 4f if recording, and turns reverb off. If the piano
				// view is shown, it highlights the first selected note's pitch, or -1 when nothing
				// is selected.
				owner.timelinePlaying = false;
				owner.updateButtons();
				if (owner.isRecording)
				{
					owner.StartCoroutine_Auto(owner.StopRecording(4f));
				}
				owner.toggleReverb(false);
				if (owner.pianoCamera.enabled)
				{
					owner.movedNotes = owner.audioManager.getSelected();
					if (owner.movedNotes.Count > 0)
					{
						owner.pianoManager.activateOneKey(owner.movedNotes[0].pitch);
					}
					else
					{
						owner.pianoManager.activateOneKey(-1);
					}
				}
				// Marking state 1 makes any later MoveNext return false straight away.
				YieldDefault(1);
				return false;
			}
		}
	}
	
	/// <summary>
	/// Generator for preview playback. Each enumeration gets a fresh enumerator bound to the same
	/// owner, so every start begins again in state 0.
	/// </summary>
	[Serializable()]
	internal sealed class TimelinePreviewPlayGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal TouchManager owner;

		public TimelinePreviewPlayGenerator(TouchManager self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new TouchManager.TimelinePreviewPlayGenerator.TimelinePreviewPlayEnumerator(owner);
		}

		[Serializable()]
		internal sealed class TimelinePreviewPlayEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Values computed per frame and kept in fields because the enumerator's locals do not
			/// survive a yield.
			/// </summary>
			internal float previewBeatsPerMinute;
			
			internal float previewStart;
			
			internal float previewEnd;
			
			internal float newX;
			
			internal UnityEngine.Vector3 newPosition;
			
			internal float wrappedX;
			
			internal UnityEngine.Vector3 wrappedPosition;
			
			internal float reverseWrappedX;
			
			internal UnityEngine.Vector3 reverseWrappedPosition;
			
			internal TouchManager owner;
			
			public TimelinePreviewPlayEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			/// <summary>
			/// Loops the playhead over the notes of currentStrips[1] while
			/// owner.doTimelinePreviewPlay is true, then frees the busy flag and refreshes buttons.
			/// </summary>
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				if (_state == 0)
				{
					// Only one preview runs at a time; a second start returns false without
					// touching the flag.
					if (owner.timelinePreviewPlaying)
					{
						return false;
					}
					owner.timelinePreviewPlaying = true;
				}
				if (owner.doTimelinePreviewPlay)
				{
					previewBeatsPerMinute = owner.audioManager.currentStrips[1].beatsPerMinute;
					// The window is the strip's note span padded by 2 units on each side. For
					// example, start time 3 and end time 10 with xoffsetval 2 give -2 → 4 and 20 →
					// 22. The start is then raised to at least -1 and the end is capped at
					// stripEndPosition.
					previewStart = owner.audioManager.getStartTime(owner.audioManager.currentStrips[1].noteArray) * owner.audioManager.xoffsetval - 2;
					previewEnd = owner.audioManager.getEndTime(owner.audioManager.currentStrips[1].noteArray) * owner.audioManager.xoffsetval + 2;
					if (previewStart < -1)
					{
						previewStart = -1;
					}
					if (previewEnd > owner.stripEndPosition)
					{
						previewEnd = owner.stripEndPosition;
					}
					newX = owner.timeLineTarget.localPosition.x + Time.deltaTime * previewBeatsPerMinute * owner.audioManager.xoffsetval;
					newPosition = owner.timeLineTarget.localPosition;
					newPosition.x = newX;
					owner.timeLineTarget.localPosition = newPosition;
					// The forward wrap check runs whatever the tempo sign is. The reverse check
					// below applies only to a negative tempo.
					if (owner.timeLineTarget.localPosition.x > previewEnd)
					{
						owner.audioManager.StartTimelineMove = true;
						wrappedX = previewStart;
						wrappedPosition = owner.timeLineTarget.localPosition;
						wrappedPosition.x = wrappedX;
						owner.timeLineTarget.localPosition = wrappedPosition;
					}
					if (previewBeatsPerMinute < 0)
					{
						if (owner.timeLineTarget.localPosition.x < previewStart)
						{
							owner.audioManager.StartTimelineMove = true;
							reverseWrappedX = previewEnd;
							reverseWrappedPosition = owner.timeLineTarget.localPosition;
							reverseWrappedPosition.x = reverseWrappedX;
							owner.timeLineTarget.localPosition = reverseWrappedPosition;
						}
					}
					return YieldDefault(2);
				}
				// Reached only once doTimelinePreviewPlay has been cleared.
				owner.timelinePreviewPlaying = false;
				owner.updateButtons();
				YieldDefault(1);
				return false;
			}
		}
	}
	
	/// <summary>
	/// Generator for the save flow. Its enumerators yield Unity Coroutine values so the licensing
	/// dialog can be awaited.
	/// </summary>
	[Serializable()]
	internal sealed class SaveStripGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
	{
		/// <summary>
		/// When true, the name prompt is shown even if the strip already has a name.
		/// </summary>
		internal bool doSaveAs;

		internal TouchManager owner;

		public SaveStripGenerator(bool doSaveAs, TouchManager self_)
		{
			this.doSaveAs = doSaveAs;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
		{
			return new TouchManager.SaveStripGenerator.SaveStripEnumerator(doSaveAs, owner);
		}

		[Serializable()]
		internal sealed class SaveStripEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
		{
			internal string fileName;
			
			internal bool doSaveAs;
			
			internal TouchManager owner;
			
			public SaveStripEnumerator(bool doSaveAs, TouchManager self_)
			{
				this.doSaveAs = doSaveAs;
				owner = self_;
			}

			/// <summary>
			/// States: 0 is the start, 2 resumes after the licensing coroutine, 3 polls the
			/// filename keyboard, 4 polls the overwrite alert, and 1 is done. Every failure or
			/// cancel path returns false without saving.
			/// </summary>
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				if (_state == 0 || _state == 2)
				{
					if (_state == 0)
					{
						// When registration is required but not yet valid, the licensing dialog
						// runs as a nested coroutine. Unity waits for it, and this enumerator
						// resumes in state 2.
						if (owner.isenabled.doRegistration)
						{
							owner.isenabled.initaliseView();
							if (!owner.isenabled.isEnabled())
							{
								owner.isenabled.waitFor = true;
								return Yield(2, owner.StartCoroutine_Auto(owner.isenabled.showLicensing()));
							}
						}
					}
					else
					{
						// After the dialog, registration is checked again; without a licence the
						// save stops with a status message.
						owner.isenabled.initaliseView();
						if (owner.isenabled.islic)
						{
							owner.showStatus("Successfully Registered!");
						}
						else
						{
							owner.showStatus("Saving requires valid registration, see registration.example");
							return false;
						}
					}
					// A strip with no valid notes is never saved, and no status message is shown.
					if (owner.audioManager.currentStrip.getValidNoteCount() == 0)
					{
						return false;
					}
					fileName = owner.audioManager.currentStrip.name;
					// A named strip under plain Save is written straight away. There is no prompt
					// or overwrite check, and lastFileLoaded and the strip names are not updated.
					if (fileName.Length > 0 && !doSaveAs)
					{
						fileName = owner.StripIllegalCharacters(fileName);
						owner.audioManager.SaveStripToFile(fileName + ".mbc", false);
						owner.showStatus("Saved " + fileName);
						YieldDefault(1);
						return false;
					}
					// keyboardOutput is cleared before the keyboard opens, prefilled with the
					// current name, which may be empty.
					owner.keyboardOutput = string.Empty;
					owner.showKeyboardEntryData("Enter Filename", fileName);
				}
				// writeFile starts false on every call, so resuming in state 4 skips the keyboard
				// block and goes straight to the alert wait.
				bool writeFile = false;
				if (_state != 4)
				{
					// The static result stays empty until the keyboard closes, so this polls once
					// per frame in state 3.
					if (TouchManager.keyboardEntryResult == string.Empty)
					{
						return YieldDefault(3);
					}
					owner.keyboardOutput = TouchManager.keyboardEntryText;
					owner.endKeyboardEntryData();
					if (TouchManager.keyboardEntryResult == "Cancel")
					{
						owner.showStatus("Save cancelled");
						return false;
					}
					// An empty name ends the save silently.
					if (owner.keyboardOutput.Length == 0)
					{
						YieldDefault(1);
						return false;
					}
					// Longer entries are cut to their first 80 characters.
					if (owner.keyboardOutput.Length > 80)
					{
						owner.keyboardOutput = owner.keyboardOutput.Substring(0, 80);
					}
					fileName = owner.keyboardOutput;
					// The strip keeps the typed name as its display name, while the file name uses
					// the version with illegal characters removed.
					owner.audioManager.currentStrip.name = fileName;
					fileName = owner.StripIllegalCharacters(fileName);
					if (!owner.audioManager.DoesSaveFileExist(fileName))
					{
						writeFile = true;
					}
					else
					{
						// alertResult is cleared before the dialog opens so an answer left over
						// from an earlier alert is not read. Only the Cancel and Overwrite buttons
						// are shown.
						TouchManager.alertResult = string.Empty;
						owner.alertCamera.enabled = true;
						owner.isAlerting = true;
						owner.alertManager.init();
						owner.alertManager.titleText.text = "File Already Exists";
						owner.alertManager.bodyText0.text = "A save file name " + fileName + " already exists.";
						owner.alertManager.bodyText1.text = "Do you want to overwrite the existing file?";
						owner.alertManager.button0go.SetActive(true);
						owner.alertManager.button0.buttonName = "Cancel";
						owner.alertManager.button0txt.text = "Cancel";
						owner.alertManager.button0_border.enabled = true;
						owner.alertManager.button1go.SetActive(false);
						owner.alertManager.button1_border.enabled = false;
						owner.alertManager.button2.buttonName = "Overwrite";
						owner.alertManager.button2txt.text = "Overwrite";
						owner.alertManager.button2_border.enabled = true;
					}
				}
				if (!writeFile)
				{
					// Polls in state 4 until the alert answers. Any non-empty answer other than
					// Cancel goes on to overwrite the file.
					if (TouchManager.alertResult.Length == 0)
					{
						return YieldDefault(4);
					}
					if (TouchManager.alertResult == "Cancel")
					{
						owner.alertCamera.enabled = false;
						owner.isAlerting = false;
						return false;
					}
					owner.alertCamera.enabled = false;
					owner.isAlerting = false;
				}
				// Both a new file and an overwrite end here. The file is saved as `<name>.mbc`,
				// recorded as lastFileLoaded, and passed to the strip name list.
				owner.audioManager.SaveStripToFile(fileName + ".mbc", false);
				owner.showStatus("Saved " + fileName);
				UnityEngine.PlayerPrefs.SetString("lastFileLoaded", fileName);
				owner.audioManager.updateStripNames(fileName);
				YieldDefault(1);
				return false;
			}
		}
	}
	
	/// <summary>
	/// Generator for a coroutine that watches the screen size and re-applies the layout when it
	/// changes.
	/// </summary>
	[Serializable()]
	internal sealed class ScreenResolutionWatchGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal TouchManager owner;

		public ScreenResolutionWatchGenerator(TouchManager self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new TouchManager.ScreenResolutionWatchGenerator.ScreenResolutionWatchEnumerator(owner);
		}

		[Serializable()]
		internal sealed class ScreenResolutionWatchEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal TouchManager owner;
			
			public ScreenResolutionWatchEnumerator(TouchManager self_)
			{
				owner = self_;
			}

			/// <summary>
			/// States 0 and 6 poll the screen size each frame. On a change, the coroutine waits for
			/// allButtonTransforms to exist (state 2) and to hold at least numbuttons entries
			/// (state 3). It then records the size and starts setLayout, re-runs it and measures
			/// camera widths in state 4, and updates vectors in state 5. No path here sets state 1,
			/// so the loop runs until it is stopped from outside.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						if (owner.allButtonTransforms == null)
						{
							return YieldDefault(2);
						}
						break;
					case 3:
						// State 3 relies on allButtonTransforms already being non-null from state
						// 2, and only rechecks its length below.
						break;
					case 4:
						owner.StartCoroutine_Auto(owner.setLayout(TouchManager.useSmalScreenLayout));
						// Each width is half the camera's view: its x minus the x of its left
						// viewport edge, taken at a depth equal to the camera's y. For example,
						// camera x 0 with the left edge at -9 gives 9.
						owner.phoneCamWidth = owner.PhoneLayoutCamera.transform.position.x - owner.PhoneLayoutCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0, 0, owner.PhoneLayoutCamera.transform.position.y)).x;
						owner.tabletCamWidth = owner.TabletLayoutCamera.transform.position.x - owner.TabletLayoutCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0, 0, owner.TabletLayoutCamera.transform.position.y)).x;
						owner.zoomtabletCamWidth = owner.zoomCamera.transform.position.x - owner.zoomCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0, 0, owner.zoomCamera.transform.position.y)).x;
						owner.updateVectors();
						return YieldDefault(5);
					case 5:
						owner.updateVectors();
						return YieldDefault(6);
					default:
						// An unchanged size keeps polling; any change in width or height starts
						// the relayout and sets UpdateEdges.
						if (owner.screenHeight == UnityEngine.Screen.height && owner.screenWidth == UnityEngine.Screen.width)
						{
							return YieldDefault(6);
						}
						TouchManager.UpdateEdges = true;
						if (owner.allButtonTransforms == null)
						{
							return YieldDefault(2);
						}
						break;
				}
				if (owner.allButtonTransforms.Length < owner.numbuttons)
				{
					return YieldDefault(3);
				}
				// The new size is stored before relayout so the next poll in state 6 sees no
				// change.
				owner.screenHeight = UnityEngine.Screen.height;
				owner.screenWidth = UnityEngine.Screen.width;
				owner.setScreenResState();
				owner.StartCoroutine_Auto(owner.setLayout(TouchManager.useSmalScreenLayout));
				return YieldDefault(4);
			}
		}
	}
	
	/// <summary>
	/// Generator for a layout switch: whichLayout 1 gives the phone layout, and any other value
	/// gives the tablet layout.
	/// </summary>
	[Serializable()]
	internal sealed class SetLayoutGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal int whichLayout;

		internal TouchManager owner;

		public SetLayoutGenerator(int whichLayout, TouchManager self_)
		{
			this.whichLayout = whichLayout;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new TouchManager.SetLayoutGenerator.SetLayoutEnumerator(whichLayout, owner);
		}

		[Serializable()]
		internal sealed class SetLayoutEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal int phoneButtonIndex;
			
			internal float dialogScale;
			
			internal int tabletButtonIndex;
			
			internal int whichLayout;
			
			internal TouchManager owner;
			
			public SetLayoutEnumerator(int whichLayout, TouchManager self_)
			{
				this.whichLayout = whichLayout;
				owner = self_;
			}

			/// <summary>
			/// The first call applies the whole layout and yields. The next frame (state 2) updates
			/// vectors again, clears UpdateEdges, and finishes, so UpdateEdges stays true across
			/// the frame in between.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						owner.updateVectors();
						TouchManager.UpdateEdges = false;
						YieldDefault(1);
						return false;
				}
				// Screens narrower than 500 pixels get a milder main mip bias, -0.5 instead of -1.
				if (UnityEngine.Screen.width < 500)
				{
					AudioManager.MipBias = -0.5f;
					AudioManager.MipBias2 = 0;
				}
				else
				{
					AudioManager.MipBias = -1;
					AudioManager.MipBias2 = 0;
				}
				TouchManager.UpdateEdges = true;
				// The convert flag is used once here and cleared, so later layout calls pass
				// false.
				owner.setLayoutStripSize(owner.justDidOptionsNeedConvert, false);
				owner.justDidOptionsNeedConvert = false;
				owner.setLayoutLayers(whichLayout);
				owner.setScreenResState();
				if (whichLayout == 1)
				{
					owner.myCamera.orthographicSize = 10.2f;
					owner.zoomCamera.enabled = false;
					owner.zoomCameraPhone.enabled = false;
					owner.stripCamera_tablet.enabled = true;
					owner.stripCamera = owner.stripCamera_tablet;
					if (TouchManager.currentStripSize == 15)
					{
						owner.stripCamera.orthographicSize = 4.44f;
					}
					else
					{
						owner.stripCamera.orthographicSize = 4.55f;
					}
					owner.uiTabletMode.SetActive(false);
					owner.uiPhoneMode.SetActive(true);
					// Both layout cameras end disabled in this branch, as they do in the tablet
					// branch.
					owner.PhoneLayoutCamera.enabled = true;
					owner.TabletLayoutCamera.enabled = true;
					owner.strip.transform.position = owner.stripLocator_phone.position;
					owner.strip.transform.localScale = owner.stripLocator_phone.localScale;
					owner.stripEdges.transform.position = owner.stripLocator_phone.position;
					owner.stripEdges.transform.localScale = owner.stripLocator_phone.localScale;
					owner.PhoneLayoutCamera.enabled = false;
					owner.TabletLayoutCamera.enabled = false;
					owner.playerButtons.localScale = new UnityEngine.Vector3(3.6f, 3.6f, 3.6f);
					owner.playerClose.localScale = new UnityEngine.Vector3(2.4f, 2.4f, 2.4f);
					owner.saveflyout = owner.flyOuts_phone[0];
					owner.pasteflyout = owner.flyOuts_phone[1];
					owner.Utilsflyout = owner.flyOuts_phone[2];
					phoneButtonIndex = 0;
					// Each button is bound to its phone transform and linked back through that
					// transform's ButtonConnection. This needs numbuttons phone transforms, each
					// with that component.
					for (; phoneButtonIndex < owner.numbuttons; phoneButtonIndex++)
					{
						owner.allButtons[phoneButtonIndex].buttonTransform = owner.allButtonTransforms_phone[phoneButtonIndex];
						((ButtonConnection) owner.allButtonTransforms_phone[phoneButtonIndex].GetComponent(typeof(ButtonConnection))).uiButton = owner.allButtons[phoneButtonIndex];
					}
					dialogScale = 1.5f;
					owner.alertDialog.transform.localScale = new UnityEngine.Vector3(dialogScale, dialogScale, dialogScale);
					owner.optionsDialog.transform.localScale = new UnityEngine.Vector3(dialogScale, dialogScale, dialogScale);
					owner.socialDialog.transform.localScale = new UnityEngine.Vector3(dialogScale, dialogScale, dialogScale);
					owner.dialogScaleValue = 1.7f;
					owner.loading_cancelbutton.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1.5f);
					owner.loading_autoloadbutton.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1.5f);
					owner.loading_loadbutton.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1.5f);
					owner.loading_loadbutton_stick.xOffset = 7.5f;
					owner.loading_loadbutton_stick.yOffset = 6.6f;
					owner.loading_previewbutton.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1.5f);
					owner.loading_previewbutton_stick.xOffset = 7.5f;
					owner.loading_previewbutton_stick.yOffset = 2.76f;
					owner.materialIndex = 0;
					// The phone layout bases the shader mip bias on the strip's own stripSize: -2
					// for size 30, otherwise -1. The tablet branch uses the static
					// currentStripSize instead.
					for (; owner.materialIndex < owner.lineSectionsForBiasSetting.Length; owner.materialIndex = owner.materialIndex + 1)
					{
						if (owner.audioManager.currentStrip.stripSize == 30)
						{
							owner.lineSectionsForBiasSetting[owner.materialIndex].SetFloat("_MipBias", -2f);
						}
						else
						{
							owner.lineSectionsForBiasSetting[owner.materialIndex].SetFloat("_MipBias", -1f);
						}
					}
					owner.saveflyout.UpdatePos();
					owner.pasteflyout.UpdatePos();
					owner.Utilsflyout.UpdatePos();
					// The edge offset is taken from the phone zoom camera here and from the tablet
					// zoom camera in the other branch.
					owner.storedEdgePos = owner.getScreenEdgeOffset(owner.zoomCameraPhone);
					owner.setColors(owner.bgColor[TouchManager.colorSet], owner.stripColor[TouchManager.colorSet], whichLayout);
				}
				else
				{
					owner.myCamera.orthographicSize = 19f;
					owner.zoomCamera.enabled = true;
					owner.zoomCameraPhone.enabled = false;
					owner.stripCamera_tablet.enabled = true;
					owner.stripCamera = owner.stripCamera_tablet;
					if (TouchManager.currentStripSize == 15)
					{
						owner.stripCamera.orthographicSize = 4.44f;
					}
					else
					{
						owner.stripCamera.orthographicSize = 4.53f;
					}
					owner.PhoneLayoutCamera.enabled = true;
					owner.TabletLayoutCamera.enabled = true;
					owner.uiPhoneMode.SetActive(false);
					owner.uiTabletMode.SetActive(true);
					owner.PhoneLayoutCamera.enabled = false;
					owner.TabletLayoutCamera.enabled = false;
					owner.playerButtons.localScale = new UnityEngine.Vector3(2.178081f, 2.178081f, 2.178081f);
					owner.playerClose.localScale = new UnityEngine.Vector3(1.9f, 1.9f, 1.9f);
					owner.strip.transform.position = owner.stripLocator_tablet.position;
					owner.strip.transform.localScale = owner.stripLocator_tablet.localScale;
					owner.stripEdges.transform.position = owner.stripLocator_tablet.position;
					owner.stripEdges.transform.localScale = owner.stripLocator_tablet.localScale;
					owner.saveflyout = owner.flyOuts[0];
					owner.pasteflyout = owner.flyOuts[1];
					owner.Utilsflyout = owner.flyOuts[2];
					tabletButtonIndex = 0;
					// Buttons are bound to the tablet transforms in the same two-way way, which
					// needs numbuttons entries in allButtonTransforms.
					for (; tabletButtonIndex < owner.numbuttons; tabletButtonIndex++)
					{
						owner.allButtons[tabletButtonIndex].buttonTransform = owner.allButtonTransforms[tabletButtonIndex];
						((ButtonConnection) owner.allButtonTransforms[tabletButtonIndex].GetComponent(typeof(ButtonConnection))).uiButton = owner.allButtons[tabletButtonIndex];
					}
					owner.alertDialog.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.optionsDialog.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.socialDialog.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.dialogScaleValue = 1f;
					owner.loading_cancelbutton.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.loading_autoloadbutton.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.loading_loadbutton.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.loading_loadbutton_stick.xOffset = 5f;
					owner.loading_loadbutton_stick.yOffset = 1.84f;
					owner.loading_previewbutton.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					owner.loading_previewbutton_stick.xOffset = 5f;
					owner.loading_previewbutton_stick.yOffset = 1.84f;
					// For the tablet, only strip size 15 gets mip bias 0; size 20 and every other
					// size get -0.5.
					if (TouchManager.currentStripSize == 15)
					{
						owner.materialIndex = 0;
						for (; owner.materialIndex < owner.lineSectionsForBiasSetting.Length; owner.materialIndex = owner.materialIndex + 1)
						{
							owner.lineSectionsForBiasSetting[owner.materialIndex].SetFloat("_MipBias", 0f);
						}
					}
					else if (TouchManager.currentStripSize == 20)
					{
						owner.materialIndex = 0;
						for (; owner.materialIndex < owner.lineSectionsForBiasSetting.Length; owner.materialIndex = owner.materialIndex + 1)
						{
							owner.lineSectionsForBiasSetting[owner.materialIndex].SetFloat("_MipBias", -0.5f);
						}
					}
					else
					{
						owner.materialIndex = 0;
						for (; owner.materialIndex < owner.lineSectionsForBiasSetting.Length; owner.materialIndex = owner.materialIndex + 1)
						{
							owner.lineSectionsForBiasSetting[owner.materialIndex].SetFloat("_MipBias", -0.5f);
						}
					}
					owner.saveflyout.UpdatePos();
					owner.pasteflyout.UpdatePos();
					owner.Utilsflyout.UpdatePos();
					owner.setColors(owner.bgColor[TouchManager.colorSet], owner.stripColor[TouchManager.colorSet], whichLayout);
					owner.storedEdgePos = owner.getScreenEdgeOffset(owner.zoomCameraTablet);
				}
				// Both layouts end by refreshing buttons and vectors, then resume in state 2 on
				// the next frame.
				owner.updateButtons();
				owner.updateVectors();
				return YieldDefault(2);
			}
		}
	}
}
