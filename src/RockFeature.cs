/*
 * Configures Rock, a top layer that holds no fruit beneath it and blocks both movement and
 * detonation. Removing it shows an effect, takes 300 and scores 50. Its solver scores make
 * creating it slightly bad (-0.1) and removing it clearly good (1.5). init publishes the extension
 * id statically.
 */
using UnityEngine;

public class RockFeature : StandartLayers
{
	public const string FeatureName = "Rock";
	
	public const string LevelInfoField = "rock";
	
	public static int AlgorithmExtensionId = 0;
	
	public RockFeature() : base(getConfig())
	{
	}
	
	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}
	
	static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		
		LayerInfo layer = new LayerInfo();
		layer.allowFruitBelow = false;
		layer.blockDetonation = true;
		layer.blockMovement = true;
		layer.isTopLayer = true;
		layer.allowNeigboorDetonation = false;
		
		// solver scores, higher == better
        layer.solverScoreCreate = -0.1f;
        layer.solverScoreRemove = 1.5f;

		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.removeScore = 50;
		
		config.layerInfo = layer;
        		
		return config;
	}
}
