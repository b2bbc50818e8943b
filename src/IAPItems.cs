/*
 * Gives Soomla the store catalogue: one lifetime good bought through the platform market, with no
 * currencies, packs or categories.
 */
using Soomla.Store;

public class IAPItems : IStoreAssets
{

    private static string removeAdsID = "com.melvifen.mathhopper.inapp.001";
    private static double removeAdsPrice = 1.99;

    /// <summary>
    /// A lifetime good stays owned once bought, and IAPManager reads its balance by this item id to
    /// grant the remove-ads flag.
    /// </summary>
    public static VirtualGood REMOVE_ADS = new LifetimeVG(
            "Remove Ads",                                              // name
            "Remove Ads",                                         // description
            "remove_ads",                                                 // item id
            new PurchaseWithMarket(removeAdsID, removeAdsPrice));    // purchase type

    public int GetVersion()
    {
        return 2;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { };
    }

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] { REMOVE_ADS };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] { };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { };
    }

}
