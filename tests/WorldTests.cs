/*
 * Checks the world map's tasks and scenes as a player reaches them. Some pairs of scenarios share
 * a data folder, so the second resumes the game the first saved. winThreeLevels earns nine stars,
 * which sweepTheTicketOffice spends on a task from the task pop-up. doAllButTheKiosk approves the
 * day's first tasks and starts the kiosk timer, which speedUpTheKiosk pays coins to finish.
 * clickToWalk presses the screen in the debug scene, and the backing test bakes sprites straight
 * into a mesh.
 */
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class WorldTests
{
	[Fact]
	public void a_player_with_stars_does_a_task_from_the_pop_up_and_the_world_changes()
	{
		string data = Isolated.newDataPath();
		Isolated.run(typeof(WorldTests), nameof(winThreeLevels), data);
		Isolated.run(typeof(WorldTests), nameof(sweepTheTicketOffice), data);
	}

	[Fact]
	public void the_days_last_task_finished_with_coins_brings_the_days_gift_and_the_next_day()
	{
		string data = Isolated.newDataPath();
		Isolated.run(typeof(WorldTests), nameof(doAllButTheKiosk), data);
		Isolated.run(typeof(WorldTests), nameof(speedUpTheKiosk), data);
	}

	[Fact]
	public void a_walk_debugger_click_in_the_debug_scene_walks_the_hero()
	{
		Isolated.run(typeof(WorldTests), nameof(clickToWalk));
	}

	[Fact]
	public void the_world_backing_baked_again_after_more_sprites_holds_all_of_them()
	{
		var go = new GameObject();
		IsoBacking backing = go.AddComponent<IsoBacking>();
		backing.meshRen = go.AddComponent<MeshRenderer>();
		backing.meshFilter = go.AddComponent<MeshFilter>();
		// Two sprites are baked in two passes; 8 vertices means four for each, so the second bake
		// kept the first sprite's quad.
		backing.bakeSprite(new Sprite(), Vector3.zero, false, false);
		backing.finishBaking();
		backing.bakeSprite(new Sprite(), Vector3.one, false, false);
		backing.finishBaking();
		Assert.Equal(8, backing.meshFilter.mesh.vertices.Length);
	}

	static void clickToWalk()
	{
		// Time runs as simulated frames, not wall-clock time.
		Device.realTime = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("WorldDebug");
		Device.runSeconds(1);
		Hero3D hero = Game.find<Hero3D>();
		// Presses the screen at point (100, 100), which must start the hero walking.
		Input.press(100, 100);
		Device.runSeconds(1);
		Assert.True(hero.walkContorller.isWalking);
		Assert.NotEqual(Vector3.zero, hero.walkContorller.isoTr.Position);
		Assert.Empty(Debug.errors);
	}

	// Three levels won with three stars each, through the game's own level results.
	static void winThreeLevels()
	{
		Game.toMap();
		for (int level = 1; level <= 3; level++)
		{
			LevelManager.Instance.setLevelScore(level, ApiLevel.MaxCoinsPerLevel);
		}
		EngineLoop.SendApplicationPause(true);
	}

	static void sweepTheTicketOffice()
	{
		Game.toMap();
		// Three levels at three stars each give 9 stars.
		Assert.Equal(9, TaskManager.Instance.getStarsQuantity());
		Assert.Contains("iso_0 <ticketoffice_leaves>", Device.screen());
		Device.click("taskIcon");
		Game.until(() => Game.find<TaskPopUp>() != null);
		Device.runSeconds(1);
		Device.click("doItButton#1");
		// The pop-up comes back when the task has played, with the task it opened.
		Game.until(() => Device.screen().Contains("Put up the zoo sign"));
		// The task costs one star (9 to 8), is stored with server id 2, and changes the ticket
		// office sprite from leaves to clean.
		Assert.Equal(2, Api.Instance.currentPlayer.getCompletedTaskById(1).serverId);
		Assert.Equal(8, TaskManager.Instance.getStarsQuantity());
		Assert.Contains("iso_0 <ticketoffice_clean>", Device.screen());
		Assert.Empty(Debug.errors);
	}

	// Day 1's other tasks done and the kiosk left on its ten-minute timer.
	static void doAllButTheKiosk()
	{
		winThreeLevels();
		for (int task = 1; task <= 3; task++)
		{
			// Tasks 1 to 3 are approved as done with server id 2 and end time 0.
			TaskManager.Instance.approveTask(task, 2, 0);
		}
		// Task 4, the kiosk, gets the timer server id and an end time 600 s from now.
		TaskManager.Instance.approveTask(4, TaskManager.TimerServerId, TaskManager.Instance.getTaskEndTime(600));
		EngineLoop.SendApplicationPause(true);
	}

	static void speedUpTheKiosk()
	{
		Game.toMap();
		Player player = Api.Instance.currentPlayer;
		// The coins before the speed-up, for the balance check below.
		int coins = player.coins;
		Device.click("timerBtn");
		Game.until(() => Game.find<SpeedUpPopUp>() != null);
		Device.click("speedUpButton");
		// The kiosk opens with a big dialog; its skip button takes each phrase on.
		Game.until(() => {
			if (Device.screen().Contains("buttonSkip"))
			{
				Device.click("buttonSkip");
			}
			Device.runSeconds(0.5f);
			return Game.find<CompleteDayPopUp>() != null;
		});
		Device.click("continueButton");
		// Waits for the new-day pop-up to appear and then to close.
		Game.until(() => Game.find<NewDayPopUp>() != null);
		Game.until(() => Game.find<NewDayPopUp>() == null);
		// The speed-up costs 10 coins and the day's gift adds 100.
		Assert.Equal(coins - 10 + 100, player.coins);
		Assert.Equal(1, player.finishedDay);
		Assert.Equal(2, TaskManager.Instance.getCurrentDayId());
		Assert.Contains("<kiosk_built>", Device.screen());
		Assert.DoesNotContain("fence_construction", Device.screen());
		Assert.Empty(Debug.errors);
	}
}
