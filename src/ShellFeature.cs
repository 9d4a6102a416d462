/*
 * Configures Shell, a top layer like Rock that holds no fruit beneath it and blocks movement and
 * detonation. Unlike Rock, it allows neighbour detonation, its aimInfo is the task type looked up
 * under the feature name, and its removal solver score is 1.2. getConfig runs from the
 * constructor, so FeatureManager.Instance must be available before a ShellFeature is created.
 */
using UnityEngine;

public class ShellFeature : StandartLayers
{
	public const string FeatureName = "Shell";
	
	public const string LevelInfoField = "shell";
	
	public ShellFeature() : base(getConfig())
	{
	}
	
	static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = FeatureManager.Instance.getTaskTypeByName(FeatureName);
		config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		
		LayerInfo layer = new LayerInfo();
		layer.allowFruitBelow = false;
		layer.blockDetonation = true;
		layer.blockMovement = true;
		layer.isTopLayer = true;
		layer.isBottomLayer = false;
		layer.allowNeigboorDetonation = true;
		
		// solver scores, higher == better
        layer.solverScoreCreate = 0.0f;
        layer.solverScoreRemove = 1.2f;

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
