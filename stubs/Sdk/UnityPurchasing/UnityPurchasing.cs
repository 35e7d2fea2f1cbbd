// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the products it was
// initialized with and answers every purchase unpaid (UserCancelled). Only PayNextPurchase, called
// by a test itself, makes the next purchase pay; the paid product then comes to ProcessPurchase
// with a receipt and stays pending until ConfirmPendingPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
		public string transactionID;
		public string receipt;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance() { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static bool payNext;
		static int transactions;

		/// <summary>For tests only: the next purchase is paid instead of cancelled.</summary>
		public static void PayNextPurchase() { payNext = true; }

		/// <summary>The purchases paid and not yet confirmed.</summary>
		public static readonly List<Product> Pending = new List<Product>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitialized(new Store { listener = listener, builder = builder });
		}

		class Store : IStoreController
		{
			public IStoreListener listener;
			public ConfigurationBuilder builder;

			public Product WithID(string id)
			{
				ProductDefinition d = builder.products.Find(p => p.id == id);
				return d == null ? null : new Product { definition = d };
			}

			public void InitiatePurchase(string productId)
			{
				Product product = WithID(productId);
				if (product == null) { listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId } }, PurchaseFailureReason.ProductUnavailable); return; }
				if (!payNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
				payNext = false;
				product.transactionID = "StandIn." + (++transactions);
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
				if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Pending) Pending.Add(product);
			}

			public void ConfirmPendingPurchase(Product product) { Pending.Remove(product); }
		}
	}
}
