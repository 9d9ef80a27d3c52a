using System;

// The start: boots the engine stand-in and runs the game from scene Intro.
public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("player: the engine stand-in is not built yet");
		return 0;
	}
}
