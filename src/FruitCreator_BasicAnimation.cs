/*
 * Animates fruits launched by a fruit creator. onDetonate is registered on the config's zone and
 * tag, and it forwards StateFlyPerformFly changes to flyAim, which draws the task's flying fruit
 * at its start point and runs startFlyAnimation toward the target. The node grows from zero to 1.3
 * times the texture scale, holds during the flight, shrinks back, and is removed when its move
 * ends. An optional creation sound plays. init must run before any flight, because it reads the
 * prefab that holds the sound.
 */
using UnityEngine;

using CreatorConfig = FruitCreatorFeature.CreatorConfig;

public class FruitCreator_BasicAnimation : BasicAnimationExtension{

    private CreatorConfig config;
	private FruitCreatorPrefab prefab;
	
	public FruitCreator_BasicAnimation(CreatorConfig config)
	{
		this.config = config;
	}

	public override void init(){
		this.prefab = parent.getExtensionPrefab<FruitCreatorPrefab>(config.featureName);
	}

    private void flyAim(StateChange state)
    {
        FruitCreator_Task task = state.argument as FruitCreator_Task;
        
        TableSprite texture = parent.createFruit(task.flyingFruit, task.from, DrawZone.ScoreZone);
        startFlyAnimation(state.durationTime, texture, task.from, task.to);
        parent.releaseTableSprite(task.flyingFruit.ID);
    }
    
    private void startFlyAnimation(float duration, TableSprite texture, Point p, Point target_point){
        float rotate_time = 0.2f;

        Vector2 finish_vector = parent.pointToPoint(target_point);

        // Grow and shrink phases are each capped at 47.5% of the duration, so fly_time stays
        // non-negative for any non-negative duration.
        float max_time = duration * 0.5f * 0.95f;
        if (rotate_time > max_time)
        {
            rotate_time = max_time;
        }

        tween.stopAllActions(texture.node);
        
        float fly_time = duration - rotate_time * 2;
        
        //resize in time of flight
        texture.node.setScale(new Vector2(0, 0));
        var scale = parent.textures_scale;
        // Scale starts at 0, so the fruit grows out of its start cell to 1.3 times normal size
        // before settling back.
        tween.runAction(texture.node,
            UTweenAction.Ease(Easing.EaseIn, UTweenAction.ScaleTo(rotate_time, scale * 1.30f))
            .then(UTweenAction.DelayTime(fly_time))
            .then(UTweenAction.Ease(Easing.EaseOut, UTweenAction.ScaleTo(rotate_time, scale)))
        );
        
        tween.runAction(texture.node,
            UTweenAction.MoveTo(duration, finish_vector)
            .then(UTweenAction.RemoveFromParent())
        );

        if (prefab.soundFruitCreate != null)
        {
            SoundManager.playEffectOnce(prefab.soundFruitCreate, 200);
        }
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
