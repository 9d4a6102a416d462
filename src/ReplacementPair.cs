/// <summary>
/// One replacement option: the content to place and its maximum layer count.
/// </summary>
public class ReplacementPair
{
    public Replacement type;
    public int layers;

    public ReplacementPair(Replacement type, int layers)
    {
        this.type = type;
        this.layers = layers;
    }
}
