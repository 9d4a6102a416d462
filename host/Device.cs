/*
 * The touch screen of the player's device, for the host's commands and the tests: taps objects and
 * board cells, lets time pass and reads the screen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Device
{
	static Dictionary<string, string> _clicks;

	// Frames run at the player's pace: 30 a second of real time.
	public static bool realTime = true;

	public static void runSeconds(float seconds)
	{
		for (float t = 0; t < seconds; t += EngineLoop.frameStep)
		{
			EngineLoop.RunFrame();
			System.Threading.Thread.Sleep(realTime ? (int)(EngineLoop.frameStep * 1000) : 0);
		}
	}

	// NAME, or a path's end such as "playButton/button"; "#N" picks the Nth such object, in the order made.
	public static GameObject find(string name)
	{
		int n = 0;
		int hash = name.LastIndexOf('#');
		if (hash > 0)
		{
			n = int.Parse(name.Substring(hash + 1)) - 1;
			name = name.Substring(0, hash);
		}
		var found = new List<GameObject>();
		foreach (GameObject go in EngineLoop.allObjects)
		{
			if (go != null && go.activeInHierarchy && hasPath(go.transform, name.Split('/')))
			{
				found.Add(go);
			}
		}
		if (found.Count == 0 || n >= found.Count)
		{
			throw new ArgumentException("no active object " + name);
		}
		return hash > 0 ? found[n] : found[found.Count - 1];
	}

	static bool hasPath(Transform node, string[] path)
	{
		for (int i = path.Length - 1; i >= 0; i--, node = node.parent)
		{
			if (node == null || node.name != path[i])
			{
				return false;
			}
		}
		return true;
	}

	public static void click(string name)
	{
		click(find(name));
	}

	/// <summary>
	/// What NGUI sends on a tap: the OnClick message, and the handlers the scenes wire in the
	/// inspector (inspector.json "clicks": component → method). A disabled button takes no tap.
	/// </summary>
	static void click(GameObject go)
	{
		UIButton button = first<UIButton>(go);
		if (button != null && !button.isEnabled)
		{
			return;
		}
		if (_clicks == null)
		{
			_clicks = new Dictionary<string, string>();
			var json = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(Resources.folder + "/inspector.json"));
			foreach (var pair in (Dictionary<string, object>)json["clicks"])
			{
				_clicks[pair.Key] = (string)pair.Value;
			}
		}
		// A world object: what IsoInput does with a tap that hits its collider.
		Isometry.IsoTransform iso = first<Isometry.IsoTransform>(go);
		if (iso != null)
		{
			iso.handleClick();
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
		}
	}

	static void call(object target, string method, params object[] args)
	{
		MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType()), null);
		if (m != null)
		{
			m.Invoke(target, args);
		}
	}

	// Text typed on the device's keyboard into a text field.
	public static void type(string name, string text)
	{
		first<UIInput>(find(name)).value = text;
	}

	// A touch on the board: NGUI hands MouseInput the touch's world point and OnPress/OnDrag, as a
	// finger's press on a cell and its release on the same cell (a tap) or on another (a swipe).
	public static void tap(int x, int y)
	{
		drag(x, y, x, y);
	}

	public static void drag(int x1, int y1, int x2, int y2)
	{
		LevelScene scene = GameObject.FindObjectOfType<LevelScene>();
		if (scene == null)
		{
			throw new InvalidOperationException("no board");
		}
		touch(scene, x1, y1);
		call(scene.user_input, "OnPress", true);
		if (x2 != x1 || y2 != y1)
		{
			touch(scene, x2, y2);
			call(scene.user_input, "OnDrag", Vector2.zero);
		}
		call(scene.user_input, "OnPress", false);
	}

	static void touch(LevelScene scene, int x, int y)
	{
		BasicAnimation board = scene._animation;
		Vector2 node = board.table_info.direction_modifier(new Vector2(x, y));
		Vector3 local = new Vector3((node.x + 0.5f) * board.cell_size, (node.y + 0.5f) * board.cell_size, 0);
		UICamera.lastWorldPosition = scene.user_input.transform.TransformPoint(local);
	}

	public static string screen()
	{
		var text = new StringBuilder();
		foreach (GameObject go in EngineLoop.allObjects)
		{
			if (go != null && go.transform.parent == null && go.activeInHierarchy && go.GetComponent<ISceneLayer>() != null)
			{
				text.AppendLine("== " + go.name);
				text.Append(describe(go.transform, 1));
				LevelScene level = go.GetComponent<LevelScene>();
				if (level != null && level.manager != null && level.manager.algorithm != null)
				{
					text.Append(board(level.manager.algorithm.table));
				}
			}
		}
		return text.ToString();
	}

	// The board as the player sees it, top row first: each cell's colour, type and direction initials
	// (R red, RLH red horizontal line, RB red bomb), "." where there is no fruit; tap X Y names a cell.
	static string board(Table table)
	{
		var text = new StringBuilder(" board\n");
		for (int y = table.height - 1; y >= 0; y--)
		{
			text.Append("  " + y + " ");
			for (int x = 0; x < table.width; x++)
			{
				Cell cell = table.getCell(new Point(x, y));
				string name = "";
				if (cell != null && cell.fruit != null)
				{
					foreach (object part in Fruit.serializeText(cell.fruit).root)
					{
						name += part.ToString()[0];
					}
				}
				text.Append((name.Length > 0 ? name : ".").PadRight(4));
			}
			text.AppendLine();
		}
		text.Append("    ");
		for (int x = 0; x < table.width; x++)
		{
			text.Append(x.ToString().PadRight(4));
		}
		return text.AppendLine().ToString();
	}

	// The component if the object has one; unlike GetComponent, it adds none to a placeholder.
	static T first<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	// The active children that show something, or hold something that does, with their names.
	static string describe(Transform node, int depth)
	{
		var text = new StringBuilder();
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
			UIButton button = first<UIButton>(go);
			if (first<GGButton>(go) != null || button != null)
			{
				line += (button != null && !button.isEnabled) ? " [disabled]" : " [button]";
			}
			UI2DSprite sprite = first<UI2DSprite>(go);
			if (sprite != null && sprite.sprite2D != null && sprite.sprite2D.name.Length > 0)
			{
				line += " <" + sprite.sprite2D.name + ">";
			}
			SpriteRenderer world = first<SpriteRenderer>(go);
			if (world != null && world.enabled && world.sprite != null && world.sprite.name.Length > 0)
			{
				line += " <" + world.sprite.name + ">";
			}
			string inner = describe(child, depth + 1);
			if (line.Length > 0 || inner.Length > 0)
			{
				text.AppendLine(new string(' ', depth) + go.name + line);
				text.Append(inner);
			}
		}
		return text.ToString();
	}
}
