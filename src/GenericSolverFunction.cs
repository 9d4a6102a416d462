/// <summary>
/// Scores a candidate move from its SolverMoveStatistics as the plain sum of four parts: aim and
/// order progress, special fruits created, layer changes and move-down terms. getMoveScore is the
/// function ConsoleSolver hands to SolverAlgorithm through MoveScoreCalculator, and SolverAlgorithm
/// compares moves by the resulting value. The weights are fixed constants, except for layer and
/// move-down weights, which come from each layer's or entry's own info. None of the parts is
/// normalised, so a part with large counts can outweigh the others.
/// </summary>
public class GenericSolverFunction
{
	const float AimsCompletedCoef = 0.5f;
	const float AimsCollectedCoef = 0.45f;
	const float CreateStripedFruit = 2f;
	const float CreateBombFruit = 2.5f;
	const float CreateSuperFruit = 5f;
	const float FruitCreatorCreateFruit = 1.5f;
	const float OtherFruitCreated = 1.5f;

	public static float getScoreForAims(SolverMoveStatistics stats)
	{
		var aimScore = 0f;
		var aimMaxScore = 0f;
		foreach (var aim in stats.aimStats)
		{
			// Each aim adds its collected-by-move count times its hardness. For example, 3 items
			// at hardness 2 add 6, which becomes 2.7 after the 0.45 weight.
			var aimScoreIterated = aim.collectedByMove * aim.aim.aimInfo.hardness;
			aimScore += aimScoreIterated;
			aimMaxScore += aimScoreIterated;
		}

		var finishedOrderScore = 0f;
		var orderMaximumScore = 0f;
		foreach (var order in stats.finishedOrders)
		{
			finishedOrderScore += order.aimInfo.hardness;
			orderMaximumScore += order.aimInfo.hardness;
		}

		foreach (var order in stats.tasks.aimParts)
		{
			if (order.remaining != 0)
			{
				orderMaximumScore += order.aimInfo.hardness;
				aimMaxScore += order.remaining * order.aimInfo.hardness;
			}
		}

		// For example, an aimScore of 6 plus one finished order of hardness 4 gives 6 * 0.45 + 4 *
		// 0.5 = 4.7.
		return aimScore * AimsCollectedCoef + finishedOrderScore * AimsCompletedCoef;
	}

	public static float getCreatedFruitsScore(SolverMoveStatistics stats)
	{
		var summaryScore = 0f;
		foreach (var f in stats.fruitCreated)
		{
			var type = f.Key;
			var count = f.Value;
			// Normal and unlisted types share the 1.5 weight, while bomb is 2.5, line is 2 and
			// super is 5. For example, 2 line fruits and 1 super fruit give 4 + 5 = 9.
			if (type == StandartFruitType.Normal)
			{
				summaryScore += count * OtherFruitCreated;
			} else if (type == StandartFruitType.Bomb)
			{
				summaryScore += count * CreateBombFruit;
			} else if (type == StandartFruitType.Line)
			{
				summaryScore += count * CreateStripedFruit;
			} else if (type == StandartFruitType.Super)
			{
				summaryScore += count * CreateSuperFruit;
			} else
			{
				summaryScore += count * OtherFruitCreated;
			}
		}
		return summaryScore;
	}
		
	public static float getLayersScore(SolverMoveStatistics stats)
	{
		var summaryScore = 0f;
		foreach (var l in stats.layersStats.Values)
		{
			var layer = l.layerInfo;
			// Each layer adds its create score per added count and its remove score per removed
			// count, and the signs come from the layer info.
			summaryScore += layer.solverScoreCreate * l.added + layer.solverScoreRemove * l.removed;
		}
		return summaryScore;
	}

	public static float getMoveDownScore(SolverMoveStatistics stats)
	{
		var summaryScore = 0f;
		foreach (var a in stats.moveDownStats.Values)
		{
			var info = a.info;
			// The average height, blocked and not-movable values are each weighted by that entry's
			// penalty constants, summed over all entries.
			summaryScore += a.averageHeight * info.HEIGHT_PENALTY
				+ a.averageBlocked * info.BLOCKED_PENALTY
				+ a.averageNotMovable * info.NOT_MOVED_PENALTY;
		}
		return summaryScore;
	}

	public static float getMoveScore(SolverMoveStatistics stats)
	{
		var summaryScore = 0f;

		var orderScore = getScoreForAims (stats);
		var fruitsScore = getCreatedFruitsScore (stats);
		var layersScore = getLayersScore (stats);
		var moveDownScore = getMoveDownScore (stats);

		summaryScore += orderScore;
		summaryScore += fruitsScore;
		summaryScore += layersScore;
		summaryScore += moveDownScore;

		return summaryScore;
	}
}
