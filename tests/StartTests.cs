/*
 * Checks start-up as a new player with no game server answering. startToMap reaches the map and
 * returns the player's id and creation time; the test runs it twice on one data folder, so
 * matching results show that the second start found the saved player. adIconOnTheMap checks that
 * the map's ad icon ends up inactive.
 */
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class StartTests
{
	[Fact]
	public void a_new_player_reaches_the_map_offline_and_comes_back_to_it()
	{
		string data = Isolated.newDataPath();
		string first = (string)Isolated.run(typeof(StartTests), nameof(startToMap), data);
		string second = (string)Isolated.run(typeof(StartTests), nameof(startToMap), data);
		Assert.Equal(first, second);
	}

	// No ad network answers: the map's ad icon asks for its banner, gets none and hides.
	[Fact]
	public void the_maps_ad_icon_hides_when_no_ad_loads()
	{
		Isolated.run(typeof(StartTests), nameof(adIconOnTheMap));
	}

	static void adIconOnTheMap()
	{
		Game.toMap();
		// GetComponentInChildren(true) also finds the icon when it is inactive, so activeSelf can
		// be checked.
		Assert.False(Game.find<ChooseLevelScene>().gameObject.GetComponentInChildren<DiscoverNativeAd>(true).gameObject.activeSelf);
		Assert.Empty(Debug.errors);
	}

	static string startToMap()
	{
		Game.toMap();
		Assert.Equal("1", Device.find("playButton/labelLevelNumber").GetComponent<UILabel>().text);
		Assert.Empty(Debug.errors);
		// The pause lets the game save the player for the second run in this folder.
		EngineLoop.SendApplicationPause(true);
		Player player = Api.Instance.currentPlayer;
		return player.playerId + " created " + player.created;
	}
}
