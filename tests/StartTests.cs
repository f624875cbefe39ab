using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartRunsFramesAndAStripSavedOnQuitComesBack()
	{
		TouchManager tm = Harness.Start();
		Harness.Frames(60);
		Harness.NoExceptions();
		AudioManager am = tm.audioManager;
		Harness.AddNote(am, 3, 0);
		am.currentStrip.name = "Autosaved";
		Engine.Quit();

		tm = Harness.Restart();
		Assert.Equal("Autosaved", tm.audioManager.currentStrip.name);
		Assert.Equal(1, tm.audioManager.currentStrip.getValidNoteCount());
		Harness.NoExceptions();
	}
}
