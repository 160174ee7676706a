using UnityEngine.Advertisements;

/// <summary>
/// Shows adverts: one between scenes unless "no adverts" is owned, and a rewarded one that earns hints.
/// </summary>
public static class Adverts
{
	public static void showAdvert()
	{
		if (Soomla.Store.StoreInventory.GetItemBalance(StoreAssets.PURCHASE_NO_ADVERTS_ID) > 0)
			return;
		Advertisement.Show("video");
	}

	public static void showRewardedAdvert()
	{
		Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = rewardedAdvertResult });
	}

	///<summary>Only an advert watched to the end gives its 3 hints</summary>
	private static void rewardedAdvertResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
			Soomla.Store.StoreInventory.GiveItem(StoreAssets.HINT_CURRENCY_ID, 3);
	}
}
