using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static (one scene at a time): tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game as a user meets it: the server stand-in on a free loopback port, a fresh data folder,
/// the scene built by the host's own code, and the host's commands to drive it.
/// </summary>
public sealed class GameFixture : IDisposable
{
	public readonly GameServer.Server Server;
	public readonly int Port;
	public readonly string DataFolder;
	public readonly Scene Scene;
	public readonly Commands Commands;
	readonly bool ownFolder;

	/// <summary>With a dataFolder, a later start of the same game on that folder (the first game's fixture removes it).</summary>
	public GameFixture(bool firstAccess = false, string fbAccount = null, string dataFolder = null)
	{
		EngineLoop.Reset();
		// The mini-games draw from the engine's Random: one sequence for every run, so a test plays the same game each time.
		UnityEngine.Random.InitState(7);
		Server = new GameServer.Server(SeedPath());
		Port = Server.Start(0);
		ownFolder = dataFolder == null;
		DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataFolder);
		Settings settings = new Settings();
		settings.ServerUrl = "http://127.0.0.1:" + Port;
		settings.DataFolder = DataFolder;
		settings.FbAccount = fbAccount;
		settings.FirstAccess = firstAccess;
		Scene = Scene.Build(settings);
		Commands = new Commands(Scene);
		// The first frames: Start runs and the first screen settles.
		Commands.Wait(1f);
	}

	/// <summary>seed.json beside the test assembly (copied from the GameServer project), else in the source tree.</summary>
	public static string SeedPath()
	{
		string beside = Path.Combine(AppContext.BaseDirectory, "seed.json");
		if (File.Exists(beside))
		{
			return beside;
		}
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
			{
				return Path.Combine(d.FullName, "stubs", "GameServer", "seed.json");
			}
		}
		throw new FileNotFoundException("seed.json of the game server stand-in");
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Server.Stop();
		if (!ownFolder)
		{
			return;
		}
		try
		{
			Directory.Delete(DataFolder, true);
		}
		catch (IOException)
		{
		}
	}
}
