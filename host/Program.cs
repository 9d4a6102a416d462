/*
 * The Unity player's part, as text: it loads the launch scene, runs frames and takes typed
 * commands in place of the touch screen.
 *   click NAME     taps the last active object named NAME (a placeholder is named after its field);
 *                  NAME may end a path ("playButton/button") and pick the Nth match ("button#2")
 *   tap X Y        taps the board cell X,Y; drag X1 Y1 X2 Y2 swipes between two cells
 *   wait S         runs S seconds of frames
 *   screen         prints the active scenes: labels' text, [buttons] and sprites
 *   quit           pauses the game (which saves) and ends
 * Frames run at the player's pace (30 a second). The game server is the one at GAME_API_URL, by
 * default a port on this machine; where nothing answers there, the game plays offline.
 */
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Debug.echo = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		GameConfig.ApiUrl = Environment.GetEnvironmentVariable("GAME_API_URL") ?? "http://127.0.0.1:4545/g/zoogame";
		UnityEngine.SceneManagement.SceneManager.LoadScene("Launch");
		Device.runSeconds(1f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			if (words[0] == "quit")
			{
				break;
			}
			try
			{
				run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			Device.runSeconds(0.5f);
		}
		EngineLoop.SendApplicationPause(true);
		EngineLoop.SendApplicationQuit();
		return 0;
	}

	static void run(string[] words)
	{
		switch (words[0])
		{
		case "click":
			Device.click(words[1]);
			break;
		case "tap":
			Device.tap(int.Parse(words[1]), int.Parse(words[2]));
			break;
		case "drag":
			Device.tap(int.Parse(words[1]), int.Parse(words[2]));
			Device.tap(int.Parse(words[3]), int.Parse(words[4]));
			break;
		case "wait":
			Device.runSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "screen":
			Console.Write(Device.screen());
			break;
		default:
			Console.WriteLine("! unknown command " + words[0]);
			break;
		}
	}
}
