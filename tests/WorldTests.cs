using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class WorldTests
{
	static void log(string s) { System.IO.File.AppendAllText("/tmp/h12/out.txt", s + "\n"); }

	[Fact]
	public void explore()
	{
		string data = Isolated.newDataPath();
		Isolated.run(typeof(WorldTests), nameof(win), data);
		Isolated.run(typeof(WorldTests), nameof(play), data);
	}

	static void toMap()
	{
		Debug.onLog += (t, m) => log("[" + t + "] " + m);
		Game.launch();
		Game.until(() => Game.find<SocialLogInPopUp>() != null);
		Device.click("skipButton");
		Game.until(() => Game.find<ChooseLevelScene>() != null && Game.find<LoadingScene>() == null);
		Device.runSeconds(1);
	}

	static void win()
	{
		toMap();
		log("WIN\n" + Device.screen());
		for (int i = 1; i <= 3; i++) LevelManager.Instance.setLevelScore(i, 150);
		EngineLoop.SendApplicationPause(true);
	}

	static void play()
	{
		toMap();
		Device.runSeconds(2);
		log("MAP stars=" + TaskManager.Instance.getStarsQuantity() + "\n" + Device.screen());
		foreach (var e in Debug.errors) log("ERR " + e);
		Device.click("taskIcon");
		Device.runSeconds(3);
		log("POPUP\n" + Device.screen());
		Device.click("doItButton");
		Device.runSeconds(3);
		log("AFTER\n" + Device.screen());
		foreach (var e in Debug.errors) log("ERR " + e);
	}
}
