/*
 * Drives playback, status messages and export from the touch UI. PlayTimeline and
 * PlayPreviewTimeline are per-frame coroutines that move timeLineTarget along x by beats per
 * minute times xoffsetval, then loop or stop at the bounds. RecordNow, SaveMidiNow, SavePNGNow,
 * DoUploadNow and saveData share a registration check before handing work to audioManager, the
 * SaveAudio component or the sharing UI. Status text goes through showStatusTimed, which queues
 * behind the message already on screen using the shared statusID counter and isStatussing flag.
 * Recording is tied to playback by shared flags: RecordNow sets isRecording and starts
 * PlayTimeline, and when that loop ends while isRecording is still set it starts StopRecording
 * with a four-second delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

public partial class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Switches between the piano view and the strip view; afterwards exactly one of the two
	/// cameras is enabled.
	/// </summary>
	public virtual  void enablePianoCamera( bool state  )
	{
		pianoCamera.enabled = state;
		stripCamera.enabled = !state;
	}
	
	public virtual  void updatePlaybackSpeed(  )
	{
		// Shows beats per minute with one decimal (120 becomes "120.0") on both the tablet and
		// phone labels, so whichever layout is active is current.
		PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString( "0.0" );
		PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString( "0.0" );
	}
	
	public virtual  void showStatus( string message  )
	{
		// Fixed two-second hold; the fade in showStatusTimed adds about one more second.
		StartCoroutine_Auto( showStatusTimed( message, 2 ) );
	}
	
	public virtual  IEnumerator showStatusTimed( string message, float duration  )
	{
		// Each call takes a ticket: incrementing statusID lets any older call, whether waiting or
		// showing, see a newer id and stop early.
		statusID++;
		int MystatusID = statusID;
		// Waits while another message is on screen; if an even newer call arrives meanwhile,
		// statusID passes this ticket and this call is dropped, so only the newest waiting message
		// is shown.
		while ( isStatussing == true )
		{
			if ( MystatusID < statusID )
				yield break;
			yield return null;
		}
		// Rechecked after the wait because a newer call can arrive in the same frame the previous
		// message finishes.
		if ( MystatusID != statusID )
			yield break;
		isStatussing = true;
		float statusTimer = 0;
		statusText.text = message;
		statusCamera.enabled = true;
		// The backing plane starts at 75% opaque black and is placed at the on-screen anchor.
		statusPlane.renderer.material.SetColor( "_MainColor", new Vector4( 0, 0, 0, 0.75f ) );
		statusPlane.position = statusOnscreen.position;
		// Hold phase; it ends early as soon as a newer message takes the ticket.
		while ( statusTimer < duration && MystatusID == statusID )
		{
			statusTimer += Time.deltaTime;
			yield return null;
		}
		statusTimer = 0;
		// One-second fade: alpha is 1 minus the timer and the plane slides toward the off-screen
		// anchor, so after 0.5 s alpha is 0.5 and the plane is halfway.
		while ( statusTimer < 1 && MystatusID == statusID )
		{
			statusTimer += Time.deltaTime;
			statusPlane.renderer.material.SetColor( "_MainColor", new Vector4( 0, 0, 0, 1 - statusTimer ) );
			statusPlane.position = Vector3.Lerp( statusOnscreen.position, statusOffscreen.position, statusTimer );
			yield return null;
		}
		// When a newer message has taken over, the camera stays on for it; isStatussing is cleared
		// either way, which releases the next waiter.
		if ( MystatusID == statusID )
			statusCamera.enabled = false;
		isStatussing = false;
	}
	
	/// <summary>
	/// Puts the playhead back inside the visible camera range when nothing is playing, clamps it to
	/// the strip, and keeps the strip and zoom camera from passing the extend button.
	/// </summary>
	public virtual  void makeSureScrubIsOnScreen(  )
	{
		// A camera width of zero gives no visible range to clamp against, so nothing is moved.
		if ( phoneCamWidth == 0 || tabletCamWidth == 0 )
			return;
		if ( isPlaying )
			return;
		if ( timelinePlaying == true || timelinePreviewPlaying == true )
			return;
		if ( useSmalScreenLayout == 0 )
		{
			// Tablet layout: a playhead left of camera x minus tabletCamWidth is placed
			// scrubOnScreenOffset inside that edge, and one right of camera x plus tabletCamWidth
			// is placed the same offset inside the right edge.
			if ( timeLineTarget.position.x < TabletLayoutCamera.transform.position.x - tabletCamWidth )
			{
				audioManager.StartTimelineMove = true;
				float leftLimit = TabletLayoutCamera.transform.position.x - tabletCamWidth + scrubOnScreenOffset;
				Vector3 pos = timeLineTarget.position;
				pos.x = leftLimit;
				timeLineTarget.position = pos;
			}
			else
			{
				if ( timeLineTarget.position.x > TabletLayoutCamera.transform.position.x + tabletCamWidth )
				{
					audioManager.StartTimelineMove = true;
					float rightLimit = TabletLayoutCamera.transform.position.x + tabletCamWidth - scrubOnScreenOffset;
					Vector3 pos0 = timeLineTarget.position;
					pos0.x = rightLimit;
					timeLineTarget.position = pos0;
				}
			}
		}
		else
		{
			// The phone layout adds 2 more units of left margin to both the test and the new
			// position; for example, camera x 10, phoneCamWidth 5 and offset 1 give a left limit
			// of 8.
			if ( timeLineTarget.position.x < PhoneLayoutCamera.transform.position.x - phoneCamWidth + scrubOnScreenOffset + 2 )
			{
				audioManager.StartTimelineMove = true;
				float leftLimit = PhoneLayoutCamera.transform.position.x - phoneCamWidth + scrubOnScreenOffset + 2;
				Vector3 pos1 = timeLineTarget.position;
				pos1.x = leftLimit;
				timeLineTarget.position = pos1;
			}
			else
			{
				if ( timeLineTarget.position.x > PhoneLayoutCamera.transform.position.x + phoneCamWidth )
				{
					audioManager.StartTimelineMove = true;
					float rightLimit = PhoneLayoutCamera.transform.position.x + phoneCamWidth - scrubOnScreenOffset;
					Vector3 pos2 = timeLineTarget.position;
					pos2.x = rightLimit;
					timeLineTarget.position = pos2;
				}
			}
		}
		audioManager.StartTimelineMove = true;
		// Runs for every path that gets this far: the playhead's local x is held between -1, the
		// start position used elsewhere in this file, and audioManager.stripMax.
		float clampedX = Mathf.Clamp( timeLineTarget.localPosition.x, -1, audioManager.stripMax );
		Vector3 pos3 = timeLineTarget.localPosition;
		pos3.x = clampedX;
		timeLineTarget.localPosition = pos3;
		
		if ( useSmalScreenLayout == 0 )
		{
			// When the zoom camera is more than zoomtabletCamWidth past the extend button, it
			// snaps back to the button's x.
			if ( zoomCamera.transform.position.x > extendButtonTrans.transform.position.x + zoomtabletCamWidth )
			{
				float extendButtonX = extendButtonTrans.transform.position.x;
				Vector3 pos4 = zoomCamera.transform.position;
				pos4.x = extendButtonX;
				zoomCamera.transform.position = pos4;
			}
			if ( myCamera.transform.position.x > extendButtonTrans.transform.position.x + tabletCamWidth )
			{
				// Shifts the strip by how far the main camera is past the extend button; for
				// example, camera x 30 and button x 20 add 10 to the strip's x.
				float stripX = strip.transform.position.x + ( myCamera.transform.position.x - extendButtonTrans.transform.position.x );
				Vector3 pos5 = strip.transform.position;
				pos5.x = stripX;
				strip.transform.position = pos5;
			}
		}
		else
		{
			if ( myCamera.transform.position.x > extendButtonTrans.transform.position.x + phoneCamWidth )
			{
				float stripX = strip.transform.position.x + ( myCamera.transform.position.x - extendButtonTrans.transform.position.x );
				Vector3 pos6 = strip.transform.position;
				pos6.x = stripX;
				strip.transform.position = pos6;
			}
		}
		// Passes the same -1 that PlayTimeline uses when no note is selected.
		if ( pianoCamera.enabled == true )
			pianoManager.activateOneKey( -1 );
	}
	
	/// <summary>
	/// Clears didMouseDown on every button in allButtons.
	/// </summary>
	public virtual  void resetButtonInternals(  )
	{
		int index = 0;
		UIButton[] buttons = allButtons;
		int count = buttons.Length;
		for ( ; index < count; index++ )
		{
			UIButton b = buttons[index];
			b.didMouseDown = false;
		}
	}
	
	/// <summary>
	/// Starts WAV recording and timeline playback together, after the registration check.
	/// </summary>
	public virtual  IEnumerator RecordNow(  )
	{
		// When registration is required and the view is not enabled, the licensing UI runs to
		// completion and the state is read again; unlike the export methods, islic is checked on
		// both paths, and recording goes on only if it is true.
		if ( isenabled.doRegistration )
		{
			isenabled.initaliseView(  );
			if ( !isenabled.isEnabled(  ) )
			{
				isenabled.waitFor = true;
				yield return StartCoroutine_Auto( isenabled.showLicensing(  ) );
				isenabled.initaliseView(  );
			}
			if ( !isenabled.islic )
			{
				showStatus(  "Recording requires valid registration, see fenberen.com" );
				yield break;
			}
		}
		// Waits out a pending StopRecording, which clears isWaitingForRecord only after it has
		// sent StopRecord.
		while ( isWaitingForRecord )
			yield return null;
		isRecording = true;
		// The thirty-second message stays until a later status call takes the ticket in
		// showStatusTimed.
		StartCoroutine_Auto( showStatusTimed( "Recording to WAV...", 30 ) );
		// SaveAudio gets the store flag before StartRecord, and the recording is named after the
		// current strip.
		saveaud.GetComponent( "SaveAudio" ).SendMessage( "IsMacStore", isMacStore );
		saveaud.GetComponent( "SaveAudio" ).SendMessage( "StartRecord", audioManager.currentStrip.name );
		// A 0.1 s gap separates the start of the recorder from the start of playback.
		yield return new WaitForSeconds(0.1f);
		doTimelinePlay = true;
		StartCoroutine_Auto( PlayTimeline(  ) );
	}
	
	/// <summary>
	/// Flags change at once, so playback and the record button stop immediately, but StopRecord is
	/// sent only after delay seconds. isWaitingForRecord holds back a new RecordNow during that
	/// gap, and PlayTimeline calls this with 4 when it ends during a recording.
	/// </summary>
	public virtual  IEnumerator StopRecording( float delay  )
	{
		isRecording = false;
		isWaitingForRecord = true;
		doTimelinePlay = false;
		UIRecordButton.isActive = false;
		updateButtons(  );
		if ( delay > 0 )
			StartCoroutine_Auto( showStatusTimed( "Please wait for recording to finish...", 4.5f ) );
		yield return new WaitForSeconds(delay);
		saveaud.GetComponent( "SaveAudio" ).SendMessage( "StopRecord" );
		isRecording = false;
		doRecord = false;
		isWaitingForRecord = false;
		showStatus( "Recording Finished" );
	}
	
	/// <summary>
	/// Stops with no delay, and only when no delayed stop is already pending.
	/// </summary>
	public virtual  void StopRecordWhenWaitingFinished(  )
	{
		if ( !isWaitingForRecord )
		{
			UIRecordButton.isActive = false;
			doTimelinePlay = false;
			StartCoroutine_Auto( StopRecording( 0 ) );
		}
	}
	
	public virtual  IEnumerator DoURLNow(  )
	{
		yield return StartCoroutine_Auto( urlhandler.showUI(  ) );
	}
	
	/// <summary>
	/// The licensing result is checked only when the licensing UI was shown; an already enabled
	/// view goes straight to sharing.
	/// </summary>
	public virtual  IEnumerator DoUploadNow(  )
	{
		if ( isenabled.doRegistration )
		{
			isenabled.initaliseView(  );
			if ( !isenabled.isEnabled(  ) )
			{
				isenabled.waitFor = true;
				yield return StartCoroutine_Auto( isenabled.showLicensing(  ) );
				isenabled.initaliseView(  );
				if ( isenabled.islic )
				{
					showStatus( "Successfully Registered!" );
				}
				else
				{
					showStatus(  "Exporting requires valid registration, see fenberen.com" );
					yield break;
				}
			}
		}
		StartCoroutine_Auto( showSharing(  ) );
	}
	
	public virtual  IEnumerator SaveMidiNow(  )
	{
		// The strip is saved to prefs before the busy check, so this still happens when a MIDI
		// export is already running.
		audioManager.SaveStripToPrefs( 0 );
		// isSavingMidi stops a second request from starting another export while one is in
		// progress.
		if ( isSavingMidi == true )
			yield break;
		if ( isenabled.doRegistration )
		{
			isenabled.initaliseView(  );
			if ( !isenabled.isEnabled(  ) )
			{
				isenabled.waitFor = true;
				yield return StartCoroutine_Auto( isenabled.showLicensing(  ) );
				isenabled.initaliseView(  );
				if ( isenabled.islic )
				{
					showStatus( "Successfully Registered!" );
				}
				else
				{
					showStatus(  "Exporting requires valid registration, see fenberen.com" );
					yield break;
				}
			}
		}
		isSavingMidi = true;
		yield return null;
		string inputName = audioManager.currentStrip.name;
		// An empty strip name becomes "Unnamed" before characters unusable in file names are
		// removed.
		if ( inputName.Length == 0 )
			inputName = "Unnamed";
		inputName = StripIllegalCharacters( inputName );
		// The 100-second message covers the write and is replaced by the result message through
		// the status ticket.
		StartCoroutine_Auto( showStatusTimed( "Writing Strip to MIDI file... please wait", 100 ) );
		yield return null;
		yield return audioManager.SaveMIDI( inputName );
		StartCoroutine_Auto( showStatusTimed( "Exported '" + inputName + ".mid'", 3 ) );
		isSavingMidi = false;
	}
	
	/// <summary>
	/// Exports the strip through audioManager.SavePNG, first warning about notes a music box may
	/// not play as written.
	/// </summary>
	public virtual  IEnumerator SavePNGNow(  )
	{
		if ( isSavingPNG == true )
			yield break;
		if ( isenabled.doRegistration )
		{
			isenabled.initaliseView(  );
			if ( !isenabled.isEnabled(  ) )
			{
				isenabled.waitFor = true;
				yield return StartCoroutine_Auto( isenabled.showLicensing(  ) );
				isenabled.initaliseView(  );
				if ( isenabled.islic )
				{
					showStatus( "Successfully Registered!" );
				}
				else
				{
					showStatus(  "Exporting requires valid registration, see fenberen.com" );
					yield break;
				}
			}
		}
		isSavingPNG = true;
		audioManager.SaveStripToPrefs( 0 );
		yield return null;
		// A strip with no valid notes exports nothing; the busy flag is cleared first so later
		// attempts are not blocked.
		if ( audioManager.currentStrip.getValidNoteCount(  ) == 0 )
		{
			isSavingPNG = false;
			yield break;
		}
		int illegalnoteCount = audioManager.currentStrip.getIllegalNoteCount(  );
		int sharpnoteCount = audioManager.currentStrip.getSharpNoteCount(  );
		// Sharps count only when allowNonMusicBoxNotes is nonzero and stripSize is 29 or less, so
		// a 30-note strip never warns about sharps.
		if ( allowNonMusicBoxNotes == 0 || audioManager.currentStrip.stripSize > 29 )
			sharpnoteCount = 0;
		if ( illegalnoteCount > 0 || sharpnoteCount > 0 )
		{
			// alertResult is emptied first because the wait below runs until it is non-empty; it
			// is then compared with the buttonName values set here.
			alertResult = string.Empty;
			alertCamera.enabled = true;
			isAlerting = true;
			alertManager.init(  );
			alertManager.titleText.text = "Strip Punchability Alerts";
			// Three message variants cover sharps together with fast repeats, sharps only (quoting
			// the strip size), and fast repeats only.
			if ( sharpnoteCount > 0 && illegalnoteCount > 0 )
			{
				alertManager.bodyText0.text = "Strip contains sharps and notes that repeat too quickly";
				alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
			}
			else if ( sharpnoteCount > 0 && illegalnoteCount == 0 )
			{
				alertManager.bodyText0.text = ( "Strip contains sharps (not supported on " + audioManager.currentStrip.stripSize.ToString(  ) + " note box),"
				);
				alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
			}
			else if ( sharpnoteCount == 0 && illegalnoteCount > 0 )
			{
				alertManager.bodyText0.text = "Strip contains notes that repeat too quickly - some notes";
				alertManager.bodyText1.text = "wont play as expected on a music box.";
			}
			alertManager.button0go.SetActive( true );
			alertManager.button0.buttonName = "Cancel";
			alertManager.button0txt.text = "Cancel";
			alertManager.button0_border.enabled = true;
			// The middle button is hidden, leaving only Cancel and Continue.
			alertManager.button1go.SetActive( false );
			alertManager.button1_border.enabled = false;
			alertManager.button2.buttonName = "Continue";
			alertManager.button2txt.text = "Continue";
			alertManager.button2_border.enabled = true;
			while ( alertResult.Length == 0 )
				yield return null;
			// Cancel clears the camera, busy and alert state before leaving; any other result
			// falls through and the export goes ahead.
			if ( alertResult == "Cancel" )
			{
				alertCamera.enabled = false;
				isSavingPNG = false;
				isAlerting = false;
				yield break;
			}
			if ( alertResult == "Continue" )
			{
			}
			alertCamera.enabled = false;
			isAlerting = false;
		}
		string inputName = audioManager.currentStrip.name;
		if ( inputName.Length == 0 )
			inputName = "Unnamed";
		inputName = StripIllegalCharacters( inputName );
		StartCoroutine_Auto( showStatusTimed( "Writing Strip to Image File and then creating PDF... please wait", 100 ) );
		yield return null;
		// Unlike SaveMidiNow, the save runs as a started coroutine that this one waits on.
		yield return StartCoroutine_Auto( audioManager.SavePNG( inputName ) );
		StartCoroutine_Auto( showStatusTimed( "Exported '" + inputName + ".jpg' (PDF will try to open)", 3 ) );
		isSavingPNG = false;
	}
	
	public virtual  void toggleReverb( bool state  )
	{
		// Reverb can turn on only when enableReverb is 1; any other value forces it off whatever
		// state is passed.
		if ( enableReverb == 1 )
			reverb.enabled = state;
		else
			reverb.enabled = false;
	}
	
	public virtual  IEnumerator PlayTimeline(  )
	{
		// The strip end in local x is one past stripMax; the loop bounds start at -1 and that end.
		stripEndPosition = audioManager.stripMax + 1;
		float endpositionresult = stripEndPosition;
		float startpositionresult = -1;
		// stripLength is static on AudioManager and is set to the clamped end time before any
		// bounds are worked out from it.
		AudioManager.stripLength = audioManager.getEndTimeRangeClamped(  );
		// Starting normal playback cancels a running preview, even when this call then returns.
		if ( timelinePreviewPlaying == true )
		{
			timelinePreviewPlaying = false;
			doTimelinePreviewPlay = false;
		}
		// Only one PlayTimeline loop runs at a time.
		if ( timelinePlaying == true )
			yield break;
		// Without looping, a playhead within 0.2 of the end or past it restarts at the start; for
		// example, stripLength 10 and xoffsetval 2 give an end of 20 (if under stripEndPosition),
		// so a playhead at 19.9 jumps to -0.01.
		if ( audioManager.currentStrip.doLoop == 0 )
		{
			endpositionresult = AudioManager.stripLength * audioManager.xoffsetval;
			endpositionresult = Mathf.Clamp( endpositionresult, -0.01f, stripEndPosition );
			startpositionresult = Mathf.Clamp( startpositionresult, -0.01f, stripEndPosition );
			if ( Mathf.Abs( timeLineTarget.localPosition.x - endpositionresult ) < 0.2f || timeLineTarget.localPosition.x > endpositionresult )
			{
				audioManager.StartTimelineMove = true;
				float restartX = startpositionresult;
				Vector3 pos = timeLineTarget.localPosition;
				pos.x = restartX;
				timeLineTarget.localPosition = pos;
			}
		}
		timelinePlaying = true;
		if ( pianoCamera.enabled == true )
			pianoManager.activateOneKey( -2 );
		toggleReverb( true );
		// Each frame advances, recomputes the bounds, then wraps or stops; clearing doTimelinePlay
		// elsewhere ends the loop on the next frame.
		while ( doTimelinePlay )
		{
			// While MoveTimeline or miniStripMode is set, the playhead does not move, but the loop
			// keeps running.
			if ( MoveTimeline == true || miniStripMode == true )
			{
			}
			else
			{
				// The step is deltaTime × bpm × xoffsetval; 60 bpm, xoffsetval 0.05 and 1/60 s
				// frames move 0.05 per frame, and a negative bpm moves backward.
				float advancedX = timeLineTarget.localPosition.x + Time.deltaTime * audioManager.currentStrip.beatsPerMinute * audioManager.xoffsetval;
				Vector3 pos0 = timeLineTarget.localPosition;
				pos0.x = advancedX;
				timeLineTarget.localPosition = pos0;
				endpositionresult = AudioManager.stripLength * audioManager.xoffsetval;
				startpositionresult = Mathf.Clamp( startpositionresult, -0.01f, stripEndPosition );
				endpositionresult = Mathf.Clamp( endpositionresult, -0.01f, stripEndPosition );
				// With the visible-only button active, the bounds become the strip-local x of
				// points 1% and 99% across the main camera's viewport, so only what is on screen
				// plays; start is capped at end so the range never inverts.
				if ( UIJustPlayVisSelectButton.isActive == true )
				{
					startpositionresult = audioManager.NoteIndicatorHolder.InverseTransformPoint( myCamera.ViewportToWorldPoint( new Vector3(0.01f,0,myCamera.transform.position.y)) ).x;
					endpositionresult = audioManager.NoteIndicatorHolder.InverseTransformPoint( myCamera.ViewportToWorldPoint( new Vector3(0.99f,1,myCamera.transform.position.y)) ).x;
					startpositionresult = Mathf.Clamp( startpositionresult, -1, stripEndPosition );
					endpositionresult = Mathf.Clamp( endpositionresult, -1, (AudioManager.stripLength + 0.25f) * audioManager.xoffsetval );
					if ( startpositionresult > endpositionresult )
						startpositionresult = endpositionresult;
				}
				// Positive bpm tests the end bound and wraps to the start; zero or negative bpm
				// tests the start bound and wraps to the end.
				if ( audioManager.currentStrip.beatsPerMinute > 0 )
				{
					if ( timeLineTarget.localPosition.x > endpositionresult )
					{
						audioManager.StartTimelineMove = true;
						// Non-looping playback stops at the bound and releases the play button.
						if ( audioManager.currentStrip.doLoop == 0 )
						{
							UIPlayButton.isActive = false;
							doTimelinePlay = false;
							break;
						}
						float loopStartX = startpositionresult;
						Vector3 pos2 = timeLineTarget.localPosition;
						pos2.x = loopStartX;
						timeLineTarget.localPosition = pos2;
						// A recording covers one pass: after the wrap the loop ends, and the code
						// after it starts StopRecording.
						if ( isRecording )
						{
							doTimelinePlay = false;
							break;
						}
					}
				}
				else if ( timeLineTarget.localPosition.x < startpositionresult )
				{
					audioManager.StartTimelineMove = true;
					if ( audioManager.currentStrip.doLoop == 0 )
					{
						UIPlayButton.isActive = false;
						doTimelinePlay = false;
						break;
					}
					float loopEndX = endpositionresult;
					Vector3 pos3 = timeLineTarget.localPosition;
					pos3.x = loopEndX;
					timeLineTarget.localPosition = pos3;
					if ( isRecording )
					{
						doTimelinePlay = false;
						break;
					}
				}
				// Follow mode shifts the strip so the playhead stays at the main camera's x and
				// moves the zoom camera onto the playhead; it is skipped while isPlaying.
				if ( UIFollowButton.isActive == true && !isPlaying )
				{
					float stripX = strip.position.x + ( myCamera.transform.position.x - timeLineTarget.position.x );
					Vector3 pos4 = strip.position;
					pos4.x = stripX;
					strip.position = pos4;
					float zoomX = timeLineTarget.position.x;
					Vector3 pos5 = zoomCamera.transform.position;
					pos5.x = zoomX;
					zoomCamera.transform.position = pos5;
				}
			}
			yield return null;
		}
		// timelinePlaying is cleared first so a new PlayTimeline can start.
		timelinePlaying = false;
		updateButtons(  );
		// StopRecording waits 4 seconds before it sends StopRecord.
		if ( isRecording )
			StartCoroutine_Auto( StopRecording( 4 ) );
		toggleReverb( false );
		if ( pianoCamera.enabled == true )
		{
			// After playback the piano shows the first selected note's pitch, or -1 when nothing
			// is selected.
			movedNotes = audioManager.getSelected(  );
			if ( movedNotes.Count > 0 )
				pianoManager.activateOneKey( movedNotes[0].pitch );
			else
				pianoManager.activateOneKey( -1 );
		}
	}
	
	/// <summary>
	/// Loops over the notes of currentStrips[1] with 2 units of padding on each side and recomputes
	/// the bounds every frame. For example, notes from 3 to 8 with xoffsetval 1 loop between 1 and
	/// 10, clamped to -1 and stripEndPosition. It runs until doTimelinePreviewPlay is cleared,
	/// which PlayTimeline does.
	/// </summary>
	public virtual  IEnumerator PlayPreviewTimeline(  )
	{
		if ( timelinePreviewPlaying == true )
			yield break;
		timelinePreviewPlaying = true;
		while ( doTimelinePreviewPlay )
		{
			float bpm = audioManager.currentStrips[1].beatsPerMinute;
			float startpositionresult = audioManager.getStartTime( audioManager.currentStrips[1].noteArray ) * audioManager.xoffsetval - 2;
			float endpositionresult = audioManager.getEndTime( audioManager.currentStrips[1].noteArray ) * audioManager.xoffsetval + 2;
			if ( startpositionresult < -1 )
				startpositionresult = -1;
			if ( endpositionresult > stripEndPosition )
				endpositionresult = stripEndPosition;
			float advancedX = timeLineTarget.localPosition.x + Time.deltaTime * bpm * audioManager.xoffsetval;
			Vector3 pos = timeLineTarget.localPosition;
			pos.x = advancedX;
			timeLineTarget.localPosition = pos;
			// The end wrap is tested for any bpm; the start wrap only for negative bpm.
			if ( timeLineTarget.localPosition.x > endpositionresult )
			{
				audioManager.StartTimelineMove = true;
				float loopStartX = startpositionresult;
				Vector3 pos0 = timeLineTarget.localPosition;
				pos0.x = loopStartX;
				timeLineTarget.localPosition = pos0;
			}
			if ( bpm < 0 )
			{
				if ( timeLineTarget.localPosition.x < startpositionresult )
				{
					audioManager.StartTimelineMove = true;
					float loopEndX = endpositionresult;
					Vector3 pos1 = timeLineTarget.localPosition;
					pos1.x = loopEndX;
					timeLineTarget.localPosition = pos1;
				}
			}
			yield return null;
		}
		timelinePreviewPlaying = false;
		updateButtons(  );
	}
	
	public virtual  void clearData( bool doUndo  )
	{
		// Clears strip 0 (undo optional), sends the playhead to -1, and puts the strip and zoom
		// camera at the same per-layout start positions that resetCameraPosition uses.
		audioManager.ClearStrip( 0, doUndo );
		audioManager.StartTimelineMove = true;
		float startX = -1;
		Vector3 pos = timeLineTarget.localPosition;
		pos.x = startX;
		timeLineTarget.localPosition = pos;
		if ( useSmalScreenLayout == 1 )
		{
			float stripStartX = 14.46843f;
			Vector3 pos0 = strip.position;
			pos0.x = stripStartX;
			strip.position = pos0;
			float zoomStartX = 0;
			Vector3 pos1 = zoomCamera.transform.localPosition;
			pos1.x = zoomStartX;
			zoomCamera.transform.localPosition = pos1;
		}
		else
		{
			float stripStartX = 3.756826f;
			Vector3 pos0 = strip.position;
			pos0.x = stripStartX;
			strip.position = pos0;
			float zoomStartX = 0;
			Vector3 pos1 = zoomCamera.transform.localPosition;
			pos1.x = zoomStartX;
			zoomCamera.transform.localPosition = pos1;
		}
	}
	
	public virtual  void resetCameraPosition(  )
	{
		if ( useSmalScreenLayout == 1 )
		{
			float stripStartX = 14.46843f;
			Vector3 pos = strip.position;
			pos.x = stripStartX;
			strip.position = pos;
			float zoomStartX = 0;
			Vector3 pos0 = zoomCamera.transform.localPosition;
			pos0.x = zoomStartX;
			zoomCamera.transform.localPosition = pos0;
		}
		else
		{
			float stripStartX = 3.756826f;
			Vector3 pos = strip.position;
			pos.x = stripStartX;
			strip.position = pos;
			float zoomStartX = 0;
			Vector3 pos0 = zoomCamera.transform.localPosition;
			pos0.x = zoomStartX;
			zoomCamera.transform.localPosition = pos0;
		}
	}
	
	public virtual  void ShowBackButtonHelp( bool state  )
	{
		backbuttonhelpmessage.SetActive( state );
	}
	
	/// <summary>
	/// Saves to name.mbc. A named strip saved without doSaveAs is written at once; otherwise a
	/// filename prompt runs, and an existing file needs Overwrite.
	/// </summary>
	public virtual  IEnumerator saveData( bool doSaveAs  )
	{
		if ( isenabled.doRegistration )
		{
			isenabled.initaliseView(  );
			if ( !isenabled.isEnabled(  ) )
			{
				isenabled.waitFor = true;
				yield return StartCoroutine_Auto( isenabled.showLicensing(  ) );
				isenabled.initaliseView(  );
				if ( isenabled.islic )
				{
					showStatus( "Successfully Registered!" );
				}
				else
				{
					showStatus(  "Saving requires valid registration, see fenberen.com" );
					yield break;
				}
			}
		}
		// An empty strip is not saved, and no message is shown.
		if ( audioManager.currentStrip.getValidNoteCount(  ) == 0 )
			yield break;
		string inputName = audioManager.currentStrip.name;
		if ( inputName.Length > 0 && !doSaveAs )
		{
			inputName = StripIllegalCharacters( inputName );
			audioManager.SaveStripToFile( inputName + ".mbc", false );
			showStatus( "Saved " + inputName );
		}
		else
		{
			// Waits until keyboardEntryResult is non-empty, then copies keyboardEntryText before
			// endKeyboardEntryData runs.
			keyboardOutput = string.Empty;
			showKeyboardEntryData( "Enter Filename", inputName );
			while ( keyboardEntryResult == string.Empty )
				yield return null;
			keyboardOutput = keyboardEntryText;
			endKeyboardEntryData(  );
			if ( keyboardEntryResult == "Cancel" )
			{
				showStatus( "Save cancelled" );
				yield break;
			}
			// An empty entry that was not cancelled saves nothing and shows no message.
			if ( keyboardOutput.Length != 0 )
			{
				// Names longer than 80 characters keep their first 80.
				if ( keyboardOutput.Length > 80 )
					keyboardOutput = keyboardOutput.Substring( 0, 80 );
				inputName = keyboardOutput;
				// The strip keeps the typed name and only the file name is cleaned, so typing a/b
				// names the strip a/b and saves ab.mbc.
				audioManager.currentStrip.name = inputName;
				inputName = StripIllegalCharacters( inputName );
				if ( audioManager.DoesSaveFileExist( inputName ) == true )
				{
					alertResult = string.Empty;
					alertCamera.enabled = true;
					isAlerting = true;
					alertManager.init(  );
					alertManager.titleText.text = "File Already Exists";
					alertManager.bodyText0.text = ( "A save file name " + inputName + " already exists."
					);
					alertManager.bodyText1.text = "Do you want to overwrite the existing file?";
					alertManager.button0go.SetActive( true );
					alertManager.button0.buttonName = "Cancel";
					alertManager.button0txt.text = "Cancel";
					alertManager.button0_border.enabled = true;
					alertManager.button1go.SetActive( false );
					alertManager.button1_border.enabled = false;
					alertManager.button2.buttonName = "Overwrite";
					alertManager.button2txt.text = "Overwrite";
					alertManager.button2_border.enabled = true;
					while ( alertResult.Length == 0 )
						yield return null;
					if ( alertResult == "Cancel" )
					{
						alertCamera.enabled = false;
						isAlerting = false;
						yield break;
					}
					if ( alertResult == "Overwrite" )
					{
					}
					alertCamera.enabled = false;
					isAlerting = false;
				}
				// Reached after Overwrite or when no file exists; the name is also stored as
				// lastFileLoaded and passed to updateStripNames.
				audioManager.SaveStripToFile( inputName + ".mbc", false );
				showStatus( "Saved " + inputName );
				PlayerPrefs.SetString( "lastFileLoaded", inputName );
				audioManager.updateStripNames( inputName );
			}
		}
	}
	
	public virtual  void queryStripTipData(  )
	{
		print( "querystrip" );
		string currentName = audioManager.currentStrip.name;
		keyboardOutput = string.Empty;
		if ( keyboardOutput.Length != 0 )
		{
			if ( keyboardOutput.Length > 80 )
				keyboardOutput = keyboardOutput.Substring( 0, 81 );
			audioManager.currentStrip.name = keyboardOutput;
			audioManager.updateStripNames( keyboardOutput );
		}
	}
	
	public virtual  void SetVColorNow( GameObject go, Color setColor  )
	{
		// Reading MeshFilter.mesh gives this object its own mesh instance, and every vertex gets
		// setColor in one array assignment.
		MeshFilter vMeshFilter = (MeshFilter)go.GetComponent( typeof(MeshFilter) );
		Mesh mesh = vMeshFilter.mesh;
		Color[] newColors = new Color[vMeshFilter.mesh.vertices.Length];
		for ( i = 0; i < vMeshFilter.mesh.vertices.Length; i++ )
		{
			newColors[i] = setColor;
		}
		mesh.colors = newColors;
	}

	/// <summary>
	/// Cleans a strip name for use as a file name: drops the characters that file systems refuse
	/// (path separators, wildcards, quotes, control characters).
	/// </summary>
	public virtual string StripIllegalCharacters( string inputName )
	{
		System.Text.StringBuilder cleaned = new System.Text.StringBuilder();
		foreach ( char c in inputName )
		{
			// Keeps characters at or above space that are not in the separator and wildcard list,
			// so "My:Song?" becomes "MySong"; a name made only of such characters becomes an empty
			// string.
			if ( c >= ' ' && "\\/:*?\"<>|".IndexOf( c ) < 0 )
				cleaned.Append( c );
		}
		return cleaned.ToString();
	}
}
