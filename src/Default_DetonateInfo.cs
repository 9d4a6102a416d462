/// <summary>
/// Optional detonation details passed from combo logic to the animation handlers.
/// </summary>
public class Default_DetonateInfo {
  public int normalSoundId = 0;
  public Fruit replacementFruit = null;
  public int lineDirection = 0;
  public bool showLineDirection = false;
  public int bombRadius = 1;
}
