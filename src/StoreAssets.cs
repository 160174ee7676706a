using UnityEngine;
using Soomla.Store;

/// <summary>
/// Store Assets
/// </summary>
public class StoreAssets : IStoreAssets {

	#region Unique Item Names

	/// <summary>
	/// Currency item ids are referenced by every PurchaseWithVirtualItem below and by the currency
	/// packs, so renaming one here changes what all of them draw from or credit.
	/// </summary>
	public const string KEY_CURRENCY_ID = "Pack Keys";
	public const string HINT_CURRENCY_ID = "Hints";

	/// <summary>
	/// Market product ids serve both as the store item id and as the market SKU passed to
	/// PurchaseWithMarket, so they must match the products registered with the app store exactly.
	/// </summary>
	public const string PURCHASE_NO_ADVERTS_ID = "com.obvavex.numberknot.noadverts";
	public const string PURCHASE_HINTS_PACK_ID = "com.obvavex.numberknot.hintspack";
	public const string PURCHASE_KEYS_SMALL_ID = "com.obvavex.numberknot.keysmall";
	public const string PURCHASE_KEYS_MEDIUM_ID = "com.obvavex.numberknot.keymedium";
	public const string PURCHASE_KEYS_LARGE_ID = "com.obvavex.numberknot.keylarge";

	#endregion


	#region Constructor: StoreAssets

	/// <summary> Gets the version. </summary>
	public int GetVersion() { return 6; }

	/// <summary> Gets the currencies. </summary>
	public VirtualCurrency[] GetCurrencies() {
		// Only currencies returned here are registered with SOOMLA, so KEYS and HINTS must stay
		// listed for the key prices and the hint pack to resolve.
		return new VirtualCurrency[] {KEYS, HINTS};
	}
		
	/// <summary> Gets the virtual goods. </summary>
	public VirtualGood[] GetGoods() {
		// Only goods listed here are registered with the store; a pack defined below but left out
		// of this array cannot be bought or queried.
		return new VirtualGood[] {PACK_001, PACK_002, PACK_003, PACK_004, PACK_005, PACK_006, PACK_007, PACK_008, PACK_009, PACK_010, PACK_011, PACK_012, PACK_013, PACK_014, PACK_015 , SOON , NO_ADVERTS};
	}
		
