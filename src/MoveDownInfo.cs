/// <summary>
/// Tuning for the move-down fruit: names, target layer, aim, spawn chance and stat penalties.
/// </summary>
public class MoveDownInfo 
{
    
    public string featureName;
    public int detonateOnLayerId;

    public string fruitTypeName;
    
    public AimInfo aim;

    public float newProbability = 0.4f;

    public float BLOCKED_PENALTY = -10;
    public float NOT_MOVED_PENALTY = -1;
    public float HEIGHT_PENALTY = -0.02f;
}
