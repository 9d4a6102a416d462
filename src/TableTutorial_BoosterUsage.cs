/*
 * Shows a table overlay that highlights the cells where a booster can be applied, with the
 * booster's usage text, and blocks the scene UI until hide is called. showUsageTutorial creates
 * and starts it in one step, and the ended flag turns repeated hide calls into no-ops.
 */
using UnityEngine;

public class TableTutorial_BoosterUsage {
    LevelScene _scene;
    Booster _booster;
    Tutorial _overlay;
    bool ended = false;

    void onEnd() {
        if (ended)
            return;
        ended = true;

        _scene.unblockUI();
        _overlay.hide();

        _scene = null;
        _overlay = null;
    }

    public void hide() {
        onEnd();
    }

    void start() {
        var available_points = _scene.manager.boosters.getPointsEligibleForBooster();
        _overlay = Tutorial.create(_scene, _scene.tutorialBoosterUsage);

        _overlay.tutorialText = ProductId.getBoosterInfo(_booster).usageDescription;
        _scene.prepareTutorialOverlay(_overlay.tableRenderer, available_points);
        _scene.blockUI();
    }

    static public TableTutorial_BoosterUsage showUsageTutorial(LevelScene scene, Booster booster_id) {

        var tutorial = new TableTutorial_BoosterUsage();

        tutorial._scene = scene;
        tutorial._booster = booster_id;
        tutorial.start();

        return tutorial;
    }

}
