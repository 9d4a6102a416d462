/*
 * Declares general callback delegates for progress, success, solver results, routing, timing and
 * level reading. It also declares enums for how a level ends, tutorial outcome, store, level state
 * and map folder style. LoadingTask declares prepare() and start(percents, callback).
 * IPrefabDictionaryBuilder only yields a sequence of keys.
 */
using AudienceNetwork;
using UnityEngine;

public delegate void CallbackApiPlayersShort(bool success, System.Collections.Generic.List<PlayerShort> players);
public delegate void CallbackPercents(int percents);
public delegate void CallbackSuccess(bool success);
public delegate void CallbackVoid();
public delegate void CallbackSocialAuthData(SocialAuthData data);
public delegate void CallbackSolverList(System.Collections.Generic.List<SolverLevelResult> result);
public delegate void CallbackSolver(SolverLevelResult result);
public delegate void MiniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback);
/// <summary>
/// Takes the same parameters as LoadingTask.start, so a start method can be passed wherever a
/// TaskDelegate is expected.
/// </summary>
public delegate void TaskDelegate(CallbackPercents percents, CallbackVoid callback);
public delegate void TaskSimpleDelegate(CallbackVoid callback);
public delegate void TimedCallback(int delay);
public delegate void LevelReader(LevelInfo result, JSONObject level_info);

public delegate void StateListener(StateChange change);

/// <summary>
/// None is 3, not 0, so default(LevelEndType) is OpenLevel.
/// </summary>
public enum LevelEndType
{
    OpenLevel = 0,
    LoseLevel = 1,
    WinLevel = 2,
    None = 3,
    Quit = 4
}

public enum TutorialState
{
    Passed = 0,
    Skipped = 1
}

public enum GameStore
{
    Unknown = 0,
    AppStore = 1,
    GooglePlay = 2,
    Amazon = 3
}

/// <summary>
/// Numbering starts at 1, so default(LevelState) names no member.
/// </summary>
public enum LevelState
{
    Completed = 1,
    Current = 2,
    Closed = 3
}

public enum MapVisibilityFolderStyle
{
    Animated = 0,
    Static = 1
}

public interface LoadingTask
{
    void prepare();
    void start(CallbackPercents percents, CallbackVoid callback);
}

public interface IPrefabDictionaryBuilder
{
    System.Collections.Generic.IEnumerable<string> getKeys();
}
