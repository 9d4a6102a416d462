/*
 * Custom fruit that, when detonated, adds one layer of the linked layer extension to its cell
 * while the cell has fewer than maxLayers. The layer extension is looked up in init, so init must
 * run before any detonation.
 */
using FeatureManagement;

public class FruitLayer_AlgorithmExtension : CustomFruit_AlgorithmExtension
{
    private FruitLayerFeature.FLConfig fl_config;
    private Layers_AlgorithmExtension layer_extension;

    private int layer_id;
    private int max_layer;

    public FruitLayer_AlgorithmExtension(FruitLayerFeature.FLConfig config)
    : base(config.fruitConfig)
    {
        fl_config = config;
        layer_id = fl_config.layerId;
        max_layer = fl_config.maxLayers;
    }

    public override void init()
    {
        base.init();
        
        layer_extension = algorithm.getExtension<Layers_AlgorithmExtension>(fl_config.layerExtensionId);
    }

    protected override bool onFruitDetonated(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        if (cell.getLayer(layer_id) < max_layer)
        {
            layer_extension.addLayerSinglePoint(delay, info, point, cell, 1, false, true);
        }

        // Returns true in every case, including when the cap prevented a new layer.
        return true;
    }
}
