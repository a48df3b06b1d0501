/*
 * Keeps one purchase handler alive across scenes and connects the game to the Soomla store. Start
 * subscribes to store events and then initializes the store with IAPAssets. performIAP and
 * CheckIfPurchased both map numeric codes 1 to 6 to item IDs, to start a purchase or to read an
 * inventory balance. IsIAPUnlocked combines those checks into three features, counting bundles.
 * Each completed purchase makes the main menu refresh.
 */
using Soomla.Store;
using UnityEngine;

// Gets attached to the AnalyticsHandler (inside of IngameSceneCanvas)
public class IAPHandler: MonoBehaviour
{
    public static IAPHandler iapHandler;
	private void Awake()
	{
		if (iapHandler == null)
		{
			DontDestroyOnLoad(transform.gameObject);
			iapHandler = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
        // Subscribing before Initialize means events the store raises while setting up already
        // reach these handlers.
        StoreEvents.OnBillingSupported += OnBillingSupported;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        SoomlaStore.Initialize(new IAPAssets());
    }

	/// <summary>
	/// Codes are 1 ads, 2 deco, 3 worlds, 4 ads and deco, 5 ads and worlds, 6 all in one; any other
	/// code starts no purchase.
	/// </summary>
	public void performIAP(int itemType)
	{
		if (itemType == 1)
		{
            StoreInventory.BuyItem(IAPAssets.REMOVE_ADS_ITEM_ID);
        }
		else if (itemType == 2)
		{
            StoreInventory.BuyItem(IAPAssets.UNLIMITED_DECO_ITEMS_ITEM_ID);
        }
		else if (itemType == 3)
		{
            StoreInventory.BuyItem(IAPAssets.UNLOCK_WORLDS_ITEM_ID);
        }
        else if (itemType == 4)
        {
            StoreInventory.BuyItem(IAPAssets.ADS_AND_DECO_ITEM_ID);
        }
        else if (itemType == 5)
        {
            StoreInventory.BuyItem(IAPAssets.ADS_AND_WORLDS_ITEM_ID);
        }
        else if (itemType == 6)
        {
            StoreInventory.BuyItem(IAPAssets.ALL_IN_ONE_ITEM_ID);
        }
    }

    /// <summary>
    /// Uses the same code mapping as performIAP and returns false for an unknown code or a zero
    /// balance.
    /// </summary>
    public bool CheckIfPurchased(int item)
    {
        bool purchaseStatus = false;
        if (item == 1)
        {
            if (StoreInventory.GetItemBalance(IAPAssets.REMOVE_ADS_ITEM_ID) != 0) // The "item"-string matches the "item_id"
                purchaseStatus = true;
        }
        else if (item == 2)
        {
            if (StoreInventory.GetItemBalance(IAPAssets.UNLIMITED_DECO_ITEMS_ITEM_ID) != 0)
                purchaseStatus = true;
        }
        else if (item == 3)
        {
            if (StoreInventory.GetItemBalance(IAPAssets.UNLOCK_WORLDS_ITEM_ID) != 0)
                purchaseStatus = true;
        }
        else if (item == 4)
        {
            if (StoreInventory.GetItemBalance(IAPAssets.ADS_AND_DECO_ITEM_ID) != 0)
                purchaseStatus = true;
        }
        else if (item == 5)
        {
            if (StoreInventory.GetItemBalance(IAPAssets.ADS_AND_WORLDS_ITEM_ID) != 0)
                purchaseStatus = true;
        }
        else if (item == 6)
        {
            if (StoreInventory.GetItemBalance(IAPAssets.ALL_IN_ONE_ITEM_ID) != 0)
                purchaseStatus = true;
        }
        return purchaseStatus;
    }


	public bool IsAnyIAPUnlocked()
	{
		return true;
	}

	public bool IsIAPUnlocked(int typeOfIAP)
	{
		if (typeOfIAP == 1)
		{
			// A feature counts as unlocked through its single good or through any bundle that
			// contains it. For example, owning only code 5 gives true for features 1 and 3 but
			// false for feature 2.
			if (CheckIfPurchased(1) || CheckIfPurchased(4) || CheckIfPurchased(5) || CheckIfPurchased(6) )
				return true;
		}
		else if (typeOfIAP == 2)
		{
			if (CheckIfPurchased(2) || CheckIfPurchased(4) || CheckIfPurchased(6))
				return true;
		}
		else if (typeOfIAP == 3)
		{
			if (CheckIfPurchased(3) || CheckIfPurchased(5) || CheckIfPurchased(6))
				return true;
		}
		// Reached when no matching good is owned or the feature code is not 1, 2 or 3.
		return false;
	}

	public void OnBillingSupported()
	{

	}

	public void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
	{
        // MainMenuLogic is looked up by the object name "Scripts" each time a purchase completes,
        // so that object must exist in the loaded scene.
        GameObject.Find("Scripts").GetComponent<MainMenuLogic>().UpdatePurchasedItems();
	}
}
