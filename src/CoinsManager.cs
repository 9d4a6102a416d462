/*
 * Mirrors the player's coin balance from server player updates and lets callers spend coins
 * offline by queuing a pending action. When the balance is short, it sends the player into the
 * buy-coins flow instead. init must run first so the balance is synced, and signalOnCoinsUpdated
 * fires only on real changes.
 */
using Facebook.Unity;
using UnityEngine;

public class CoinsManager
{
	public SignalInt			signalOnCoinsUpdated = new SignalInt();

	private int _coins_quantity;
	public int coinsQuantity
	{
		get
		{
			return _coins_quantity;
		}

		private set
		{
			if (_coins_quantity != value) {
				_coins_quantity = value;
				signalOnCoinsUpdated.Invoke(value);
			}
		}
	}

	public void init()
	{
		Api.Instance.signalPlayerUpdated.AddListener(onPlayerUpdated);
		onPlayerUpdated(Api.Instance.currentPlayer);
	}

	/// <summary>
	/// This only queues the spend. The local balance is not lowered here; it changes only when
	/// onPlayerUpdated receives new player data.
	/// </summary>
	void useCoinsOfflineWorker(PaymentCategory category, bool can_buy, int quantity, CallbackSuccess callback)
	{
		if (coinsQuantity >= quantity) {
			UseCoinsAction action = new UseCoinsAction();
			action.coins = quantity;
			ApiPendingActions.Instance.addAction(action);

			callback(true);
		}
		else {
			if (can_buy) {
				GameScene.activeScene.buyCoinsRoute.startBuyCoinsRoute(category, (bool success) => {
					if (success) {
						// After a successful purchase the whole check repeats, so a purchase that
						// still leaves too few coins opens the buy route again.
						useCoinsOfflineWorker(category, can_buy, quantity, callback);
					}
					else {
						callback(false);
					}
				});
			}
			else {
				callback(false);
			}
		}
	}

	public void useCoinsOffline(PaymentCategory category, int quantity, CallbackSuccess callback)
	{
		useCoinsOfflineWorker(category, true, quantity, callback);
	}

	void onPlayerUpdated(Player player)
	{
		coinsQuantity = player.coins;
    }

    public bool isEnoughCoinsForProduct(InnerProduct product){
        return (_coins_quantity >= product.coinsPrice);
    }

    public static void relogin(){
		instance = null;
	}

    #region Singleton

    private static CoinsManager instance;
    public static CoinsManager Instance
    {
        get
        {
            if (instance == null)
                instance = new CoinsManager();

            return instance;
        }
    }
    #endregion
}
