/*
 * Connects Soomla store events, starts the store with the IAPItems catalogue, and turns ownership
 * of the remove-ads good into the RemoveAds preference set to 1. Buying or restoring raises
 * purchased. After that, Update re-checks the balance every half second while the game is over.
 * The code here only sets the flag.
 */
using UnityEngine;
using Soomla.Store;

public class IAPManager : MonoBehaviour
{
    public static bool purchased;

    private float timer;

    public Animator restoreTextAnim;

    public SceneManager sceneManager;

    private void Awake()
    {
        purchased = false;
        // Subscribing before Initialize means the handlers are in place for anything the store
        // raises during start-up.
        StoreEvents.OnItemPurchased += PurchaseCallback;
        StoreEvents.OnRestoreTransactionsFinished += RestoreTransactionsCallback;
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreIntitialized;

        SoomlaStore.Initialize(new IAPItems());
    }

    private void RestoreTransactionsCallback(bool result)
    {
        if (result)  // Restore success
        {
            CheckIAPStatus();
            restoreTextAnim.transform.gameObject.GetComponent<LocalizationTexts>().SetLocalizationText(0, -1, string.Empty);
            restoreTextAnim.SetTrigger("Success");
        }
        else  // Restore failed
        {
            restoreTextAnim.transform.gameObject.GetComponent<LocalizationTexts>().SetLocalizationText(1, -1, string.Empty);
            // Both outcomes use the "Success" trigger. Only the text index differs: 0 after
            // success, 1 after failure.
            restoreTextAnim.SetTrigger("Success");
        }
    }

    private void onSoomlaStoreIntitialized()
    {
    }

    private void Update()
    {
        // Time only builds up on the game-over screen, so a result that arrives late is still
        // picked up there.
        if (purchased && SceneManager.gameState == "GameOver")
        {
            timer += Time.deltaTime;
            if (timer >= 0.5f)
            {
                CheckIAPStatus();
                timer = 0;
            }
        }
    }

    private void PurchaseCallback(PurchasableVirtualItem pvi, string payload)
    {
        if (PlayerPrefs.GetInt("RemoveAds") == 0 && StoreInventory.GetItemBalance(IAPItems.REMOVE_ADS.ItemId) >= 1)
        {
            PlayerPrefs.SetInt("RemoveAds", 1);
        }
    }

    private void CheckIAPStatus()
    {
        if (PlayerPrefs.GetInt("RemoveAds") == 0 && StoreInventory.GetItemBalance(IAPItems.REMOVE_ADS.ItemId) >= 1)
        {
            PlayerPrefs.SetInt("RemoveAds", 1);
        }
    }

    public void PurchaseRemoveAds()
    {
        StoreInventory.BuyItem(IAPItems.REMOVE_ADS.ItemId);
        purchased = true;
    }

    public void RestorePurchases()
    {
        purchased = true;
        SoomlaStore.RestoreTransactions();
    }
}
