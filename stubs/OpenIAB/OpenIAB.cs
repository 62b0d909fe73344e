// A stand-in for the OpenIAB billing service, not OpenIAB: it answers unpaid, so no purchase succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB
    {
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
        }

        /// <summary>
        /// Only logs, unlike OpenIAB, which starts the store purchase flow.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload) => Debug.Log("OpenIAB: " + sku + " is not paid");

        public static void consumeProduct(Purchase purchase) => Debug.Log("OpenIAB: " + purchase.Sku + " consumed");
    }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; set; }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Purchase> purchaseSucceededEvent;

        // Only a test's own call delivers a paid purchase; the stand-in never does.
        public static void DeliverPaidPurchase(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
    }
}
