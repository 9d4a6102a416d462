/*
 * Guides a new player through the first session using static hooks that return true when they take
 * over navigation. If the next level is 1 at start, it shows the story popup, then the
 * level-choice scene, the welcome dialog and finally level 1. Winning level 1 returns the player
 * to the active collection. Other checks decide when to show the play or tasks arrows, and
 * finishing a task either opens a name-change popup or raises a signal.
 */
using UnityEngine;

public class TutorialManager
{
    static public SignalVoid signalOnTaskFinished = new SignalVoid();

    static public bool redirectOnLevelWin(int level_id)
    {
        if (level_id == 1)
        {
            LevelManager.Instance.openActiveCollection(new ChooseLevelScene.Params());
            return true;
        }
        return false;
    }

    static void showGameStoryPopUp(CallbackVoid callback)
    {
        GameStoryPopUp.create(GameScene.activeScene, (popup) => {
            popup.signalOnClose.AddListener(() => {
                callback();
			});
        });
    }

    static public void showDialog(ChooseLevelScene scene, string id, CallbackVoid callback)
    {
        // The welcome is marked as made even when the dialog is missing, so the flag is set
        // whichever path follows.
        ZookeeperHero3D.isWelcomeMade = true;
        SerDialog dialog = WorldHolder.Instance.dialogs.getDialog(id);
        if (dialog == null)
        {
            callback();
            return;
        }
        // Heroes are turned off for the dialog and turned back on only in its completion callback,
        // so a dialog that never completes leaves them off.
        WorldHerosController.isTurnedOff = true;

        EachSecond.onNextFrame(() => {
            scene.dialogViewer.startDialog(dialog, (success) => {
                WorldHerosController.isTurnedOff = false;
                callback();
            });
        });
    }

    static void showWelcomeDialog(ChooseLevelScene scene, CallbackVoid callback)
    {
        showDialog(scene, "welcome-intro", callback);
    }

    static void openFirstLevel()
    {
        LevelInfo level = LevelManager.Instance.getLevelById(1);
        LevelScene.openScene(new LevelScene.Params() { level = level });
    }

    static void onFirstLaunch()
    {
        showGameStoryPopUp(() => {
            var params_ = new ChooseLevelScene.Params();
            params_.collection = LevelManager.Instance.activeCollection;
            ZookeeperHero3D.isWelcomeMade = true;
            ChooseLevelScene.openScene(params_, (scene) => {
                showWelcomeDialog(scene, () => {
                    openFirstLevel();
                });
            });
        });
    }

    static public bool redirectOnStart()
    {
        if (LevelManager.Instance.playerNextLevel == 1)
        {
            onFirstLaunch();
            return true;
        }
        return false;
    }

    static public bool isTimeToShowPlayArrow()
    {
        if (TaskManager.Instance.getStarsQuantity() == 0 && LevelManager.Instance.playerNextLevel < 5)
            return true;
        return false;
    }

    static public bool isTimeToShowTasksArrow()
    {
        // Returns true for players below level 5 once the play arrow is no longer due, which here
        // means after they have earned at least one star.
        if (!isTimeToShowPlayArrow() && LevelManager.Instance.playerNextLevel < 5)
            return true;
        return false;
    }

    static public void onTaskFinished(SerTask task)
    {
        if (task.taskId == 3)
        {
            ChangePlayerNamePopUp.createPopUp(GameScene.activeScene);
        }
        else
        {
            signalOnTaskFinished.Invoke();
        }
    }
}
