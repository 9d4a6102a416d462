/*
 * Runs a two-step tutorial on a level. start blocks the UI, connects swipes to hideOverlay and
 * finished animations to onAnimationEnd, then shows a highlighted move. The first finished
 * animation opens a second step that circles a board cell. The next finished animation calls
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_TaskAnimals : LevelTutorial
{
	private const string TutorialID = "45-Level";

	private LevelTutorial_TaskAnimals(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// Connected before step1, so the first move's animation advances to step 2.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// Once ended, animation events stop driving steps.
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

		// The trailing list covers every cell with first coordinate 3 from 0 to 8 except (3,3),
		// which already sits in the neighbour list. Note that (3,4) comes before (3,5) in this
		// order.
		GameMove move = new GameMove(
			new Point(2, 4), new Point(2, 3), 
			new List<Point>() { new Point(1, 3), new Point(3, 3)},
			false, true,
			new List<Point>() { new Point(3, 8), new Point(3,7), new Point(3,6), new Point(3,4), new Point(3,5), new Point(3,2), new Point(3,1), new Point(3,0) });

		Tutorial t = createMoveOverlay(Translation._("You should move animal down to the ball"), false, move, true, TutorialGirlPosition.Top);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// Storing step 2 routes the next finished animation to passed.
		tutorial_status.moveToStep(2);

		// The circle is placed on board cell (4,8).
		Tutorial t = createCircleOverlay(getPointPosition(new Point(4, 8)), 200, Translation._("There are some more animals! You should move all them down!"), TutorialGirlPosition.Bottom, true, 170);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		// This step shows no move.
		showMoveOverlay(t, null);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_TaskAnimals t = new LevelTutorial_TaskAnimals(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
