/// <summary>
/// Per-level limits and start count for the move-down fruit; a max_on_level of 0 means no level
/// cap.
/// </summary>
public class MoveDown_LevelInfo
{
	public int max_on_table;
	public int max_on_level;
	public int on_start;

	public bool hasFeature = true;
}
