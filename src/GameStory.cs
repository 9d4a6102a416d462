/*
 * Holds fixed integer thresholds, read by other code, that the names tie to tutorials, rate and
 * like prompts, push permission requests, the daily bonus, starter pack and weekend sale stickers
 * and pop-ups, friend invites and sending lives.
 */
using UnityEngine;

public class GameStory  {
	public const int Rate_PopUp = 17;

	public const int LikeMe_MinNextLevel = 11;
	public const int LikeMe_MinNextLevel_Second = 50;

	public const int Tutorial_StarterPack = 16;

	public const int Tutorial_DailyBonus = 8;

	public const int Tutorial_StartingBooster_Stripe = 18;
	public const int Tutorial_StartingBooster_Bomb = 23;
	public const int Tutorial_StartingBooster_Moves5 = 26;

	public const int AskPushPermissions = 3;

	public const int DailyBonus_MinNextLevel = 8;

	public const int StarterPack_Sticker_MinNextLevel = 9;
	public const int StarterPack_PopUp_MinNextLevel = 22;

	public const int WeekendSale_Sticker_MinNextLevel = 12;
	public const int WeekendSale_PopUp_MinNextLevel = 25;

	public const int InviteFriends_MinGameTutorial = 7;

    public const int SendLives_MinNextLevel = 15;
}
