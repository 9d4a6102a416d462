/*
 * Runs a two-step move tutorial. start blocks the UI, listens for swipes to hide the overlay and
 * for finished animations to advance, then shows step 1. The first finished animation moves to
 * step 2, and the next one marks the tutorial passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_FruitLine : LevelTutorial
{
	private const string TutorialID = "2-Level";

	private LevelTutorial_FruitLine(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// Subscribed before step1 so the first swipe and its animation are caught.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// An ended tutorial ignores later animations.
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

		// The move goes from (2,3) to (2,2). The listed (0,2), (1,2) and (3,2) share the second
		// coordinate 2 with the target, so together with it they make four cells.
		GameMove move = new GameMove(new Point(2, 3), new Point(2, 2), new List<Point>() { new Point(0, 2), new Point(1, 2), new Point(3, 2) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("Let's connect these 4 fruits together."), false, move, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		// Continue also calls skip.
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// Step becomes 2, so the following finished animation calls passed.
		tutorial_status.moveToStep(2);

		// The target (2,1) sits between the listed (2,0) and (2,2).
		GameMove move2 = new GameMove(new Point(3, 1), new Point(2, 1), new List<Point>() { new Point(2, 0), new Point(2, 2) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("Wow! We have created something special! Let's try to collect this fruit!"), false, move2, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move2);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_FruitLine t = new LevelTutorial_FruitLine(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
