/// <summary>
/// Configures an aim-tracked bottom layer that allows fruit below, blocks neither movement nor
/// detonation, and scores 50 on removal. It matches Honey except for solverScoreCreate and
/// publishes no ids.
/// </summary>
public class JellyFeature : StandartLayers
{
	public JellyFeature() : base(getConfig())
	{
	}
	
	public const string FeatureName = "Jelly";
	public const string LevelInfoField = "jelly";

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = FeatureManager.Instance.getTaskTypeByName(FeatureName);
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 200;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = true;
		layerInfo.blockDetonation = false;
		layerInfo.blockMovement = false;
		layerInfo.isTopLayer = false;
		layerInfo.isBottomLayer = true;
		layerInfo.allowNeigboorDetonation = false;
		layerInfo.solverScoreCreate = 0f;
		layerInfo.solverScoreRemove = 0.5f;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.removeScore = 50;
		config.layerInfo = layerInfo;
		return config;
	}
}
