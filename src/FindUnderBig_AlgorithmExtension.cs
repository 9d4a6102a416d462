/// <summary>
/// Refuses to remove a multi-cell piece while any of its cells still holds the cover layer passed
/// in as top_layer. For example, a piece over four cells with cover left on one of them stays.
/// </summary>
public class FindUnderBig_AlgorithmExtension : Layers_AlgorithmExtension
{
	public FindUnderBig_AlgorithmExtension(StandartLayers.Config config, int top_layer) : base(config)
	{
		this.layerId = this.config.layerInfo.layerId;
		this.topLayerId = top_layer;
	}
	
	protected int layerId;
	int topLayerId;
	
	protected override bool canRemoveMultiLayer(int delay, FigureDetonation info, Point point, Cell cell, MultiLayer layer, bool is_neighboor)
	{
		Table table = algorithm.table;
		bool val = true;
		foreach (Point p in layer.points) {
			Cell table_cell = table.getCell(p);
			if (table_cell != null && table_cell.getLayer(topLayerId) > 0) {
				val = false;
			}
		}
		return val;
	}
}
