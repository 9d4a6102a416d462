/// <summary>
/// Fruit type IDs: Normal is the constant 1 and Standart an alias for it, while Line, Super and
/// Bomb are assignable static fields.
/// </summary>
public class StandartFruitType
{
    public const int Normal = 1;
    public const int Standart = Normal;
    public static int Line = 0;
    public static int Super;
    public static int Bomb;
}
