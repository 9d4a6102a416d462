/// <summary>
/// Result of detonating one piece: the removed piece, plus neighbour flags and a delay that stay
/// false or zero unless set.
/// </summary>
public class FruitDetonationResult
{
    public bool removeBottomLayer;
    public bool propagateToNeighboors;
    public int propagateToNeighboorsDelay;
    public Fruit removedFruit;
    public FigureDetonation info;

    public FruitDetonationResult(Fruit removed_fruit)
    {
        removedFruit = removed_fruit;
    }
}
