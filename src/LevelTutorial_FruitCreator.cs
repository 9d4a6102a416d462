/*
 * Runs a one-step move tutorial. start blocks the UI, subscribes to swipes and finished
 * animations, and shows one highlighted move. The first board animation that finishes while the
 * stored step is 1 marks the tutorial passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_FruitCreator : LevelTutorial
{
	private const string TutorialID = "21-Level";

	private LevelTutorial_FruitCreator(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// After the tutorial has ended, further animation events have no effect.
		if (ended) return;

		if (tutorial_status.getStep() == 1)
		{
			passed();
		}
	}

	private void step1()
	{
		tutorial_status.startTutorial();

		// The trailing extra list holds a single cell, (4,4), which sits next to the starting cell
		// (3,4).
		GameMove move = new GameMove(
			new Point(3, 4), new Point(3, 3),
			new List<Point>() { new Point(2, 3), new Point(4, 3) },
			false, true,
			new List<Point>() { new Point(4, 4) });

		Tutorial t = createMoveOverlay(Translation._("In this basket grow up new strawberries. Collect fruits 3 times near to create new strawberry."), false, move, true, TutorialGirlPosition.Bottom);

		t.signalSkipTutorialClick.AddListener(skip);
		// Both the continue and the skip button lead to skip.
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_FruitCreator t = new LevelTutorial_FruitCreator(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
