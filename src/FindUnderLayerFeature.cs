/// <summary>
/// Configures a top layer that allows fruit below but blocks movement and detonation, can be
/// removed by neighbouring detonations, and shows what lies beneath at once on removal. No
/// algorithmCreator is set. init copies the layer id into the static LayerId.
/// </summary>
public class FindUnderLayerFeature : StandartLayers
{
	public FindUnderLayerFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "FindUnderLayer";
	public const string LevelInfoField = "findUnderLayer";
	public static int LayerId = 0;

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = true;
		layerInfo.blockDetonation = true;
		layerInfo.blockMovement = true;
		layerInfo.isTopLayer = true;
		layerInfo.isBottomLayer = false;
		layerInfo.allowNeigboorDetonation = true;
		layerInfo.solverScoreCreate = 0f;
		layerInfo.solverScoreRemove = 1f;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = true;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.removeScore = 50;
		config.layerInfo = layerInfo;
		return config;
	}

	public override void init()
	{
		base.init();
		// LayerId reads 0 until this runs.
		LayerId = config.layerInfo.layerId;
	}
}
