/*
 * Decides when the daily bonus wheel is available, spins it to a sector and maps each sector to a
 * fixed gift. The chosen gift is passed to ApiBonus to be claimed.
 */
using UnityEngine;

public class DailyBonusManager
{
	private const float JackPotProbability = 1.0f / 24.0f;

	public void init()
	{
		
	}

	/// <summary>
	/// Offline it is never bonus time. Online it is bonus time when the current day id is ahead of
	/// the last day recorded on the player.
	/// </summary>
	public bool isDailyBonusTime()
	{
		if (!ApiOnline.isOnline) {
			return false;
		}

		int day_id = ApiBonus.getCurrentDayId();
		int player_day = Api.Instance.currentPlayer.dailybonusDay;
		return day_id > player_day;
	}

	/// <summary>
	/// Sector 0 comes up with probability 1/24. Otherwise Random.Range with int bounds excludes 8,
	/// giving 1 to 7 evenly, each about 23/24 ÷ 7 ≈ 13.7%.
	/// </summary>
	public int getDailyBonusSector()
	{
		if (Random.value < JackPotProbability) {
			return 0;
		}

		return Random.Range(1, 8);
	}

	public void getDailyBonusReward(BonusGift gift)
	{
		ApiBonus.getDailyBonusReward(gift);
	}

	public BonusGift getSectorGift(int sector)
	{
		if (sector == 0) {
			BonusGift gift = new BonusGift();
			gift.coins = 1000;
			gift.boosters[Booster.Bomb] = 3;
			gift.boosters[Booster.Start_BombStripe] = 3;
			gift.boosters[Booster.Start_Super] = 3;
			// 3 × 3600 × 1000 = 10,800,000, which is three hours counted in milliseconds.
			gift.unlimitedLivesTime = 3 * 3600 * 1000;
			gift.title = Translation._("Jackpot");
			return gift;
		}
		else if (sector == 1) {
			BonusGift gift = new BonusGift();
			gift.boosters[Booster.Start_Super] = 1;
			gift.title = Translation._("Booster");
			return gift;
		}
		else if (sector == 2) {
			BonusGift gift = new BonusGift();
			gift.boosters[Booster.Start_Moves5] = 1;
			gift.title = Translation._("Booster");
			return gift;
		}
		else if (sector == 3) {
			return new BonusGift{ coins = 50, title = Translation._("Coins") };
		}
		else if (sector == 4) {
			BonusGift gift = new BonusGift();
			gift.boosters[Booster.Stripes] = 1;
			gift.title = Translation._("Booster");
			return gift;
		}
		else if (sector == 5) {
			BonusGift gift = new BonusGift();
			gift.boosters[Booster.Bomb] = 1;
			gift.title = Translation._("Booster");
			return gift;
		}
		else if (sector == 6) {
			BonusGift gift = new BonusGift();
			gift.boosters[Booster.Start_BombStripe] = 1;
			gift.title = Translation._("Booster");
			return gift;
		}
		else if (sector == 7) {
			return new BonusGift{ coins = 100, title = Translation._("Coins") };
		}

		// Any sector outside 0 to 7 yields null.
		return null;
	}
	#region Singleton

	public static void relogin(){
		instance = null;
	}

	private static DailyBonusManager instance;
	public static DailyBonusManager Instance
	{
		get
		{
			if (instance == null)
				instance = new DailyBonusManager();

			return instance;
		}
	}
	#endregion
}
