/// <summary>
/// Colour IDs; only Green has an initializer, and the others are static fields that hold 0 until
/// assigned.
/// </summary>
public class StandartFruitColor
{
    public static int Green = 0;
    public static int Yellow;
    public static int Violet;
    public static int Orange;
    public static int Red;
    public static int Blue;
    public static int Pink;
}
