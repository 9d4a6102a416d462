/*
 * Runs the shuffle-booster tutorial in one step: it makes the shuffle booster unlimited, sets
 * no_booster_tutorial and circles the booster button. The first animation end or booster use after
 * that calls passed. onEndAdditionalAction clears the no_booster_tutorial flag.
 */
using Match3;
using System.Collections.Generic;

public class LevelTutorial_BoosterShuffle : LevelTutorial
{
	private const string TutorialID = "17-Level";
	private const Booster BoosterID = Booster.Shuffle;

	private LevelTutorial_BoosterShuffle(LevelScene scene) : base(TutorialID, scene)
	{

	}

	private void start()
	{
		level_scene.blockUI();
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);
		step1();
	}

	private void onAnimationEnd()
	{
		if(ended)
		{
			return;
		}
		
		// Only step 1 exists, so the next animation end or booster use finishes the tutorial.
		if(tutorial_status.getStep() == 1)
		{
			passed();
		}
	}

	private void step1()
	{
		// Using any booster goes through onAnimationEnd and passes the tutorial.
		level_scene.signalBoosterUsed.AddListener((Booster arg0) => {
			onAnimationEnd();
		});

		level_scene.panel.boosterPanel.makeBoosterUnlimited(Booster.Shuffle);
		level_scene.no_booster_tutorial = true;

		tutorial_status.startTutorial();
		
		var booster_pos = getCenterPosition(level_scene.panel.boosterPanel.getBoosterButton(Booster.Shuffle).gameObject);

		// Offset up and to the left of the button: a centre at (200,-300) gives (120,-220).
		UnityEngine.Vector2 target_pos = booster_pos + new UnityEngine.Vector2(-80, 80);
		Tutorial tutorial = createCircleOverlay(booster_pos, 65, Translation._("I have another booster for you. You can shuffle the fruits on the table anytime."),
		                                        TutorialGirlPosition.Center, false, 60, false, true, 135, 100, target_pos);
		level_scene._animation.setHintInfo(null);
		// An empty list is passed as the allowed swipe points while the booster button is the
		// focus.
		level_scene.user_input.setOnlySwipePoints(new List<Point>());
		// Both the skip and the continue button end the tutorial through skip.
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(tutorial, null);
	}

	protected override void onEndAdditionalAction()
	{
		level_scene.no_booster_tutorial = false;
	}

	private static void startTutorial(LevelScene scene)
	{
		var t = new LevelTutorial_BoosterShuffle(scene);
		t.start();
	}
	
	/// <summary>
	/// Returns a runner holding startTutorial, which builds an instance and calls start.
	/// </summary>
	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
