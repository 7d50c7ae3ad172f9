// Stand-in for Unity IAP (UnityEngine.Purchasing, 1.x API). No store and no payment: initialization reports the
// products it was given, every purchase answers unpaid (OnPurchaseFailed), a restore answers false (nothing found).
// Answers come on a later engine frame. Only a test's own call to StoreStandIn.MarkBoughtForTest makes a purchase
// go through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// ProductType has no Subscription, and the failure and result enums hold only the values this
	/// code itself raises or returns, whereas the real API has more of each. No store dialog or
	/// payment exists: whether a purchase succeeds depends only on the test-only set of bought ids
	/// in StoreStandIn.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { UserCancelled, DuplicateTransaction }
	public enum PurchaseProcessingResult { Complete }

	// For tests only: nothing in the game, the start, a setting, an environment variable or the date calls this.
	public static class StoreStandIn
	{
		internal static readonly HashSet<string> s_bought = new HashSet<string>();

		public static void MarkBoughtForTest(string productId) => s_bought.Add(productId);
		public static void ClearForTest() => s_bought.Clear();
	}

	public interface IPurchasingModule { }
	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() => s_instance;
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_products.RemoveAll(p => p.id == id);
			m_products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public bool enabled { get; }

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
			enabled = true;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public bool availableToPurchase { get; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> m_products = new List<Product>();

		internal ProductCollection(IEnumerable<ProductDefinition> definitions)
		{
			foreach (ProductDefinition d in definitions)
				m_products.Add(new Product(d));
		}

		public Product WithID(string id) => m_products.Find(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public static class UnityPurchasing
	{
		static void Log(string text) => Debug.Log("[Billing stand-in] " + text);

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<ProductDefinition> definitions = new List<ProductDefinition>(builder.m_products);
			Log("Initialize with " + definitions.Count + " product(s): " + string.Join(", ", definitions.ConvertAll(d => d.id + " (" + d.type + ")")));
			StandInFrames.Later(() =>
			{
				if (definitions.Count == 0)
				{
					Log("OnInitializeFailed " + InitializationFailureReason.NoProductsAvailable);
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				Log("OnInitialized");
				listener.OnInitialized(new Controller(listener, new ProductCollection(definitions)), new Extensions());
			});
		}

		sealed class Controller : IStoreController
		{
			readonly IStoreListener m_listener;

			public ProductCollection products { get; }

			public Controller(IStoreListener listener, ProductCollection products)
			{
				m_listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				Log("InitiatePurchase " + product.definition.id);
				StandInFrames.Later(() =>
				{
					if (StoreStandIn.s_bought.Contains(product.definition.id))
					{
						// The receipt has the unified Store, TransactionID and Payload keys, but
						// its Payload is empty where a real store puts its own receipt data. Any
						// code that reads or verifies the payload will find nothing to check.
						product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
						Log("ProcessPurchase " + product.definition.id + " (marked bought by a test)");
						m_listener.ProcessPurchase(new PurchaseEventArgs(product));
						return;
					}
					Log("OnPurchaseFailed " + product.definition.id + ": " + PurchaseFailureReason.UserCancelled + " (nothing is paid here)");
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
				});
			}
		}

		sealed class Extensions : IExtensionProvider, IAppleExtensions
		{
			public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);

			public void RestoreTransactions(Action<bool> callback)
			{
				Log("RestoreTransactions");
				StandInFrames.Later(() =>
				{
					Log("RestoreTransactions done: nothing to restore");
					callback(false);
				});
			}
		}
	}
}
