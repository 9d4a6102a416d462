/// <summary>
/// Line direction IDs; only Vertical is initialized, to 0.
/// </summary>
public class StandartFruitLineDirection
{
    public static int Vertical = 0;
    public static int Horizontal;
    public static int Both;
}
