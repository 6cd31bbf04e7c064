using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>The start's settings, from the command line or else the environment.</summary>
public class Settings
{
	public string ServerUrl = "http://127.0.0.1:8080";
	public string DataFolder = Path.Combine(Path.GetTempPath(), "game-data");
	/// <summary>The Facebook stand-in's account, "id,email,first,last" (null: sign-in is cancelled).</summary>
	public string FbAccount;
	public string SceneName = "main";

	public static Settings Parse(string[] args)
	{
		Settings s = new Settings();
		s.ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? s.ServerUrl;
		s.DataFolder = Environment.GetEnvironmentVariable("GAME_DATA") ?? s.DataFolder;
		s.FbAccount = Environment.GetEnvironmentVariable("FB_ACCOUNT");
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--server": s.ServerUrl = value; i++; break;
				case "--data": s.DataFolder = value; i++; break;
				case "--fb": s.FbAccount = value; i++; break;
				case "--scene": s.SceneName = value; i++; break;
				default: throw new ArgumentException("unknown option " + args[i] + " (use --server URL, --data FOLDER, --fb id,email,first,last, --scene NAME)");
			}
		}
		return s;
	}
}

/// <summary>
/// The start: builds the game's scene, runs its frame loop in real time and runs the commands
/// typed on standard input between frames (see Commands).
/// </summary>
public static class Program
{
	public const int FramesPerSecond = 30;

	public static int Main(string[] args)
	{
		Settings settings;
		try
		{
			settings = Settings.Parse(args);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			return 2;
		}
		Scene scene = Scene.Build(settings);
		Commands commands = new Commands(scene);
		ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				typed.Enqueue(line);
			}
			typed.Enqueue("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double frameMs = 1000.0 / FramesPerSecond, next = 0, resumeAt = 0;
		while (!EngineLoop.QuitRequested)
		{
			EngineLoop.Step(1f / FramesPerSecond);
			string line;
			// A "wait" holds the queue (the game keeps running) until its time is up.
			while (clock.Elapsed.TotalMilliseconds >= resumeAt && typed.TryDequeue(out line))
			{
				line = line.Trim();
				if (line == "quit")
				{
					return 0;
				}
				float seconds;
				string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
				{
					resumeAt = clock.Elapsed.TotalMilliseconds + seconds * 1000;
					break;
				}
				string output = commands.Run(line);
				if (output.Length > 0)
				{
					Console.WriteLine(output);
				}
			}
			next += frameMs;
			double sleep = next - clock.Elapsed.TotalMilliseconds;
			if (sleep > 0)
			{
				Thread.Sleep((int)sleep);
			}
			else
			{
				next = clock.Elapsed.TotalMilliseconds;
			}
		}
		return 0;
	}
}
