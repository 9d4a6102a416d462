/// <summary>
/// Configures a bottom cover layer that allows fruit below and blocks neither movement nor
/// detonation. It has shouldPropagateDetonation set and shows the next layer at once on removal.
/// init stores its layer id in the static LayerId, which FindUnderBigFeature hands to
/// FindUnderBig_AlgorithmExtension as the layer that must be gone first.
/// </summary>
public class FindUnderBigCoverLayerFeature : StandartLayers
{
	public FindUnderBigCoverLayerFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "FindUnderBigCover";
	public const string LevelInfoField = "findUnderBigCover";
	public static int LayerId = 0;

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 250;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = true;
		layerInfo.blockDetonation = false;
		layerInfo.blockMovement = false;
		layerInfo.isTopLayer = false;
		layerInfo.isBottomLayer = true;
		layerInfo.allowNeigboorDetonation = false;
		layerInfo.shouldPropagateDetonation = true;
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
		// LayerId stays 0 until this runs, and FindUnderBigFeature.CustomCreate reads it when the
		// extension is created.
		LayerId = config.layerInfo.layerId;
	}
}
