/*
 * Implements TouchManager's multi-frame actions as Boo.Lang generator pairs. Each generator only
 * stores its arguments and hands out a fresh nested enumerator. That enumerator's MoveNext
 * switches on _state, does one step per call, and uses Yield or YieldDefault to record the next
 * state before returning true. The first two wait out a touch delay to tell a tap from a drag or a
 * marquee, and they edit the shared selection, the undo objects and the zoom cameras. Recording,
 * sharing, MIDI export and image export share one registration check, then call into SaveAudio,
 * the audio manager and the alert panel. Flags on the owner, such as isWaitingForRecord,
 * isSavingMidi and isSavingPNG, carry state between separate runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Boo.Lang;
using UnityEngine;

public partial class TouchManager : MonoBehaviour
{
	internal sealed partial class MoveButtonGenerator : GenericGenerator<object>
	{
		/// <summary>
		/// The note the gesture acts on. When it is null, the enumerator clears the selection
		/// instead of selecting anything.
		/// </summary>
		internal Note movedNote;

		internal TouchManager owner;

		public MoveButtonGenerator(Note movedNote, TouchManager self_)
		{
			this.movedNote = movedNote;
			owner = self_;
		}

		/// <summary>
		/// Each call builds a new enumerator from the stored fields, so every run starts in state 0
		/// with its own timer and nothing carries over from an earlier run.
		/// </summary>
		public override IEnumerator<object> GetEnumerator()
		{
			return new MoveButtonEnumerator(movedNote, owner);
		}

		internal sealed partial class MoveButtonEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Seconds since the gesture began, summed from Time.deltaTime on each call and
			/// compared with owner.DualTouchDelay.
			/// </summary>
			internal float timer;

			/// <summary>
			/// Working copy for moving the zoom camera. transform.position returns a Vector3 copy,
			/// so its x is edited here and the whole vector is assigned back.
			/// </summary>
			internal float zoomX;

			internal Vector3 zoomPosition;

			/// <summary>
			/// The same copy, edit and assign pair, used for the secondary zoom camera.
			/// </summary>
			internal float secondaryZoomX;

			internal Vector3 secondaryZoomPosition;

			internal Note movedNote;

			internal TouchManager owner;

			public MoveButtonEnumerator(Note movedNote, TouchManager self_)
			{
				this.movedNote = movedNote;
				owner = self_;
			}

			/// <summary>
			/// Runs once per frame while the coroutine is active; state 0 resets the timer and
			/// state 2 resumes the wait. Inside DualTouchDelay, a release is a tap, more than one
			/// touch aborts, and anything else yields again. After the delay, a release still
			/// selects, more than one touch aborts, and a single held touch starts dragging the
			/// note. Returning false ends the coroutine.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						this.timer = 0f;
						break;
				}
				// Example: with DualTouchDelay at 0.2 and frames of about 0.0167 s at 60 fps, this
				// branch runs for about 12 calls before falling through to the checks below.
				if (this.timer < this.owner.DualTouchDelay)
				{
					this.timer += Time.deltaTime;
					// Release inside the delay counts as a tap. Unlike the late release further
					// down, this path records an undo object before the selection change and a
					// redo entry after it.
					if (this.owner.numTouches == 0)
					{
						if (this.movedNote != null)
						{
							this.owner.ActiveUndoObject = this.owner.audioManager.createUndo(this.movedNote);
							// Control and Shift both toggle this note within the existing
							// selection. With neither key held, the selection is cleared and only
							// this note ends up selected.
							if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
							{
								this.movedNote.isSelected = !this.movedNote.isSelected;
							}
							else
							{
								if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
								{
									this.movedNote.isSelected = !this.movedNote.isSelected;
								}
								else
								{
									this.owner.audioManager.clearSelection(10);
									this.movedNote.isSelected = true;
								}
							}
							this.owner.audioManager.storeRedo(this.owner.ActiveUndoObject, 23);
							if (this.movedNote.isSelected)
							{
								// Only a note that ends up selected is sounded, so a toggle that
								// deselects it stays silent.
								this.owner.audioManager.addNoteToPlayByPitch(this.movedNote.pitch);
							}
							this.movedNote.updateHighlightColor(this.owner.audioManager.noteIndicatorColor, this.owner.audioManager.noteHighlightColor, this.owner.audioManager.warningDeleteColor, false);
							// The piano key update runs only while the piano camera is enabled.
							// The tap paths pass -1, where the grab path below passes the note's
							// pitch.
							if (this.owner.pianoCamera.enabled == true)
							{
								this.owner.pianoManager.activateOneKey(-1);
							}
						}
						else
						{
							// A tap on empty space drops the whole selection.
							this.owner.audioManager.clearSelection(434);
						}
						return false;
					}
					// With more than one touch the coroutine ends without changing the selection.
					if (this.owner.numTouches > 1)
					{
						return false;
					}
					// Still one touch and still inside the delay, so state 2 resumes here on the
					// next call with the timer kept.
					return this.YieldDefault(2);
				}
				// The delay has passed and the touch is released. The same selection rules as a
				// tap apply, but no undo or redo is stored, and movedNotes is refreshed from the
				// selection.
				if (this.owner.numTouches == 0)
				{
					if (this.movedNote != null)
					{
						if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
						{
							this.movedNote.isSelected = !this.movedNote.isSelected;
						}
						else
						{
							if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
							{
								this.movedNote.isSelected = !this.movedNote.isSelected;
							}
							else
							{
								this.owner.audioManager.clearSelection(10);
								this.movedNote.isSelected = true;
							}
						}
						if (this.movedNote.isSelected)
						{
							this.owner.audioManager.addNoteToPlayByPitch(this.movedNote.pitch);
						}
						this.movedNote.updateHighlightColor(this.owner.audioManager.noteIndicatorColor, this.owner.audioManager.noteHighlightColor, this.owner.audioManager.warningDeleteColor, false);
						this.owner.movedNotes = this.owner.audioManager.getSelected();
						if (this.owner.pianoCamera.enabled == true)
						{
							this.owner.pianoManager.activateOneKey(-1);
						}
					}
					else
					{
						this.owner.audioManager.clearSelection(434);
					}
					return false;
				}
				if (this.owner.numTouches > 1)
				{
					return false;
				}
				// One touch held past the delay turns the press into a drag. The note sounds at
				// once, and didGrabNote records that a note rather than empty space was grabbed.
				if (this.movedNote != null)
				{
					this.owner.audioManager.addNoteToPlayByPitch(this.movedNote.pitch);
					this.owner.didGrabNote = true;
					// Grabbing a note that is already selected drags the whole selection, with one
					// undo object covering every selected note. Modifier keys are ignored on this
					// path.
					if (this.movedNote.isSelected == true)
					{
						this.owner.movedNotes = this.owner.audioManager.getSelected();
						this.owner.ActiveUndoObject = this.owner.audioManager.createUndo(this.owner.movedNotes);
					}
					else
					{
						// Grabbing an unselected note applies the tap rules first, so without a
						// modifier the old selection is dropped and only this note moves.
						if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
						{
							this.movedNote.isSelected = !this.movedNote.isSelected;
						}
						else
						{
							if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
							{
								this.movedNote.isSelected = !this.movedNote.isSelected;
							}
							else
							{
								this.owner.audioManager.clearSelection(10);
								this.movedNote.isSelected = true;
							}
						}
						// The snapshot of the selection is taken once the toggle or the clear above
						// has selected the note, so it already holds the grabbed note; it is added
						// by hand only when missing, so the drag moves it once.
						this.owner.movedNotes = this.owner.audioManager.getSelected();
						this.owner.ActiveUndoObject = this.owner.audioManager.createUndo(this.movedNote);
						this.movedNote.isSelected = true;
						if (!this.owner.movedNotes.Contains(this.movedNote))
						{
							this.owner.movedNotes.Add(this.movedNote);
						}
						this.movedNote.updateHighlightColor(this.owner.audioManager.noteIndicatorColor, this.owner.audioManager.noteHighlightColor, this.owner.audioManager.warningDeleteColor, false);
						if (this.owner.pianoCamera.enabled == true)
						{
							// Unlike the tap paths, the key for the grabbed note's pitch is lit
							// here.
							this.owner.pianoManager.activateOneKey(this.movedNote.pitch);
						}
					}
				}
				else
				{
					// Pressing on empty space past the delay ends this coroutine after clearing
					// the selection.
					this.owner.didGrabNote = false;
					this.owner.audioManager.clearSelection(434);
					return false;
				}
				// MoveIsActive is set here and is not cleared anywhere in this coroutine.
				this.owner.audioManager.MoveIsActive = true;
				// The main zoom camera is recentred on notePos.x only when it is not the camera
				// receiving the touch. The secondary zoom camera is recentred in every case.
				if (this.owner.touchCamera != this.owner.zoomCamera)
				{
					this.zoomX = this.owner.notePos.x;
					this.zoomPosition = this.owner.zoomCamera.transform.position;
					this.zoomPosition.x = this.zoomX;
					this.owner.zoomCamera.transform.position = this.zoomPosition;
				}
				this.secondaryZoomX = this.owner.notePos.x;
				this.secondaryZoomPosition = this.owner.zoomCameraSecondary.transform.position;
				this.secondaryZoomPosition.x = this.secondaryZoomX;
				this.owner.zoomCameraSecondary.transform.position = this.secondaryZoomPosition;
				// YieldDefault(1) records the finished state, and returning false ends the run
				// now. Any later MoveNext hits case 1 and returns false.
				this.YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class MarqueeSelectionGenerator : GenericGenerator<object>
	{
		internal Note movedNote;
		/// <summary>
		/// Screen position of the press, converted once in state 0 into the marquee's start point.
		/// </summary>
		internal Vector3 mousePos;
		internal TouchManager owner;

		public MarqueeSelectionGenerator(Note movedNote, Vector3 imousePos, TouchManager self_)
		{
			this.movedNote = movedNote;
			this.mousePos = imousePos;
			this.owner = self_;
		}
		
		public override IEnumerator<object> GetEnumerator()
		{
			return new TouchManager.MarqueeSelectionGenerator.Enumerator(this.movedNote, this.mousePos, this.owner);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Seconds since the press, summed per call and compared with owner.MarqueeDelay.
			/// </summary>
			internal float timer;
			internal Note movedNote;
			internal Vector3 mousePos;
			internal TouchManager owner;

			public Enumerator(Note movedNote, Vector3 imousePos, TouchManager self_)
			{
				this.movedNote = movedNote;
				this.mousePos = imousePos;
				this.owner = self_;
			}

			/// <summary>
			/// State 0 stores the press as a point local to NoteIndicatorHolder and resets the
			/// timer. A release on a note toggles that note, whether it comes inside or just after
			/// the delay. More than one touch, or a release on empty space, ends the run without
			/// changes. One touch held past the delay starts a zero-size marquee at the start
			/// point.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						// The depth passed to ScreenToWorldPoint is the camera's own y position.
						// The resulting point is then made local to NoteIndicatorHolder before it
						// is written to the localPosition of selectionStart and selectionEnd.
						this.owner.SelectionModeStartPoint = this.owner.touchCamera.ScreenToWorldPoint(new Vector3(this.mousePos.x, this.mousePos.y, this.owner.touchCamera.transform.position.y));
						this.owner.SelectionModeStartPoint = this.owner.audioManager.NoteIndicatorHolder.InverseTransformPoint(this.owner.SelectionModeStartPoint);
						this.timer = 0f;
						break;
				}
				if (this.timer < this.owner.MarqueeDelay)
				{
					this.timer += Time.deltaTime;
					// Unlike MoveButton, a release toggles the note regardless of modifier keys.
					// With zero touches and no note this test fails, so the coroutine keeps
					// yielding until the delay runs out and then exits at the touch-count check
					// below.
					if (this.owner.numTouches == 0 && this.movedNote != null)
					{
						this.owner.ActiveUndoObject = this.owner.audioManager.createUndo(this.movedNote);
						this.movedNote.isSelected = !this.movedNote.isSelected;
						this.owner.audioManager.storeRedo(this.owner.ActiveUndoObject, 82);
						if (this.movedNote.isSelected)
						{
							this.owner.audioManager.addNoteToPlayByPitch(this.movedNote.pitch);
						}
						this.movedNote.updateHighlightColor(this.owner.audioManager.noteIndicatorColor, this.owner.audioManager.noteHighlightColor, this.owner.audioManager.warningDeleteColor, false);
						this.owner.movedNotes = this.owner.audioManager.getSelected();
						// The piano shows the pitch of the first note in the refreshed selection.
						// It shows -1 when nothing is left selected, as after toggling off the
						// only selected note.
						if (this.owner.movedNotes.Count == 0)
						{
							if (this.owner.pianoCamera.enabled == true)
							{
								this.owner.pianoManager.activateOneKey(-1);
							}
						}
						else if (this.owner.pianoCamera.enabled == true)
						{
							this.owner.pianoManager.activateOneKey(this.owner.movedNotes[0].pitch);
						}
						return false;
					}
					if (this.owner.numTouches > 1)
					{
						return false;
					}
					return this.YieldDefault(2);
				}
				// Reached on the one call where the timer has passed MarqueeDelay. A release at
				// that moment is still handled as a toggle; only the code passed to storeRedo
				// differs.
				if (this.owner.numTouches == 0 && this.movedNote != null)
				{
					this.owner.ActiveUndoObject = this.owner.audioManager.createUndo(this.movedNote);
					this.movedNote.isSelected = !this.movedNote.isSelected;
					this.owner.audioManager.storeRedo(this.owner.ActiveUndoObject, 234);
					if (this.movedNote.isSelected)
					{
						this.owner.audioManager.addNoteToPlayByPitch(this.movedNote.pitch);
					}
					this.movedNote.updateHighlightColor(this.owner.audioManager.noteIndicatorColor, this.owner.audioManager.noteHighlightColor, this.owner.audioManager.warningDeleteColor, false);
					this.owner.movedNotes = this.owner.audioManager.getSelected();
					if (this.owner.movedNotes.Count == 0)
					{
						if (this.owner.pianoCamera.enabled == true)
						{
							this.owner.pianoManager.activateOneKey(-1);
						}
					}
					else if (this.owner.pianoCamera.enabled == true)
					{
						this.owner.pianoManager.activateOneKey(this.owner.movedNotes[0].pitch);
					}
					return false;
				}
				// Zero touches with no note, or two or more touches, end here without starting a
				// marquee.
				if (this.owner.numTouches != 1)
				{
					return false;
				}
				if (this.movedNote != null)
				{
					this.owner.didGrabNote = true;
					this.owner.audioManager.addNoteToPlayByPitch(this.movedNote.pitch);
				}
				else
				{
					this.owner.didGrabNote = false;
				}
				// Both corners sit on the start point, so the marquee begins with zero size.
				// SelectionModeCurrentStep is then advanced by one and selectionActionIsValidNow
				// is raised.
				this.owner.selectionStart.localPosition = this.owner.SelectionModeStartPoint;
				this.owner.selectionEnd.localPosition = this.owner.SelectionModeStartPoint;
				this.owner.SelectionModeCurrentStep = this.owner.SelectionModeCurrentStep + 1;
				this.owner.selectionActionIsValidNow = true;
				this.YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class RecordGenerator : GenericGenerator<YieldInstruction>
	{
		internal TouchManager owner;

		public RecordGenerator(TouchManager self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new TouchManager.RecordGenerator.Enumerator(this.owner);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			internal TouchManager owner;

			public Enumerator(TouchManager self_)
			{
				this.owner = self_;
			}
			
			/// <summary>
			/// When doRegistration is set, state 0 runs the registration check. If isEnabled fails,
			/// it starts showLicensing, waits for it in state 2 and then checks islic. After that
			/// it polls each frame in state 3 while isWaitingForRecord is set, starts recording
			/// through SaveAudio, waits 0.1 s in state 4 and then starts timeline playback.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						// After the licensing coroutine finishes, the view is reinitialised and
						// islic decides; false ends the run with a status message and no
						// recording.
						this.owner.isenabled.initaliseView();
						if (!this.owner.isenabled.islic)
						{
							this.owner.showStatus("Recording requires valid registration, see vendor.example");
							return false;
						}
						break;
					case 3:
						break;
					case 4:
						// Timeline playback starts only after the 0.1 s wait, so SaveAudio has had
						// StartRecord for at least that long before PlayTimeline begins.
						this.owner.doTimelinePlay = true;
						this.owner.StartCoroutine_Auto(this.owner.PlayTimeline());
						this.YieldDefault(1);
						return false;
					default:
						// With doRegistration false, the check is skipped entirely and the code
						// goes straight to the isWaitingForRecord test.
						if (this.owner.isenabled.doRegistration)
						{
							this.owner.isenabled.initaliseView();
							if (!this.owner.isenabled.isEnabled())
							{
								// waitFor is raised before showLicensing starts. Yielding the
								// Coroutine returned by StartCoroutine_Auto makes Unity resume
								// this run only after showLicensing has finished.
								this.owner.isenabled.waitFor = true;
								return this.Yield(2, this.owner.StartCoroutine_Auto(this.owner.isenabled.showLicensing()));
							}
							if (!this.owner.isenabled.islic)
							{
								this.owner.showStatus("Recording requires valid registration, see vendor.example");
								return false;
							}
						}
						break;
				}
				// StopRecordGenerator sets isWaitingForRecord while an earlier recording is still
				// being stopped, and clears it afterwards. Until then this run re-enters state 3
				// on every call.
				if (this.owner.isWaitingForRecord)
				{
					return this.YieldDefault(3);
				}
				this.owner.isRecording = true;
				this.owner.StartCoroutine_Auto(this.owner.showStatusTimed("Recording to WAV...", 30));
				// Both messages go through SendMessage to the component named SaveAudio on
				// saveaud. The isMacStore value is sent first, so SaveAudio has it before
				// StartRecord receives the strip name.
				this.owner.saveaud.GetComponent("SaveAudio").SendMessage("IsMacStore", this.owner.isMacStore);
				this.owner.saveaud.GetComponent("SaveAudio").SendMessage("StartRecord", this.owner.audioManager.currentStrip.name);
				return this.Yield(4, new WaitForSeconds(0.1f));
			}
		}
	}

	[Serializable]
	internal sealed class StopRecordGenerator : GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// Seconds waited between halting playback and sending StopRecord to SaveAudio.
		/// </summary>
		internal float delay;
		internal TouchManager owner;

		public StopRecordGenerator(float delay, TouchManager self_)
		{
			this.delay = delay;
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new TouchManager.StopRecordGenerator.Enumerator(this.delay, this.owner);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal float delay;
			internal TouchManager owner;

			public Enumerator(float delay, TouchManager self_)
			{
				this.delay = delay;
				this.owner = self_;
			}

			/// <summary>
			/// On the first call the run clears isRecording, raises isWaitingForRecord, stops
			/// timeline play, turns the record button off and waits delay seconds in state 2. State
			/// 2 sends StopRecord and clears every recording flag, including isWaitingForRecord,
			/// which lets a pending RecordGenerator continue.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						this.owner.saveaud.GetComponent("SaveAudio").SendMessage("StopRecord");
						this.owner.isRecording = false;
						this.owner.doRecord = false;
						this.owner.isWaitingForRecord = false;
						this.owner.showStatus("Recording Finished");
						this.YieldDefault(1);
						return false;
				}
				this.owner.isRecording = false;
				this.owner.isWaitingForRecord = true;
				this.owner.doTimelinePlay = false;
				this.owner.UIRecordButton.isActive = false;
				this.owner.updateButtons();
				// The wait notice appears only for a positive delay. With delay 0 the coroutine
				// still yields a WaitForSeconds before StopRecord is sent.
				if (this.delay > 0f)
				{
					this.owner.StartCoroutine_Auto(this.owner.showStatusTimed("Please wait for recording to finish...", 4.5f));
				}
				return this.Yield(2, new WaitForSeconds(this.delay));
			}
		}
	}

	[Serializable]
	internal sealed class UrlHandlerUIGenerator : GenericGenerator<Coroutine>
	{
		internal TouchManager owner;

		public UrlHandlerUIGenerator(TouchManager self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new TouchManager.UrlHandlerUIGenerator.Enumerator(this.owner);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal TouchManager owner;

			public Enumerator(TouchManager self_)
			{
				this.owner = self_;
			}

			/// <summary>
			/// Starts urlhandler.showUI as a nested coroutine and yields it, so this run finishes
			/// only after showUI does. State 2 then marks the run done.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						this.YieldDefault(1);
						return false;
				}
				return this.Yield(2, this.owner.StartCoroutine_Auto(this.owner.urlhandler.showUI()));
			}
		}
	}

	[Serializable]
	internal sealed class SharingGenerator : GenericGenerator<Coroutine>
	{
		internal TouchManager owner;

		public SharingGenerator(TouchManager self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new TouchManager.SharingGenerator.Enumerator(this.owner);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal TouchManager owner;

			public Enumerator(TouchManager self_)
			{
				this.owner = self_;
			}

			/// <summary>
			/// Uses the same registration check as recording, but islic is consulted only after
			/// showLicensing has run. When isEnabled passes or doRegistration is false, showSharing
			/// starts at once. showSharing is not waited on, so this run ends in the same call that
			/// starts it.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						this.owner.isenabled.initaliseView();
						if (!this.owner.isenabled.islic)
						{
							this.owner.showStatus("Exporting requires valid registration, see vendor.example");
							return false;
						}
						else
						{
							this.owner.showStatus("Successfully Registered!");
						}
						break;
					default:
						if (this.owner.isenabled.doRegistration)
						{
							this.owner.isenabled.initaliseView();
							if (!this.owner.isenabled.isEnabled())
							{
								this.owner.isenabled.waitFor = true;
								return this.Yield(2, this.owner.StartCoroutine_Auto(this.owner.isenabled.showLicensing()));
							}
						}
						break;
				}
				this.owner.StartCoroutine_Auto(this.owner.showSharing());
				this.YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class MidiExportGenerator : GenericGenerator<object>
	{
		internal TouchManager owner;

		public MidiExportGenerator(TouchManager self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new TouchManager.MidiExportGenerator.Enumerator(this.owner);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Export name: the strip name, or "Unnamed" when it is empty, passed through
			/// StripIllegalCharacters.
			/// </summary>
			internal string fileName;
			internal TouchManager owner;

			public Enumerator(TouchManager self_)
			{
				this.owner = self_;
			}

			/// <summary>
			/// State 0 saves the strip to prefs and then checks isSavingMidi, so a second export
			/// started while one is running saves prefs and ends. After the registration check it
			/// sets isSavingMidi and spreads the work over states 3 to 5. It names the file and
			/// shows a status, yields once, yields whatever SaveMIDI returns, and reports on the
			/// step after that.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						this.owner.isenabled.initaliseView();
						if (!this.owner.isenabled.islic)
						{
							this.owner.showStatus("Exporting requires valid registration, see vendor.example");
							// The refusal returns before isSavingMidi is set, so a refused export
							// leaves no flag that would block the next attempt.
							return false;
						}
						this.owner.showStatus("Successfully Registered!");
						break;
					case 3:
						this.fileName = this.owner.audioManager.currentStrip.name;
						if (this.fileName.Length == 0)
						{
							this.fileName = "Unnamed";
						}
						this.fileName = this.owner.StripIllegalCharacters(this.fileName);
						this.owner.StartCoroutine_Auto(this.owner.showStatusTimed("Writing Strip to MIDI file... please wait", 100));
						// State 4 runs on a later call, so SaveMIDI is called only after this
						// status coroutine has been started.
						return this.YieldDefault(4);
					case 4:
						return this.Yield(5, this.owner.audioManager.SaveMIDI(this.fileName));
					case 5:
						this.owner.StartCoroutine_Auto(this.owner.showStatusTimed(string.Concat(new object[]
						{
							"Exported '",
							this.fileName,
							".mid'"
						}), 3));
						// Clearing isSavingMidi reopens the guard in state 0 for the next export.
						this.owner.isSavingMidi = false;
						this.YieldDefault(1);
						return false;
					default:
						this.owner.audioManager.SaveStripToPrefs(0);
						if (this.owner.isSavingMidi == true)
						{
							return false;
						}
						if (this.owner.isenabled.doRegistration)
						{
							this.owner.isenabled.initaliseView();
							if (!this.owner.isenabled.isEnabled())
							{
								this.owner.isenabled.waitFor = true;
								return this.Yield(2, this.owner.StartCoroutine_Auto(this.owner.isenabled.showLicensing()));
							}
						}
						break;
				}
				this.owner.isSavingMidi = true;
				return this.YieldDefault(3);
			}
		}
	}

	[Serializable]
	internal sealed class PngExportGenerator : GenericGenerator<Coroutine>
	{
		internal TouchManager owner;

		public PngExportGenerator(TouchManager self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new TouchManager.PngExportGenerator.Enumerator(this.owner);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			/// <summary>
			/// Counts taken from the strip that decide whether the alert panel is shown before the
			/// export.
			/// </summary>
			internal int illegalNoteCount;
			internal int sharpNoteCount;
			internal string fileName;
			internal TouchManager owner;

			public Enumerator(TouchManager self_)
			{
				this.owner = self_;
			}

			/// <summary>
			/// Follows the MIDI export pattern but is guarded by isSavingPNG and adds a content
			/// check in state 3. An empty strip ends silently, and sharps or notes that repeat too
			/// fast open a Cancel/Continue alert that state 4 polls each frame. The run then sets
			/// the file name and status, yields SavePNG as a nested coroutine in state 5, and
			/// reports and clears the flag in state 6.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 1:
						return false;
					case 2:
						this.owner.isenabled.initaliseView();
						if (!this.owner.isenabled.islic)
						{
							this.owner.showStatus("Exporting requires valid registration, see vendor.example");
							return false;
						}
						this.owner.showStatus("Successfully Registered!");
						this.owner.isSavingPNG = true;
						this.owner.audioManager.SaveStripToPrefs(0);
						return this.YieldDefault(3);
					case 3:
						// A strip with no valid notes ends the export without a message, after
						// releasing isSavingPNG.
						if (this.owner.audioManager.currentStrip.getValidNoteCount() == 0)
						{
							this.owner.isSavingPNG = false;
							return false;
						}
						this.illegalNoteCount = this.owner.audioManager.currentStrip.getIllegalNoteCount();
						this.sharpNoteCount = this.owner.audioManager.currentStrip.getSharpNoteCount();
						// Sharps are ignored when allowNonMusicBoxNotes is 0 or stripSize is above
						// 29. For example, a strip of size 30 with 4 sharps and no illegal notes
						// gets sharpNoteCount 0 and goes straight to export.
						if (TouchManager.allowNonMusicBoxNotes == 0 || this.owner.audioManager.currentStrip.stripSize > 29)
						{
							this.sharpNoteCount = 0;
						}
						if (this.illegalNoteCount <= 0 && this.sharpNoteCount <= 0)
						{
							break;
						}
						// alertResult is static and is reset first, since state 4 treats a
						// zero-length result as no answer yet.
						TouchManager.alertResult = string.Empty;
						this.owner.alertCamera.enabled = true;
						this.owner.isAlerting = true;
						this.owner.alertManager.init();
						this.owner.alertManager.titleText.text = "Strip Punchability Alerts";
						// The body text depends on which of the two counts is positive. Only the
						// sharps-only text includes the strip size.
						if (this.sharpNoteCount > 0 && this.illegalNoteCount > 0)
						{
							this.owner.alertManager.bodyText0.text = "Strip contains sharps and notes that repeat too quickly";
							this.owner.alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
						}
						else if (this.sharpNoteCount > 0 && this.illegalNoteCount == 0)
						{
							this.owner.alertManager.bodyText0.text = string.Concat(new string[]
							{
								"Strip contains sharps (not supported on ",
								this.owner.audioManager.currentStrip.stripSize.ToString(),
								" note box),"
							});
							this.owner.alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
						}
						else if (this.sharpNoteCount == 0 && this.illegalNoteCount > 0)
						{
							this.owner.alertManager.bodyText0.text = "Strip contains notes that repeat too quickly - some notes";
							this.owner.alertManager.bodyText1.text = "wont play as expected on a music box.";
						}
						// Button layout: button0 shows Cancel, button1 is hidden, and button2
						// shows Continue.
						this.owner.alertManager.button0go.SetActive(true);
						this.owner.alertManager.button0.buttonName = "Cancel";
						this.owner.alertManager.button0txt.text = "Cancel";
						this.owner.alertManager.button0_border.enabled = true;
						this.owner.alertManager.button1go.SetActive(false);
						this.owner.alertManager.button1_border.enabled = false;
						this.owner.alertManager.button2.buttonName = "Continue";
						this.owner.alertManager.button2txt.text = "Continue";
						this.owner.alertManager.button2_border.enabled = true;
						return this.YieldDefault(4);
					case 4:
						// Polls once per call until a result arrives. Only "Cancel" aborts; any
						// other non-empty result, not just "Continue", goes on to the export.
						if (TouchManager.alertResult.Length == 0)
						{
							return this.YieldDefault(4);
						}
						if (TouchManager.alertResult == "Cancel")
						{
							this.owner.alertCamera.enabled = false;
							this.owner.isSavingPNG = false;
							this.owner.isAlerting = false;
							return false;
						}
						this.owner.alertCamera.enabled = false;
						this.owner.isAlerting = false;
						break;
					case 5:
						// SavePNG is started as a coroutine and yielded, so state 6 runs only
						// after it finishes.
						return this.Yield(6, this.owner.StartCoroutine_Auto(this.owner.audioManager.SavePNG(this.fileName)));
					case 6:
						this.owner.StartCoroutine_Auto(this.owner.showStatusTimed(string.Concat(new object[]
						{
							"Exported '",
							this.fileName,
							".jpg' (PDF will try to open)"
						}), 3));
						this.owner.isSavingPNG = false;
						this.YieldDefault(1);
						return false;
					default:
						// Here the guard is checked before SaveStripToPrefs, the reverse of the
						// MIDI export's order, so a blocked second attempt does not save prefs.
						if (this.owner.isSavingPNG == true)
						{
							return false;
						}
						if (this.owner.isenabled.doRegistration)
						{
							this.owner.isenabled.initaliseView();
							if (!this.owner.isenabled.isEnabled())
							{
								this.owner.isenabled.waitFor = true;
								return this.Yield(2, this.owner.StartCoroutine_Auto(this.owner.isenabled.showLicensing()));
							}
						}
						this.owner.isSavingPNG = true;
						this.owner.audioManager.SaveStripToPrefs(0);
						return this.YieldDefault(3);
				}
				// Reached from state 3 when both counts are zero, or from state 4 after any
				// non-Cancel result. The extra yield into state 5 puts one step between starting
				// the status and starting SavePNG.
				this.fileName = this.owner.audioManager.currentStrip.name;
				if (this.fileName.Length == 0)
				{
					this.fileName = "Unnamed";
				}
				this.fileName = this.owner.StripIllegalCharacters(this.fileName);
				this.owner.StartCoroutine_Auto(this.owner.showStatusTimed("Writing Strip to Image File and then creating PDF... please wait", 100));
				return this.YieldDefault(5);
			}
		}
	}

	[Serializable]
	internal sealed partial class PlayTimelineGenerator : GenericGenerator<object>
	{
		internal TouchManager owner;

		public PlayTimelineGenerator(TouchManager self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new TouchManager.PlayTimelineGenerator.PlayTimelineEnumerator(this.owner);
		}

		[Serializable]
		internal sealed partial class PlayTimelineEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// These fields are enumerator state, so each value kept here survives from one
			/// MoveNext call to the next.
			/// </summary>
			internal float rangeEnd;
			internal float rangeStart;
			internal float rewindX;
			internal Vector3 rewindPosition;
			internal float newX;
			internal Vector3 newPosition;
			internal float wrappedX;
			internal Vector3 wrappedPosition;
			internal float reverseWrappedX;
			internal Vector3 reverseWrappedPosition;
			internal float followStripX;
			internal Vector3 followStripPosition;
			internal float zoomX;
			internal Vector3 zoomPosition;
			internal TouchManager owner;

			public PlayTimelineEnumerator(TouchManager self_)
			{
				this.owner = self_;
			}
		}
	}
}
