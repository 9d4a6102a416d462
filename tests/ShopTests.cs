// The map's side features as a new player reaches them: lives, the shop (boosters and lives for coins, coin packs
// from the store), language and sound settings. Coins come from won levels, as in the game.
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

[Collection("game")]
public class ShopTests
{
	[Fact]
	public void a_spent_life_comes_back_half_an_hour_later()
	{
		// Both scenarios use one data folder, so the second starts from what the first saved.
		string data = Isolated.newDataPath();
		Isolated.run(typeof(ShopTests), nameof(winFourAndStartLevelFive), data);
		// livesHalfAnHourLater returns the life counter's text, and 5 means the spent life came
		// back.
		Assert.Equal("5", Isolated.run(typeof(ShopTests), nameof(livesHalfAnHourLater), data));
	}

	[Fact]
	public void coins_refill_the_lives()
	{
		string data = Isolated.newDataPath();
		Isolated.run(typeof(ShopTests), nameof(winFourAndStartLevelFive), data);
		Isolated.run(typeof(ShopTests), nameof(refillLives), data);
	}

	[Fact]
	public void coins_buy_a_booster_bundle_before_a_level()
	{
		Isolated.run(typeof(ShopTests), nameof(buyBooster));
	}

	[Fact]
	public void an_unpaid_coin_pack_ends_in_the_failure_pop_up()
	{
		Isolated.run(typeof(ShopTests), nameof(buyCoinPackUnpaid));
	}

	// The store takes the money, but the game server never confirms the transaction: no coins.
	[Fact]
	public void a_store_payment_the_server_does_not_confirm_gives_no_coins()
	{
		Isolated.run(typeof(ShopTests), nameof(buyCoinPackPaid));
	}

	[Fact]
	public void the_chosen_language_changes_the_map()
	{
		Isolated.run(typeof(ShopTests), nameof(chooseGerman));
	}

	[Fact]
	public void the_free_unlimited_lives_pop_up_gives_its_gift()
	{
		Isolated.run(typeof(ShopTests), nameof(freeUnlimitedLives));
	}

	[Fact]
	public void a_jackpot_spin_shows_its_prizes()
	{
		Isolated.run(typeof(ShopTests), nameof(spinJackpot));
	}

	[Fact]
	public void sound_off_stays_off_after_a_restart()
	{
		string data = Isolated.newDataPath();
		Isolated.run(typeof(ShopTests), nameof(turnSoundOff), data);
		// sound_on is read back in a second run that uses the saved data of the first.
		Assert.False((bool)Isolated.run(typeof(ShopTests), nameof(soundOn), data));
	}

	static string text(string name)
	{
		return Device.find(name).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// After the condition holds, one more second of frames lets the pop-up settle before the next
	/// click.
	/// </summary>
	static void click(string name, System.Func<bool> until)
	{
		Device.click(name);
		Game.until(until);
		Device.runSeconds(1);
	}

	static void winFourAndStartLevelFive()
	{
		Game.toMap(4);
		click("playButton/button", () => Game.find<LevelPopUp>() != null);
		click("LevelPopUp/playButton", () => Game.find<LevelScene>() != null);
		// Starting level 5 takes one life, which leaves 4.
		Assert.Equal(4, LifeManager.Instance.lifeQuantity);
		Assert.Empty(Debug.errors);
		// Sends the pause the game gets when it goes to the background; the next scenario in this
		// folder relies on the data it leaves saved.
		EngineLoop.SendApplicationPause(true);
	}

	static string livesHalfAnHourLater()
	{
		// Moves the stored live_add time back by 30 × 60 × 1000 = 1,800,000 ms, so the game sees
		// that half an hour has passed.
		KeyValue.writeLong("live_add", KeyValue.readLong("live_add", 0) - 30 * 60 * 1000);
		Game.toMap();
		return text("countLabel");
	}

	static void refillLives()
	{
		Game.toMap();
		// 4 lives are left from the spent one in the first run.
		Assert.Equal("4", text("countLabel"));
		click("livesButton", () => Game.find<LivesPopUp>() != null);
		click("refillButton", () => Game.find<LivesPopUp>() == null);
		// The refill brings the lives to 5, and the coin label then reads 100.
		Assert.Equal("5", text("countLabel"));
		Assert.Equal("100", text("coinsLabel"));
		click("livesButton", () => Game.find<LivesPopUp>() != null);
		// With the lives full, the pop-up shows no refill button, so Device.find throws.
		Assert.Throws<System.ArgumentException>(() => Device.find("refillButton"));
	}

	static void buyBooster()
	{
		// Seven won levels give the coins the booster bundle is paid with.
		Game.toMap(7);
		click("prefabLevel(Clone)/button#1", () => Game.find<LevelPopUp>() != null);
		click("startBombStripe/button", () => Game.find<BuyBoosterPopUp>() != null);
		click("rows0/priceButton", () => Game.find<PurchasePopUp>() != null);
		Assert.Equal("Purchase success!", text("PurchasePopUp/popUpBackground/popUpTitle"));
		click("continueButton", () => Game.find<PurchasePopUp>() == null);
		// The bundle adds one start bomb-stripe booster, and the coin label then reads 100.
		Assert.Equal(1, BoosterManager.Instance.getBoosterQuantity(Booster.Start_BombStripe));
		Assert.Equal("100", text("coinsLabel"));
		Assert.Empty(Debug.errors);
	}

	static void buyCoinPackUnpaid()
	{
		buyCoinPack(false);
	}

	static void buyCoinPackPaid()
	{
		buyCoinPack(true);
	}

	static void buyCoinPack(bool paid)
	{
		GameServer server = GameServer.start(0, System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "server.json"));
		try
		{
			// toMap points the client at this server after launch, so sign-in happens online.
			Game.toMap(0, server.url);
			Assert.True(ApiOnline.isOnline);
			if (paid)
			{
				// Only the paid case installs PaidStore; in both cases the shop must still end
				// with "Purchase failed!" and 0 coins on the client and on the server.
				PaymentProvider.Instance.OnInitialized(new PaidStore(), null);
			}
			click("coinsButton", () => Game.find<CoinsPopUp>() != null);
			click("rows0/priceButton", () => Game.find<PurchasePopUp>() != null);
			Assert.Equal("Purchase failed!", text("PurchasePopUp/popUpBackground/popUpTitle"));
			Assert.Equal("0", text("coinsLabel"));
			// Checks the coins on the server too, not only the client's label.
			Assert.Equal(0, server.getPlayer(Api.Instance.currentPlayer.playerId).coins);
			Assert.Empty(Debug.errors);
		}
		finally
		{
			server.stop();
		}
	}

