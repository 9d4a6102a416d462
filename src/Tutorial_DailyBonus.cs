/*
 * Points the player at the daily bonus wheel button before a given level. The static AlreadyShown
 * flag limits it to once per running session. The check passes only for that level while a daily
 * bonus is available. Starting waits a frame, blocks the scene except the wheel button and circles
 * it. Skip or continue calls the runner's callback and then ends; clicking the wheel ends without
 * calling it.
 */
using UnityEngine;

public class Tutorial_DailyBonus {
    static bool AlreadyShown = false;

    ChooseLevelScene scene;
    CallbackVoid callback;
    Tutorial tutorial;
    BlockGUI blockGUI;
    GGButton button;

    void onEnd() {
        if (tutorial != null)
            tutorial.hide();

        if (blockGUI != null)
            blockGUI.unblockGUI();

        // Removes its own wheel listener so later clicks on the wheel do not run onEnd again.
        if (button != null) {
            button.signalOnClick.RemoveListener(onEnd);
            button = null;
        }

        callback = null;
        scene = null;
        AlreadyShown = true;
    }

    void onSkip() {
		// The callback runs before onEnd, because onEnd clears it.
		if (callback != null)
			callback();
        onEnd();
    }

    void start() {
        button = scene.wheelButton;

        var center_position = LevelTutorial.getCenterPosition(scene, button.gameObject);

        blockGUI = new BlockGUI(scene.gameObject);
        blockGUI.ignoreLayer(button.gameObject);

		// A radius of 70 both ways gives a 140 by 140 circle, with the arrow offset 120 right and
		// 120 down at -45 degrees.
		tutorial = LevelTutorial.createCircleOverlayStatic(scene, scene.levelTutorialCircle, center_position, 70, Translation._("Open the game every day to get prizes from the magic wheel!"), TutorialGirlPosition.Center, circleRadiusHorizontal: 70f, tutorialArrow: true, tutorialArrowAngle: -45f, tutorialArrowSize: 150f, tutorialArrowPosition: center_position + new Vector2(120, -120));
        tutorial.signalSkipTutorialClick.AddListener(onSkip);
        tutorial.signalContinueTutorialClick.AddListener(onSkip);

        button.signalOnClick.AddListener(onEnd);


        // The flag is static and kept in memory only, so it lasts for the running session.
        AlreadyShown = true;
    }

    static void startTutorial(ChooseLevelScene scene, CallbackVoid callback) {
        // The instance is created now, but start runs through EachSecond.onNextFrame.
        EachSecond.onNextFrame(
            new Tutorial_DailyBonus() { scene = scene, callback = callback }.start
        );
        
    }

    static bool isTimeForTutorial(int next_level, int tutorial_level) {
        if (AlreadyShown) {
            return false;
        }

        if (next_level == tutorial_level && DailyBonusManager.Instance.isDailyBonusTime()) {
            return true;
        }
        return false;
    }

    static public ChooseTutorialRunner onBeforeLevel(int level) {
        return new ChooseTutorialRunner(
            (ChooseLevelScene scene, CallbackVoid callback) => { startTutorial(scene, callback); },
            (int next_level_id) => {
                return isTimeForTutorial(next_level_id, level);
            }
        );
    }
}
