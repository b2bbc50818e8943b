// Stand-in for the Soomla store (Soomla.Store): billing is not rebuilt. Every purchase answers
// unpaid; a restore finds nothing; only a test's own GiveItem puts an item in the inventory.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class PurchaseWithMarket
    {
        public readonly string productId;
        public readonly double price;
        public PurchaseWithMarket(string productId, double price) { this.productId = productId; this.price = price; }
    }

    public class PurchasableVirtualItem
    {
        public readonly string Name, Description, ItemId;
        public readonly PurchaseWithMarket PurchaseType;

        public PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        public VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrency { }
    public class VirtualCurrencyPack { }
    public class VirtualCategory { }

    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<bool> OnRestoreTransactionsFinished;
        public static event Action OnSoomlaStoreInitialized;

        internal static void Initialized() => OnSoomlaStoreInitialized?.Invoke();
        internal static void RestoreFinished(bool success) => OnRestoreTransactionsFinished?.Invoke(success);
    }

    public static class SoomlaStore
    {
        public static IStoreAssets assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            StoreEvents.Initialized();
        }

        /// <summary>
        /// Raises OnRestoreTransactionsFinished with true at once, inside the call, without
        /// reaching any market. In Soomla, the store raises it later, when the market's restore
        /// completes.
        /// </summary>
        public static void RestoreTransactions() => StoreEvents.RestoreFinished(true);
    }

    public static class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        /// <summary>Unpaid: the market is not reached, so nothing is bought.</summary>
        public static void BuyItem(string itemId) => Console.WriteLine($"[Store] {itemId}: not paid");

        public static int GetItemBalance(string itemId) => balances.GetValueOrDefault(itemId);

        /// <summary>For a test's own call only.</summary>
        public static void GiveItem(string itemId, int amount) => balances[itemId] = GetItemBalance(itemId) + amount;
    }
}
