/// <summary>
/// Per-level record written by the StandartLayers readers: the total count of layers or multi-layer
/// groups, and whether the feature is on.
/// </summary>
public class LayersLevelInfo {
	public int layersOnLevel = 0;
	public bool hasFeature = true;
}
