/*
 * Animates plate state changes. It registers one listener for the plate state tag and dispatches
 * by newState: either it slides a fruit sprite to its destination cell or it rotates the plate's
 * layer texture by 90 degrees. Both tweens last 90% of the change's duration. Each first stops
 * running tweens on the same field, so back-to-back changes do not overlap.
 */
using UnityEngine;

public class Plate_BasicAnimation : BasicAnimationExtension
{
	public StandartLayers.Config config;
	
	public Plate_BasicAnimation(StandartLayers.Config config)
	{
		this.config = config;
	}
	
	void moveFruit(StateChange change)
	{
		// For example, a duration of 300 becomes 270, so the slide ends before the change's time
		// is up.
		var duration = change.durationTime * 0.9f;
		// The argument holds the destination cell as a PointPtr.
		var destination = (Point) (change.argument as PointPtr);
		var fruitSprite = parent.getTableSprite(change.textureId);
		
		if (fruitSprite != null)
		{
			var move = UTweenAction.MoveTo(duration, parent.pointToPoint(destination));
			tween.stopAllActionsByField(fruitSprite.node, UTweenAction.Field.Position);
			tween.runAction(fruitSprite.node, move, 0);			
		}
	}
	
	void rotatePlate(StateChange change)
	{
		FruitCell fruitCell = parent.getFruitCell(change.point);
		
		int layerId = config.layerInfo.layerId;		
		var duration = change.durationTime * 0.9f;

		// Nothing rotates if the cell has no texture for this layer or that texture is null.
		if (fruitCell.layerTextures.ContainsKey(layerId))
		{
			LayerTexture blocker = fruitCell.layerTextures[layerId];						
			
			if (blocker.texture != null)			
			{
				var rotate = UTweenAction.RotateBy(duration, 90);
				tween.stopAllActionsByField(blocker.texture.node, UTweenAction.Field.Rotation);
				tween.runAction(blocker.texture.node, rotate, 0);
			}
		}
	}	
	
	void onAction(StateChange change)
	{
		int action = change.newState;

		if (action == PlateFeature.StateMoveFruit)
		{
			moveFruit(change);
		}
		else if (action == PlateFeature.StateRotatePlate)
		{
			rotatePlate(change);
		}
	}
	
	public override void registerStateListeners(StateRouter router)
	{
		router.registerNewStateListener(
			config.StateZone,
			PlateFeature.StateTagPlate,
			onAction
		);
	}
}
