/*
 * The game's side of the app store. It registers the real-money products (ProductId.initInApps,
 * when the provider is created) and buys them, passing the server's payment id with the
 * purchase. Whether a purchase counts is decided by the server afterwards (ApiPayments); here a
 * purchase only succeeds when the store reports it paid (ProcessPurchase), which the store
 * stand-in never does. The store's pending purchases (paid earlier but never finished) would go
 * to the pending callback; the store stand-in has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PaymentProvider : IStoreListener
{
	public class PurchaseResult
	{
		public bool success;
		public Product storeProduct;
		public string transactionId;
	}

	private static PaymentProvider _instance = null;

	private Dictionary<string, InAppProduct> _products = new Dictionary<string, InAppProduct>();
	private Action<InAppProduct> _pending_callback = null;
	private bool _purchase_in_progress = false;
	private IStoreController _store = null;
	private InAppProduct _purchase_product = null;
	private Action<PurchaseResult> _purchase_callback = null;

	private PaymentProvider()
	{
	}

	public void addProduct(string id, InAppProduct product)
	{
		product.id = id;
		_products[id] = product;
	}

	/// <summary>
	/// Null for an id that was never added.
	/// </summary>
	public InAppProduct getProduct(string id)
	{
		InAppProduct product;
		if (id != null && _products.TryGetValue(id, out product)) {
			return product;
		}
		return null;
	}

	/// <summary>
	/// One purchase at a time; an unknown product or a second purchase fails at once.
	/// </summary>
	public void buyProduct(InAppProduct product, string payment_id, Action<PurchaseResult> callback)
	{
		if (product == null || getProduct(product.id) != product || _purchase_in_progress) {
			callback(new PurchaseResult() { success = false });
			return;
		}

		_purchase_in_progress = true;
		_purchase_product = product;
		_purchase_callback = callback;
		_store.InitiatePurchase(product.id, payment_id);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_store = controller;
	}

	/// <summary>
	/// The store reports the purchase paid; it stays pending until confirmPayment.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		finishPurchase(e.purchasedProduct);
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product store_product, PurchaseFailureReason reason)
	{
		finishPurchase(null);
	}

	private void finishPurchase(Product store_product)
	{
		InAppProduct product = _purchase_product;
		_purchase_in_progress = false;
		PurchaseResult result = new PurchaseResult();
		result.success = store_product != null && store_product.transactionID != null;
		if (result.success) {
			product.storeProduct = store_product;
			result.storeProduct = store_product;
			result.transactionId = store_product.transactionID;
		}
		Debug.Log("[PAYMENT] " + product.id + " paid=" + result.success);
		_purchase_callback(result);
	}

	/// <summary>
	/// Finishes the store transaction once the server has answered about it; until then the store
	/// keeps it open and would offer it again as pending.
	/// </summary>
	public void confirmPayment(Product store_product)
	{
		_store.ConfirmPendingPurchase(store_product);
	}

	public string getTransactionId(Product store_product)
	{
		if (store_product == null) {
			return null;
		}
		return store_product.transactionID;
	}

	public void setPendingCallback(Action<InAppProduct> callback)
	{
		_pending_callback = callback;
	}

	public static PaymentProvider Instance
	{
		get {
			if (_instance == null) {
				_instance = new PaymentProvider();
				ProductId.initInApps(_instance);
				ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
				foreach (string id in _instance._products.Keys) {
					builder.AddProduct(id, ProductType.Consumable);
				}
				UnityPurchasing.Initialize(_instance, builder);
			}
			return _instance;
		}
	}
}
