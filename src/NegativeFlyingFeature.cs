/*
 * Configures the NegativeFlying flying layer. This is a top layer that blocks movement and
 * detonation and is removed at once, with no effect or score. Its algorithm extension is a
 * NegativeFlying_AlgorithmExtension. The layer is paired with a replacement mechanism: init
 * reserves a second extension id, levels that carry this layer's info get ReplacementFeature
 * enabled with the static replacements list, and getAlgorithmExtensions puts a
 * Replacement_AlgorithmExtension ahead of the base extensions. CustomCreate and
 * getAlgorithmExtensions read replacementExtensionId, so they rely on init having assigned it;
 * until then it is 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class NegativeFlyingFeature : FlyingLayerFeature
{
	public const string FeatureName = "NegativeFlying";

	public const string LevelInfoField = "negativeFlying";
	
	/// <summary>
	/// Built once in the static constructor and shared by every instance, by the level reader and
	/// by the replacement extension.
	/// </summary>
	public static List<ReplacementPair> replacements;

	/// <summary>
	/// The id of the separate replacement extension; the created NegativeFlying extension uses it
	/// to look that extension up.
	/// </summary>
	static int replacementExtensionId = 0;

	public static int AlgorithmExtensionId = 0;

	public NegativeFlyingFeature() : base(getConfig())
	{
	}
	
	static NegativeFlyingFeature()
	{
		List<ReplacementPair> pairs = new List<ReplacementPair>();
		pairs.Add(new ReplacementPair(Replacement.Chocolate, 1));
		pairs.Add(new ReplacementPair(Replacement.Beton, 3));
		pairs.Add(new ReplacementPair(Replacement.Gum, 1));
		pairs.Add(new ReplacementPair(Replacement.Spiral, 1));
		
		replacements = pairs;
	}
		
	public override void init()
	{
		replacementExtensionId = AlgorithmExtension.assignExtensionID();
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}
	
	static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new NegativeFlying_AlgorithmExtension(config, replacementExtensionId);
	}
		
	static FlyingLayerFeature.FlyConfig getConfig()
	{
		FlyingLayerFeature.FlyConfig config = new FlyingLayerFeature.FlyConfig();
		config.aimInfo = null;
		config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		
		LayerInfo layer = new LayerInfo();
		layer.allowFruitBelow = true;
		layer.blockDetonation = true;
		layer.blockMovement = true;
		layer.isTopLayer = true;
		layer.allowNeigboorDetonation = false;
		
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = false;
		removeTemplate.showNewImmediate = true;
		
		config.removeTemplate = removeTemplate;
		config.removeDuration = 1;
		config.removeScore = 0;
		
		config.layerInfo = layer;
		config.algorithmCreator = CustomCreate;
		config.noDetonation = true;

		return config;
	}
	
	/// <summary>
	/// Runs for each level being read, and enables replacement only when the level carries this
	/// layer's extension info.
	/// </summary>
	void additionalReader(LevelInfo self, JSONObject level_info)
	{
		if (self.hasExtensionInfo(config.levelInfoId))
		{
			ReplacementFeature.enableFeature(self, replacements);
		}
	}
	
	public override List<LevelReader> getLevelReaders()
	{
		List<LevelReader> readers = base.getLevelReaders();
		
		readers.Add(additionalReader);
		
		return readers;
	}
	
	/// <summary>
	/// The replacement extension always comes first, followed by the base extensions. A null base
	/// result is treated as an empty list.
	/// </summary>
	public override List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
	{
		List<AlgorithmExtension> list = base.getAlgorithmExtensions(level);

		if (list == null)
		{
			list = new List<AlgorithmExtension>();
		}
		
		var result = new List<AlgorithmExtension>()
		{
			new Replacement_AlgorithmExtension(replacementExtensionId, replacements)
		};
		
		result.AddRange(list);		
		return result;
	}	
}
