/*
 * Two-stage guide on the level map. After a dialog, it blocks everything but the task icon and
 * circles it, and clicking the icon clears that overlay and opens the task pop-up. When a task
 * finishes, it blocks all but the play button and circles it; clicking play, continue or skip ends
 * the guide. WorldHerosController.isTurnedOff stays set from the task stage until onEnd. It runs
 * only for the given level once at least one star is owned, and never calls the runner's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// Promotes Task panel And then Play Button panels
public class Tutorial_LevelClick {
    ChooseLevelScene scene;
    Tutorial tutorial;
    BlockGUI blockGUI;

    /// <summary>
    /// Can run more than once, for example through both the play hook and continue. scene is
    /// null-checked because a later call finds it already cleared.
    /// </summary>
    void onEnd() {
        WorldHerosController.isTurnedOff = false;

        clearOverlays();
        if (scene != null) {
            // Clears both button hooks so later clicks behave normally.
            scene.taskIcon.hookOnClick = null;
            scene.playButton.hookOnClick = null;
        }
        scene = null;
    }

    void clearOverlays() {
        if (tutorial != null) {
            tutorial.hide();
            tutorial = null;
        }
        if (blockGUI != null) {
            blockGUI.unblockGUI();
            blockGUI = null;
        }
    }

    static bool isTimeForTutorial(int next_level, int tutorial_level) {
        if (next_level == tutorial_level) {
            return TaskManager.Instance.getStarsQuantity() >= 1;
        }
        return false;
    }

    void showTasksPopUp() {
        // we turn off this tutorial manually
        clearOverlays();

        var scene_ptr = scene;
        if (scene_ptr != null) {
            scene_ptr.noNextTaskPopUp = true;
        }

        // TaskIcon clears its hook after running it, so this runs on the first icon click only.
        TaskPopUp.showTasksPopUp(new TaskPopUp.Params { showTutorialArrow = true }, scene);
    }

    IEnumerator showLevelOverlay(Transform node) {

        yield return 0;
        yield return 0;

        var widget = node.gameObject.GetComponent<UIWidget>();
        Bounds bounds = widget.CalculateBounds(scene.transform);
        var center = new Vector2(bounds.center.x, bounds.center.y);
        // Radius is half the widget's width in scene space, and the circle uses 1.5 times that.
        // Example: width 100 gives radius 50 and a 150 by 150 clip region.
        var radius = bounds.extents.x;

        // The arrow sits up and to the left of the button, at 2 radii on each axis, pointing at
        // 135 degrees.
        tutorial = LevelTutorial.createCircleOverlayStatic(scene, scene.levelTutorialCircle, center, radius * 1.5f, Translation._("Let's click here to open the Level!"), TutorialGirlPosition.Center, showContinue: true, circleRadiusHorizontal: radius * 1.5f, tutorialArrow: true, tutorialArrowAngle: 135.0f, tutorialArrowSize: 150f, tutorialArrowPosition: center + new Vector2(-1f, 1f) * radius * 2);

        // The skip button is hidden here, but its listener is still attached.
        tutorial.content.skipButton.gameObject.SetActive(false);
        tutorial.signalSkipTutorialClick.AddListener(onEnd);
        tutorial.signalContinueTutorialClick.AddListener(onEnd);

        scene.playButton.hookOnClick = onEnd;
    }

    IEnumerator showTasksOverlay(Transform node) {

        yield return 0;
        yield return 0;

        var widget = node.gameObject.GetComponent<UIWidget>();
        Bounds bounds = widget.CalculateBounds(scene.transform);
        var center = new Vector2(bounds.center.x, bounds.center.y);
        var radius = bounds.extents.x;

        tutorial = LevelTutorial.createCircleOverlayStatic(scene, scene.levelTutorialCircle, center, radius * 1.5f, Translation._("Let's click here to view active tasks!"), TutorialGirlPosition.Center, circleRadiusHorizontal: radius * 1.5f, tutorialArrow: true, tutorialArrowAngle: 45f, tutorialArrowSize: 150f, tutorialArrowPosition: center + Vector2.one * radius * 2);

        tutorial.signalSkipTutorialClick.AddListener(onEnd);
        tutorial.signalContinueTutorialClick.AddListener(onEnd);

        scene.taskIcon.hookOnClick = showTasksPopUp;
        // Subscribes so that a finished task starts the play button stage.
        scene.actionViewer.signalOnTaskFinished.AddListener(onTaskFinished);
    }

    void onTaskFinished() {

        if (scene == null)
            return;
        
        // Unsubscribes so the second stage starts only once.
        scene.actionViewer.signalOnTaskFinished.RemoveListener(onTaskFinished);

        blockGUI = new BlockGUI(scene.gameObject);
        blockGUI.ignoreLayer(scene.playButton.gameObject);
        scene.StartCoroutine(showLevelOverlay(scene.playButton.transform));
    }

    void showTasksButton() {
        WorldHerosController.isTurnedOff = true;

        blockGUI = new BlockGUI(scene.gameObject);
        blockGUI.ignoreLayer(scene.taskIcon.gameObject);
        scene.StartCoroutine(showTasksOverlay(scene.taskIcon.transform));
        // Hides the task icon's own arrow while the overlay draws its own arrow.
        scene.taskIcon.arrow.gameObject.SetActive(false);
    }

    void start() {
        // Task 'sweep leaves'
        TutorialManager.showDialog(scene, "loc1-ticketoffice-sweepleaves", showTasksButton);
    }

    static void startTutorial(ChooseLevelScene scene) {
        EachSecond.onNextFrame(
            new Tutorial_LevelClick() { scene = scene }.start
        );
    }

    static public ChooseTutorialRunner onBeforeLevel(int level) {
        return new ChooseTutorialRunner(
            (ChooseLevelScene scene, CallbackVoid callback) => { startTutorial(scene); },
            (int next_level_id) => {
                return isTimeForTutorial(next_level_id, level);
            }
        );
    }
}
