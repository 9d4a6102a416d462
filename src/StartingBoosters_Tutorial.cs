/*
 * Teaches a starting booster on the level-choosing screen before a given level. onBeforeLevel's
 * check passes only for that level while the booster's persisted flag is still 0. Starting opens
 * the level pop-up in tutorial mode, blocks everything except the booster's button and circles
 * that button. onEnd hides the overlay, unblocks input, calls any pending callback once and writes
 * the flag. It is reached by clicking that booster, by continue or skip, or by failing to start.
 */
using UnityEngine;

public class StartingBoosters_Tutorial {
    LevelInfo level_info;
    ChooseLevelScene scene;
    Booster booster;
    CallbackVoid callback;
    Tutorial tutorial;
    BlockGUI blockGUI;
    bool ended;

    void onEnd() {
        if (ended)
            return;
        ended = true;

        if (tutorial != null)
            tutorial.hide();

        if (blockGUI != null)
            blockGUI.unblockGUI();

        if (callback != null)
            callback();
        callback = null;
        scene = null;

        KeyValue.writeInt(TutorialID(booster), 1);
    }

    /// <summary>
    /// The flag is written as soon as the pop-up opens, so closing it some other way still counts
    /// as shown.
    /// </summary>
    void onPopUpOpened(LevelPopUp pop_up) {
        KeyValue.writeInt(TutorialID(booster), 1);

        var panel = pop_up.startingBoosterPanel;
        if (panel != null) {
            panel.uncheckAll();
            var button = panel.getBoosterButton(booster);

            if (button != null) {
                // The constructor blocks the scene and blockLayer blocks the pop-up as well.
                // Re-enabling the button subtree then leaves it clickable.
                blockGUI = new BlockGUI(scene.gameObject);
                blockGUI.blockLayer(pop_up.gameObject);
                blockGUI.ignoreLayer(button.gameObject);

                // Once the overlay is actually shown, the callback is dropped, so onEnd will not
                // call it.
                callback = null;
                
                var center_position = LevelTutorial.getCenterPosition(scene, button.gameObject);

                tutorial = LevelTutorial.createCircleOverlayStatic(pop_up, scene.levelTutorialCircle, center_position, 65, 
					BoosterManager.Instance.getBoosterDescription (booster).description,
					TutorialGirlPosition.UpperEdge, circleRadiusHorizontal: 60, tutorialArrow: true, tutorialArrowAngle: 45, tutorialArrowSize: 100, tutorialArrowPosition: center_position + Vector2.one*80);

                // Clicks on other boosters are ignored; only the booster being taught ends the
                // tutorial.
                button.signalOnClick.AddListener((arg0) => {
                    if (arg0 == booster) {
                        onEnd();
                    }
                });

                tutorial.signalContinueTutorialClick.AddListener(onEnd);
                tutorial.signalSkipTutorialClick.AddListener(onEnd);
            }

        }
    }

    void start() {
        // If none of the booster is owned, the tutorial ends at once: the callback runs and the
        // flag is written.
        if (BoosterManager.Instance.getBoosterQuantity(booster) == 0) {
            onEnd();
            return;
        }
        {
            var _params = new LevelPopUp.Params();
            _params.tutorialMode = true;
            // If the pop-up cannot be opened, the tutorial ends immediately so the callback still
            // runs.
            if (!scene.openLevelPopUp(level_info.levelId, _params, onPopUpOpened)) {
                onEnd();
            }
        }
    }
    
    static string TutorialID(Booster booster) {
        // The key includes the booster's numeric value, so each booster has its own flag.
        return "Tut-Starting-Booster-" + ((int)booster);
    }

    static bool isTimeForTutorial(int next_level, int tutorial_level, Booster booster) {
        if (next_level == tutorial_level) {
            return KeyValue.readInt(TutorialID(booster), 0) == 0;
        }
        return false;
    }
    
    static void startTutorial(ChooseLevelScene scene, Booster booster, int level, CallbackVoid callback) {
        var info = LevelManager.Instance.getLevelById(level);
        // For an unknown level, the callback runs directly and no instance is created.
        if (info == null) {
            callback();
            return;
        }
        new StartingBoosters_Tutorial() { booster = booster, callback = callback, level_info = info, scene = scene }.start();
    }

    static public ChooseTutorialRunner onBeforeLevel(int level, Booster booster) {
        return new ChooseTutorialRunner(
            (ChooseLevelScene scene, CallbackVoid callback) => { startTutorial(scene, booster, level, callback); },
            (int next_level_id) => {
                return isTimeForTutorial(next_level_id, level, booster);
            }
        );
    }

}
