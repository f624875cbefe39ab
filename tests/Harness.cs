// Starts the program as the host does (Scene.Load, then frames) in a fresh HOME that has
// Documents and Music, and drives it through the engine stand-in's Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static string Home;

	/// A new HOME, then the program's start and a few frames.
	public static TouchManager Start(string server = "http://127.0.0.1:9/")
	{
		if (Home != null) Directory.Delete(Home, true);
		Home = Path.Combine(Path.GetTempPath(), "apphome-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Home, "Documents"));
		Directory.CreateDirectory(Path.Combine(Home, "Music"));
		Environment.SetEnvironmentVariable("HOME", Home);
		TouchManager tm = Restart(server);
		tm.audioManager.DoesSaveFileExist(""); // makes the program's folder under Documents
		return tm;
	}

	/// Starts again in the same HOME, as a second launch.
	public static TouchManager Restart(string server = "http://127.0.0.1:9/")
	{
		Debug.Lines.Clear();
		Application.OpenedURLs.Clear();
		TouchManager tm = Scene.Load(server);
		Frames(5);
		return tm;
	}

	public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	public static bool Until(Func<bool> condition, int maxFrames = 600) { return Engine.RunUntil(condition, maxFrames); }

	/// Presses the keys together for one frame, then releases them.
	public static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode k in keys) Input.PressKey(k);
		Engine.Frame();
		foreach (KeyCode k in keys) Input.ReleaseKey(k);
		Engine.Frame();
	}

	public static void NoExceptions()
	{
		string[] e = Debug.Lines.Where(l => l.StartsWith("Exception")).ToArray();
		Assert.True(e.Length == 0, string.Join("\n", e));
	}

	/// A file in the one folder the program keeps under Documents.
	public static string Documents(string name) { return Path.Combine(Directory.GetDirectories(Path.Combine(Home, "Documents")).Single(), name); }

	/// A note at a pitch row's place in the scene, x units along the strip.
	public static Note AddNote(AudioManager am, int pitchNode, float x)
	{
		return am.AddNoteByPosition(am.pitchNodesArray[pitchNode].position + Vector3.right * x, false, 0);
	}
}

/// What a user does to a dialog through Input.
public static class User
{
	/// A click on a dialog button: a box on the dialog's layer in front of its camera, under the
	/// button's object (the dialogs read the button script from the hit collider's parent), then a
	/// press and a release of the mouse, a frame each.
	public static void Click(Component button, Camera cam, int layer, string name = "button")
	{
		GameObject box = new GameObject(name);
		box.layer = layer;
		box.AddComponent<MeshFilter>().mesh = Mesh.Quad();
		box.AddComponent<SetVColor>();
		box.AddComponent<BoxCollider>();
		box.transform.SetParent(button.transform, false);
		box.transform.position = cam.transform.position + cam.transform.forward * 5;
		Input.mousePosition = cam.WorldToScreenPoint(box.transform.position);
		Input.PressButton("MouseClick");
		Tap();
		UnityEngine.Object.Destroy(box);
	}

	/// Characters typed in one frame ('\r' is Return).
	public static void Type(string text)
	{
		Input.inputString = text;
		Engine.Frame();
	}

	/// The loader's and the player's buttons carry a FileLoadScript naming what they do.
	public static FileLoadScript FileButton(string name)
	{
		FileLoadScript button = new GameObject(name).AddComponent<FileLoadScript>();
		button.filename = name;
		return button;
	}

	/// A press and a release where the mouse is.
	public static void Tap()
	{
		Input.PressMouse(0);
		Engine.Frame();
		Input.ReleaseMouse(0);
		Engine.Frame();
	}
}

/// The strip server stand-in on a free loopback port for the tests of a class; killed after them.
public sealed class StripServer : IDisposable
{
	public readonly string Url;
	readonly System.Diagnostics.Process process;
	public readonly HttpClient Client = new HttpClient();

	public StripServer()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string dll = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/StripServer/bin/Debug/net10.0/StripServer.dll");
		process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { RedirectStandardOutput = true, UseShellExecute = false });
		process.StandardOutput.ReadLine(); // "listening on ..."
		Url = "http://127.0.0.1:" + port + "/";
	}

	public string Get(string path) { return Client.GetStringAsync(Url + path).Result; }

	/// Stores a strip text as an upload would; returns its key.
	public string Upload(string strip)
	{
		FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "stripFile", strip } });
		return Client.PostAsync(Url + "upload", form).Result.Content.ReadAsStringAsync().Result;
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