	// A store that takes the money: only a test answers paid.
	class PaidStore : UnityEngine.Purchasing.IStoreController
	{
		public void InitiatePurchase(string productId, string payload)
		{
			PaymentProvider.Instance.ProcessPurchase(new UnityEngine.Purchasing.PurchaseEventArgs(new UnityEngine.Purchasing.Product { transactionID = "paid-" + payload }));
		}

		public void ConfirmPendingPurchase(UnityEngine.Purchasing.Product product)
		{
		}
	}

	static void chooseGerman()
	{
		Game.toMap();
		// The timer label is a localized text: "Full" in English and "Voll" in German.
		Assert.Equal("Full", text("timerLabel"));
		ChooseLevelScene map = Game.find<ChooseLevelScene>();
		Device.click("settingsButton");
		click("languageSettingsButton", () => Game.find<LanguageSettingPopUp>() != null);
		Assert.Equal(new[] { "en" }, checkedLanguages());
		// Choosing a language loads a new map, so the wait is for a ChooseLevelScene other than
		// the one held before.
		click("de", () => Game.find<ChooseLevelScene>() != map);
		Assert.Equal("Voll", text("timerLabel"));
		// The new map is kept so that the next language change can again be told apart from it.
		map = Game.find<ChooseLevelScene>();
		Device.click("settingsButton");
		click("languageSettingsButton", () => Game.find<LanguageSettingPopUp>() != null);
		Assert.Equal(new[] { "de" }, checkedLanguages());
		click("en", () => Game.find<ChooseLevelScene>() != map);
		Assert.Equal("Full", text("timerLabel"));
		Assert.Empty(Debug.errors);
	}

	// The language pop-up's buttons that show their check mark.
	static string[] checkedLanguages()
	{
		// A button counts as checked when its check mark is active in the hierarchy; the button
		// names are language codes such as "en".
		OneLanguageButton[] shown = System.Array.FindAll(Object.FindObjectsOfType<OneLanguageButton>(), b => b.checkMark.gameObject.activeInHierarchy);
		return System.Array.ConvertAll(shown, b => b.name);
	}

	static void freeUnlimitedLives()
	{
		Game.toMap();
		FreeULivesRoute.startULivesRoute(Game.find<ChooseLevelScene>(), () => { });
		Game.until(() => Game.find<MessagePopUp>() != null);
		Device.runSeconds(1);
		// This message pop-up has no yes button, only continue.
		Assert.Throws<System.ArgumentException>(() => Device.find("yesButton"));
		click("continueButton", () => Game.find<MessagePopUp>() == null);
		Assert.True(LifeManager.Instance.isUnlimitedLives());
	}

	static void spinJackpot()
	{
		GameServer server = GameServer.start(0, System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "server.json"));
		try
		{
			Game.toMap(0, server.url);
			// Seeded after reaching the map, so that the spin's outcome, a x1000 coin jackpot,
			// repeats.
			Random.InitState(14);
			click("wheelButton", () => Game.find<DailyBonusPopUp>() != null);
			// The wait ends once "Get reward" appears anywhere on screen.
			click("startButton", () => Device.screen().Contains("Get reward"));
			Assert.Equal("x1000", text("jackpotZone/coins/quantity/label"));
			Assert.Empty(Debug.errors);
		}
		finally
		{
			server.stop();
		}
	}

	static void turnSoundOff()
	{
		Game.toMap();
		Device.click("ChooseLevelScene/button");
		// The click turns sound off, and the settings button's icon shows this as spriteOff.
		Assert.Equal("spriteOff", Game.find<SettingsButton>().icon.sprite2D.name);
		EngineLoop.SendApplicationPause(true);
	}

	static bool soundOn()
	{
		Game.toMap();
		Assert.Equal("spriteOff", Game.find<SettingsButton>().icon.sprite2D.name);
		// Read after a restart on the same data, where the test expects false.
		return SoundManager.isSoundOn;
	}
}
