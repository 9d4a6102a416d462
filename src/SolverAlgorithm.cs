/*
 * Chooses the solver's next move. It copies the manager's found moves and scores each one with the
 * calculator over the manager's move statistics. It then sorts them by score and picks at random
 * among the highest-scoring part. solver_quality sets how many of the moves above the lowest score
 * stay in that pool.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SolverAlgorithm
{
	public delegate void Callback(GameMove move);

	MoveScoreCalculator fn;

	List<GameMove> moves;

	ShuffleMatch3Core manager;

	float solver_quality;

	public SolverAlgorithm(MoveScoreCalculator calculator, float solver_quality)
	{
		fn = calculator;
		this.solver_quality = solver_quality;
	}

	void calculateMovesScore()
	{
		for (int i = 0; i < moves.Count; i++)
		{
			SolverMoveStatistics stats = manager.solver.getMoveStatistics (moves[i]);
			moves [i].scoreFloat = fn (stats);
		}
	}

	public GameMove getNextMove(ShuffleMatch3Core manager)
	{
		this.moves = new List<GameMove>(manager.findMoves.moves);
		this.manager = manager;

		// A single move is returned without being scored.
		if (this.moves.Count == 1)
		{
			return moves[0];
		}

		calculateMovesScore ();

		if (moves.Count == 0)
		{
			return null;
		}

		// The sort is ascending, so best holds the lowest score and worst the highest.
		moves.Sort(delegate(GameMove x, GameMove y)
			{
				return x.scoreFloat.CompareTo(y.scoreFloat);
			});

		var best = moves [0];
		var worst = moves [moves.Count - 1];
		if (best.scoreFloat == worst.scoreFloat)
		{
			return URandom.getArrayRandomElement<GameMove>(moves);
		}

		var movesWithBetter = new List<GameMove>();

		foreach (GameMove move in moves)
		{
			// Every move tied with the lowest score is dropped.
			if (move.scoreFloat != best.scoreFloat)
			{
				movesWithBetter.Add(move);
			}
		}

		// With quality 0.5, 9 remaining moves keep floor(4.5) = 4, and 3 remaining moves give
		// floor(1.5) = 1, which is raised to 2. A single remaining move keeps 1.
		int movesToLeave = Mathf.FloorToInt ((1 - solver_quality) * movesWithBetter.Count);
		if (movesToLeave < 2)
		{
			movesToLeave = Math.Min(2, movesWithBetter.Count);
		}
		// The range is taken from the end of the list, which holds the highest scores.
		var moveRange = movesWithBetter.GetRange (movesWithBetter.Count - movesToLeave, movesToLeave); // in O(n)
		var result = URandom.getArrayRandomElement<GameMove> (moveRange);

		GC.Collect ();

		return result;
	}
}
