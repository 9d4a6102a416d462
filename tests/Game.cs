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
