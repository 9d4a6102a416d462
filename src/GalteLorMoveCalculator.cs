/// <summary>
/// Enums for draw zones, swipe direction and the four table directions.
/// </summary>
public enum DrawZone
{
    Default,
    FruitZone,
    ScoreZone,
    UnderZone
}

public enum SwipeType
{
    Forward = 1,
    Backward
}

public enum TableDirection
{
    TopToBottom = 0,
    BottomToTop = 1,
    LeftToRight = 2,
    RightToLeft = 3
}
