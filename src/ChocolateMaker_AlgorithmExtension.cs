/*
 * Ties the chocolate maker layer to the chocolate extension and draws the maker. On init, the
 * chocolate extension is found through ChocolateFeature.AlgorithmExtensionId and told the maker's
 * layer id, so maker cells count as chocolate sources. The animation extension places a randomly
 * rotated, endlessly spinning sprite and keeps a second sprite as the layer's texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChocolateMaker_AlgorithmExtension : Layers_AlgorithmExtension
{
	public ChocolateMaker_AlgorithmExtension(StandartLayers.Config config) : base(config)
	{
	}
	
	public override void init()
	{
		base.init();
		// ChocolateFeature.init must have set AlgorithmExtensionId before this runs, or the lookup
		// uses 0.
		Chocolate_AlgorithmExtension ce = algorithm.getExtension<Chocolate_AlgorithmExtension>(ChocolateFeature.AlgorithmExtensionId);
		ce.enableChocolateMaker(config.layerInfo.layerId);
	}
	
	public override List<AnimationExtension> getAnimationExtensions()
	{
		List<AnimationExtension> list = new List<AnimationExtension>();
		list.Add(new ChocolateMaker_BasicAnimationExtension(config));
		return list;
	}
}

public class ChocolateMaker_BasicAnimationExtension : Layers_BasicAnimationExtension
{
	public ChocolateMaker_BasicAnimationExtension(StandartLayers.Config config) : base(config)
	{
	}
	
	public override LayerTexture createLayerTextureForPlacing(Vector2 point, int layers, DrawZone zone, int zorder)
	{
		LayerTexture layer = createLayer();
		TableSprite sprite = parent.createSpriteOptimised(layer.spriteFunction(2), zone, zorder);
		TableSprite dynSprite = parent.createSpriteOptimised(layer.spriteFunction(1), zone, zorder);
		sprite.node.setRotation(UnityEngine.Random.value * 360.0f);
		// Each step turns 2 * 360 + 90 = 810 degrees with 5f as its time argument, and repeats
		// forever.
		tween.runAction(sprite.node, UTweenAction.RepeatForever(UTweenAction.RotateBy(5f, 2 * 360.0f + 90.0f)), 0);
		placeTexture(sprite, point, getLayerScale(layers));
		layer.layers = layers;
		layer.texture = dynSprite;
		return layer;
	}
}
