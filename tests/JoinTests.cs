// The joined renditions (issue 3): the options dialog, the layout switch and the custom alert, each
// started as the program starts it and answered through its dialog's own raycast.
using UnityEngine;
using Xunit;

public class JoinTests
{
	/// A button the dialog's raycast finds in front of its camera: a collider on the given layer
	/// under the object holding the button script.
	static void Plane(Component button, int layer)
	{
		GameObject go = new GameObject("plane");
		go.AddComponent<MeshFilter>().mesh = Mesh.Quad();
		go.AddComponent<SetVColor>();
		go.AddComponent<BoxCollider>();
		go.layer = layer;
		go.transform.SetParent(button.transform, false);
	}

	static void Click()
	{
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Input.PressMouse(0);
		Engine.Frame();
		Input.ReleaseMouse(0);
		Engine.Frame();
	}

	/// Opens Options as the toolbar's Mode_Options does, taps the small-screen and snap options,
	/// then answers with the given button.
	static TouchManager Options(string answer)
	{
		TouchManager tm = Harness.Start();
		tm.StartCoroutine(tm.showOptions());
		Harness.Frames(1);
		Assert.True(tm.isOptioning && tm.optionsCamera.enabled);
		OptionsButtonScript button = new GameObject("option").AddComponent<OptionsButtonScript>();
		Plane(button, 14);
		foreach (string name in new[] { "useSmallScreen", "snapvalue", answer })
		{
			button.buttonName = name;
			Click();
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
		Harness.Restart();
		Assert.Equal(1, TouchManager.useSmalScreenLayout);
		Assert.Equal(16, TouchManager.snapDivider);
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
		Plane(tm.alertManager.button2, 13);
		Click();
		Harness.Frames(1);
		Assert.Equal("Drop", TouchManager.alertResult);
		Assert.False(tm.isAlerting || tm.alertCamera.enabled);
		Harness.NoExceptions();
	}
}
