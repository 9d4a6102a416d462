/// <summary>
/// Holds state id constants shared across systems, here the animation end.
/// </summary>
public class SystemStates
{
    public const int AnimationEnd = 1;
}
