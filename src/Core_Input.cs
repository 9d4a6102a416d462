using System;

public class ShuffleMatch3Input : UserInput
{
    public virtual void setGameManager(ShuffleMatch3Core manager) { }
    public virtual void disableSwipe() { }
    public virtual void init(AnimationInterface animation) { }
}

public class Core_Input
{
    private Algorithm algorithm;
    private ShuffleMatch3Core core;

    /// <summary>
    /// Тот класс, откуда ловится Touch (находится на сцене)
    /// </summary>
    public ShuffleMatch3Input user_input;

    private PointPtr click_point;

    public delegate void HookPointPtr(PointPtr point);
    public HookPointPtr hook_setClickPoint;

    public void init(ShuffleMatch3Core core)
    {
        algorithm = core.algorithm;
        this.core = core;
    }

    /// <summary>
    /// setClickPoint видит Анимация. Анимация реализует логику с прозрачными objectsCache<Point, GuiTable>
    /// я не хочу показывать анимацию для клика, пока даже не регистрируется 2й клик и свайп -- иначе будет неуставка
    /// animation.setClickPoint и click_point внутренние состояния Input
    /// </summary>
    /// <param name="point"></param>
    public void setClickPoint(PointPtr point)
    {
        this.click_point = point;
        algorithm.animation.setClickPoint(point);

        if (hook_setClickPoint != null)
            hook_setClickPoint(point);
    }

    public void setUserInput(ShuffleMatch3Input input)
    {
        user_input = input;
        user_input.init(algorithm.animation);
        user_input.setGameManager(core);
    }

    public bool canClickOnPoint(Point t_p)
    {
        Cell cell = algorithm.table.getCell(t_p);
        if (cell != null)
        {
            return Cell.canSwipeCell(cell);
        }
        else
        {
            return false;
        }
    }

    public void disableSwipe()
    {
        user_input.disableSwipe();
    }

    public void stopTrackingTouch()
    {
        user_input.stopTrackingTouch();
    }

    public void click(PointPtr point)
    {
        if (core.boosters.shouldApplySinglePointBooster)
        {
            core.boosters.applyBoosterToPointIfCan(point);
            setClickPoint(null);
            return;
        }

        if (click_point != null)
        {
            if (canClickOnPoint(point))
            {
                if (isPointsNearBy(click_point, point))
                {
                    core.swipe.swipe(click_point, point);
                }
                else
                {
                    setClickPoint(null);
                }
            }
            else
            {
                setClickPoint(null);
            }
        }
        else // нет предыдущего клика. Кликнули в первый раз
        {
            if (canClickOnPoint(point))
            {
                setClickPoint(point);
            }
        }
    }

    private bool isPointsNearBy(Point a, Point b)
    {
        int xd = Math.Abs(a.x - b.x);
        int yd = Math.Abs(a.y - b.y);

        if (xd + yd == 1)
            return true;
        return false;
    }
}
