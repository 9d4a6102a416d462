/// <summary>
/// Holds a player's score with a flag marking the current user.
/// </summary>
public class FriendScore
{
	public int score;
	public PlayerShort player;
	public bool is_me;
}
