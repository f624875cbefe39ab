// Playback: Space runs the playhead, the notes it passes are queued and mixed into the audio
// device's buffer; the toolbar's tempo and rewind buttons.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaybackTests
{
	// The clip of a pitch holds a tone; the audio start builds its sample holders from the clips.
	static void Tone(AudioManager am, int pitch)
	{
		float[] tone = new float[am.aclips[pitch].samples];
		for (int i = 0; i < tone.Length; i++) tone[i] = 0.8f * Mathf.Sin(i * 0.1f);
		am.aclips[pitch].SetData(tone, 0);
		am.StartCoroutine(am.MakeAudioStart());
		Harness.Until(() => am.isGoodToGo && am.currentlyPlayingNotes.Count == 0);
	}

	// A press and release on a toolbar button, which the scene names and gives a collider.
	static void Click(TouchManager tm, Transform button, string name)
	{
		button.name = name;
		if (button.GetComponent<BoxCollider>() == null) button.gameObject.AddComponent<BoxCollider>();
		button.position = tm.myCamera.ScreenToWorldPoint(new Vector3(512, 0, 5));
		Input.mousePosition = new Vector3(512, 0, 0);
		User.Tap();
		Harness.Frames(1);
	}

	[Fact]
	public void SpacePlaysTheNotesItPassesIntoTheBufferLoopsAndStops()
	{
		TouchManager tm = Sheet.Start();
		AudioManager am = tm.audioManager;
		Sheet.Add(am, 0.5f, 4);
		Tone(am, 4);
		SoundFileHolder tone = am.soundHolders[4]; // the right channel reads where the left read last
		Assert.Equal(tone.getLeftSampleInterp(10.25f, 0, 0), tone.getRightSample(10.25f));
		am.currentStrip.beatsPerMinute = 1.5f;
		Click(tm, tm.FollowButton, "Mode_followTimeline"); // follow off
		float start = tm.timeLineTarget.localPosition.x;
		Harness.Keys(KeyCode.Space);
		float x = tm.timeLineTarget.localPosition.x;
		Harness.Frames(6);
		Assert.Equal(x + 6 * Time.deltaTime * 1.5f * am.xoffsetval, tm.timeLineTarget.localPosition.x, 3);

		Assert.True(Harness.Until(() => AudioListener.LastBuffer.Max() > 0.3f, 60));
		Assert.Equal(0.4f, AudioListener.LastBuffer.Max(), 1);
		Assert.True(Harness.Until(() => tm.timeLineTarget.localPosition.x < x, 60));
		// Stopping with follow off puts the playhead back where playback began.
		Harness.Frames(5);
		Harness.Keys(KeyCode.Space);
		x = tm.timeLineTarget.localPosition.x;
		Assert.Equal(start, x);
		Harness.Frames(3);
		Assert.Equal(x, tm.timeLineTarget.localPosition.x);
		Harness.NoExceptions();
	}

	[Fact]
	public void TempoButtonsStepByATenthAndRewindGoesBackToTheStart()
	{
		TouchManager tm = Harness.Start();
		AudioManager am = tm.audioManager;
		Click(tm, tm.SpeedUpButton, "playspeed_up");
		Click(tm, tm.SpeedUpButton, "playspeed_up");
		Assert.Equal(1.2f, am.currentStrip.beatsPerMinute, 4);
		Click(tm, tm.SpeedDownButton, "playspeed_down");
		Assert.Equal(1.1f, am.currentStrip.beatsPerMinute, 4);

		tm.timeLineTarget.localPosition = new Vector3(20, 0, 0);
		Click(tm, tm.RewindButton, "rewind");
		Assert.InRange(tm.timeLineTarget.localPosition.x, -0.1f, 0f);
		Harness.NoExceptions();
	}
}
