/*
 * Runs the swipe-booster tutorial in four steps: activate the booster, pick cell (6,7), place it
 * on (6,6), then move (6,6) to (6,5) with (5,5) and (7,5) listed to clear. Animation ends and
 * booster uses call onAnimationEnd, which advances by the stored step and calls passed after step
 * 4. Step 2 can also advance when the shuffle core's click hook reports cell (6,7). on_cell_click
 * is the shared state between that hook and step 2, and step 3 clears it.
 */
using Match3;
using System.Collections.Generic;

public class LevelTutorial_BoosterSwipe : LevelTutorial
{
	private const string TutorialID = "14-Level";
	private const Booster BoosterID = Booster.Swipe;

	/// <summary>
	/// Callback for board clicks that the shuffle core's hook forwards to; null means clicks are
	/// ignored.
	/// </summary>
	private Core_Input.HookPointPtr on_cell_click;

	private LevelTutorial_BoosterSwipe(LevelScene scene) : base(TutorialID, scene)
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

		// Step 4, and any other step value, reaches the final else and passes.
		if(tutorial_status.getStep() == 1)
		{
			step2();
		} else if(tutorial_status.getStep() == 2)
		{
			step3();
		} else if(tutorial_status.getStep() == 3)
		{
			step4();
		} else
		{
			passed();
		}
	}

	/// <summary>
	/// Replaces the shuffle extension's hook_setClickPoint, so each call drops any earlier hook.
	/// Null points, or clicks while on_cell_click is unset, are ignored.
	/// </summary>
	private void addOnCellClickHook()
	{
		var shuffleCore = level_scene.manager.algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);

		shuffleCore.input.hook_setClickPoint = (point) => {
			if(point != null && on_cell_click != null)
			{
				on_cell_click(point);
			}
		};
	}

	private void step1()
	{
		// Using any booster counts as an animation end, so activating the swipe booster moves to
		// step 2.
		level_scene.signalBoosterUsed.AddListener((Booster arg0) => {
			onAnimationEnd();
		});

		level_scene.panel.boosterPanel.makeBoosterUnlimited(Booster.Swipe);
		level_scene.no_booster_tutorial = true;

		tutorial_status.startTutorial();
		
		var booster_pos = getCenterPosition(level_scene.panel.boosterPanel.getBoosterButton(Booster.Swipe).gameObject);

		// Offset up and to the left of the button: a centre at (200,-300) gives (120,-220).
		UnityEngine.Vector2 target_pos = booster_pos + new UnityEngine.Vector2(-80, 80);
		Tutorial tutorial = createCircleOverlay(booster_pos, 65, Translation._("When the level is complicated, you can use the Swipe Booster. Click on this button to activate it."), TutorialGirlPosition.Center, false,
		                                         60, true, true, 135, 100, target_pos);
		level_scene._animation.setHintInfo(null);
		level_scene.user_input.setOnlySwipePoints(new List<Point>());
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);
		showMoveOverlay(tutorial, null);
	}

	private void step2()
	{
		tutorial_status.moveToStep(2);

		// The hook is installed only when step 2 starts, so board clicks during step 1 are not
		// forwarded.
		addOnCellClickHook();

		var apply_point = new Point(6, 7);
		// Only a click on (6,7) advances; the callback clears itself first so a repeated click on
		// that cell does not run step3 again.
		on_cell_click = (point) => {
			if(point.x == apply_point.x && point.y == apply_point.y)
			{
				on_cell_click = null;
				step3();
			}
		};
		
		var move = new GameMove(apply_point, apply_point);
		
		var text = ProductId.getBoosterInfo(Booster.Swipe).usageDescription;
		
		var pointPosition = getPointPosition(apply_point);
		
		Tutorial tutorial = createMoveOverlay(text + " " + Translation._("Let's choose this cell!"), false, move, true,
		                                         TutorialGirlPosition.Bottom, true, -45, 100, pointPosition + new UnityEngine.Vector2(65, -65));
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);
		showMoveOverlay(tutorial, move);
	}

	private void step3()
	{
		// Clearing the callback here covers step 3 being reached through onAnimationEnd instead of
		// the cell click.
		on_cell_click = null;

		tutorial_status.moveToStep(3);
		
		var point = new Point(6, 6);
		var move = new GameMove(point, point);
		
		var pointPosition = getPointPosition(point);
		
		Tutorial tutorial = createMoveOverlay(Translation._("Then you should decide where to put the chosen fruit. You can choose only the nearby cell. Let's put this fruit here."), false, move, true,
		                                         TutorialGirlPosition.Bottom, true, -45, 100, pointPosition + new UnityEngine.Vector2(65, -65));
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);
		showMoveOverlay(tutorial, move);
	}

	private void step4()
	{
		tutorial_status.moveToStep(4);

		var fromPoint = new Point(6, 6);
		var toPoint = new Point(6, 5);;

		// The two side cells of the target row are listed to clear with the move from (6,6) to
		// (6,5).
		var pointsToClear = new List<Point>();
		pointsToClear.Add(new Point(5, 5));
		pointsToClear.Add(new Point(7, 5));
		var move = new GameMove(fromPoint, toPoint, pointsToClear, false, true);
		// This overlay passes only eight arguments and omits the offset position that the earlier
		// steps pass.
		Tutorial tutorial = createMoveOverlay(Translation._("Look! The Booster helped us. Now we can combine these fruits to create a detonation!"), false, move, true,
		                                      TutorialGirlPosition.Bottom, false, 0, 50);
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
		var t = new LevelTutorial_BoosterSwipe(scene);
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
