/*
 * Plays a level with moves picked by a SolverAlgorithm and reports the move count and score
 * through the callback given to resetInput. Non-interactive runs make every move in one loop as
 * soon as tracking starts, while interactive runs make one move 1.5 seconds after each finished
 * swipe animation. A run ends on a win, a loss, 100 counted moves, a failed swipe, a missing
 * solver or no move found, and the ended flag then blocks further moves. nextMove and endGame read
 * the manager stored by setGameManager, so that call must come before play starts.
 */
using UnityEngine;

public class ConsoleInput : ShuffleMatch3Input
{
	SolverAlgorithm solver;
	bool interactive;

	CallbackSolver endGameCallback;

	int moves_made = 0;

	bool ended = false;
	bool started = false;

	ShuffleMatch3Core manager;

	public void resetInput(SolverAlgorithm solver, bool interactive, CallbackSolver endGameCallback)
	{
		this.solver = solver;
		this.interactive = interactive;
		this.endGameCallback = endGameCallback;

		moves_made = 0;
		ended = false;
		started = false;
	}

	public override void setGameManager (ShuffleMatch3Core manager)
	{
		this.manager = manager;
		manager.signalLoseNoMoves.AddListener (onLose);
		manager.signalLose.AddListener (onLose);
		manager.signalWin.AddListener (onWin);
	}

	public override void init (AnimationInterface animation)
	{
		animation.signalAnimationFinished.AddListener (onEndOfSwipe);
	}

	void onLose()
	{
		// A loss is recorded as 200 moves, above the 100 that a played-out run can reach.
		moves_made = 200;
		endGame ();
	}

	void onWin()
	{
		if (!interactive)
		{
			// The win comes inside the winning swipe, before startMoves counts it.
			moves_made++;
		}
		endGame ();
	}

	void onEndOfSwipe()
	{
		// Non-interactive runs ignore this signal because startMoves drives them.
		if (interactive)
		{
			// The first finished animation starts play instead of counting as a move.
			if (!started)
			{
				startTrackingTouch ();
				return;
			}

			moves_made++;
			if (moves_made >= 100)
			{
				endGame();
			} else {
				nextMoveInteractive ();
			}
		}
	}

	void startMoves()
	{
		// Each successful swipe counts one move, and the loop stops as soon as nextMove returns
		// false or the count reaches 100.
		while(nextMove ())
		{
			moves_made++;
			if (moves_made >= 100)
			{
				endGame ();
				break;
			}
		}
	}

	public void startCalculations()
	{
		if (!started)
		{
			startTrackingTouch ();
			return;
		}
	}

	void nextMoveInteractive()
	{
		EachSecond.waitSeconds (1.5f, delegate() {
			nextMove ();
		});
	}

	bool nextMove()
	{
		// Once ended, nextMove makes no move, which also ends the startMoves loop.
		if (ended)
		{
			return false;
		}

		if (solver != null)
		{
			GameMove move = solver.getNextMove (manager);
			if (move == null)
			{
				// When the solver finds no move, the run counts as a loss.
				onLose ();
				return false;
			}
			bool swipeResult = manager.swipe.swipe (move.swipe, move.to);
			if (!swipeResult)
			{
				endGame ();
				return false;
			}
			return true;
		} else
		{
			endGame ();
			return false;
		}
	}

	override public void startTrackingTouch ()
	{
		started = true;
		if (interactive)
		{
			nextMoveInteractive ();
		} else {
			startMoves ();
		}
	}

	void endGame()
	{
		ended = true;

		// The score is taken from the game status, and solveOnce later overwrites it with the
		// animation's summed score.
		SolverLevelResult result = new SolverLevelResult ();
		result.moves = moves_made;
		result.score = manager.game_status.score;
		endGameCallback (result);
	}
}
