// Test helpers: a fresh engine stand-in per test, the match-three rules registered once, levels made from JSON.
using System.Collections.Generic;
using UnityEngine;

namespace GameTests;

static class Game
{
	static readonly object _lock = new object();

	public static void reset()
	{
		EngineLoop.Reset();
		Random.InitState(7);
		lock (_lock)
		{
			LevelManager.Instance.loadCommonResources().start(p => { }, () => { });
		}
	}

	// Starts the game as the player's device does, with the game server at a port where nothing answers.
	public static void launch()
	{
		Device.realTime = false;
		var socket = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		socket.Start();
		GameConfig.ApiUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)socket.LocalEndpoint).Port + GameConfig.ProductionEndpoint;
		socket.Stop();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Launch");
	}

	// Runs frames until the condition holds; time passes for real too, for the network's answers.
	public static void until(System.Func<bool> condition, float seconds = 60)
	{
		var watch = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			if (watch.Elapsed.TotalSeconds > seconds)
			{
				throw new System.TimeoutException("the game never got there:\n" + Device.screen());
			}
			EngineLoop.RunFrame();
			System.Threading.Thread.Sleep(1);
		}
	}

	// Starts the game and skips the sign-in to the map; the first levels won, when asked, as the level results do it.
	public static void toMap(int wonLevels = 0, string server = null)
	{
		launch();
		if (server != null)
		{
			GameConfig.ApiUrl = server;
		}
		until(() => find<SocialLogInPopUp>() != null);
		Device.click("skipButton");
		until(() => find<ChooseLevelScene>() != null && find<LoadingScene>() == null);
		for (int level = 1; level <= wonLevels; level++)
		{
			LevelManager.Instance.setLevelScore(level, ApiLevel.MaxCoinsPerLevel);
		}
		Device.runSeconds(1);
	}

	public static T find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	public static LevelInfo level(string json)
	{
		Collection c = new Collection(new CollectionShort(1, "Africa", 1, 1));
		c.setLevelJSON(1, new JSONObject(json));
		return c.getLevel(1);
	}

	public static string board(int w, int h, int moves, string tasks, string extra = "")
	{
		var rows = new List<string>();
		for (int y = 0; y < h; y++)
		{
			rows.Add("[" + string.Join(",", new string('1', w).ToCharArray()) + "]");
		}
		return "{\"size\":[" + w + "," + h + "],\"moves\":" + moves + ",\"score\":[50,100,150],\"background\":\"bg1\",\"table\":[" +
			string.Join(",", rows) + "],\"fruits\":[\"Green\",\"Yellow\",\"Violet\",\"Orange\",\"Red\"],\"tasks\":" + tasks + extra + "}";
	}
}
