/*
 * Plays level scenarios from start to finish. Each static scenario runs through Isolated.run in a
 * fresh load context with its own data folder, and the [Fact] method checks what the scenario
 * returns. winLevelOne goes from launch, through the skipped sign-in and story, into level 1. It
 * plays that level by swiping, whenever the board is idle, the move that clears the most green
 * fruits, and then opens level 2 from the map. playFeatureLevel opens a board built from JSON
 * through SolverApi and makes one swipe, and loseWithoutMoves opens a 2x2 board and follows the
 * lose pop-up.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// <summary>
/// Every test class here is in the "game" collection, so xUnit runs them one after another instead
/// of in parallel.
/// </summary>
[Collection("game")]
public class LevelTests
{
	[Fact]
	public void a_new_player_wins_level_one_and_opens_level_two_from_the_map()
	{
		// winLevelOne returns the level screen's id label and the life count joined by a space, so
		// this expects the label -2- and four lives.
		Assert.Equal("-2- 4", Isolated.run(typeof(LevelTests), nameof(winLevelOne)));
	}

	static string winLevelOne()
	{
		// A fixed seed makes the board and the chosen moves repeat from run to run, which keeps
		// the asserted panel texts stable.
		Random.InitState(3);
		Game.launch();
		Game.until(() => Game.find<SocialLogInPopUp>() != null);
		Device.click("skipButton");
		// the story, the map and its welcome dialog; then the game opens level 1 itself
		Game.until(() => clickIfShown("buttonSkip") && Game.find<LevelScene>() != null && Game.find<LoadingScene>() == null);
		LevelScene scene = Game.find<LevelScene>();
		bool idle = true;
		// idle follows the animation signals, so a swipe is made only when no board animation is
		// playing.
		scene._animation.signalAnimationStarted.AddListener(() => idle = false);
		scene._animation.signalAnimationFinished.AddListener(() => idle = true);
		// the aim pop-up goes after the board has filled; the level's tutorial is skipped
		Game.until(() => Game.find<AimLevelPopUp>() == null && Game.find<Tutorial>() != null);
		Device.click("continueButton");
		var seen = new List<string>();
		while (Game.find<ChooseLevelScene>() == null)
		{
			// A swipe is made only when the board is idle, moves are left and the task is
			// unfinished; on other passes the loop just lets time run until the map comes back.
			if (idle && scene.manager.game_status.moves > 0 && !scene.manager.game_status.isTaskDone())
			{
				// Records the panel as moves/green-left, for example "20/10" before the first
				// swipe.
				seen.Add(scene.panel.labelMoves.text + "/" + scene.panel.aims.aimPlace.GetComponentInChildren<ScoreAim>().labelQuantity.text);
				GameMove move = aimMost(scene);
				// The first tap selects the fruit to move, and the second tap picks the cell it
				// goes to.
				Device.tap(move.swipe.x, move.swipe.y);
				Device.tap(move.to.x, move.to.y);
			}
			Device.runSeconds(0.1f);
		}
		// the moves and the green fruits still wanted, as the panel shows them before each swipe
		Assert.Equal("20/10", seen[0]);
		// The second swipe sees one move fewer: 19.
		Assert.StartsWith("19/", seen[1]);
		// At least one swipe saw fewer than 10 green fruits wanted, so the earlier swipes did
		// clear some aim fruits.
		Assert.Contains(seen, s => !s.EndsWith("/10"));
		Game.until(() => Game.find<LevelScene>() == null && Game.find<LoadingScene>() == null);
		Assert.Empty(Debug.errors);
		// Winning level 1 makes 2 the next level, both in the level manager and on the map's play
		// button.
		Assert.Equal(2, LevelManager.Instance.playerNextLevel);
		Assert.Equal("2", Device.find("playButton/labelLevelNumber").GetComponent<UILabel>().text);

		Device.click("playButton/button");
		Game.until(() => Game.find<LevelPopUp>() != null);
		Device.click("LevelPopUp/playButton");
		Game.until(() => Game.find<LevelScene>() != null && Game.find<LoadingScene>() == null);
		return Game.find<LevelScene>().panel.labelLevelId.text + " " + LifeManager.Instance.lifeQuantity;
	}

	[Fact]
	public void a_level_with_several_features_opens_in_the_level_screen_and_a_move_plays()
	{
		// playFeatureLevel returns the moves left, the jelly left and the jelly sprites left.
		int[] result = (int[])Isolated.run(typeof(LevelTests), nameof(playFeatureLevel));
		// One swipe out of 20 moves leaves 19.
		Assert.Equal(19, result[0]);
		// The jelly task starts at 12, so a value of 11 or lower means the swipe cleared at least
		// one jelly.
		Assert.InRange(result[1], 0, 11);
		// The jelly sprites on screen must match the jelly the task still counts.
		Assert.Equal(result[1], result[2]);
	}

	// Opened as `solver open` opens a level; one swipe on the jelly. The moves left, the jelly left, the jelly sprites left.
	static int[] playFeatureLevel()
	{
		Random.InitState(5);
		Game.launch();
		Game.until(() => Game.find<SocialLogInPopUp>() != null);
		// Common resources are loaded here, as Game.reset does, because this scenario opens a
		// level from the sign-in pop-up without reaching the map.
		LevelManager.Instance.loadCommonResources().start(p => { }, () => { });
		// A 6x6 board with 20 moves: jelly covers rows 0 and 1, which is 12 cells and matches the
		// Jelly quantity of 12; honey covers row 2, which is 6 cells and matches the Honey
		// quantity of 6.
		SolverApi.openLevel(Game.board(6, 6, 20, "{\"maxActive\":2,\"list\":[{\"task\":\"Jelly\",\"quantity\":12},{\"task\":\"Honey\",\"quantity\":6}]}",
			",\"jelly\":" + rows(0, 1) + ",\"honey\":" + rows(2, 2) + ",\"rock\":[[[0,5],2]],\"chocolate\":[[[1,5],1]],\"plate\":[[[[2,4],[3,4],[2,5],[3,5]],1]]" +
			",\"positiveFlying\":[[[4,4],1]],\"fruitCreator5\":[[[5,5],1]],\"collect1\":{\"probability\":1}"));
		Game.until(() => Game.find<LevelScene>() != null);
		LevelScene scene = Game.find<LevelScene>();
		Device.runSeconds(3);
		// Takes the first found move that detonates a cell in rows 0 or 1, where the jelly lies.
		GameMove move = scene.manager.findMoves.moves.Find(m => m.detonate.Exists(p => p.y < 2));
		Device.drag(move.swipe.x, move.swipe.y, move.to.x, move.to.y);
		Device.runSeconds(5);
		Assert.Empty(Debug.errors);
		int sprites = 0;
		// Counts the fruit zone's children whose names start with Jelly.
		foreach (Transform t in scene._animation.fruitZone.transform)
		{
			sprites += t.name.StartsWith("Jelly") ? 1 : 0;
		}
		// aimParts[0] is the first task in the level's list, Jelly.
		return new[] { scene.manager.game_status.moves, scene.manager.game_status.tasks.aimParts[0].remaining, sprites };
	}

	[Fact]
	public void a_board_without_moves_ends_through_the_lose_pop_ups_close_button()
	{
		Isolated.run(typeof(LevelTests), nameof(loseWithoutMoves));
	}

	static void loseWithoutMoves()
	{
		Game.toMap();
		// A 2x2 board with 10 moves and a task of 5 red fruits; the scenario then expects the lose
		// pop-up to appear without any swipe.
		SolverApi.openLevel(Game.board(2, 2, 10, "{\"maxActive\":1,\"list\":[{\"task\":\"AimFruits\",\"quantity\":5,\"taskTag\":\"Red\"}]}"));
		Game.until(() => Game.find<LoseLevelPopUp>() != null);
		Device.click("buttonClose");
		Game.until(() => Game.find<EndLevelScene>() != null);
		Assert.Empty(Debug.errors);
	}

	// A layer of one on each cell of rows from..to: [[[0,from],1],...].
	static string rows(int from, int to)
	{
		// Example: rows(0, 1) gives 12 entries, from [[0,0],1] to [[5,1],1]; the width of 6
		// matches the boards built here.
		var cells = new List<string>();
		for (int y = from; y <= to; y++)
		{
			for (int x = 0; x < 6; x++)
			{
				cells.Add("[[" + x + "," + y + "],1]");
			}
		}
		return "[" + string.Join(",", cells) + "]";
	}

	static bool clickIfShown(string name)
	{
		// A button that is not shown ends as an ArgumentException from Device.click, which is
		// ignored here.
		try
		{
			Device.click(name);
		}
		catch (System.ArgumentException)
		{
		}
		return true;
	}

	// The move that takes the most fruits of level 1's aim colour (green).
	static GameMove aimMost(LevelScene scene)
	{
		GameMove best = null;
		// most starts at -1, so the first move is taken even when it clears no green fruit.
		int most = -1;
		foreach (GameMove move in scene.manager.findMoves.moves)
		{
			// Counts the detonated cells whose fruit is green.
			int aim = move.detonate.FindAll(p => scene.manager.algorithm.table.getCell(p).fruit.color == StandartFruitColor.Green).Count;
			// A strict comparison keeps the earliest move among moves with equal counts.
			if (aim > most)
			{
				best = move;
				most = aim;
			}
		}
		return best;
	}
}
