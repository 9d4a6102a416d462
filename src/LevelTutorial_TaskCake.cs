/*
 * Runs a one-step move tutorial. start blocks the UI, hooks swipes to hideOverlay and finished
 * animations to onAnimationEnd, and shows one highlighted move. The first finished animation while
 * the stored step is 1 marks the tutorial passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_TaskCake : LevelTutorial
{
	private const string TutorialID = "7-Level";

	private LevelTutorial_TaskCake(LevelScene scene) : base(TutorialID, scene)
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
		// Animations after the tutorial has ended are ignored.
		if (ended) return;

		if (tutorial_status.getStep() == 1)
		{
			passed();
		}
	}

	private void step1()
	{
		tutorial_status.startTutorial();

		// The move goes from (2,6) to (2,5). The trailing list holds (1,4), (2,4) and (3,4), the
		// cells with second coordinate 4 beside the target's coordinate 5.
		GameMove move = new GameMove(
			new Point(2, 6), new Point(2, 5),
			new List<Point>() { new Point(1, 5), new Point(3, 5) },
			false, true,
			new List<Point>() { new Point(1, 4), new Point(2, 4), new Point(3, 4)});

		Tutorial t = createMoveOverlay(Translation._("We need a ship for our trip! Let's collect all the ships!"), false, move, true, TutorialGirlPosition.Bottom);

		t.signalSkipTutorialClick.AddListener(skip);
		// Either button ends the tutorial through skip.
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_TaskCake t = new LevelTutorial_TaskCake(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
