// Stand-in for the Soomla store plug-in (Soomla.Store), the billing service. Buying always ends
// unpaid: there is no store to pay, so no balance changes and OnItemPurchased is never raised.
// Only a test's own call to Give can give an item.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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

    public abstract class VirtualItem
    {
        public string Name, Description, ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class PurchaseWithMarket
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseWithMarket PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId) { PurchaseType = purchaseType; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
        public string Name;
    }

    public static class StoreEvents
    {
        public static Action OnBillingSupported = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            StoreEvents.OnBillingSupported();
        }

        /// <summary>
        /// Empty here, whereas Soomla starts its background billing service; StopIabServiceInBg
        /// likewise stops nothing.
        /// </summary>
        public static void StartIabServiceInBg() { }

        public static void StopIabServiceInBg() { }
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        /// <summary>Opens the purchase, which ends unpaid: nothing is given.</summary>
        public static void BuyItem(string itemId)
        {
            // Only goods are searched, so a currency pack id throws here, while Soomla's BuyItem
            // also buys currency packs.
            VirtualGood good = SoomlaStore.assets?.GetGoods().FirstOrDefault(g => g.ItemId == itemId);
            if (good == null) throw new ArgumentException("Unknown item " + itemId);
            Engine.Out.WriteLine("Store: purchase of " + good.Name + " (" + good.PurchaseType.Price + ") ended unpaid");
        }

        public static int GetItemBalance(string itemId)
        {
            return balances.TryGetValue(itemId, out int balance) ? balance : 0;
        }

        /// <summary>For a test's own call only: gives an item as a completed purchase would.</summary>
        public static void Give(string itemId, int amount = 1)
        {
            balances[itemId] = GetItemBalance(itemId) + amount;
        }

        public static void Reset()
        {
            balances.Clear();
            StoreEvents.OnBillingSupported = delegate { };
            StoreEvents.OnItemPurchased = delegate { };
        }
    }
}
