/*
 * Connects the game to the Soomla store library: Start attaches handlers for its events and then
 * initializes it with StoreAssets. The handlers report back to GM through soomlaReady and
 * storeEnabled, ask for an inventory refresh once the store is ready, pulse menu indicators and
 * refresh the hint count when a currency balance changes, and pass refreshed market prices to the
 * store page. GetAmountForItem is a static lookup of what an item costs in virtual currency.
 */
using UnityEngine;
using Soomla.Store;
public class Store : MonoBehaviour 
{
	void Start()
	{
		StoreEvents.OnSoomlaStoreInitialized	+= onSoomlaStoreInitialized;
		StoreEvents.OnCurrencyBalanceChanged	+= onCurrencyBalanceChanged;
		StoreEvents.OnBillingSupported			+= onBillingSupported;
		StoreEvents.OnBillingNotSupported		+= delegate { GM.error("NO Billing"); }; 
		StoreEvents.OnRestoreTransactionsFinished+= restoreTransactions;
		StoreEvents.OnMarketItemsRefreshFailed	+= delegate(string err) { GM.error("Market Refresh failed: " + err); }; 
		StoreEvents.OnMarketItemsRefreshFinished+= onMarketItemsRefreshFinished;
		StoreEvents.OnItemPurchased				+= delegate(PurchasableVirtualItem item, string title) { GM.print("Bought : "+item); }; 
		
		// Initialize comes after every handler is attached, so the events it raises reach them.
		SoomlaStore.Initialize (new StoreAssets());
	}
	
	private void onSoomlaStoreInitialized() 
	{
		GM.print("Store initialised");

        // reset storeassets for testing
	    if (GM.instance.reset)
	    {
	        foreach (Soomla.Store.VirtualGood good in StoreInfo.Goods) {
                // Taking each good's whole balance leaves every good at zero before the store is
                // flagged ready.
                Soomla.Store.StoreInventory.TakeItem(good.ItemId, Soomla.Store.StoreInventory.GetItemBalance(good.ItemId));
            }
	    }
		GM.instance.soomlaReady = true;
		Soomla.Store.SoomlaStore.RefreshInventory();
	}
	
	private void onBillingSupported()
	{
		GM.print("Billing IS supported");
		GM.instance.storeEnabled = true;
	}

	private void restoreTransactions (bool OK) {
		GM.print("Restored Transactions OK :"+OK);
	}

	private void onCurrencyBalanceChanged(VirtualCurrency vc, int balance=0 ,int amount=0  ) {
		GM.print("Currency Changed : "+vc.Name+" "+vc.ID+" bought/spent: "+amount+" new balance: "+balance);
		// The menu and hints objects are looked up on each change and may be absent from the
		// current scene, so each is checked before use.
		MenuLayout ml = FindObjectOfType<MenuLayout>();
		if (ml && vc.ID=="Pack Keys")
			ml.pulsePackKey();
		if (ml && vc.ID=="Hints")
			ml.pulseHints();
		
		Hints hints = FindObjectOfType<Hints>();
		if (hints && vc.ID=="Hints")
			hints.refreshNumHints();
	}

	void onMarketItemsRefreshFinished(System.Collections.Generic.List<MarketItem> itemList) {
		GM.print("Market items refreshed");
		StorePageHandler sph = FindObjectOfType<StorePageHandler>();
		foreach (MarketItem item in itemList) {
			GM.print("Item is "+item.MarketDescription+" "+item.MarketPriceAndCurrency);
			if (sph)
				sph.updateItemPrice(item);
		}
    }

    /// <summary>
    /// Returns 0 for the "free" id, the price amount for an item bought with a virtual item, and -1
    /// for any other item, such as one sold for market money.
    /// </summary>
    public static int GetAmountForItem(string itemID){
		int result=-1;
		if (itemID=="free")
		{
			result=0;
			return result;
		}
		VirtualItem vi = StoreInfo.GetItemByItemId(itemID);
		if (vi is PurchasableVirtualItem)
		{
			PurchasableVirtualItem pvi = (PurchasableVirtualItem)vi;
			PurchaseType pt = pvi.PurchaseType;
			if (pt is PurchaseWithVirtualItem)
			{
				PurchaseWithVirtualItem pwvi = (PurchaseWithVirtualItem)pt;
				result = pwvi.Amount;
			}
		}
		return result;
	}
}
