/*
 * Animates a swipe when the router reports a forward or backward swipe state: it clears the hint
 * arrow, moves the swiped fruit's sprite to the target point, and plays an in or out sound. The
 * sound plays even when no sprite is found.
 */
using UnityEngine;

public class SwipeTask : BasicAnimationExtension
{
    CoreShuffleMatch3Prefab sounds;

    public override void init ()
    {
        sounds = parent.getExtensionPrefab<CoreShuffleMatch3Prefab>("CoreShuffleMatch3");
    }

    void onStart (StateChange change, SwipeType type)
    {
        // The move finishes at 80% of the state's time, e.g. 0.25 s gives 0.2 s.
        var duration_step = change.durationTime * 0.8f;
        parent.removeHintArrow ();
        var to = (Point)(change.argument as PointPtr);
        var touchedFruit = parent.getTableSprite (change.textureId);
        if (touchedFruit != null) {
            var move = UTweenAction.MoveTo (duration_step, parent.pointToPoint (to));
            // Stopping running position tweens first keeps an earlier move from fighting this one.
            tween.stopAllActionsByField (touchedFruit.node, UTweenAction.Field.Position);
            tween.runAction (touchedFruit.node, move);
        }

        // Forward uses the swipe-in sound; every other swipe type uses swipe-out.
        if (type == SwipeType.Forward) {
            SoundManager.playEffect (sounds.Sound_SwipeIn);
        } else {            
            SoundManager.playEffect (sounds.Sound_SwipeOut);
        }
    }

    private void onSwipe(StateChange change)
    {
        int state = change.newState;

        if (state == CoreStates.SwipeForward) {
            onStart (change, SwipeType.Forward);
        } else if (state == CoreStates.SwipeBackward) {
            onStart (change, SwipeType.Backward);
        }
    }

    public override void registerStateListeners (StateRouter router)
    {
        router.registerNewStateListener (CoreShuffleMatch3.StateZone, CoreStateTags.Swipe, new StateListener (onSwipe));
    }
}
