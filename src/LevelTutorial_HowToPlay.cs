/*
 * Runs a two-step tutorial. Step 1 shows a highlighted move, and step 2 circles the panel's aim
 * place instead of a move. start blocks the UI and subscribes to swipes and finished animations
 * before showing step 1. Each finished animation advances the stored step, and step 2 ends in
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTutorial_HowToPlay : LevelTutorial
{
	private const string TutorialID = "1-Level";

	private LevelTutorial_HowToPlay(LevelScene scene) : base(TutorialID, scene)
	{
	}

	private void start()
	{
		// блокируем UI
		level_scene.blockUI();

		// слушаем события
		level_scene.manager.signalSwipe.AddListener(hideOverlay);
		// Registered ahead of step1 so the first move is observed.
		level_scene._animation.signalAnimationFinished.AddListener(onAnimationEnd);

		step1();
	}

	private void onAnimationEnd()
	{
		// Animations after the tutorial has ended are ignored.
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

		// The move goes from (2,5) to (2,4). The listed (0,4) and (1,4) share the second
		// coordinate 4 with the target.
		GameMove move = new GameMove(new Point(2, 5), new Point(2, 4), new List<Point>() { new Point(0, 4), new Point(1, 4) }, false, true);

		Tutorial t = createMoveOverlay(Translation._("Help me to collect these green apples!"), false, move, true, TutorialGirlPosition.Bottom);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		showMoveOverlay(t, move);
	}

	private void step2()
	{
		// Step 2 is stored, so the next finished animation calls passed.
		tutorial_status.moveToStep(2);

		// The circle is centred on the aim place object's centre position, taken from the scene
		// panel.
		Tutorial t = createCircleOverlay(getCenterPosition(level_scene.panel.aims.aimPlace.gameObject), 230, Translation._("You should complete all orders"), TutorialGirlPosition.Center, true, 100);

		t.signalSkipTutorialClick.AddListener(skip);
		t.signalContinueTutorialClick.AddListener(skip);

		// Passes null because this step shows no move.
		showMoveOverlay(t, null);
	}

	// Tutorial запускает метод.
	private static void startTutorial(LevelScene scene)
	{
		LevelTutorial_HowToPlay t = new LevelTutorial_HowToPlay(scene);
		t.start();
	}

	public static LevelTutorialRunner Tutorial()
	{
		return new LevelTutorialRunner(startTutorial);
	}
}
