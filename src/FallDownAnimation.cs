/*
 * Animates a falling fruit when the router reports the MoveFruitDown state. It creates a sprite
 * for a newly spawned fruit or reuses the existing one, then chains one eased move per segment so
 * each segment starts when the previous ends. A segment that enters a portal shrinks the sprite to
 * zero near its end, and the segment after it jumps the sprite to the exit and scales it back up.
 * Each segment ends with a hit sound, and a final non-diagonal segment adds a short bounce. Every
 * segment chain carries MoveDownTag so a later fall can cancel it.
 */
using System;
using System.Linq;
using UnityEngine;

public class FallDownAnimation : BasicAnimationExtension
{
    /// <summary>
    /// Bounce offset per point in the last segment, in cell units, before it is rotated to the
    /// board's direction.
    /// </summary>
    private const float MOVE_BACK = -0.05f;
    /// <summary>
    /// Tag on each segment's chain, used by onStart to stop a fall that is still running on the
    /// same sprite.
    /// </summary>
    private const int MoveDownTag = 3399;

    CoreShuffleMatch3Prefab sounds;

    public override void init ()
    {
        sounds = parent.getExtensionPrefab<CoreShuffleMatch3Prefab>("CoreShuffleMatch3");
    }

    private void onStart(FallDownMovement info)
    {    
        TableSprite texture = null;
        if (info.newFruit != null)
        {
            texture = parent.createFruit(info.newFruit, info.startPoint, DrawZone.Default);
        }
        else
        {
            texture = parent.getTableSprite(info.moveFruit.ID);
        }
        if (texture != null)
        {            
            // Stopping running position tweens and any earlier fall chain first keeps two moves
            // from fighting over the same node.
            tween.stopAllActionsByField(texture.node, UTweenAction.Field.Position);
            tween.stopAllActionsByTag(texture.node, MoveDownTag);
            UTweenAction action = null;
            for (int i = 0; i < info.segments.Count; i++)
            {
                var last = i + 1 == info.segments.Count;
                var a = planSegmentAnimation(i, info, texture, last);
                if (action == null)
                {
                    action = a;
                }
                else
                {                    
                    // then() makes segment i begin only once segment i-1 has finished.
                    action = action.then(a);
                }
            }

            tween.runAction(texture.node, action);
        }
    }

    private UTweenAction planSegmentAnimation(int i, FallDownMovement info, TableSprite fruit_texture, bool isLastTasks)
    {
        bool is_fromPortal = false;
        bool is_toPortal = false;

        // Membership of i marks this segment as ending at a portal; membership of i-1 marks it as
        // starting from the exit of the previous one.
        if (info.portalSegment.Contains(i))
        {
            is_fromPortal = true;
        }

        if (info.portalSegment.Contains(i - 1))
        {
            is_toPortal = true;
        }

        var timing = info.segmentsTiming[i];
        // Timing duration is in milliseconds and tweens take seconds, so 400 becomes 0.4.
        float time = timing.duration * 0.001f;
        var segment = info.segments[i];
        var stopPoint = (Vector2)segment[segment.Count - 1];
        if (is_fromPortal)
        {
            // Going into a portal, the target is pushed half a cell further in y, past the last
            // point of the segment.
            stopPoint.y -= 0.5f;
        }
        var stopPosition = parent.pointToPoint(stopPoint);
        var action = UTweenAction.Ease(Easing.EaseIn2, UTweenAction.MoveTo(time, stopPosition));

        if (is_toPortal)
        {
            var after_portal_point = (Vector2)info.segments[i][1];
            after_portal_point.y += 0.5f;
            var scale_time = 0.1f;
            // Runs before this segment's move: it clears leftover position and shrink tweens,
            // jumps to the exit point and scales back to fruits_scale over 0.1 s.
            action = UTweenAction.CallFunc(() =>
            {
                tween.stopAllActionsByField(fruit_texture.node, UTweenAction.Field.Position);
                tween.stopAllActionsByField(fruit_texture.node, UTweenAction.Field.Scale);
                fruit_texture.node.setPosition(parent.pointToPoint(after_portal_point));
                tween.runAction(fruit_texture.node, UTweenAction.ScaleTo(scale_time, parent.fruits_scale));
            }).then(action);
        }

        if (is_fromPortal)
        {
            var scale_time = 0.1f;
            // Shrinking starts 0.1 s before the move ends, e.g. a 0.3 s move waits 0.2 s; a move
            // shorter than 0.1 s clamps the wait to 0.
            var delay_before_scale = time - scale_time;
            if (delay_before_scale < 0)
            {
                delay_before_scale = 0;
            }
            action = UTweenAction.CallFunc(() =>
            {
                tween.delayTime(delay_before_scale, () =>
                {
                    tween.stopAllActionsByField(fruit_texture.node, UTweenAction.Field.Scale);
                    tween.runAction(fruit_texture.node, UTweenAction.ScaleTo(scale_time, 0));
                });
            }).then(action);
        }


        var playSound = UTweenAction.CallFunc(() => SoundManager.playEffectOnce(sounds.Sound_FallHit, 200));

        UTweenAction buildFallAction;
        if (isLastTasks && ! info.lastDiagonal)
        {
            var cell_size = parent.cell_size;
            // The bounce grows with the segment's point count: 4 points give an offset of -0.2
            // cells, out over 0.09 s and back over 0.09 s.
            var place_in_vertical_group = segment.Count;
            var subPosition = parent.direction_rotateAnchorPoint(new Vector2(0, MOVE_BACK * place_in_vertical_group));
            var time2 = 0.09f;
            var subMove = UTweenAction.Ease(Easing.EaseOut2, UTweenAction.MoveTo(time2, new Vector2(stopPosition.x + subPosition.x * cell_size, stopPosition.y + subPosition.y * cell_size)));
            var subMove2 = UTweenAction.Ease(Easing.EaseIn2, UTweenAction.MoveTo(time2, stopPosition));

            buildFallAction = action.then(playSound).then(subMove).then(subMove2);
        }
        else
        {
            buildFallAction = action.then(playSound);
        }

        // The tag is set on the segment's whole chain, which is what stopAllActionsByTag in
        // onStart looks for.
        buildFallAction.tag = MoveDownTag;
        return buildFallAction;
    }

    private void onAction (StateChange change)
    {
        int state = change.newState;

        // Other states routed under the falling tag are ignored here.
        if (state == CoreStates.MoveFruitDown) {
            onStart (change.argument as FallDownMovement);
        }
    }

    public override void registerStateListeners (StateRouter router)
    {
        router.registerNewStateListener (CoreShuffleMatch3.StateZone, CoreStateTags.FallingSystem, new StateListener (onAction));
    }
}
