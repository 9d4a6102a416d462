/*
 * Lock ids handed to processFigurePoint for points detonated as a reward (such as the cells around
 * an emptied cake). Score is 0, the id every other caller passes for "no expansion lock".
 */
public class StandartRewardTypes
{
	public const int Score = 0;
}
