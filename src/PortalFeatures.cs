/*
 * Defines two bottom-layer features, PortalIn and PortalOut, whose configurations differ only in
 * the layer's vertical shift: -0.2 for PortalIn and +0.2 for PortalOut. Both let fruit sit on
 * them, block neither movement nor detonation, rotate with the table and are drawn in the under
 * zone. Neither sets an algorithm creator. init stores the assigned layer id in a static LayerId,
 * which is shared by all instances and stays 0 until init runs.
 */
using UnityEngine;

public class PortalInFeature : StandartLayers
{
	public const string FeatureName = "PortalIn";

	public const string LevelInfoField = "portalIn";
	
	public static int LayerId = 0;
	
	public PortalInFeature() : base(getConfig())
	{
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
		
		config.layerInfo = layer;
        		
		config.rotateWithTable = true;
		
		config.layerScale = 1.0f;
		
		config.moveLayer = true;
		// A relative shift that moves this layer downward, the opposite of PortalOut's +0.2.
		config.moveLayerRelative = new Vector2(0, -0.2f);
		
		config.drawZone = DrawZone.UnderZone;
		
		return config;
	}
	
	public override void init()
	{
		base.init();
		// The layer id is read after base.init and published statically.
		LayerId = config.layerInfo.layerId;
	}
}

public class PortalOutFeature : StandartLayers
{
	public const string FeatureName = "PortalOut";
	
	public const string LevelInfoField = "portalOut";
	
	public static int LayerId = 0;
	
	public PortalOutFeature() : base(getConfig())
	{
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
		
		config.layerInfo = layer;
        		
		config.rotateWithTable = true;
		
		config.layerScale = 1.0f;

		config.moveLayer = true;
		// A relative shift that moves this layer upward, the opposite of PortalIn's -0.2.
		config.moveLayerRelative = new Vector2(0, 0.2f);
		
		config.drawZone = DrawZone.UnderZone;

		return config;
	}
	
	public override void init()
	{
		base.init();
		LayerId = config.layerInfo.layerId;
	}
}