	/// <summary> Gets the currency packs. </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		// Only currency packs returned here are offered for sale.
		return new VirtualCurrencyPack[] {HINTS_PACK};
	}

	/// <summary> Gets the categories. </summary>
	public VirtualCategory[] GetCategories() {
		// No categories are used, so goods are not grouped.
		return new VirtualCategory[] {};
	}
	#endregion

	#region Pack game modes

	/// <summary>
	/// Each pack is a LifetimeVG, so once bought it stays owned, and it costs one key. For example,
	/// a player with 3 keys can unlock three packs.
	/// </summary>
	public static VirtualGood PACK_001 = new LifetimeVG (
		"Lariat Loop", 							// name
		"Pack of 36 6x6 puzzles", 				// description
		"pack001", 								// item id
		
		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_002 = new LifetimeVG (
		"Alpine Coil", 							// name
		"Pack of 36 7x7 puzzles", 				// description
		"pack002", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_003 = new LifetimeVG (
		"Anchor Bend", 							// name
		"Pack of 36 6x6-7x7 puzzles", 			// description
		"pack003", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_004 = new LifetimeVG (
		"Figure Eight", 						// name
		"Pack of 36 8x8 puzzles", 				// description
		"pack004", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_005 = new LifetimeVG (
		"Hitching Tie", 						// name
		"Pack of 36 9x9 puzzles", 				// description
		"pack005", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_006 = new LifetimeVG (
		"Sheepshank ", 							// name
		"Pack of 36 8x8-9x9 puzzles", 			// description
		"pack006", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_007 = new LifetimeVG (
		"Dogshank ", 							// name
		"Pack of 36 10x10 puzzles", 			// description
		"pack007", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_008 = new LifetimeVG (
		"Bimini Twist", 						// name
		"Pack of 36 11x11 puzzles", 			// description
		"pack008", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_009 = new LifetimeVG (
		"Double Winsor", 						// name
		"Pack of 36 10x10-11x11 puzzles", 		// description
		"pack009", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_010 = new LifetimeVG (
		"Carrick Bend", 						// name
		"Pack of 36 12x12 puzzles", 			// description
		"pack010", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_011 = new LifetimeVG (
		"Half Hitch", 							// name
		"Pack of 36 10x10-12x12 puzzles", 		// description
		"pack011", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_012 = new LifetimeVG (
		"Cat's Paw", 							// name
		"Pack of 72 3x3-4x4 puzzles", 			// description
		"pack012", 								// item id
		
		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_013 = new LifetimeVG (
		"Magnus Hitch", 						// name
		"Pack of 48 10x10 puzzles", 			// description
		"pack013", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_014 = new LifetimeVG (
		"Lark's Fool", 							// name
		"Pack of 48 12x12 puzzles", 			// description
		"pack014", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	public static VirtualGood PACK_015 = new LifetimeVG (
		"Hangmans", 							// name
		"Pack of 48 10x10-12x12 puzzles", 		// description
		"pack015", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 1)	// the way this virtual good is purchased
	);

	/// <summary>
	/// This placeholder costs 50 keys, so it is priced well above a single pack.
	/// </summary>
	public static VirtualGood SOON = new LifetimeVG (
		"Coming soon", 							// name
		"Pack of puzzles", 						// description
		"soon", 								// item id

		new PurchaseWithVirtualItem(KEY_CURRENCY_ID, 50)	// the way this virtual good is purchased
	);
	#endregion

	#region No add

	/// <summary>
	/// This LifetimeVG is bought with real money, so owning it is a lasting flag that the advert
	/// code can check.
	/// </summary>
	public static VirtualGood NO_ADVERTS = new LifetimeVG (
		"No adverts", 												// name
		"Stop showing adverts between levels", 						// description
		PURCHASE_NO_ADVERTS_ID, 									// item id
		
		new PurchaseWithMarket (PURCHASE_NO_ADVERTS_ID, 0.79) 	// the way this virtual good is purchased
	);
	#endregion

	#region Currencies

	/// <summary>
	/// The hint currency is spent when hints are used and is credited by HINTS_PACK.
	/// </summary>
	public static VirtualCurrency HINTS = new VirtualCurrency (
		"Hints", 													// name
		"Hints for solving puzzles", 								// description
		HINT_CURRENCY_ID 												// DB constructor
	);

	/// <summary>
	/// Each purchase credits 50 units of HINT_CURRENCY_ID. For example, a balance of 3 becomes 53.
	/// </summary>
	public static VirtualCurrencyPack HINTS_PACK = new VirtualCurrencyPack (
		"50 Hints", 												// name
		"Pack of hints for solving puzzles", 						// description
		PURCHASE_HINTS_PACK_ID, 							// product id 
		50, 														// amount
		HINT_CURRENCY_ID, 												// currency
		
		new PurchaseWithMarket (PURCHASE_HINTS_PACK_ID, 0.79) 	// the way this virtual good is purchased
	);

	/// <summary>
	/// Keys are the only price used by the puzzle packs above.
	/// </summary>
	public static VirtualCurrency KEYS = new VirtualCurrency (
		"Keys", 													// name
		"Pack unlock key", 											// description
		KEY_CURRENCY_ID 												// DB constructor
	);

	/// <summary>
	/// Each purchase credits its amount to KEY_CURRENCY_ID. The pack sizes 5, 10 and 15 cost 0.79,
	/// 1.49 and 2.29 in the listed price.
	/// </summary>
	public static VirtualCurrencyPack KEY_PACK_SMALL = new VirtualCurrencyPack (
		"5 Keys", 													// name
		"Small set of keys for unlocking packs", 					// description
		PURCHASE_KEYS_SMALL_ID, 									// product id 
		5, 															// amount
		KEY_CURRENCY_ID, 												// currency
		
		new PurchaseWithMarket (PURCHASE_KEYS_SMALL_ID, 0.79) 	// the way this virtual good is purchased
	);

	public static VirtualCurrencyPack KEY_PACK_MEDIUM = new VirtualCurrencyPack (
		"10 Keys", 													// name
		"Medium set of keys for unlocking packs", 					// description
		PURCHASE_KEYS_MEDIUM_ID, 									// product id 
		10, 														// amount
		KEY_CURRENCY_ID, 												// currency
		
		new PurchaseWithMarket (PURCHASE_KEYS_MEDIUM_ID, 1.49) 	// the way this virtual good is purchased
	);

	public static VirtualCurrencyPack KEY_PACK_LARGE = new VirtualCurrencyPack (
		"15 Keys", 													// name
		"Small set of keys for unlocking packs", 					// description
		PURCHASE_KEYS_LARGE_ID,										// product id 
		15, 														// amount
		KEY_CURRENCY_ID, 												// currency
		
		new PurchaseWithMarket (PURCHASE_KEYS_LARGE_ID, 2.29) 	// the way this virtual good is purchased
	);

	#endregion
}
