// Stand-in for the Soomla store (Soomla.Store): the catalogue, balances kept in PlayerPrefs,
// purchases paid with virtual items, and a market that lists prices but has no billing, so a market
// purchase always ends unpaid and credits nothing. The market's price list arrives in the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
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

	public class VirtualCategory { }

	public abstract class VirtualItem
	{
		public string Name, Description, ItemId;
		public string ID => ItemId;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
		public override string ToString() => Name;
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	/// <summary>The catalogue's currency packs are sold on the market only, which never pays, so the amount is not kept.</summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public abstract class PurchaseType { }

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem { ProductId = productId, Price = price }; }
	}

	public class MarketItem
	{
		public string ProductId, MarketPriceAndCurrency, MarketDescription;
		public double Price;
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized, OnBillingSupported, OnBillingNotSupported;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action<string> OnMarketItemsRefreshFailed;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
	}

	public static class StoreInfo
	{
		internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
		public static List<VirtualGood> Goods = new List<VirtualGood>();

		/// <summary>null for an id the catalogue does not hold.</summary>
		public static VirtualItem GetItemByItemId(string itemId) => items.TryGetValue(itemId, out VirtualItem item) ? item : null;
	}

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.items.Clear();
			StoreInfo.Goods = assets.GetGoods().ToList();
			foreach (VirtualItem item in assets.GetCurrencies().Concat<VirtualItem>(assets.GetGoods()).Concat(assets.GetCurrencyPacks()))
				StoreInfo.items[item.ItemId] = item;
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
		}

		/// <summary>Lists each market-priced item of the catalogue with its price, in the next frame.</summary>
		public static void RefreshInventory()
		{
			List<MarketItem> list = new List<MarketItem>();
			foreach (PurchasableVirtualItem item in StoreInfo.items.Values.OfType<PurchasableVirtualItem>())
				if (item.PurchaseType is PurchaseWithMarket market)
				{
					// The price text is always a dollar sign and the catalogue price with two
					// decimals, whereas the real store shows the price and currency reported by
					// the market.
					market.MarketItem.MarketPriceAndCurrency = "$" + market.MarketItem.Price.ToString("0.00", CultureInfo.InvariantCulture);
					market.MarketItem.MarketDescription = item.Description;
					list.Add(market.MarketItem);
				}
			Engine.later.Add(() => StoreEvents.OnMarketItemsRefreshFinished?.Invoke(list));
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId) => PlayerPrefs.GetInt("store balance " + itemId, 0);
		public static void GiveItem(string itemId, int amount) => change(itemId, amount);
		public static void TakeItem(string itemId, int amount) => change(itemId, -amount);

		static void change(string itemId, int amount)
		{
			int balance = GetItemBalance(itemId) + amount;
			PlayerPrefs.SetInt("store balance " + itemId, balance);
			if (StoreInfo.GetItemByItemId(itemId) is VirtualCurrency currency)
				StoreEvents.OnCurrencyBalanceChanged?.Invoke(currency, balance, amount);
		}

		public static bool CanAfford(string itemId) =>
			StoreInfo.GetItemByItemId(itemId) is PurchasableVirtualItem item && item.PurchaseType is PurchaseWithVirtualItem price
			&& GetItemBalance(price.TargetItemId) >= price.Amount;

		/// <summary>A price in virtual items is taken and the item given; a market purchase ends unpaid.</summary>
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			if (!(item.PurchaseType is PurchaseWithVirtualItem price))
			{
				Debug.Log("Market purchase of " + itemId + " ended unpaid");
				return;
			}
			if (!CanAfford(itemId))
				throw new InvalidOperationException("Not enough " + price.TargetItemId + " to buy " + itemId);
			TakeItem(price.TargetItemId, price.Amount);
			GiveItem(itemId, 1);
			StoreEvents.OnItemPurchased?.Invoke(item, "");
		}
	}
}
