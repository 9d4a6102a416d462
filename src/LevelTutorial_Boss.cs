/*
 * Runs a two-step tutorial about the level's boss aim: step1 circles the aim place and step2
 * circles the boss aims background. In step 1 the continue button calls onAnimationEnd directly,
 * which moves to step 2; in step 2 continue ends the tutorial through skip. The animation-finished
 * signal also advances step 1 to step 2 and passes step 2. It sets no booster flags, so it has
 * nothing to reset when it ends.
 */
using Match3;

public class LevelTutorial_Boss : LevelTutorial
{
	private const string TutorialID = "12-Level";

	private LevelTutorial_Boss(LevelScene scene) : base(TutorialID, scene)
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
		
		// The step stored in tutorial_status is 1 after startTutorial and 2 after moveToStep(2).
		if(tutorial_status.getStep() == 1)
		{
			step2();
		} else if(tutorial_status.getStep() == 2)
		{
			passed();
		}
	}
	
	private void step1()
	{
		tutorial_status.startTutorial();
		
		Tutorial tutorial = createCircleOverlay(getCenterPosition(level_scene.panel.aims.aimPlace.gameObject), 80,
		                                        Translation._("This monkey steals the key from the zoo keeper. We should return the key."),
		                                        TutorialGirlPosition.Center, true, 
		                                        100,
		                                        true, false); 
		tutorial.signalSkipTutorialClick.AddListener(skip);
		// Continue is routed to onAnimationEnd rather than skip so that it advances to step 2
		// instead of ending.
		tutorial.signalContinueTutorialClick.AddListener(onAnimationEnd);
		showMoveOverlay(tutorial, null);
	}

	private void step2()
	{
		tutorial_status.moveToStep(2);

		// The radius argument is 50 here compared with 80 in the first step.
		Tutorial tutorial = createCircleOverlay(getCenterPosition(level_scene.panel.aims.bossAimsBackground.gameObject), 50, Translation._("Let's throw this fruits and the monkey will run away!"),
		                                        TutorialGirlPosition.UpperEdge, true, 
		                                        60,
		                                        true, false); 
		// Both buttons end the tutorial through skip on this final step.
		tutorial.signalSkipTutorialClick.AddListener(skip);
		tutorial.signalContinueTutorialClick.AddListener(skip);
		showMoveOverlay(tutorial, null);
	}

	private static void startTutorial(LevelScene scene)
	{
		var t = new LevelTutorial_Boss(scene);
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
