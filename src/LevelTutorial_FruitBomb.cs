/*
 * Runs a two-step guided move tutorial on a level. start blocks the UI, hooks the swipe and
 * animation-finished signals, and shows the first highlighted move. Each board animation that
 * finishes advances the stored step: from 1 to step 2, then from 2 to passed. The single instance
 * is built only through the runner that Tutorial returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_FruitBomb : LevelTutorial
{
	/// <summary>
	/// Identifier handed to the base constructor.
	/// </summary>
	private const string TutorialID = "4-Level";

	private LevelTutorial_FruitBomb(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// These are registered before step1, so the first overlay hides on the player's first
		// swipe, and the step check runs once that move's animation ends.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// Once ended is set, later animations do nothing, so no step reopens and passed is not
		// reached twice.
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

		// The two cells differ by one in the first coordinate. (1,3) and (0,3) share the second
		// coordinate with (2,3), and (2,4) and (2,2) share its first coordinate.
		GameMove move = new GameMove(new Point(3, 3), new Point(2, 3), new List<Point>() { new Point(1, 3), new Point(0, 3), new Point(2, 4), new Point(2, 2) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("Let's create a figure from these fruits!"), false, move, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		// Continue is routed to skip as well, so either button ends the tutorial the same way.
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// Setting step 2 here makes the next finished animation reach passed.
		tutorial_status.moveToStep(2);

		GameMove move2 = new GameMove(new Point(3, 1), new Point(3, 2), new List<Point>() { new Point(2, 2), new Point(4, 2) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("Wonderful! Let's connect these fruits to create something special!"), false, move2, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move2);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_FruitBomb t = new LevelTutorial_FruitBomb(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		// Wraps the private static starter, so the runner decides when an instance is built and
		// started.
		return new LevelTutorialRunner(startTutorial);
	}
}
