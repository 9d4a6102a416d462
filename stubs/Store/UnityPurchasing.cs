// Stand-in for the app store's billing as Unity IAP (UnityEngine.Purchasing) offers it: nothing can be paid here.
// UnityPurchasing.Initialize hands the listener a store controller whose every purchase fails (payment declined);
// it never reports a pending (earlier, unfinished) purchase through ProcessPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public interface IPurchasingModule { }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		void InitiatePurchase(string productId, string payload);

		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> _products = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			_products.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Ready at once, with the builder's products.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitialized(new Store(listener, builder._products), new Extensions());
		}

		class Extensions : IExtensionProvider { }

		class Store : IStoreController
		{
			readonly IStoreListener _listener;
			readonly List<string> _products;

			public Store(IStoreListener listener, List<string> products)
			{
				_listener = listener;
				_products = products;
			}

			public void InitiatePurchase(string productId, string payload)
			{
				PurchaseFailureReason reason = _products.Contains(productId) ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable;
				Debug.Log("[STORE] " + productId + ": " + reason);
				_listener.OnPurchaseFailed(new Product(), reason);
			}

			// No purchase is ever left pending here.
			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
