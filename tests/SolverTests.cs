using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class SolverTests
{
	[Fact]
	public void the_solver_wins_a_level_of_the_collection_within_its_moves()
	{
		int[] result = (int[])Isolated.run(typeof(SolverTests), nameof(solveFirstLevel));
		// A lost level counts 200 moves.
		Assert.InRange(result[0], 1, result[1]);
	}

	// As an outside caller: a level's JSON in, the rules registered, no sign-in.
	static int[] solveFirstLevel()
	{
		Game.reset();
		string level = new JSONObject(Resources.Load<TextAsset>("levels/collection_1").text).getObject("levels").getString("1");
		SolverLevelResult result = SolverApi.solveLevel(level);
		Assert.Empty(Debug.errors);
		return new[] { result.moves, new JSONObject(level).getInt("moves") };
	}
}
