// Stand-in for the app store behind Unity IAP (UnityEngine.Purchasing), which cannot be had here: it knows
// the products it sells and their prices, and answers every purchase unpaid unless a test has set `paid`.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public string definitionId;
        public ProductMetadata metadata;
    }

    public static class AppStore
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "com.geekwords.seasonpasses3", "$4.99" },
            { "com.geekwords.subscription", "$2.99" }
        };

        // Only a test's own call sets this: the store then takes the payment.
        public static bool paid;

        public static Product GetProduct(string productId)
        {
            string price;
            if (productId == null || !prices.TryGetValue(productId, out price))
            {
                return null;
            }
            return new Product { definitionId = productId, metadata = new ProductMetadata { localizedPriceString = price } };
        }

        public static void Purchase(Product product, Action<Product> onPurchased, Action<string> onFailed)
        {
            // Either callback runs before Purchase returns, whereas a real store answers a
            // purchase later.
            if (paid)
            {
                onPurchased(product);
            }
            else
            {
                onFailed("Payment declined");
            }
        }
    }
}
