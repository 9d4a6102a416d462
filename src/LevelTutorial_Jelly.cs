/*
 * Runs a two-step tutorial. The first step highlights a move. The second circles a board cell by
 * its point position. start blocks the UI and wires swipes and finished animations before step 1.
 * A finished animation at step 1 opens step 2, and one at step 2 calls passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_Jelly : LevelTutorial
{
	private const string TutorialID = "3-Level";

	private LevelTutorial_Jelly(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// Subscribed before step1 so the first move's animation is seen.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// Returns early after the tutorial has ended.
		if (ended) return;

		if (tutorial_status.getStep() == 1)
		{
			step2();
		}
		else
		if (tutorial_status.getStep() == 2)
		{
			passed();
		}
	}

	private void step1()
	{
		tutorial_status.startTutorial();

		// The move goes from (5,5) to (5,6). The listed (3,6) and (4,6) share the second
		// coordinate 6 with the target, on one side of it.
		GameMove move = new GameMove(new Point(5, 5), new Point(5, 6), new List<Point>() { new Point(3, 6), new Point(4, 6) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("We should collect the jam for the bear."), false, move, true, TutorialGirlPosition.Bottom);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// Step 2 makes the next finished animation end the tutorial.
		tutorial_status.moveToStep(2);

		// The circle is placed on board cell (4,2), converted to a screen position by
		// getPointPosition.
		Tutorial t = createCircleOverlay(getPointPosition(new Point(4, 2)), 230, Translation._("The bear named Teddy need more jam."), TutorialGirlPosition.UpperEdge, true, 150);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		// No move is shown in this step, so null is passed.
		showMoveOverlay(t, null);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_Jelly t = new LevelTutorial_Jelly(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
