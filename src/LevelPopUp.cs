/*
 * Shows the level card before play and after a win, loss or quit, with the level goal, starting
 * boosters and one action button. init sets the title, then initDesign picks a layout from the end
 * type. It builds the booster panel where boosters may be used, fills the goal board and wires the
 * button for that mode. Play and Retry first spend the selected boosters through
 * useSelectedBoosters, and only then raise their signal and hide; Next starts a share route.
 * Activating a booster on the panel swaps the goal board to that booster's text and icon, and
 * deactivating one restores the level goal.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPopUp : PopUp
{
    #region Parameters

    /// <summary>
    /// Receives the boosters that ended up in use, empty when none were applied.
    /// </summary>
    private delegate void CallbackUsedBoosters(List<Booster> boosters);

    public class Params
    {
        public LevelInfo level;
        public LevelEndType mode;
        public bool showTutorialArrow;
        public bool tutorialMode;
    }

    public enum Mode
    {
        /// <summary>
        /// These values map one-to-one to LevelEndType in initDesign, with None becoming OpenLevel.
        /// </summary>
        OpenLevel = 0,
        LoseLevel,
        WinLevel,
        Quit,
    }

    [System.Serializable]
    public class Layout : MultipleLayouts< Mode > {}

    #endregion

    #region Control

    [Header( "LevelPopUp Common config" )]
    public StartingBoosterPanel startingBoosterPanel;
    public Transform           transformStartingBooster;
    public Transform           tutorialArrow;

    [Header( "Mode OpenLevel config" )]
    public UI2DSprite          openAimIcon;
    public CandyLabel          openAimTitle;
    public CandyLabel          openAimDescription;
    public CandyButton         playButton;

    [Header( "Mode LoseLevel config" )]
    public UI2DSprite          loseLevelAimIcon;
    public CandyLabel          loseModeTitle;
    public CandyLabel          loseModeDescription;
    public CandyButton         loseRetryButton;

    [Header( "Mode WinLevel config" )]
    public CandyLabel          winModeTitle;
    public CandyLabel          winModeDescription;
    public CandyButton         nextButton;

    [Header( "Mode Quit config" )]
    public CandyButton         quitRetryButton;
    public Transform           transformQuitAimIcon;
    public UI2DSprite          quitLevelAimIcon;
    public CandyLabel          quitModeMainTitle;
    public CandyLabel          quitModeTitle;
    public CandyLabel          quitModeDescription;

    public LevelAimIcon aimIcon;

    public Layout layoutModes;

    #endregion Control

    private Params _params;

    private bool share_done     = false;
    /// <summary>
    /// Play and Retry do nothing while this is set.
    /// </summary>
    private bool _block_pop_up  = false;
    /// <summary>
    /// Set inside the booster callback, so the play or retry signal and the hide happen once even
    /// if the callback is reached again.
    /// </summary>
    private bool _callback_called = false;

    #region Init
    private void init(Params args)
    {
        _params         = args;

        if (_params.tutorialMode)
        {
            // Tutorial mode sets forceFadeIn on the popup holder before anything else is built.
            popUpHolder.forceFadeIn = true;
        }

        int level_id = _params.level.levelId;
        // Hard levels get a separate title string with the same level_number placeholder.
        bool is_hard_level = LevelManager.Instance.isHardLevel(level_id);

        if(is_hard_level)
        {
            title = Translation._("Hard Level {level_number}", new System.Collections.Generic.Dictionary<string, string>() { { "level_number", level_id.ToString() } }); ;
        }
        else
        {
            title = Translation._("Level {level_number}", new System.Collections.Generic.Dictionary<string, string>() { { "level_number", level_id.ToString() } });
        }

        initDesign();
    }

    void initDesign()
    {
        // A mode outside these four leaves the layout as it was.
        if (_params.mode == LevelEndType.None)
        {
            layoutModes.layout = Mode.OpenLevel;
        }
        else
        if (_params.mode == LevelEndType.WinLevel)
        {
            layoutModes.layout = Mode.WinLevel;
        }
        else
        if (_params.mode == LevelEndType.LoseLevel)
        {
            layoutModes.layout = Mode.LoseLevel;
        }
        else
        if(_params.mode == LevelEndType.Quit)
        {
            layoutModes.layout = Mode.Quit;
        }

        if(_params.mode == LevelEndType.WinLevel)
        {
            transformStartingBooster.gameObject.SetActive(false);
        }

        // Boosters can be chosen when opening, after a loss or after a quit; a win hides the
        // booster area instead.
        if (_params.mode == LevelEndType.None ||
           _params.mode == LevelEndType.LoseLevel ||
           _params.mode == LevelEndType.Quit)
        {
            initStartBoosters();
        }
        else
        {
            transformStartingBooster.gameObject.SetActive(false);
        }

        initGoalBoardDesign(_params.mode);

        if (_params.mode == LevelEndType.None)
        {
            playButton.signalOnClick.AddListener(onPlayClick);
        }
        else
        if (_params.mode == LevelEndType.LoseLevel)
        {
            loseRetryButton.signalOnClick.AddListener(onRetryClick);
        }
        else
        if (_params.mode == LevelEndType.Quit)
        {
            quitRetryButton.signalOnClick.AddListener(onRetryClick);
        }

        else
        if (_params.mode == LevelEndType.WinLevel)
        {
            nextButton.signalOnClick.AddListener(onNextClick);
        }

        // The arrow is switched explicitly both ways, so its state in the prefab does not matter.
        if(_params.showTutorialArrow)
        {
            tutorialArrow.gameObject.SetActive(true);
        }
        else
        {
            tutorialArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Title and description pair for the goal board. A null field means setGoalDescription uses
    /// the default goal's value.
    /// </summary>
    class DescriptionInfo
    {
        public string title;
        public string description;
    }

    /// <summary>
    /// Cached mode-based text that booster descriptions fall back to and that deactivation
    /// restores.
    /// </summary>
    DescriptionInfo default_goal;
    void initGoalBoardDesign(LevelEndType type)
    {
        // default_goal must be set before setGoalDescription, which reads it for the empty
        // DescriptionInfo passed next. With both fields null, the board shows exactly the default
        // goal.
        default_goal = getGoalDescription();
        setGoalDescription(new DescriptionInfo(), LevelAimIcon.getIcon(_params.level.tasks));
    }

    string getNormalizedNumber(int number)
    {
        return LevelManager.formatScore(number);
    }

    /// <summary>
    /// Only OpenLevel gets a title, "Goal"; the other modes leave it empty. A win shows the
    /// player's formatted score for this level as the description, while a loss and a quit show
    /// fixed messages.
    /// </summary>
    DescriptionInfo getGoalDescription()
    {
        string title = string.Empty;
        string description = string.Empty;

        LevelEndType type = _params.mode;

        if (type == LevelEndType.None)
        {
            title = Translation._("Goal");

            AimPart mainAim = _params.level.tasks.getGeneralAimInfo();
            description = Translation._(mainAim.aimInfo.description);
        }
        else
        if (type == LevelEndType.LoseLevel)
        {
            description = Translation._("You will get it next time!");
        }
        else
        if (type == LevelEndType.WinLevel)
        {
            description = getNormalizedNumber(LevelManager.Instance.getPlayerScore(Api.Instance.currentPlayer, _params.level.levelId));
        }
        else
        if (type == LevelEndType.Quit)
        {
            description = Translation._("You pressed the quit button");
        }

        return new DescriptionInfo() { title = title, description = description };
    }

    void setGoalDescription(DescriptionInfo description, Sprite sp)
    {
        // Only null counts as not given; an empty string is kept, so a booster with empty text
        // blanks the board instead of falling back.
        if (description.title == null)
            description.title = default_goal.title;

        if (description.description == null)
            description.description = default_goal.description;

        updateGoalDescription(description, sp);
    }

    void setGoalIcon(Sprite sp)
    {
        // All three mode icons get the same sprite, even though only one layout is visible.
        openAimIcon.sprite2D = sp;
        loseLevelAimIcon.sprite2D = sp;
        quitLevelAimIcon.sprite2D = sp;
    }

    void updateGoalDescription(DescriptionInfo description, Sprite sp)
    {
        setGoalIcon(sp);

        if (_params.mode == LevelEndType.None)
        {
            openAimTitle.text = description.title;
            openAimDescription.text = description.description;
        }
        else
        if (_params.mode == LevelEndType.LoseLevel)
        {
            loseModeTitle.text = description.title;
            loseModeDescription.text = description.description;
        }

        else
        if (_params.mode == LevelEndType.Quit)
        {
            // The quit layout compares text to tell the default goal from booster text. With the
            // default, it shows only the quit message as the main title and hides the icon;
            // otherwise it shows the booster title, description and icon. A booster description
            // equal to the quit message would take the first branch.
            if (description.description == default_goal.description)
            {
                quitModeMainTitle.text = default_goal.description;
                quitModeTitle.text = string.Empty;
                quitModeDescription.text = string.Empty;

                transformQuitAimIcon.gameObject.SetActive(false);
            }
            else
            {
                quitModeTitle.text = description.title;
                quitModeDescription.text = description.description;
                quitModeMainTitle.text = string.Empty;

                transformQuitAimIcon.gameObject.SetActive(true);
            }
        }

        else
        if (_params.mode == LevelEndType.WinLevel)
        {
            // The win layout only takes the description, which is the formatted score;
            // winModeTitle is not set here.
            winModeDescription.text = description.description;
        }
    }

    void initStartBoosters()
    {
        List<Booster> boosters = BoosterManager.Instance.getStartingBoosters();
        startingBoosterPanel.createStartingBoosterPanel(boosters);

        // The panel's three signals pass booster ids as int, which the handlers cast back to
        // Booster.
        startingBoosterPanel.signalBuyBooster.AddListener(onBuyBooster);
        startingBoosterPanel.signalBoosterActivated.AddListener(onBoosterActivated);
        startingBoosterPanel.signalBoosterDeactivated.AddListener(onBoosterDeactivated);
    }
    #endregion Init

    #region Signals API

    [System.NonSerialized]
    public SignalVoid signalPlayClick = new SignalVoid();

    [System.NonSerialized]
    public SignalVoid signalRetryClick = new SignalVoid();

    [System.NonSerialized]
    public SignalVoid signalNextClick = new SignalVoid();

    #endregion

    List< Booster > selected_boosters = new List< Booster >();

    /// <summary>
    /// Holds the boosters passed to the last play or retry callback; it is an empty list before
    /// that.
    /// </summary>
    public List<Booster> selectedBoosters { get { return selected_boosters; } } //return selected boosters (for start)

    #region Game Controls
    private void onRetryClick()
    {
        if (_block_pop_up) return;
        if (_callback_called) return;
        if (hideStarted) return;

        // If using the boosters fails, the callback never runs, so the popup stays open and the
        // button can be pressed again.
        useSelectedBoosters(delegate (List<Booster> boosters)
        {
            selected_boosters = boosters;

            if (!_callback_called)
            {
                _callback_called = true;

                signalRetryClick.Invoke();
                hide();
            }
        });
    }

    void shareWin(CallbackSuccess callback)
    {
        ShareManager.Instance.shareWinLevel(_params.level, callback);
    }

    void onNextClick()
    {
        if (share_done || hideStarted) return;

        share_done = true;

        // signalNextClick fires when the share route completes, while hide starts immediately.
        ShareRoute.startShare(parentScene, shareWin,  delegate{ signalNextClick.Invoke(); } );

        hide();
    }

    void hideLoading()
    {
        if(parentScene != null && parentScene.loading != null)
        {
            parentScene.loading.hide();
        }
    }

    /// <summary>
    /// Decides which boosters the level starts with, then calls callback unless spending them
    /// fails.
    /// </summary>
    void useSelectedBoosters(CallbackUsedBoosters callback)
    {
        if (_params.mode != LevelEndType.WinLevel)
        {
            List<Booster> boosters = startingBoosterPanel.getSelectedBoosters();

            // With no selection, the active boosters are cleared before continuing.
            if (boosters.Count == 0)
            {
                BoosterManager.Instance.setActiveBoosters(new List<Booster>());
                callback(boosters);
                return;
            }

            // Without a life to start the level, the callback gets an empty list and the active
            // boosters are left as they are.
            if (!LifeManager.Instance.canStartLevel())
            {
                callback(new List< Booster >());
                return;
            }

            // When BoosterManager accepts all selected boosters, they become the active set.
            // Otherwise the panel is unchecked outside Quit mode and no callback follows.
            if (BoosterManager.Instance.useMultipleBoosters(boosters))
            {
                BoosterManager.Instance.setActiveBoosters(boosters);
                callback(boosters);
            }
            else
            {
                uncheckAllBoosters();
            }
        }
        else //Then we have win level and we can't use the boosters.
        {
            // A win never spends boosters and passes an empty list.
            callback(new List<Booster>());
        }
    }

    private void onPlayClick()
    {
        if (_block_pop_up) return;
        if (_callback_called) return;
        if (hideStarted) return;

        useSelectedBoosters(delegate(List<Booster> boosters )
        {
            selected_boosters = boosters;

            if (!_callback_called)
            {
                _callback_called = true;

                signalPlayClick.Invoke();
                hide();
            }
        } );
    }

    void onBoosterActivated(int booster_id)
    {
        // The goal board shows the booster's title, description and button icon until the booster
        // is deactivated.
        Booster booster_type = (Booster)booster_id;
        BoosterInfo booster_description = BoosterManager.Instance.getBoosterDescription(booster_type);

        DescriptionInfo info = new DescriptionInfo();
        info.title = booster_description.title;
        info.description = booster_description.description;

        BoosterButton booster_button = startingBoosterPanel.getBoosterButton(booster_type);
        setGoalDescription(info, booster_button.getIcon());
    }

    void onBuyBooster(int booster_id)
    {
        Booster booster_item = (Booster)booster_id;

        // After a successful purchase, the click is replayed on the panel for that booster; an
        // unsuccessful purchase changes nothing.
        parentScene.buyBoosterRoute.startBuyBoosterRoute(booster_item, delegate (bool success)
        {
            if(success)
            {
                startingBoosterPanel.onBoosterClick(booster_item);
            }
        });
    }

    void onBoosterDeactivated(int id)
    {
        // Passes an empty DescriptionInfo, so setGoalDescription restores default_goal with the
        // level's aim icon.
        setGoalDescription(new DescriptionInfo(), LevelAimIcon.getIcon(_params.level.tasks));
    }

    void uncheckAllBoosters()
    {
        // In Quit mode the panel keeps its checked boosters after a failed use.
        if (_params.mode != LevelEndType.Quit) startingBoosterPanel.uncheckAll();
    }
    #endregion

    void Start()
    {
    }

    #region API

    public static void createPopUp(GameScene parent, Params args, Callback<LevelPopUp> callback)
    {
        // init runs before the caller's callback, so the caller can hook the signals on a fully
        // set-up popup.
        openPopUp<LevelPopUp>(parent, "LevelPopUp", delegate (LevelPopUp popup)
        {
            popup.init(args);
            callback(popup);
        });
    }

    #endregion API

}
