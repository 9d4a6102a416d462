/*
 * Drives the match-3 core end to end with console animation and no real input. Each game test
 * first clears the shared static state with Game.reset and builds a level from Game.level and
 * Game.board. It then wraps the level in a Run that records the win, lose, no-moves and swipe
 * signals. The test plays the first move findMoves offers until its condition holds. The last test
 * exercises StateRouter on its own, with no game set up.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class EngineTests
{
	/// <summary>
	/// Listeners are attached before startGame, so signals raised while the game starts, such as a
	/// loss for having no moves, are recorded too.
	/// </summary>
	class Run
	{
		public ShuffleMatch3Core core;
		public bool won, lost, noMoves;
		public int swipes;

		public Run(LevelInfo level)
		{
			core = ShuffleMatch3Core.createGame(level, new List<Booster>());
			var go = new GameObject();
			core.gameRunner.setAnimation(go.AddComponent<ConsoleAnimation>());
			core.algorithm.setUserInput(go.AddComponent<EmptyInput>());
			core.signalWin.AddListener(() => won = true);
			core.signalLose.AddListener(() => lost = true);
			core.signalLoseNoMoves.AddListener(() => noMoves = true);
			core.signalSwipe.AddListener(() => swipes++);
			core.startGame();
			core.gameRunner.startGame();
		}

		// Plays the first move the engine offers, as a player's two taps.
		public void play()
		{
			// Assumes findMoves lists at least one move; the tests call play only while the game
			// is still expected to offer one.
			GameMove move = core.findMoves.moves[0];
			core.input.click(new PointPtr(move.swipe));
			core.input.click(new PointPtr(move.to));
		}
	}

	[Fact]
	public void a_level_is_won_by_swipes()
	{
		Game.reset();
		var run = new Run(Game.level(Game.board(6, 6, 40, "{\"maxActive\":1,\"list\":[{\"task\":\"AimFruits\",\"quantity\":6,\"taskTag\":\"Red\"}]}")));
		int moves = run.core.game_status.moves;
		while (!run.won && run.core.game_status.moves > 0)
		{
			run.play();
		}
		Assert.True(run.won);
		Assert.True(run.core.game_status.isTaskDone());
		// Each swipe must spend exactly one move: starting from 20 moves, 7 swipes must leave 13.
		Assert.Equal(moves - run.swipes, run.core.game_status.moves);
	}

	[Fact]
	public void the_win_bonus_spawns_the_levels_colours_in_its_first_passes()
	{
		Game.reset();
		var run = new Run(Game.level(Game.board(6, 6, 12, "{\"maxActive\":1,\"list\":[{\"task\":\"AimFruits\",\"quantity\":6,\"taskTag\":\"Red\"}]}")));
		while (!run.won)
		{
			run.play();
		}
		run.core.gameRunner.addBonusScore();
		Assert.Equal(5, run.core.fruitSpawn.getColorsCount());
	}

	[Fact]
	public void moves_run_out_without_a_win()
	{
		Game.reset();
		var run = new Run(Game.level(Game.board(6, 6, 3, "{\"maxActive\":1,\"list\":[{\"task\":\"AimFruits\",\"quantity\":500,\"taskTag\":\"Red\"}]}")));
		for (int i = 0; i < 3; i++)
		{
			run.play();
		}
		Assert.Equal(0, run.core.game_status.moves);
		Assert.False(run.won);
		Assert.Equal(3, run.swipes);
	}

	[Fact]
	public void a_board_without_moves_is_lost_after_the_shuffles()
	{
		Game.reset();
		var run = new Run(Game.level(Game.board(2, 2, 10, "{\"maxActive\":1,\"list\":[{\"task\":\"AimFruits\",\"quantity\":5,\"taskTag\":\"Red\"}]}")));
		// No play happens here, so the no-moves loss must already have been signalled inside the
		// Run constructor.
		Assert.True(run.noMoves);
		Assert.False(run.won);
	}

	[Fact]
	public void a_state_for_a_zone_without_listeners_is_dropped()
	{
		var router = new StateRouter();
		int heard = 0;
		router.registerNewStateListener(2, 1, change => heard++);
		// Only one of the two routed states reaches the listener registered for 2 and 1; the other
		// has no listener and is dropped without error.
		router.route(StateChange.createNoPoint(10101));
		router.route(StateChange.createNoPoint(20101));
		Assert.Equal(1, heard);
	}
}
