// Stand-in for the app store's billing (Google Play / App Store): nothing can be paid here. Every
// purchase answers unpaid, and the store never reports a pending (earlier, unfinished) purchase.
// Only tests may set `paid`, to watch the game's server-side checks refuse an unconfirmed payment.
using System;
using UnityEngine.Purchasing;

public static class StoreStandIn
{
	public static bool paid = false;

	private static int _transactions = 0;

	/// <summary>
	/// Calls back at once: null when unpaid; when a test has set `paid`, the store's record of the
	/// purchase with a new transaction id.
	/// </summary>
	public static void purchase(string product_id, string payload, Action<Product> callback)
	{
		if (!paid) {
			callback(null);
			return;
		}
		_transactions++;
		callback(new Product() { transactionID = "standin-" + product_id + "-" + _transactions });
	}
}
