using System;
using System.IO;
using UnityEngine;

// Base of the in-process tests: a fresh engine with an empty data folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Boot(DataDir);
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
