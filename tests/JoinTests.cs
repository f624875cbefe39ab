// The joined renditions (issue 3): the options dialog, the layout switch and the custom alert, each
// started as the program starts it and answered through its dialog's own raycast.
using UnityEngine;
using Xunit;

public class JoinTests
{
	/// Opens Options as the toolbar's Mode_Options does, taps the small-screen, snap and quicksave
	/// options, then answers with the given button.
	static TouchManager Options(string answer)
	{
		TouchManager tm = Harness.Start();
		tm.StartCoroutine(tm.showOptions());
		Harness.Frames(1);
		Assert.True(tm.isOptioning && tm.optionsCamera.enabled);
		OptionsButtonScript button = new GameObject("option").AddComponent<OptionsButtonScript>();
		foreach (string name in new[] { "useSmallScreen", "snapvalue", "quicksaveon", answer })
		{
			button.buttonName = name;
			User.Click(button, tm.optionsCamera, 14);
		}
		Harness.Frames(2);
		Assert.False(tm.isOptioning || tm.optionsCamera.enabled);
		return tm;
	}

	[Fact]
	public void OptionsAcceptedAreSavedForTheNextStartAndTheLayoutFollows()
	{
		TouchManager tm = Options("Accept");
		Assert.True(tm.uiPhoneMode.activeSelf);
		Engine.Quit();
		tm = Harness.Restart();
		Assert.Equal(1, TouchManager.useSmalScreenLayout);
		Assert.Equal(16, TouchManager.snapDivider);
		Assert.Equal(1, TouchManager.quicksaveon);
		OptionsManager options = (OptionsManager)tm.optionsCamera.GetComponent(typeof(OptionsManager));
		Assert.Same(options.tick, options.quicksaveonRend.material);
		Harness.NoExceptions();
	}

	[Fact]
	public void OptionsCancelledLeaveTheSettings()
	{
		TouchManager tm = Options("Cancel");
		Assert.True(tm.uiTabletMode.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("UseSmallScreenLayout"));
		Assert.Equal(8, PlayerPrefs.GetInt("snapDivider", 8));
		Harness.NoExceptions();
	}

	[Fact]
	public void SetLayoutSwitchesToPhoneForOneAndBackToTabletForZero()
	{
		TouchManager tm = Harness.Start();
		tm.StartCoroutine(tm.setLayout(1));
		Harness.Frames(2);
		Assert.Equal(10.2f, tm.myCamera.orthographicSize);
		Assert.True(tm.uiPhoneMode.activeSelf && !tm.uiTabletMode.activeSelf);
		Assert.Equal(1.5f, tm.optionsDialog.localScale.x);
		tm.StartCoroutine(tm.setLayout(0));
		Harness.Frames(2);
		Assert.Equal(19f, tm.myCamera.orthographicSize);
		Assert.True(tm.uiTabletMode.activeSelf && !tm.uiPhoneMode.activeSelf);
		Assert.Equal(1f, tm.optionsDialog.localScale.x);

		// A screen size change seen while the toolbar's buttons are not there yet waits for them
		// and is laid out once they are.
		System.Reflection.FieldInfo buttons = typeof(TouchManager).GetField("allButtonTransforms", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		object built = buttons.GetValue(tm);
		buttons.SetValue(tm, null);
		try
		{
			Screen.width = 1200;
			Harness.Frames(2);
			buttons.SetValue(tm, built);
			Harness.Frames(2);
			Assert.Equal(1200, tm.screenWidth);
		}
		finally { Screen.width = 1024; }
		Harness.NoExceptions();
	}

	[Fact]
	public void ACustomAlertEndsWithTheNameOfTheButtonPressed()
	{
		TouchManager tm = Harness.Start();
		tm.StartCoroutine(new TouchManager.CustomAlertGenerator("Title", "One", "Two", true, false, "Keep", "Drop", tm).GetEnumerator());
		Harness.Frames(1);
		Assert.True(tm.isAlerting && tm.alertCamera.enabled);
		Assert.Equal("Title", tm.alertManager.titleText.text);
		User.Click(tm.alertManager.button2, tm.alertCamera, 13);
		Harness.Frames(1);
		Assert.Equal("Drop", TouchManager.alertResult);
		Assert.False(tm.isAlerting || tm.alertCamera.enabled);

		// The shared warning labels each of its three buttons with its own text.
		tm.StartCoroutine(tm.showWarning("Title", "One", "Two", true, true, "Keep", "Save", "Drop"));
		Harness.Frames(1);
		Assert.Equal(("Keep", "Save", "Drop"), (tm.alertManager.button0txt.text, tm.alertManager.button1txt.text, tm.alertManager.button2txt.text));
		User.Click(tm.alertManager.button0, tm.alertCamera, 13);
		Harness.Frames(1);
		Assert.Equal("Keep", TouchManager.alertResult);
		Assert.False(tm.isAlerting || tm.alertCamera.enabled);
		Harness.NoExceptions();
	}
}
