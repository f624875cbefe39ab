// The start: loads the program as a blank scene, runs Awake, Start and the given number of
// frames, printing each new status line, then quits as when the window closes.
// Usage: Host [frames] [strip server address]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 120;
		string server = args.Length > 1 ? args[1] : "http://127.0.0.1:8080/";
		Debug.Echo = Environment.GetEnvironmentVariable("HOST_LOG") == "1";
		TouchManager touchManager = Scene.Load(server);
		string status = null;
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
			string now = touchManager.statusText.text;
			if (now != status && now.Length > 0) Console.WriteLine("status: " + now);
			status = now;
		}
		Engine.Quit();
		Console.WriteLine("ran " + frames + " frames");
		return 0;
	}
}
