/*
 * Shows a short timed message about the level's main aim, then closes itself. createPopUp opens
 * the prefab and runs init before handing the popup to the caller. init picks the text from the
 * end status and starts a coroutine that calls close after 2.2 seconds. close raises signalOnClose
 * at most once and then hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimLevelPopUp : PopUp
{
    #region Controls

    [Header("AimLevelPopUp config")]
    public CandyLabel description;
    public UI2DSprite aimLevelIcon;

    #endregion Controls

    private Params _params;
    /// <summary>
    /// Guards notifyOnClose so listeners of signalOnClose are invoked only once per popup.
    /// </summary>
    private bool close_emited = false;

    private void init(Params args)
    {
        _params = args;

        string description_text = string.Empty;

        AimPart mainAim = _params.level.tasks.getGeneralAimInfo();

        // Quit gets a fixed message and WinLevel gets the aim's win text; every other status falls
        // back to the aim's description.
        if(_params.status == LevelEndType.Quit)
        {
            description_text = Translation._("You pressed the quit button");
        }
        else
        if (_params.status == LevelEndType.WinLevel)
        {
            description_text = Translation._(mainAim.aimInfo.winText);
        }
        else
        {
            description_text = Translation._(mainAim.aimInfo.description);
        }

        description.text = description_text;

        // On a win the icon keeps whatever sprite the prefab already has; otherwise it becomes the
        // flag of the level's collection.
        if(_params.status != LevelEndType.WinLevel)
        {
            aimLevelIcon.sprite2D = LevelManager.Instance.getCollectionFlag(_params.level.collection.id);
        }

        StartCoroutine(waitAndClose(2.2f));
    }

    private System.Collections.IEnumerator waitAndClose(float animation_time)
    {
        yield return new WaitForSeconds(animation_time);
        close();
    }

    private void close()
    {
        // Skips when hideStarted is already set, so a second close neither hides nor notifies
        // again.
        if (hideStarted) return;

        notifyOnClose();

        hide();
    }

    private void notifyOnClose()
    {
        if (close_emited) return;

        close_emited = true;

        signalOnClose.Invoke();
    }

    #region Parameters

    public class Params
    {
        public LevelInfo level;
        public LevelEndType status;

        public Params(LevelInfo level, LevelEndType status)
        {
            this.level = level;
            this.status = status;
        }
    }

    #endregion Parameters

    #region New API

    public static void createPopUp(GameScene parent, Params args, Callback<AimLevelPopUp> callback)
    {
        openPopUp<AimLevelPopUp>(parent, "AimLevelPopUp", delegate (AimLevelPopUp popup)
        {
            popup.init(args);
            callback(popup);
        });
    }

    #endregion New API

}
