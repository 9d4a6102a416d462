public enum DrawZone
{
    Default,
    FruitZone,
    ScoreZone,
    UnderZone
}

public enum EasingFunction
{
    EaseOut = 0,
    EaseOutBack = 1,
    EaseIn = 2,
    EaseInBack = 3,
    EaseInOut = 4
}

public enum EasingFunctionGenerated
{
    EaseElasticOut = 0,
    EaseElasticIn = 1,
    EaseIn2 = 2,
    EaseOut2 = 3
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
