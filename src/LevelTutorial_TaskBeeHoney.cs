/*
 * Runs a two-step move tutorial in which both moves end on cell (1,4). start blocks the UI, hides
 * the overlay on swipe, and advances on finished animations. A finished animation at step 1 shows
 * step 2, and one at step 2 calls passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_TaskBeeHoney : LevelTutorial
{
	private const string TutorialID = "28-Level";

	private LevelTutorial_TaskBeeHoney(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// Subscribed before step1 so the first move's animation is caught.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// No step changes after the tutorial has ended.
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

		// The move goes from (1,3) to (1,4), with (0,4) and (2,4) on either side of the target.
		// The trailing list argument is given explicitly as null.
		GameMove move = new GameMove(new Point(1, 3), new Point(1, 4), 
			new List<Point>() { new Point(0, 4), new Point(2, 4) }, false, true,
			null);

		Tutorial t = createMoveOverlay(Translation._("The bear is hungry. He would like some honey. Let's create honey."), false, move, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		// Continue also ends the tutorial through skip.
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// Step 2 means the next finished animation calls passed.
		tutorial_status.moveToStep(2);

		// This move comes from (1,5), the opposite side of (1,4) from step 1's (1,3), and it uses
		// the same neighbours.
		GameMove move = new GameMove(new Point(1, 5), new Point(1, 4),
			new List<Point>() { new Point(0, 4), new Point(2, 4)}, false, true, null);

		Tutorial t = createMoveOverlay(Translation._("Now you can collect honey for the bear."), false, move, true, TutorialGirlPosition.Bottom);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_TaskBeeHoney t = new LevelTutorial_TaskBeeHoney(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
