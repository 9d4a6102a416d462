/// <summary>
/// Score gathered at one board point, with the piece its colour comes from.
/// </summary>
public class ScorePoint
{
    public Point point;
    public Fruit colorFromFruit;
    public int score;
}
