public class StandartFruitType
{
    public const int Normal = 1;
    public static int Line = 0;
    public static int Super;
    public static int Bomb;
}
