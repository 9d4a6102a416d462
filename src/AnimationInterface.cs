/*
 * Base MonoBehaviour for the game's view layer. Algorithm and TaskPlanner push state changes into
 * it and start playback. Every member is an overridable no-op except addStateChanges. The two
 * signals are created with the component so listeners can subscribe to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationInterface : MonoBehaviour
{
    public SignalVoid signalAnimationStarted  = new SignalVoid();
    public SignalVoid signalAnimationFinished = new SignalVoid();

    virtual public void setTable(Table table, LevelInfo level) {}
    
    virtual public void registerExtensions(List<AnimationExtension> extensions) {}
    
    virtual public void init() {}
    
    virtual public void setAnimationEndCallback(CallbackVoid callback) {}
    
    virtual public void setGameStatus(GameStatus status) {}

    virtual public void setContentSize(Size size) {}

    virtual public void addStateChange(StateChange state_change) {}

    virtual public void addScoreSolver(int score) {}

    /// <summary>
    /// Sends each item through the virtual addStateChange, so a subclass that overrides only that
    /// method also handles batches.
    /// </summary>
    public void addStateChanges(List<StateChange> state_changes) {

        foreach (StateChange change in state_changes) {
            addStateChange (change);
        }
    }

    virtual public void startAnimation() {}

    virtual public void showHint() {}

    virtual public void setHintInfo(GameMove info) {}

    /// <summary>
    /// By default every screen position maps to (0, 0).
    /// </summary>
    virtual public Point getTouchPoint(Vector2 vec) {

        return new Point(0, 0);
    }

    virtual public void setClickPoint(PointPtr point) { }
}
