/*
 * Plays the flight of a layer texture for the StateFlyPerformFly state. onDetonate is registered
 * on the config's zone and tag, and it passes matching changes to flyAim. flyAim builds a texture
 * at the task's start point, places it on the table and hands it to startFlyAnimation. That method
 * queues three tweens on the same node, which run in parallel: a turn toward the target and back,
 * a grow-and-shrink of scale, and a move to the target that removes the node when it ends.
 */
using UnityEngine;

public class FlyingLayer_BasicAnimation : BasicAnimationExtension{

    private FlyingLayerFeature.FlyConfig config;
	public Layers_BasicAnimationExtension extension;

	public FlyingLayer_BasicAnimation(FlyingLayerFeature.FlyConfig config, Layers_BasicAnimationExtension extension){
		this.config = config;
        this.extension = extension;
	}

    private void flyAim(StateChange state)
    {
        FlyingLayer_Task task = state.argument as FlyingLayer_Task;
        var texture = extension.createLayerTextureForPlacing(task.from, 1, DrawZone.ScoreZone, 600);
        parent.placeTextureOnTable(texture.texture, task.from);
        startFlyAnimation(state.durationTime, texture.texture, task.from, task.to);
    }
    
    /// <summary>
    /// Returns the angle from a1 to a2 on a 0–360 scale instead of Vector2.Angle's unsigned 0–180,
    /// mirroring it when the z of the cross product is negative. Example: a1 up (0,1) and a2 right
    /// (1,0) give z = -1, so 90 becomes 270.
    /// </summary>
    private static float PosNegAngle(Vector2 a1, Vector2 a2)
    {
        var angle = Vector2.Angle(a1, a2);
        if (Vector3.Cross(a1, a2).z < 0)
        {
            angle = 360 - angle;
        }
        return angle;
    }
    
    
    private void startFlyAnimation(float duration, TableSprite texture, Point p, Point target_point){
        float rotate_time = 0.2f;

        Vector2 finish_vector = parent.pointToPoint(target_point);

        // Each turn phase is capped at 47.5% of the duration, so the two together never exceed it.
        // For example, duration 0.3 caps rotate_time at 0.1425, which leaves fly_time at 0.015.
        float max_time = duration * 0.5f * 0.95f;
        if (rotate_time > max_time)
        {
            rotate_time = max_time;
        }

        Vector2 direction = new Vector2(target_point.x - p.x, target_point.y - p.y);
        float angle = PosNegAngle(Vector2.up, direction);
        
        // Clears earlier tweens on this node so they do not compete with the three queued below.
        tween.stopAllActions(texture.node);
        
        float fly_time = duration - rotate_time * 2;
        tween.runAction(texture.node,
            UTweenAction.Ease(Easing.EaseIn, UTweenAction.RotateTo(rotate_time, angle))
            .then(UTweenAction.DelayTime(fly_time))
            .then(UTweenAction.Ease(Easing.EaseOut, UTweenAction.RotateTo(rotate_time, 0)))
        );
        
        //rotate to normal
        //resize in time of flight
        float scale = parent.textures_scale;
        tween.runAction(texture.node,
            UTweenAction.Ease(Easing.EaseIn, UTweenAction.ScaleTo(rotate_time, scale * 1.30f))
            .then(UTweenAction.DelayTime(fly_time))
            .then(UTweenAction.Ease(Easing.EaseOut, UTweenAction.ScaleTo(rotate_time, scale)))
        );
        
        tween.runAction(texture.node,
            UTweenAction.MoveTo(duration, finish_vector)
            .then(UTweenAction.RemoveFromParent())
        );
    }

	private void onDetonate(StateChange change){
		var state = change.newState;
        if (state == config.StateFlyPerformFly) {
            flyAim(change);
        }
	}

	public override void registerStateListeners(StateRouter router){
		router.registerNewStateListener(config.StateZone, config.StateFlyTag, onDetonate);
	}

}
