// Plain stand-in for the app store's billing service, written for this project from StoreManager's calls; not the real service.
using System;
using System.Collections.Generic;

namespace Billing
{
    public enum ProductType { Consumable, NonConsumable }

    /// <summary>A product as the store lists it: its price text and currency code.</summary>
    public class Product
    {
        public string id;
        public ProductType type;
        public string price;
        public string currency;
    }

    /// <summary>
    /// The store: products are registered by id and listed at one price. No money moves, so every
    /// purchase answers unpaid, unless a test has set TestPurchasesPay.
    /// </summary>
    public static class BillingService
    {
        public const string ListPrice = "0.99";
        public const string ListCurrency = "USD";

        static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        /// <summary>Test side only: while true, purchases answer paid. Nothing in the game or a host sets it.</summary>
        public static bool TestPurchasesPay { get; set; }

        /// <summary>Lists a product; registering an id again replaces it.</summary>
        public static void Register(string productId, ProductType type)
        {
            products[productId] = new Product { id = productId, type = type, price = ListPrice, currency = ListCurrency };
        }

        /// <summary>The listed product, or null for an id never registered.</summary>
        public static Product GetProduct(string productId)
        {
            Product product;
            return products.TryGetValue(productId, out product) ? product : null;
        }

        /// <summary>Answers at once: true when paid. An unlisted product is never paid.</summary>
        public static void Purchase(string productId, Action<bool> onResult)
        {
            onResult(TestPurchasesPay && products.ContainsKey(productId));
        }
    }
}
