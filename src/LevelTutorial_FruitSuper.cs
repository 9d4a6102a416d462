/*
 * Runs a two-step move tutorial. start blocks the UI, wires swipes to hideOverlay and finished
 * animations to onAnimationEnd, and shows step 1. A finished animation at step 1 opens step 2. A
 * finished animation at step 2 calls passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_FruitSuper : LevelTutorial
{
	private const string TutorialID = "5-Level";

	private LevelTutorial_FruitSuper(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// Hooked before step1 so the first move's animation triggers step 2.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// Ignores animations once the tutorial has ended.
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

		// The four listed cells, (0,3), (1,3), (3,3) and (4,3), plus the target (2,3) make five
		// cells sharing the second coordinate, with the target filling the middle gap.
		GameMove move = new GameMove(new Point(2, 4), new Point(2, 3),new List<Point>() { new Point(0, 3), new Point(1, 3), new Point(3, 3), new Point(4, 3) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("Look! Here are 5 fruits! Let's collect all of them!"), false, move, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// With step 2 stored, the next finished animation calls passed.
		tutorial_status.moveToStep(2);

		// This move ends on (2,3), the cell step 1 targeted. Unlike step 1, its list is empty and
		// its first flag is true.
		GameMove move2 = new GameMove(new Point(2, 2), new Point(2, 3), new List<Point>(), true, true);

		Tutorial t = createMoveOverlay(Translation._("Wonderful! You have created a magical fruit! We can try to combine it with other fruit."), false, move2, true, TutorialGirlPosition.UpperEdge);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move2);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_FruitSuper t = new LevelTutorial_FruitSuper(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
