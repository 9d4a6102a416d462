/// <summary>
/// Carries one creator flight: the start point, the target point and the fruit to draw.
/// </summary>
public class FruitCreator_Task 
{
    public Point from;
    public Point to;

    public Fruit flyingFruit;
}
