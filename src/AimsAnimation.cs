/*
 * Turns aim-related state changes into visuals on the aim panel. onAction is the only handler,
 * registered in registerStateListeners; it picks show, hide or collect by the new state.
 * Collecting flies an icon from the board cell to the aim's slot. The task quantity in game status
 * changes only in the fly animation's callback, so the counter updates when the icon arrives, not
 * when the state fires.
 */
using UnityEngine;

public class AimsAnimation : BasicAnimationExtension
{
    void showAim(AimsTaskInfo info)
    {
        this.parent.aimPanel.showAim(info.slotId, info.aimPart);
    }

    void hideAim(AimsTaskInfo info)
    {
        this.parent.aimPanel.hideAim(info.slotId);
    }

    void aimTaskCollected(StateChange state, AimTaskCollected aim)
    {
        float duration = state.durationTime;
        Sprite icon = GlobalIconStorage.Instance.aimFlyIcons.getIcon(aim.task.getIconName());
        // The start is the board point converted by the parent, and the end is the slot's world
        // position turned into the score zone's local space, the zone flyToScorePanel draws in.
        Vector2 start = this.parent.pointToPoint(state.point);

        var end = this.parent.aimPanel.getAimPosition(aim.task.slotId);
        var panel_position = this.parent.scoreZone.transform.InverseTransformPoint(end);

        flyToScorePanel(duration, icon, start, new Vector2(panel_position.x, panel_position.y), () =>
        {
            // The third argument is passed as true; aim.diff is the amount applied to the task.
            parent.game_status.changeTaskQuantity(aim.task.partId, aim.diff, true);
        });
    }

    void flyToScorePanel(float time, Sprite texture, Vector2 start_position, Vector2 end_position, CallbackVoid callback)
    {
        var tmp = this.parent.createSpriteOptimised(texture, DrawZone.ScoreZone, 650);
        tmp.sprite.width = this.parent.fruit_width;
        tmp.sprite.height = this.parent.fruit_width;

        tmp.node.setPosition(start_position);

        float move_all = time;
        float scale_percent = 0.8f;

        // Two actions run on the node at once. The move lasts the whole time. The second sequence
        // waits 80% of it, shrinks to zero in the last 20%, runs the callback and removes the
        // node. With time 1.0, shrinking runs from 0.8 to 1.0, then the callback fires.
        tween.runAction(tmp.node, UTweenAction.MoveTo(move_all, end_position));

        tween.runAction(tmp.node,
            UTweenAction.DelayTime(move_all * scale_percent)
            .then(UTweenAction.ScaleTo(move_all * (1 - scale_percent), 0))
            .then(UTweenAction.CallFunc(callback))
            .then(UTweenAction.RemoveFromParent()));
    }

    void onAction(StateChange change)
    {
        int new_state = change.newState;
        // Arguments are cast with as, so an argument of another type reaches the handler as null.
        if (new_state == CoreStates.AimShow)
        {
            this.showAim(change.argument as AimsTaskInfo);
        }
        else
            if (new_state == CoreStates.AimHide)
            {
                this.hideAim(change.argument as AimsTaskInfo);
            }
            else
                if (new_state == CoreStates.AimCollect)
                {
                    this.aimTaskCollected(change, change.argument as AimTaskCollected);
                }
    }

    public override void registerStateListeners(StateRouter router)
    {
        router.registerNewStateListener(CoreShuffleMatch3.StateZone, CoreStateTags.Aims, onAction);
    }
}
