/*
 * Animates a board shuffle. For each ShufflePoint state the fruit sprite moves to the table
 * center, waits, then moves to its new point, with the two moves scaled by distance from the
 * center. A ShuffleInfo state shows a title sprite that fades out. The center and max_distance are
 * computed on the first shuffle point and then cached for later points.
 */
using UnityEngine;

public class ShuffleAnimation : BasicAnimationExtension
{
    CoreShuffleMatch3Prefab assets;
    private const float __duration = 1.0f; //fake duration between two different points
    float max_distance = 0;
    Vector2 center;

    public override void init ()
    {
        assets = parent.getExtensionPrefab<CoreShuffleMatch3Prefab>("CoreShuffleMatch3");
    }

    private void onPointShuffle (StateChange state)
    {
        // Zero marks the cache as empty; the distance from the center to point (0,0) becomes the
        // yardstick for every move time.
        if (max_distance == 0) {
            center = parent.getTableCenterPoint ();
            max_distance = getPointDistance (center, new Point (0, 0));
        }
        var center_point = parent.pointToPoint (center);
        var data = state.argument as ShuffleReplacement;
        var texture = parent.getTableSprite (state.textureId);
        // A point with no sprite is skipped, so no move or sound is played for it.
        if (texture == null) {
            return;
        }

        var time1 = getPointDuration (data.oldPoint);
        var time2 = getPointDuration (data.newPoint);

        /* just make-up average duration */

        var motionless = __duration - time1 - time2;
        var action = UTweenAction.MoveTo (time1, center_point).then (UTweenAction.DelayTime(motionless)).then (UTweenAction.MoveTo (time2, parent.pointToPoint (data.newPoint)));

        tween.stopAllActionsByField(texture.node, UTweenAction.Field.Position);
        tween.runAction (texture.node, action);       
       
        // A shuffle sound is requested for every shuffled point.
        SoundManager.playEffectOnce(assets.Sound_Shuffle, 500);
    }

    private float getPointDistance (Vector2 a, Vector2 b)
    {
        return Vector2.Distance (a, b);
    }

    private float getPointDuration (Point p)
    {
        var distance = getPointDistance (p, center);
        // A point as far as (0,0) takes half of __duration, so two such moves fill it.
        return distance / max_distance * __duration / 2;   
    }

    private void showShuffleLabel(StateChange state)
    {
        var texture = parent.createSpriteOptimised (assets.ShuffleTitle, DrawZone.FruitZone, 650);
        texture.sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        // The title is four cells wide, with height keeping the sprite's aspect: cell 80 and a
        // 200x100 rect give 320x160.
        texture.sprite.width = parent.cell_size * 4;
        var sprite_info = texture.sprite.sprite2D;
        texture.sprite.height = Mathf.RoundToInt (texture.sprite.width / sprite_info.rect.width * sprite_info.rect.height);
        texture.node.setPosition (parent.pointToPoint (parent.getTableCenterPoint ()));

        // The title shows for 1 s, fades over 0.2 s, then is removed.
        tween.runAction (texture.node, UTweenAction.DelayTime (1.0f).then (UTweenAction.FadeToWidget (0.2f, 0)).then (UTweenAction.RemoveFromParent ()));
    }

    private void onAction (StateChange change)
    {
        int state = change.newState;
        if (state == CoreStates.ShufflePoint) {
            onPointShuffle (change);
        } else if (state == CoreStates.ShuffleInfo) {
            showShuffleLabel (change);
        }
    }

    public override void registerStateListeners (StateRouter router)
    {
        router.registerNewStateListener (CoreShuffleMatch3.StateZone, CoreStateTags.Shuffle, new StateListener (onAction));
    }
}
