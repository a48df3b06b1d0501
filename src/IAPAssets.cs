/*
 * Defines the catalogue handed to the Soomla store: six lifetime goods, each pairing a display
 * name and description with an item ID and a market product ID with its price. Three goods are
 * single features: ads removal, unlimited deco items and world unlock. The other three are bundles
 * of those features. GetGoods returns all six, while the currency, pack and category arrays are
 * empty.
 */
using Soomla.Store;


// The ID-Strings are also used for the respective In-App-Purchases (these have to match the IAP-product-ids in iTunesConnect & in Googles billing-system)
public class IAPAssets : IStoreAssets
{

    // The string keys are defined by the developer. 			
    public const string REMOVE_ADS_PRODUCT_ID = "remove_ads";	

    /// <summary>
    /// Product IDs are passed to PurchaseWithMarket for the platform store; the matching item IDs
    /// below name the goods in the local inventory, which IAPHandler buys and queries by.
    /// </summary>
    public const string UNLIMITED_DECO_ITEMS_PRODUCT_ID = "unlimited_deco_items";

    public const string UNLOCK_WORLDS_PRODUCT_ID = "unlock_worlds";

    public const string ADS_AND_DECO_PRODUCT_ID = "ads_and_deco";

    public const string ADS_AND_WORLDS_PRODUCT_ID = "ads_and_worlds";

    public const string ALL_IN_ONE_PRODUCT_ID = "all_in_one";


    // The string keys are defined by the developer. 
    public const string REMOVE_ADS_ITEM_ID = "remove_ads";

    public const string UNLIMITED_DECO_ITEMS_ITEM_ID = "unlimited_deco_items";

    public const string UNLOCK_WORLDS_ITEM_ID = "unlock_worlds";

    public const string ADS_AND_DECO_ITEM_ID = "ads_and_deco";

    public const string ADS_AND_WORLDS_ITEM_ID = "ads_and_worlds";

    public const string ALL_IN_ONE_ITEM_ID = "all_in_one";

    /// <summary>
    /// A LifetimeVG is bought once and kept, so a nonzero inventory balance marks it as owned;
    /// IAPHandler.CheckIfPurchased relies on this.
    /// </summary>
    public static VirtualGood REMOVE_ADS = new LifetimeVG(
        "Remove Ads", 														
        "Removes all Pop-Up Ads (you can still watch videos to gain deco items).",						
        REMOVE_ADS_ITEM_ID, 														
        new PurchaseWithMarket(REMOVE_ADS_PRODUCT_ID, 0.99)
    );

    public static VirtualGood UNLIMITED_DECO_ITEMS = new LifetimeVG(
        "Unlimited Decoration Items", 										
        "Provides an infinite supply of (already unlocked) deco items.",						
        UNLIMITED_DECO_ITEMS_ITEM_ID, 										
        new PurchaseWithMarket(UNLIMITED_DECO_ITEMS_PRODUCT_ID, 0.99)
    );

    public static VirtualGood UNLOCK_WORLDS = new LifetimeVG(
        "Unlock Worlds", 				
        "All worlds will get unlocked (currently existing AND coming in the future).",							
        UNLOCK_WORLDS_ITEM_ID, 							
        new PurchaseWithMarket(UNLOCK_WORLDS_PRODUCT_ID, 0.99)
    );

    /// <summary>
    /// Nothing here links a bundle to the single goods it covers; IAPHandler.IsIAPUnlocked counts
    /// owning this good as owning both ads removal and deco.
    /// </summary>
    public static VirtualGood ADS_AND_DECO= new LifetimeVG(
        "Remove Ads & Unlimited Deco Items",
        "Ads will be removed & you get an infinite supply of deco items (after unlock).",
        ADS_AND_DECO_ITEM_ID,
        new PurchaseWithMarket(ADS_AND_DECO_PRODUCT_ID, 1.49)
    );

    public static VirtualGood ADS_AND_WORLDS = new LifetimeVG(
        "Remove Ads & Unlock Worlds",
        "Ads will be removed & ALL worlds (current and future) will be unlocked.",
        ADS_AND_WORLDS_ITEM_ID,
        new PurchaseWithMarket(ADS_AND_WORLDS_PRODUCT_ID, 1.49)
    );

    public static VirtualGood ALL_IN_ONE= new LifetimeVG(
        "All In One",
        "You'll get the full package (no ads & unlimited deco items & unlocked worlds).",
        ALL_IN_ONE_ITEM_ID,
        new PurchaseWithMarket(ALL_IN_ONE_PRODUCT_ID, 1.99)
    );


    /// <summary>
    /// A fixed version number for this asset definition, handed to the store along with the goods.
    /// </summary>
    public int GetVersion()
    {
        return 1;
    }

    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{}; // We won't need any virtual currency
    }

    public VirtualGood[] GetGoods() {
        // The order matches the codes 1 to 6 used in IAPHandler, though those codes pick item IDs
        // directly and do not index this array.
        return new VirtualGood[] {REMOVE_ADS, UNLIMITED_DECO_ITEMS, UNLOCK_WORLDS, ADS_AND_DECO, ADS_AND_WORLDS, ALL_IN_ONE };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[] {}; // Also no VirtualCurrencyPack needed
    }

    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[]{ }; // And no VirtualCategories
    }
}
