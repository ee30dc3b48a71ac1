// Stand-in for the store (UnityEngine.Purchasing): a billing stand-in with no store behind it. It sets up
// the products it is given, and every purchase answers unpaid, through the listener's OnPurchaseFailed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);

		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class Product
	{
		public Product(string id) => definition = new ProductDefinition { id = id, storeSpecificId = id };

		public ProductDefinition definition { get; }

		/// <summary>
		/// Always true here; in Unity IAP a product can be bought only once the store has returned
		/// it as available.
		/// </summary>
		public bool availableToPurchase => true;
	}

	public class ProductCollection
	{
		readonly List<Product> all;

		public ProductCollection(List<Product> products) => all = products;

		public Product WithID(string id) => all.Find(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

		public Product purchasedProduct { get; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		/// <summary>
		/// The product type is dropped.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, new ProductCollection(builder.products));
			// Answers at once, inside the call; the real UnityPurchasing.Initialize returns first
			// and calls the listener later, once the store has answered.
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>No purchase is ever paid here; restoring finds nothing.</summary>
	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;

		public Store(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; }

		public void InitiatePurchase(Product product)
		{
			Debug.Log("Store: " + product.definition.id + " not paid");
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

		public void RestoreTransactions(Action<bool> callback) => callback(true);
	}
}
