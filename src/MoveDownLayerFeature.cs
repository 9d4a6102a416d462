/*
 * Configures a non-detonating bottom layer drawn in DrawZone.ScoreZone at scale 0.6, moved by the
 * relative offset (0, -0.6) and rotated with the table. init stores its layer id in the static
 * LayerId, which reads 0 until then.
 */
using UnityEngine;

public class MoveDownLayerFeature : StandartLayers
{
	public MoveDownLayerFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "MoveDownLayer";
	public const string LevelInfoField = "moveDownLayer";
	public static int LayerId = 0;

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 200;
		config.noDetonation = true;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = true;
		layerInfo.blockDetonation = false;
		layerInfo.blockMovement = false;
		layerInfo.isTopLayer = false;
		layerInfo.isBottomLayer = true;
		layerInfo.allowNeigboorDetonation = false;
		config.layerInfo = layerInfo;
		config.rotateWithTable = true;
		config.layerScale = 0.6f;
		config.moveLayer = true;
		config.moveLayerRelative = new Vector2(0, -0.6f);
		config.drawZone = DrawZone.ScoreZone;
		return config;
	}

	public override void init()
	{
		base.init();
		LayerId = config.layerInfo.layerId;
	}
}
