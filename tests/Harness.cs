// Starts the program as the host does (Scene.Load, then frames) in a fresh HOME that has
// Documents and Music, and drives it through the engine stand-in's Input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static string Home;

	/// A new HOME, then the program's start and a few frames.
	public static TouchManager Start(string server = "http://127.0.0.1:9/")
	{
		Home = Path.Combine(Path.GetTempPath(), "apphome-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Home, "Documents"));
		Directory.CreateDirectory(Path.Combine(Home, "Music"));
		Environment.SetEnvironmentVariable("HOME", Home);
		return Restart(server);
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

	public static string Documents(string name) { return Path.Combine(Home, "Documents", "MusicBoxComposer", name); }
}
