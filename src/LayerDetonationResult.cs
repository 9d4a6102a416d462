/// <summary>
/// Outcome of detonating one layer; layerRemoved starts true and allowPropagation starts false.
/// </summary>
public class LayerDetonationResult
{
    public bool allowPropagation;
    public int layerId;
    public bool layerRemoved = true;

    public LayerDetonationResult(int layer_id)
    {
        layerId = layer_id;
    }
}
