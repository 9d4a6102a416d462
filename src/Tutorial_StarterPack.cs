/*
 * Points the player at the sale button before a given level while the StarterPack sale is active.
 * The static AlreadyShown flag limits it to once per running session. Starting waits a frame,
 * blocks the scene except the sale button and circles it. Skip or continue calls the runner's
 * callback and then ends; clicking the sale button ends without calling it.
 */
using UnityEngine;

public class Tutorial_StarterPack {
    static bool AlreadyShown = false;

    ChooseLevelScene scene;
    CallbackVoid callback;
    Tutorial tutorial;
    BlockGUI blockGUI;

    void onEnd() {
        if (tutorial != null)
            tutorial.hide();

        if (blockGUI != null)
            blockGUI.unblockGUI();

        // Removes the sale listener so later sale clicks do not run onEnd; this is skipped when
        // the scene or the button is already gone.
        if (scene != null && scene.saleButton != null)
            scene.saleButton.signalSaleClick.RemoveListener(onEnd);

        // Nulling the fields turns a repeated onEnd into a no-op, apart from setting the flag
        // again.
        tutorial = null;
        blockGUI = null;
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
        var saleButton = scene.saleButton;

        var center_position = LevelTutorial.getCenterPosition(scene, saleButton.gameObject);

        blockGUI = new BlockGUI(scene.gameObject);
        blockGUI.ignoreLayer(saleButton.gameObject);

        // The ellipse is 200 wide by 140 high, with the arrow offset 120 right and 120 down at -45
        // degrees.
        tutorial = LevelTutorial.createCircleOverlayStatic(scene, scene.levelTutorialCircle, center_position, 70, Translation._("There is a special offer for you. Try it!"), TutorialGirlPosition.Center, circleRadiusHorizontal: 100.0f, tutorialArrow: true, tutorialArrowAngle: -45f, tutorialArrowSize: 150f, tutorialArrowPosition: center_position + new Vector2(120, -120));
        tutorial.signalSkipTutorialClick.AddListener(onSkip);
        tutorial.signalContinueTutorialClick.AddListener(onSkip);

        saleButton.signalSaleClick.AddListener(onEnd);

        AlreadyShown = true;
    }

    static void startTutorial(ChooseLevelScene scene, CallbackVoid callback) {
        // start runs through EachSecond.onNextFrame rather than right away.
        EachSecond.onNextFrame(
            new Tutorial_StarterPack() { scene = scene, callback = callback }.start
        );
    }

    static bool isTimeForTutorial(int next_level, int tutorial_level) {
        if (AlreadyShown) {
            return false;
        }

        if (next_level == tutorial_level && SaleManager.Instance.isSaleActive("StarterPack")) {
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
