/*
 * SolverLevelResult carries one run's move count and score and writes them as JSON. SolverApi is a
 * static entry point that takes level JSON text. getLevelTask stores that text as level 999 of the
 * active collection, builds scene parameters without the task pop-up, and registers the level
 * background as a resource. From there the API opens the level, solves it once or several times in
 * a coroutine, or opens it with the interactive solver input. serializeTable reads the scene saved
 * by the last openLevelScene callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SolverLevelResult : JSONSupport
{
	public int moves;
	public int score;

	public override JSONObject toJSON ()
	{
		JSONObject obj = new JSONObject ();
		obj.set ("moves", moves);
		obj.set ("score", score);
		return obj;
	}
}

public class SolverApi {

	static LevelScene lastScene = null;

	static LevelScene.Params getLevelTask(string code)
	{
		JSONObject json = new JSONObject (code);
		Collection c = LevelManager.Instance.activeCollection;
		// Every call overwrites the same level 999 slot in the active collection.
		c.setLevelJSON (999, json);
		LevelInfo info = new LevelInfo (c, 999);
		LevelScene.Params param = new LevelScene.Params ();
		param.level = info;
		param.noTaskPopUp = true;
		c.levelResources.addFile (info.background);
		return param;
	}

	static void openLevelScene(LevelScene.Params args)
	{
		LevelScene.openSceneSync (args, delegate(LevelScene scene) {
			lastScene = scene;
		});
	}

	public static string serializeTable()
	{
		// lastScene is null until a scene opened through openLevelScene has run its callback.
		return lastScene.manager.serializeTable ();
	}

	public static void openLevel(string code)
	{
		LevelScene.Params args = getLevelTask (code);
		openLevelScene (args);
	}

	public static SolverLevelResult solveLevel(string code)
	{
		LevelScene.Params args = getLevelTask (code);
		var solver = new ConsoleSolver (args.level);
		return solver.solveOnce ();
	}

	static IEnumerator solverLevelMultipleAsync(string code, int times, CallbackSolverList callback)
	{
		LevelScene.Params args = getLevelTask (code);

		var result = new List<SolverLevelResult> ();

		for (int i = 0; i < times; i++) {
			// Each run gets a new ConsoleSolver on the same LevelInfo, and its constructor sets
			// the move limit to 100 again.
			var solver = new ConsoleSolver (args.level);
			result.Add(solver.solveOnce());

			// One frame passes between runs. With times 0, the callback gets an empty list.
			yield return 0;
		}

		callback (result);
	}

	public static void solverLevelMultiple(string code, int times, CallbackSolverList callback)
	{
		EachSecond.Instance.StartCoroutine (solverLevelMultipleAsync(code, times, callback));
	}

	public static void showSolver(string code)
	{
		LevelScene.Params args = getLevelTask (code);
		args.customInput = ConsoleSolver.getInteractiveInput ();
		openLevelScene (args);
	}

	public static void unlockAllCollections()
	{
		Player p = Api.Instance.currentPlayer;
		// Appends the value 1000 to the player's level list 1000 times.
		for (int i = 0; i < 1000; i++)
		{
			p.level.Add (1000);
		}
	}

	public static void openCollection()
	{
		LevelManager.Instance.openActiveCollection (null);
	}

	public static void init()
	{
		SolverWebGLBridge.init ();
	}
}
