using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// Shows the market's prices on the store page.
/// </summary>
public class StorePageHandler : UnityEngine.MonoBehaviour
{
	public Text noAdvertsPriceLabel;
	public Text hintsPackPriceLabel;

	public void updateItemPrice(MarketItem item)
	{
		if (item.ProductId == StoreAssets.PURCHASE_NO_ADVERTS_ID)
			noAdvertsPriceLabel.text = item.MarketPriceAndCurrency;
		if (item.ProductId == StoreAssets.PURCHASE_HINTS_PACK_ID)
			hintsPackPriceLabel.text = item.MarketPriceAndCurrency;
	}
}
