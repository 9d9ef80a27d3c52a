using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the in-process tests: a fresh engine with an empty data folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Boot(DataDir);
	}

	// The scene from the start's table, from this player save if any (the test's own change made
	// before its objects wake), after its first frame.
	protected static void Load(string scene, string save = null, Action change = null)
	{
		if (save != null)
		{
			PlayerPrefs.SetString("playermanager16", save);
			PlayerManager.LoadPlayerData();
		}
		Scenes.Register();
		if (change != null)
		{
			Action build = Host.Scenes[scene];
			Host.Scenes[scene] = () => { build(); change(); };
		}
		Host.LoadScene(scene);
		Host.Frame();
	}

	public void Dispose()
	{
		try
		{
			Directory.Delete(DataDir, true);
		}
		catch (IOException)
		{
		}
	}
}
