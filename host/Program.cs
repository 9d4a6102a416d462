/*
 * The Unity player's part, as text: it loads the launch scene, runs frames and takes typed
 * commands in place of the touch screen.
 *   click NAME     taps the last active object named NAME (a placeholder is named after its field);
 *                  NAME may end a path ("playButton/button") and pick the Nth match ("button#2")
 *   tap X Y        taps the board cell X,Y; drag X1 Y1 X2 Y2 swipes between two cells
 *   type NAME TEXT types the text into the text field NAME
 *   wait S         runs S seconds of frames
 *   screen         prints the active scenes: labels' text, [buttons] and sprites
 *   mouse X Y      presses and releases the mouse's left button at the screen point X,Y
 *   solver open LEVEL / show LEVEL / table / unlock / collection / init
 *                  the solver's calls (SolverApi): open the level, let the solver play it on screen
 *                  (a move every 1.5 s), print the open level's board, open every collection, open the map,
 *                  set the web bridge up
 *   quit           pauses the game (which saves) and ends
 * Frames run at the player's pace (30 a second). The game server is the one at GAME_API_URL, by
 * default a port on this machine; where nothing answers there, the game plays offline. GAME_SERVER=1
 * starts the server's stand-in on a free port of this machine and plays against it.
 * `solve LEVEL [TIMES]` as the program's arguments plays the level with the solver (TIMES times) and
 * prints the result as JSON, without starting the game. LEVEL is a file holding one level's JSON, or
 * FILE#N: level N of a collection file (src/Resources/levels/collection_1.json#3).
 * `scene NAME` as the program's arguments plays that scene in place of the launch scene, as the
 * editor plays an open scene (TasksEditor, WorldDebug).
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Debug.echo = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		if (args.Length > 1 && args[0] == "solve")
		{
			return solve(args[1], args.Length > 2 ? int.Parse(args[2]) : 1);
		}
		GameServer server = null;
		string url = Environment.GetEnvironmentVariable("GAME_API_URL");
		if (url == null && Environment.GetEnvironmentVariable("GAME_SERVER") == "1")
		{
			server = GameServer.start();
			url = server.url;
		}
		GameConfig.ApiUrl = url ?? "http://127.0.0.1:4545" + GameConfig.ProductionEndpoint;
		UnityEngine.SceneManagement.SceneManager.LoadScene(args.Length > 1 && args[0] == "scene" ? args[1] : "Launch");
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
		if (server != null)
		{
			server.stop();
		}
		return 0;
	}

	// The rules are registered the way the start's loading does it; no sign-in is needed.
	static int solve(string level, int times)
	{
		LevelManager.Instance.loadCommonResources().start(p => { }, () => { });
		if (times == 1)
		{
			Console.WriteLine(SolverApi.solveLevel(levelCode(level)).toJSON());
			return 0;
		}
		List<SolverLevelResult> results = null;
		SolverApi.solverLevelMultiple(levelCode(level), times, list => results = list);
		while (results == null)
		{
			EngineLoop.RunFrame();
		}
		Console.WriteLine(JSONArray.toArray(results));
		return 0;
	}

	static string levelCode(string level)
	{
		string[] parts = level.Split('#');
		string text = File.ReadAllText(parts[0]);
		return parts.Length > 1 ? new JSONObject(text).getObject("levels").getString(parts[1]) : text;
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
			Device.drag(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
			break;
		case "type":
			Device.type(words[1], string.Join(" ", words, 2, words.Length - 2));
			break;
		case "wait":
			Device.runSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "screen":
			Console.Write(Device.screen());
			break;
		case "mouse":
			Input.press(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "solver":
			solver(words);
			break;
		default:
			Console.WriteLine("! unknown command " + words[0]);
			break;
		}
	}

	static void solver(string[] words)
	{
		LevelManager.Instance.loadCommonResources().start(p => { }, () => { });
		switch (words[1])
		{
		case "open":
			SolverApi.openLevel(levelCode(words[2]));
			break;
		case "show":
			SolverApi.showSolver(levelCode(words[2]));
			break;
		case "table":
			Console.WriteLine(SolverApi.serializeTable());
			break;
		case "unlock":
			SolverApi.unlockAllCollections();
			break;
		case "collection":
			SolverApi.openCollection();
			break;
		case "init":
			SolverApi.init();
			break;
		default:
			Console.WriteLine("! unknown solver call " + words[1]);
			break;
		}
	}
}
