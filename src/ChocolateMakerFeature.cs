/*
 * Configures the chocolate maker as a top layer that blocks movement and detonation, with
 * noDetonation set and no aim entry.
 */
using System.Collections.Generic;

public class ChocolateMakerFeature : StandartLayers
{
	public ChocolateMakerFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "ChocolateMaker";
	public const string LevelInfoField = "chocolateMaker";

	private static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new ChocolateMaker_AlgorithmExtension(config);
	}

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		config.noDetonation = true;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = false;
		layerInfo.blockDetonation = true;
		layerInfo.blockMovement = true;
		layerInfo.isTopLayer = true;
		layerInfo.allowNeigboorDetonation = false;
		config.layerInfo = layerInfo;
		config.algorithmCreator = new StandartLayers.AlgorithmExtensionCreator(CustomCreate);
		return config;
	}
	
	private void readChocolateMaker(LevelInfo self, JSONObject level_info)
	{
		// Appended to the base level readers. Any level that carries chocolate maker data also
		// gets the Chocolate feature enabled, pairing the maker with the chocolate extension that
		// its own algorithm extension calls into.
		if (self.hasExtensionInfo(config.levelInfoId)) {
			FeatureManager.Instance.enableFeature(self, ChocolateFeature.FeatureName);
		}
	}
	
	public override List<LevelReader> getLevelReaders()
	{
		List<LevelReader> list = base.getLevelReaders();
		list.Add(readChocolateMaker);
		return list;
	}
}
