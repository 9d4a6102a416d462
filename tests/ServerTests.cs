// The game server stand-in, through the game's own client: sign in online, queue pending actions, send them
// with /play/update_me/, and find the same player on both sides.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class ServerTests
{
	[Fact]
	public void pending_actions_reach_the_server_and_both_sides_agree()
	{
		// Runs in its own load context with a fresh data folder, so sign-in creates a new player.
		Isolated.run(typeof(ServerTests), nameof(signInAndSync));
	}

	static void signInAndSync()
	{
		// Resets the engine and loads common resources without launching any scene.
		Game.reset();
		// The server's state file lives in this scenario's own data folder.
		string file = Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "server.json");
		GameServer server = GameServer.start(0, file);
		try
		{
			GameConfig.ApiUrl = server.url;
			bool signedIn = false;
			// The auth callback sets signedIn, and until runs frames until it does.
			new ApiLoading(null, null).performApiAuth(() => signedIn = true);
			Game.until(() => signedIn);
			Assert.True(ApiOnline.isOnline);
			string id = Api.Instance.currentPlayer.playerId;
			Assert.NotNull(server.getPlayer(id));

			// Queued actions change the client's player at once, to 90 coins here, while the
			// server still stores 0 until the queue is flushed.
			ApiPendingActions.Instance.addAction(new LevelPassedAction(new ScoreData { level = 0, score = 120, playerId = id }));
			ApiPendingActions.Instance.addAction(new UseCoinsAction { coins = 30 });
			Assert.Equal(90, Api.Instance.currentPlayer.coins);
			Assert.Equal(0, server.getPlayer(id).coins);

			bool replied = false;
			// signalPlayerUpdated marks the server's reply to the flush.
			Api.Instance.signalPlayerUpdated.AddListener(p => replied = true);
			ApiPendingActions.Instance.flush();
			Game.until(() => replied);

			Player stored = server.getPlayer(id);
			Player client = Api.Instance.currentPlayer;
			Assert.Equal(90, stored.coins);
			Assert.Equal(stored.coins, client.coins);
			// The stored level list holds the score 120 at level index 0, as the first action sent
			// it.
			Assert.Equal(new List<int> { 120 }, stored.level);
			Assert.Equal(stored.level, client.level);
			Assert.Equal(stored.launch, client.launch);
		}
		finally
		{
			// Stopped in finally so that a failed assertion does not leave the server running.
			server.stop();
		}
	}
}
