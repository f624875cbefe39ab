using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartBindsTheToolbarAndFramesRunThePlaybackLoop()
	{
		TouchManager tm = Harness.Start();
		Harness.Frames(60);
		Assert.Same(tm.UIAddButton, ((ButtonConnection)tm.AddButton.GetComponent(typeof(ButtonConnection))).uiButton);
		Assert.Equal(15, TouchManager.currentStripSize);
		// The strip camera's frustum has its edges on the near plane: a point on the right edge there
		// projects to the right edge of the view.
		StripCameraManager strip = tm.stripCamScript;
		Assert.Equal(1f, strip.cam.projectionMatrix[0, 0] * strip.right / strip.cam.nearClipPlane, 3);
		tm.timeLineTarget.localPosition = new Vector3(1, 0, 0);
		Harness.Frames(2);
		Assert.Equal(1 / tm.audioManager.xoffsetval, AudioManager.progressionValue, 4);
		Harness.NoExceptions();
	}
}
