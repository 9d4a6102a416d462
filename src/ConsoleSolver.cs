/*
 * Runs one solve of a level without player input and builds the solver-driven input used for
 * watched play. The constructor caps the level at 100 moves to match ConsoleInput's limit.
 * solveOnce builds a game with no boosters, attaches a ConsoleAnimation on a shared static
 * GameObject and a ConsoleInput on EachSecond's object, and starts it. It reads the result right
 * after startCalculations returns, so it relies on the non-interactive input finishing within that
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsoleSolver
{
	const float SolverQuality = 0.5f;

	LevelInfo level;

	public ConsoleSolver(LevelInfo level)
	{
		this.level = level;
		level.moves = 100;
	}

	static GameObject obj = new GameObject ();
	public static ConsoleInput getInteractiveInput()
	{
		ConsoleInput input = NGUITools.AddMissingComponent<ConsoleInput> (EachSecond.Instance.gameObject);
		SolverAlgorithm solver = new SolverAlgorithm (new MoveScoreCalculator (GenericSolverFunction.getMoveScore), SolverQuality);
		// The interactive input discards its result.
		input.resetInput (solver, true, delegate(SolverLevelResult result) {
			return;
		});
		return input;
	}

	public SolverLevelResult solveOnce()
	{
		ShuffleMatch3Core manager = ShuffleMatch3Core.createGame (level, new List<Booster> ());
		ConsoleAnimation animation = NGUITools.AddMissingComponent<ConsoleAnimation>(obj);
		animation.collectScore ();
		ConsoleInput input = NGUITools.AddMissingComponent<ConsoleInput> (EachSecond.Instance.gameObject);
		manager.gameRunner.setAnimation (animation);

		bool finished = false;
		SolverAlgorithm solver = new SolverAlgorithm (new MoveScoreCalculator (GenericSolverFunction.getMoveScore), SolverQuality);
		SolverLevelResult _result = null;
		// Only the first reported result is kept, and any later call returns early.
		input.resetInput (solver, false, delegate(SolverLevelResult result) {
			if (finished)
			{
				return;
			}
			finished = true;
			_result = result;
		});

		manager.algorithm.setUserInput (input);

		manager.startGame ();
		manager.gameRunner.startGame ();
		input.startCalculations ();

		// The score summed by the animation replaces the game-status score from endGame.
		_result.score = animation.score;

		Debug.LogWarning (_result.toJSON ());

		return _result;
	}
}
