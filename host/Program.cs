/*
 * The Unity player's part, as text: it creates the launch object, runs frames and takes typed
 * commands in place of the touch screen.
 *   click NAME     taps the last active object named NAME (a placeholder is named after its field)
 *   tap X Y        taps the board cell X,Y; drag X1 Y1 X2 Y2 swipes between two cells
 *   wait S         runs S seconds of frames
 *   screen         prints the active scenes: labels' text, [buttons] and sprites
 *   quit           pauses the game (which saves) and ends
 * Frames run at the player's pace (30 a second). The game server is the one at GAME_API_URL, by
 * default a port on this machine; where nothing answers there, the game plays offline.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

static class Program
{
	static Dictionary<string, string> _clicks;

	static int Main(string[] args)
	{
		Debug.echo = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		GameConfig.ApiUrl = Environment.GetEnvironmentVariable("GAME_API_URL") ?? "http://127.0.0.1:4545/g/zoogame";
		new GameObject("Launcher").AddComponent<Launcher>();
		runSeconds(1f);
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
			runSeconds(0.5f);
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
			click(find(words[1]));
			break;
		case "tap":
			tap(int.Parse(words[1]), int.Parse(words[2]));
			break;
		case "drag":
			tap(int.Parse(words[1]), int.Parse(words[2]));
			tap(int.Parse(words[3]), int.Parse(words[4]));
			break;
		case "wait":
			runSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "screen":
			Console.Write(screen());
			break;
		default:
			Console.WriteLine("! unknown command " + words[0]);
			break;
		}
	}

	static void runSeconds(float seconds)
	{
		for (float t = 0; t < seconds; t += EngineLoop.frameStep)
		{
			EngineLoop.RunFrame();
			System.Threading.Thread.Sleep((int)(EngineLoop.frameStep * 1000));
		}
	}

	static GameObject find(string name)
	{
		IList<GameObject> all = EngineLoop.allObjects;
		for (int i = all.Count - 1; i >= 0; i--)
		{
			if (all[i] != null && all[i].name == name && all[i].activeInHierarchy)
			{
				return all[i];
			}
		}
		throw new ArgumentException("no active object " + name);
	}

	/// <summary>
	/// What NGUI sends on a tap: the OnClick message, the button's own list, and the handlers the
	/// scenes wire in the inspector (inspector.json "clicks": component → method).
	/// </summary>
	static void click(GameObject go)
	{
		if (_clicks == null)
		{
			_clicks = new Dictionary<string, string>();
			var json = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(Resources.folder + "/inspector.json"));
			foreach (var pair in (Dictionary<string, object>)json["clicks"])
			{
				_clicks[pair.Key] = (string)pair.Value;
			}
		}
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
		{
			call(c, "OnClick");
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				string method;
				if (_clicks.TryGetValue(t.Name, out method))
				{
					call(c, method);
					break;
				}
			}
			UIButton button = c as UIButton;
			if (button != null && button.isEnabled)
			{
				EventDelegate.Execute(button.onClick);
			}
		}
	}

	static void call(object target, string method)
	{
		MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m != null)
		{
			m.Invoke(target, null);
		}
	}

	static void tap(int x, int y)
	{
		LevelScene scene = GameObject.FindObjectOfType<LevelScene>();
		if (scene == null)
		{
			throw new InvalidOperationException("no board");
		}
		scene.manager.input.click(new PointPtr(x, y));
	}

	static string screen()
	{
		var text = new StringBuilder();
		foreach (GameObject go in EngineLoop.allObjects)
		{
			if (go != null && go.transform.parent == null && go.activeInHierarchy && go.GetComponent<ISceneLayer>() != null)
			{
				text.AppendLine("== " + go.name);
				describe(go.transform, text, 1);
			}
		}
		return text.ToString();
	}

	// The component if the object has one; unlike GetComponent, it adds none to a placeholder.
	static T first<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	static void describe(Transform node, StringBuilder text, int depth)
	{
		foreach (Transform child in node)
		{
			GameObject go = child.gameObject;
			if (!go.activeSelf)
			{
				continue;
			}
			string line = "";
			UILabel label = first<UILabel>(go);
			if (label != null && label.text.Length > 0)
			{
				line += " \"" + label.text.Replace("\n", "|") + "\"";
			}
			GGButton gg = first<GGButton>(go);
			UIButton button = first<UIButton>(go);
			if (gg != null || button != null)
			{
				line += (button != null && !button.isEnabled) ? " [disabled]" : " [button]";
			}
			UI2DSprite sprite = first<UI2DSprite>(go);
			if (sprite != null && sprite.sprite2D != null && sprite.sprite2D.name.Length > 0)
			{
				line += " <" + sprite.sprite2D.name + ">";
			}
			if (line.Length > 0)
			{
				text.AppendLine(new string(' ', depth) + go.name + line);
			}
			describe(child, text, depth + 1);
		}
	}
}
