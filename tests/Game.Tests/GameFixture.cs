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
	/// <summary>What the game and the stand-ins print (Debug.Log, the ads shown), from the start.</summary>
	public readonly StringWriter Log = new StringWriter();
	readonly TextWriter stderr = Console.Error;
	readonly bool ownFolder;

	/// <summary>
	/// On the intro (atIntro), or else on the login panel, reached as a new user does: the intro's play, then the tutorial's start.
	/// With a dataFolder, a later start of the same game on that folder (the first game's fixture removes it).
	/// </summary>
	public GameFixture(bool atIntro = false, string fbAccount = null, string dataFolder = null)
	{
		EngineLoop.Reset();
		Console.SetError(Log);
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
		Scene = Scene.Build(settings);
		Commands = new Commands(Scene);
		// The first frames: Start runs and the first screen settles.
		Commands.Wait(1f);
		if (!atIntro)
		{
			IntroToLogin();
		}
	}

	/// <summary>A first run: the intro's play, then the tutorial's start, to the login panel.</summary>
	public void IntroToLogin()
	{
		Commands.Click("UI Root/PanelStack/PanelIntro/ButtonPlay");
		Commands.Wait(1.5f);
		Assert.Contains("# UI Root/PanelStack/PanelTutorial", Commands.Show());
		Commands.Click("UI Root/PanelStack/PanelTutorial/ButtonStart");
		Commands.Wait(1f);
	}

	// The shared steps from the login panel to a platform's tour list, each waiting until its screen shows.
	public const string Login = "UI Root/PanelStack/PanelLogin/";
	public const string Categories = "UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/CategoryStack/";
	public const string Category = Categories + "PanelCategoryRoot/Grid/BtCategory(Clone)";
	public const string Platform = Categories + "PanelCategory(Clone)/Grid/BtPlatform(Clone)";
	public const string Tours = Categories + "PanelTours";
	/// <summary>The menu button on a platform's header: it opens the dashboard.</summary>
	public const string MenuButton = "UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/Header/HeaderPlatform/ButtonDashboard";

	/// <summary>Types the user's name and password (a seeded user's is the name and "123") on the login panel and taps log in.</summary>
	public void TypeLogin(string user, string password = null)
	{
		Commands.Type(Login + "Form/InputUsername", user);
		Commands.Type(Login + "Form/InputPassword", password ?? user + "123");
		Commands.Click(Login + "ButtonLogin");
	}

	/// <summary>Logs in and waits until the root category list shows.</summary>
	public void LogIn(string user, string password = null)
	{
		TypeLogin(user, password);
		AtCategories();
	}

	/// <summary>Waits until the root category list shows (after a login of any kind), then lets it come in.</summary>
	public void AtCategories()
	{
		WaitFor(Category, 20);
		Commands.Wait(1f);
	}

	/// <summary>Waits until the object at the path is on screen; fails with the screen.</summary>
	public void WaitFor(string path, float seconds)
	{
		Assert.True(Commands.WaitUntil(() => Commands.Show().Contains(path) && Commands.TryFind(path) != null, seconds), path + "\n" + Commands.Show());
	}

	static string Nth(string path, int n)
	{
		return n > 0 ? path + "[" + n + "]" : path;
	}

	/// <summary>From the root category list, the n-th category (0: Quiz, 1: Games): waits until its platforms show.</summary>
	public void OpenCategory(int category = 0)
	{
		WaitFor(Nth(Category, category), 10);
		Commands.Click(Nth(Category, category));
		WaitFor(Platform, 10);
		Commands.Wait(1f);
	}

	/// <summary>From the root category list, the category's n-th platform: waits until its tour list shows.</summary>
	public void OpenPlatform(int category = 0, int platform = 0)
	{
		OpenCategory(category);
		Commands.Click(Nth(Platform, platform));
		Assert.True(Commands.WaitUntil(() => Commands.Show().Contains("# " + Tours), 10), Commands.Show());
		Commands.Wait(1f);
	}

	/// <summary>From the root category list, the first platform, then its menu (the dashboard) and the menu's button of that name.</summary>
	public void OpenMenu(string button)
	{
		OpenPlatform();
		Commands.Click(MenuButton);
		Commands.Wait(1f);
		Commands.Click("UI Root/PanelStack/PanelHome/PanelDashboard/DashboardStack/DashboardMenu/" + button);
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
		Console.SetError(stderr);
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
