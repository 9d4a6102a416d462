/*
 * Picks which tutorial runs on the level map. At launch, the first entry in Tutorials whose check
 * passes for the player's next level runs as a mini-route. When a level is clicked, the first
 * starting-booster tutorial that matches the clicked level id is shown instead of the level popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChooseLevelTutorials
{
	static List<ChooseTutorialRunner> Tutorials = new List<ChooseTutorialRunner> {
		Tutorial_LevelClick.onBeforeLevel( 2 ),
		Tutorial_StarterPack.onBeforeLevel( 16 ),
		Tutorial_DailyBonus.onBeforeLevel( 8 ),
	};

	static List<ChooseTutorialRunner> StaringBoostersTutorials = new List<ChooseTutorialRunner> {
		StartingBoosters_Tutorial.onBeforeLevel( 18, Booster.Start_Super),
		StartingBoosters_Tutorial.onBeforeLevel( 23, Booster.Start_BombStripe),
		StartingBoosters_Tutorial.onBeforeLevel( 26, Booster.Start_Moves5),
	};

	/// <summary>
	/// Each wrap gets its own called flag, so only the first invocation of the returned delegate
	/// reaches fn.
	/// </summary>
	static CallbackVoid ensureOnlyOnce(CallbackVoid fn)
	{
		bool called = false;
		return delegate() {
			if(called)
				return;
			called = true;
			fn();
		};
	}

	static ChooseTutorialRunner getNextTutorial()
	{
		int level_id = LevelManager.Instance.playerNextLevel;
		// List order decides ties: the first entry whose check passes wins.
		foreach (ChooseTutorialRunner tutorial in Tutorials) {
			if(tutorial.isTimeForTutorial(level_id))
				return tutorial;
		}
		return null;
	}

	/// <summary>
	/// Returns true when a tutorial was started, so the caller skips opening the level popup.
	/// </summary>
	public static bool showLevelTutorial(ChooseLevelScene scene, int level_id)
	{
		foreach (ChooseTutorialRunner tutorial in StaringBoostersTutorials) {
			if(! tutorial.isTimeForTutorial(level_id))
				continue;
			tutorial.startTutorial(scene, delegate () {} );
			return true;
		}
		return false;
	} 

	static public void miniRoute( GameScene scene, MiniRouteParams args, CallbackVoid callback )
	{
		var tutorial = getNextTutorial();
		if(tutorial != null)
		{
			// The route callback is wrapped so a tutorial that completes more than once still
			// continues the route once.
			callback = ensureOnlyOnce(callback);
			tutorial.startTutorial(scene as ChooseLevelScene, callback);
		}
		else
		{
			callback();
		}
	}

}
