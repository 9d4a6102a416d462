using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class LevelTests
{
	[Fact]
	public void a_new_player_wins_level_one_and_opens_level_two_from_the_map()
	{
		Assert.Equal("-2- 4", Isolated.run(typeof(LevelTests), nameof(winLevelOne)));
	}

	static string winLevelOne()
	{
		Random.InitState(3);
		Game.launch();
		Game.until(() => Game.find<SocialLogInPopUp>() != null);
		Device.click("skipButton");
		// the story, the map and its welcome dialog; then the game opens level 1 itself
		Game.until(() => clickIfShown("buttonSkip") && Game.find<LevelScene>() != null && Game.find<LoadingScene>() == null);
		LevelScene scene = Game.find<LevelScene>();
		bool idle = true;
		scene._animation.signalAnimationStarted.AddListener(() => idle = false);
		scene._animation.signalAnimationFinished.AddListener(() => idle = true);
		// the aim pop-up goes after the board has filled; the level's tutorial is skipped
		Game.until(() => Game.find<AimLevelPopUp>() == null && Game.find<Tutorial>() != null);
		Device.click("continueButton");
		var seen = new List<string>();
		while (Game.find<ChooseLevelScene>() == null)
		{
			if (idle && scene.manager.game_status.moves > 0 && !scene.manager.game_status.isTaskDone())
			{
				seen.Add(scene.panel.labelMoves.text + "/" + scene.panel.aims.aimPlace.GetComponentInChildren<ScoreAim>().labelQuantity.text);
				GameMove move = aimMost(scene);
				Device.tap(move.swipe.x, move.swipe.y);
				Device.tap(move.to.x, move.to.y);
			}
			Device.runSeconds(0.1f);
		}
		// the moves and the green fruits still wanted, as the panel shows them before each swipe
		Assert.Equal("20/10", seen[0]);
		Assert.StartsWith("19/", seen[1]);
		Assert.Contains(seen, s => !s.EndsWith("/10"));
		Game.until(() => Game.find<LevelScene>() == null && Game.find<LoadingScene>() == null);
		Assert.Empty(Debug.errors);
		Assert.Equal(2, LevelManager.Instance.playerNextLevel);
		Assert.Equal("2", Device.find("playButton/labelLevelNumber").GetComponent<UILabel>().text);

		Device.click("playButton/button");
		Game.until(() => Game.find<LevelPopUp>() != null);
		Device.click("LevelPopUp/playButton");
		Game.until(() => Game.find<LevelScene>() != null && Game.find<LoadingScene>() == null);
		return Game.find<LevelScene>().panel.labelLevelId.text + " " + LifeManager.Instance.lifeQuantity;
	}

	static bool clickIfShown(string name)
	{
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
		int most = -1;
		foreach (GameMove move in scene.manager.findMoves.moves)
		{
			int aim = move.detonate.FindAll(p => scene.manager.algorithm.table.getCell(p).fruit.color == StandartFruitColor.Green).Count;
			if (aim > most)
			{
				best = move;
				most = aim;
			}
		}
		return best;
	}
}
