/*
 * Registers the Plate feature. It is a bottom multi-cell layer drawn at double scale that lets
 * fruit sit on it, blocks neither movement nor detonation and has zero solver scores. init creates
 * one state tag and two states under it, move-fruit and rotate-plate. Plate_AlgorithmExtension
 * emits these states and Plate_BasicAnimation listens for them through the tag. The static ids
 * stay 0 until init runs.
 */
using UnityEngine;

public class PlateFeature : StandartLayers
{
	public const string FeatureName = "Plate";

	public const string LevelInfoField = "plate";

	public static int StateRotatePlate = 0;

	public static int StateMoveFruit = 0;
	
	public static int StateTagPlate = 0;

	public static int AlgorithmExtensionId = 0;
	
	public PlateFeature() : base(getConfig())
	{
	}
	
	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
		
		// The tag is created first because both states are created under it.
		StateTagPlate = config.stateId.createTag();
		StateMoveFruit = config.stateId.createState(StateTagPlate);
		StateRotatePlate = config.stateId.createState(StateTagPlate);
	}
	
	static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new Plate_AlgorithmExtension(config);
	}
	
	static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
		config.drawOrder = 200;
		config.noDetonation = true;
		
		LayerInfo layer = new LayerInfo();
		layer.allowFruitBelow = true;
		layer.blockDetonation = false;
		layer.blockMovement = false;
		layer.isTopLayer = false;
		layer.isBottomLayer = true;
		layer.allowNeigboorDetonation = false;
        layer.solverScoreCreate = 0.0f;
        layer.solverScoreRemove = 0.0f;
        layer.isMultiLayer = true;

		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		
		config.layerInfo = layer;
		
        config.layerScale = 2.0f;
        		
		config.algorithmCreator = CustomCreate;		
		
		return config;
	}
}
