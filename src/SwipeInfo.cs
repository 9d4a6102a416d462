/// <summary>
/// Holds a swipe's source and target points along with their cells.
/// </summary>
public class SwipeInfo
{
    public Point swipe;
    public Point to;
    public Cell swipeCell;
    public Cell toCell;
}
