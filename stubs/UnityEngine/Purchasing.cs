// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialize succeeds
// at once with the products asked for; every purchase fails with PaymentDeclined and a restore
// restores nothing. Only a test, through StandInStore.acceptPurchases, can make a purchase go through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : class;
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		/// <summary>
		/// The product type is dropped here, while Unity's ProductDefinition keeps it in its type
		/// property.
		/// </summary>
		public ProductDefinition(string id, ProductType type) { this.id = id; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; private set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> m_Products = new List<Product>();
		public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; private set; }
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return s_Instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	// The test-only switch (outside Unity's API).
	public static class StandInStore
	{
		public static bool acceptPurchases;
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener);
			foreach (ProductDefinition d in builder.m_Products)
				store.products.m_Products.Add(new Product(d));
			// Unity IAP reports initialization asynchronously and can call OnInitializeFailed;
			// this stub calls OnInitialized before Initialize returns and never fails.
			listener.OnInitialized(store, store);
		}

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener m_Listener;
			readonly ProductCollection m_Products = new ProductCollection();

			public Store(IStoreListener listener) { m_Listener = listener; }

			public ProductCollection products { get { return m_Products; } }

			public void InitiatePurchase(string productId) { InitiatePurchase(m_Products.WithID(productId)); }
			public void InitiatePurchase(Product product)
			{
				if (product == null)
					m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				else if (StandInStore.acceptPurchases)
					m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
				else
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : class { return this as T; }

			/// <summary>
			/// On Apple platforms a restore replays each owned purchase through ProcessPurchase
			/// before the callback; this stub only reports success and replays nothing.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback(true); }
		}
	}
}
