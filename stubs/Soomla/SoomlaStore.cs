// Stand-in for the Soomla Store runtime (SoomlaStore, StoreEvents, StoreInventory): a store that answers unpaid.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>
    /// Initialize fills a static item table that BuyItem and the test hooks look up, and every
    /// purchase step is reported through the static StoreEvents, whose subscribers persist until
    /// StandInReset.
    /// </summary>
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string lookupBy, string lookupVal)
            : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal)
        {
        }
    }

    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        /// <summary>
        /// Restore events are never raised here.
        /// </summary>
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void StoreInitialized() { OnSoomlaStoreInitialized?.Invoke(); }
        internal static void ItemPurchaseStarted(PurchasableVirtualItem pvi) { OnItemPurchaseStarted?.Invoke(pvi); }
        internal static void MarketPurchaseStarted(PurchasableVirtualItem pvi) { OnMarketPurchaseStarted?.Invoke(pvi); }
        internal static void MarketPurchaseCancelled(PurchasableVirtualItem pvi) { OnMarketPurchaseCancelled?.Invoke(pvi); }

        internal static void MarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            OnMarketPurchase?.Invoke(pvi, payload, extra);
        }

        internal static void ItemPurchased(PurchasableVirtualItem pvi, string payload) { OnItemPurchased?.Invoke(pvi, payload); }

        internal static void Clear()
        {
            OnSoomlaStoreInitialized = null;
            OnMarketPurchaseStarted = null;
            OnMarketPurchase = null;
            OnMarketPurchaseCancelled = null;
            OnItemPurchaseStarted = null;
            OnItemPurchased = null;
            OnRestoreTransactionsStarted = null;
            OnRestoreTransactionsFinished = null;
        }
    }

    public static class SoomlaStore
    {
        static readonly Dictionary<string, PurchasableVirtualItem> items = new Dictionary<string, PurchasableVirtualItem>();

        public static void Initialize(IStoreAssets storeAssets)
        {
            items.Clear();
            // Only currency packs are registered; Soomla also registers goods, currencies and
            // categories, so buying a good here throws VirtualItemNotFoundException.
            foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks()) items[pack.ItemId] = pack;
            StoreEvents.StoreInitialized();
        }

        internal static PurchasableVirtualItem GetItem(string itemId)
        {
            PurchasableVirtualItem item;
            if (itemId == null || !items.TryGetValue(itemId, out item))
                throw new VirtualItemNotFoundException("itemId", itemId);
            return item;
        }

        // Test hook, never called by game code: the market reports the item paid, as after a completed purchase.
        public static void StandInCompletePurchase(string itemId, string payload = "")
        {
            PurchasableVirtualItem item = GetItem(itemId);
            StoreEvents.MarketPurchase(item, payload, new Dictionary<string, string>());
            StoreEvents.ItemPurchased(item, payload);
        }

        // Test hook: forgets the item list and every event subscriber.
        public static void StandInReset()
        {
            items.Clear();
            StoreEvents.Clear();
        }
    }

    public static class StoreInventory
    {
        // Nothing is charged here: the purchase starts and the market answers it cancelled.
        // An id the asset list lacks throws VirtualItemNotFoundException.
        public static void BuyItem(string itemId, string payload = "")
        {
            PurchasableVirtualItem item = SoomlaStore.GetItem(itemId);
            StoreEvents.ItemPurchaseStarted(item);
            StoreEvents.MarketPurchaseStarted(item);
            StoreEvents.MarketPurchaseCancelled(item);
        }
    }
}
