/*
 * Runs the stripes-booster tutorial in two steps. step1 makes the stripes booster unlimited, sets
 * no_booster_tutorial and circles the booster button. step2 points a move overlay at cell (2,3).
 * Animation ends and booster uses both call onAnimationEnd, which moves from step 1 to step 2 and
 * then to passed. onEndAdditionalAction clears the no_booster_tutorial flag.
 */
using Match3;
using System.Collections.Generic;

public class LevelTutorial_BoosterStripes : LevelTutorial
{
	private const string TutorialID = "11-Level";
	private const Booster BoosterID = Booster.Stripes;

	private LevelTutorial_BoosterStripes(LevelScene scene) : base(TutorialID, scene)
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
		
		// The step number stored in tutorial_status decides what the next animation end does.
		if(tutorial_status.getStep() == 1)
		{
			step2();
		} else if(tutorial_status.getStep() == 2)
		{
			passed();
		}
	}

	private void step1()
	{
		// Using any booster counts as an animation end, so activating stripes moves from step 1 to
		// step 2.
		level_scene.signalBoosterUsed.AddListener((Booster arg0) => {
			onAnimationEnd();
		});

		level_scene.panel.boosterPanel.makeBoosterUnlimited(Booster.Stripes);
		level_scene.no_booster_tutorial = true;

		tutorial_status.startTutorial();

		var booster_pos = getCenterPosition(level_scene.panel.boosterPanel.getBoosterButton(Booster.Stripes).gameObject);

		// The last argument is the button centre shifted by (80,80).
		Tutorial tutorial = createCircleOverlay(booster_pos, 65, Translation._("We have something powerful! Let's click here to activate this booster!"),
		                                         TutorialGirlPosition.Center, false, 60, true, true, 45, 100, booster_pos + UnityEngine.Vector2.one * 80);
		level_scene._animation.setHintInfo(null);
		// An empty list is passed as the allowed swipe points while the booster button is the
		// focus.
		level_scene.user_input.setOnlySwipePoints(new List<Point>());
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);
		showMoveOverlay(tutorial, null);
	}

	private void step2()
	{
		tutorial_status.moveToStep(2);
		
		// The move's start and end are the same cell, (2,3).
		var point = new Point(2, 3);
		var move = new GameMove(point, point);

		var text = ProductId.getBoosterInfo(Booster.Stripes).usageDescription;

		var pointPosition = getPointPosition(point);
		
		// Unlike the first step, the last argument is shifted right and down, (65,-65), and the
		// angle argument is -45 instead of 45.
		Tutorial tutorial = createMoveOverlay(text + " " + Translation._("Let's try here!"), false, move, true,
		                                         TutorialGirlPosition.UpperEdge, true, -45, 100, pointPosition + new UnityEngine.Vector2(65, -65));
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);
		showMoveOverlay(tutorial, move);
	}

	protected override void onEndAdditionalAction()
	{
		level_scene.no_booster_tutorial = false;
	}

	private static void startTutorial(LevelScene scene)
	{
		var t = new LevelTutorial_BoosterStripes(scene);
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
