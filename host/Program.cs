using UnityEngine;

// Does the Unity player's part and nothing else: runs the frame loop until the game quits or the
// frame limit (--frames N) is reached, and closes the player. The log goes to the console through Debug.
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 6000;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
		}

		EngineLoop.RunFrames(frames);
		Application.Quit();
		return 0;
	}
}
