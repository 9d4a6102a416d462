/*
 * Defines the match-3 algorithm extension that owns every game subsystem and hands itself to each
 * in init, so they can reach one another and the shared algorithm. createGame builds an Algorithm
 * from a cloned level, fetches this extension by ID and attaches a new game status and the
 * starting boosters. startGame then readies the aims, the game runner and the animation. The
 * level-info extension holds per-level fruit, colours and portal pairs. The prefab component holds
 * the sounds and sprites set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShuffleMatch3Core_LevelInfo
{   
    /// <summary>
    /// Assigned once, when the class is first initialised; it is the key used to fetch this data
    /// from a LevelInfo.
    /// </summary>
    public static int ID = LevelInfo.getExtensionID();

    public Dictionary<Point, Fruit> fruits = new Dictionary<Point, Fruit>();
    public List<int> fruitColors = new List<int>();
    public Dictionary<Point, Point> portals = new Dictionary<Point, Point>();
}

public class ShuffleMatch3Core : AlgorithmExtension
{   
    /// <summary>
    /// Assigned once when the class is first initialised and returned by getId.
    /// </summary>
    public static int ID = AlgorithmExtension.assignExtensionID();

    public GameStatus game_status;
    public LevelInfo level_info;
    public ShuffleMatch3Core_LevelInfo extension_level_info;

    public SignalVoid signalSwipe = new SignalVoid();
    public SignalVoid signalWin = new SignalVoid();
    public SignalVoid signalLose = new SignalVoid();
    public SignalVoid signalLoseNoMoves = new SignalVoid();

    public SignalVoid signalBonusScoreAdded = new SignalVoid();

    public Core_Swipe swipe = new Core_Swipe();
    public Core_Detonation detonation = new Core_Detonation();
    public Core_FruitSpawn fruitSpawn = new Core_FruitSpawn();
    public Core_Boosters boosters = new Core_Boosters();
    public Core_Input input = new Core_Input();
    public Core_GameRunner gameRunner = new Core_GameRunner();
    public Core_Shuffle shuffle = new Core_Shuffle();
    public Core_FindMoves findMoves = new Core_FindMoves();
    public Core_FallDown fallDown = new Core_FallDown();
    public Core_FindFigures findFigures = new Core_FindFigures();
    public Core_CalculateDetonation calculateDetonation = new Core_CalculateDetonation();
    public Core_Aims aims = new Core_Aims();

    public Core_Solver solver = new Core_Solver();

    /// <summary>
    /// Passes the end of animation calculation on to the three subsystems that take it, in this
    /// order.
    /// </summary>
    public override void onAnimationCalculationEnded()
    {
        boosters.onAnimationCalculationEnded();
        gameRunner.onAnimationCalculationEnded();
        swipe.onAnimationCalculationEnded();
    }

    public override void init()
    {
        this.level_info = algorithm.level_info;
        // Both level fields are set before any subsystem init, so each init can read them.
        this.extension_level_info = this.level_info.getExtensionInfo<ShuffleMatch3Core_LevelInfo>(ShuffleMatch3Core_LevelInfo.ID);
        swipe.init(this);
        detonation.init(this);
        fruitSpawn.init(this);
        boosters.init(this);
        input.init(this);
        gameRunner.init(this);
        shuffle.init(this);
        findMoves.init(this);
        fallDown.init(this);
        findFigures.init(this);
        calculateDetonation.init(this);
        aims.init(this);
        solver.init(this);
    }

    public string serializeTable()
    {
        return fruitSpawn.serializeTable();
    }

    public override List<AnimationExtension> getAnimationExtensions()
    {
        var res = new List<AnimationExtension>();
        res.Add(new SwipeTask());
        res.Add(new FallDownAnimation());
        res.Add(new ScoreAnimation());
        res.Add(new ShuffleAnimation());
        res.Add(new AimsAnimation());
        return res;
    }

    public override void setUserInput(UserInput user_input)
    {
        ShuffleMatch3Input input = user_input as ShuffleMatch3Input;
        // The as cast gives null for any other input type, which fails this check and is ignored.
        if (input)
            this.input.setUserInput(input);
    }

    public override List<TimedCallback> hooksBeforeAnimationStart()
    {
        var list = new List<TimedCallback>();
        // Only the aims subsystem hooks in before the animation starts.
        list.Add(new TimedCallback(aims.hookBeforeAnimationStart));
        return list;
    }

    public static ShuffleMatch3Core createGame(LevelInfo level, List<Booster> starting_boosters)
    {
        // The level is cloned, so play never changes the caller's LevelInfo; the table used is the
        // clone's.
        LevelInfo level_info = level.clone();

        Table table = level_info.table;
        GameStatus game_status = new GameStatus();

        game_status.setLevelInfo(level_info);
      
        var algorithm = new Algorithm(table, level_info);
        var core = algorithm.getExtension<ShuffleMatch3Core>(ID);
        // game_status is attached only after the Algorithm has been built.
        core.game_status = game_status;

        core.boosters.setStartingBooster(starting_boosters);

        return core;
    }

    public void startGame()
    {
        // Aims start first, then the runner prepares the game, then the animation is initialised.
        aims.startGame();
        gameRunner.prepareForGame();
        this.algorithm.animation.init();
    }

    public override int getId()
    {
        return ID;
    }
}

/// <summary>
/// Holds asset references, grouped by header in the inspector.
/// </summary>
public class CoreShuffleMatch3Prefab : MonoBehaviour
{
    [Header("FallDown")]
    public AudioClip Sound_FallHit;

    [Header("Swipe")]
    public AudioClip Sound_SwipeIn;
    public AudioClip Sound_SwipeOut;

    [Header("Score")]
    public GameObject Prefab_Score;

    [Header("Shuffle")]
    public Sprite ShuffleTitle;
    public AudioClip Sound_Shuffle;
}
