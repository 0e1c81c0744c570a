/*
 * Builds the store screen from the PlayFab catalog and handles selecting and buying items with the
 * "KL" virtual currency. The catalog comes from one of two places. GetCatalog fetches it and
 * caches it on ControlCenter, and Start reuses that cache. PopulateStore then creates one entry
 * prefab per usable item under its content field and passes the data to the entry's StoreItemData.
 * Image URLs are downloaded by coroutine into CatalogImages, keyed by item ID, and entries poll
 * that dictionary until their sprite appears. SelectedItem drives the purchase button, the owned
 * label and the popup, and ResetStore clears the selection and re-marks owned entries.
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using System;
using Assets.Scripts;

public class StoreHandler : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so the most recently awoken StoreHandler wins;
    /// StoreItemData reaches the handler only through this field.
    /// </summary>
    public static StoreHandler instance; //singleton instance

    /// <summary>
    /// Key looked up in each CatalogItem's VirtualCurrencyPrices; PopulateStore skips items without
    /// a price under it, and MakePurchase refuses any other currency.
    /// </summary>
    public const string CurrencyToUse = "KL"; //currency identifier for store purchases, klinks

    [HideInInspector]
    public List<CatalogItem> AllCatalogItems;
    public GameObject StoreEntryShip;
    public GameObject StoreEntryThruster;
    public GameObject StoreEntrySkin;
    public GameObject StoreEntryDualColorSkin;

    public GameObject ShipsContentField;
    public GameObject ThrusterContentField;
    public GameObject SkinContentField;
    private GameObject SelectedItem;
    /// <summary>
    /// Holds only entries that got both a prefab and a StoreItemData; CheckOwnedItems walks this
    /// list.
    /// </summary>
    private List<GameObject> AllStoreEntries = new List<GameObject>();

    /// <summary>
    /// Filled by DownloadImage and read by StoreItemData.SetImage; Dictionary.Add throws if the
    /// same item ID is downloaded twice.
    /// </summary>
    public Dictionary<string, Sprite> CatalogImages = new Dictionary<string, Sprite>();

    public GameObject DisplayShip;
    public GameObject PurchaseButtonObject;
    public Button ConfirmPurchaseButton;
    public GameObject ItemOwnedText;
    public TextMeshProUGUI PurchaseResultText;

    //purchase popup elements
    public GameObject PurchasePopup;
    public TextMeshProUGUI PurchasePopupItem;
    public TextMeshProUGUI PurchasePopupPrice;
    public Image PurchasePopupImage;
    public Image PurchasePopupBackgroundFront;
    public Image PurchasePopupBackgroundBack;

    /// <summary>
    /// Each palette needs at least two entries: index 0 colours the back image and index 1 the
    /// front.
    /// </summary>
    public Color[] PurchasePopupBackgroundPurple;
    public Color[] PurchasePopupBackgroundGrey;

    private bool InGame { get { return UIHandler.InGame; } }

    private void Awake()
    {
        instance = this;

        // Starting empty is what lets Start tell whether GetCatalog has already filled the store.
        AllCatalogItems = new List<CatalogItem>();
        // All three are shown again later, only by SetSelectedItem or by a purchase result.
        PurchaseButtonObject.SetActive(false); //hide until item is selected
        ItemOwnedText.SetActive(false); //hide until item is selected
        PurchaseResultText.gameObject.SetActive(false); //hide until purchase attempt
    }

    private void Start()
    {
        // A non-empty list means GetCatalog's callback already ran PopulateStore, so skipping
        // avoids a second set of entries. Otherwise the cached list is iterated, so
        // ControlCenter's storage must be non-null by now.
        if(AllCatalogItems.Count == 0)
        {
            //use ControlCenter hold catalog items if it exists
            AllCatalogItems = ControlCenter.instance.CatalogItemsStorage;
            PopulateStore();
        }
    }

    private void Update()
    {

    }

    public void GetCatalog()
	{
        // A null CatalogVersion asks PlayFab for the title's primary catalog.
        var request = new GetCatalogItemsRequest { CatalogVersion = null };
        // The callback runs later, on PlayFab's response; on error the store is left as it was and
        // only a warning is logged.
        PlayFabClientAPI.GetCatalogItems(request, result => {
            AllCatalogItems = result.Catalog;
            //pass catalog to ControlCenter to prevent calling this again
            ControlCenter.instance.CatalogItemsStorage = AllCatalogItems;
            PopulateStore();
        },
        error => { Debug.LogWarning("Unable to retrieve catalog; " + error.GenerateErrorReport()); });
    }

    private void PopulateStore()
    {
        //for each item in AllCatalogItems
        //  create necessary store entry
        //  place at appropriate content field
        //  pass class, name, price, description to store entry
        foreach(CatalogItem thisItem in AllCatalogItems)
        {
            // Stays null for unrecognised classes and for DualColorSkin when
            // GameParameters.ShipUseDualColors is false. Such items still pass the ID and price
            // checks and start an image download, but get no entry.
            GameObject ItemEntry = null;

            if (string.IsNullOrEmpty(thisItem.ItemClass))
            {
                Debug.LogWarning(string.Format("{0} Invalid StoreEntry.ItemClass IsNullOrEmpty", Time.fixedTime));
                continue;
            }

            //set ItemEntry to correct type of store entry based on ItemClass
            if (thisItem.ItemClass == "ShipShape")
            {
                ItemEntry = Instantiate(StoreEntryShip, Vector3.zero, Quaternion.identity);
                ItemEntry.transform.SetParent(ShipsContentField.transform, false);
            }
            else if (thisItem.ItemClass == "Thruster")
            {
                ItemEntry = Instantiate(StoreEntryThruster, Vector3.zero, Quaternion.identity);
                ItemEntry.transform.SetParent(ThrusterContentField.transform, false);
            }
            else if (thisItem.ItemClass == "Skin")
            {
                ItemEntry = Instantiate(StoreEntrySkin, Vector3.zero, Quaternion.identity);
                ItemEntry.transform.SetParent(SkinContentField.transform, false);
            }
            else if (thisItem.ItemClass == "DualColorSkin" && GameParameters.ShipUseDualColors)
            {
                // Dual-colour skins share the skin content field with plain skins and differ only
                // in prefab.
                ItemEntry = Instantiate(StoreEntryDualColorSkin, Vector3.zero, Quaternion.identity);
                ItemEntry.transform.SetParent(SkinContentField.transform, false);
            }

            string thisItemID = thisItem.ItemId;
            if (string.IsNullOrEmpty(thisItemID))
            {
                Debug.LogWarning(string.Format("{0} Invalid StoreEntry.ItemId IsNullOrEmpty for {1}", Time.fixedTime, thisItem.ItemClass));
                continue;
            }

            if (!thisItem.VirtualCurrencyPrices.ContainsKey(CurrencyToUse))
            {
                Debug.LogError(string.Format("{0} Store doesn't contain key for currency {1}", Time.fixedTime, CurrencyToUse));
                continue;
            }

            // Kept as uint here; PreparePurchase casts it to int for PlayFab. In unchecked context
            // a value above int.MaxValue becomes negative.
            uint thisItemPrice = thisItem.VirtualCurrencyPrices[CurrencyToUse];
            string thisItemName = thisItem.DisplayName;
            string imageURL = thisItem.ItemImageUrl;
            if (!string.IsNullOrEmpty(imageURL))
            {
                // Started per item before the entry is filled in, so the sprite may arrive before
                // or after SetItemDisplay; the entry's Update polling covers both orders.
                StartCoroutine(DownloadImage(imageURL, thisItemID));
            }

            string thisItemClass = thisItem.ItemClass;

            if (ItemEntry != null)
            {
                // Searches the prefab root and its children, whereas SetSelectedItem expects the
                // component on the object it receives.
                StoreItemData itemData = ItemEntry.GetComponentInChildren<StoreItemData>();
                if (itemData == null)
                {
                    Debug.LogError(string.Format("{0} PopulateStore Missing Store Item Data", Time.fixedTime));
                    continue;
                }

                //set storeEntry data
                itemData.SetItemDisplay(thisItemID, thisItemPrice, thisItemName, imageURL, thisItemClass);

                //store reference to each Entry in a List
                AllStoreEntries.Add(ItemEntry);
            }
        }
    }

	/// <summary>
	/// Fetches one texture and stores it as a sprite under itemId. Failures are only logged, so an
	/// entry with that ID keeps polling without a result.
	/// </summary>
	private IEnumerator DownloadImage(string MediaUrl, string itemId)
    {
        var request = UnityWebRequestTexture.GetTexture(MediaUrl);

        // Suspends the coroutine until the request finishes, with either success or an error flag.
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogWarning(string.Format("{0} DownloadImage Index: {1} url: {2}\nerror: {3} Extended error: {4}\nrequest.isNetworkError: {5}  request.isHttpError: {6}",
                Time.fixedTime, itemId, MediaUrl, request.error, request.downloadHandler.text, request.isNetworkError, request.isHttpError));
        }
        else
        {
            // The cast holds because UnityWebRequestTexture.GetTexture installs a
            // DownloadHandlerTexture.
            Texture2D downloadedTexture = ((DownloadHandlerTexture)request.downloadHandler).texture;

            //create a sprite from the downloaded texture
            Sprite thisSprite = Sprite.Create(downloadedTexture, new Rect(0, 0, downloadedTexture.width, downloadedTexture.height), new Vector2(0.5f, 0.5f), 100);

            //add image to the CatalogImages Dictionary using the item ID as the key
            CatalogImages.Add(itemId, thisSprite);
        }
        // Runs on both branches, releasing the request after its texture has been read.
        request.Dispose();
    }

	/// <summary>
	/// Reached from StoreItemData.PurchaseThis and from PreparePurchase. The currency check runs
	/// first, then the login check; the outcome arrives asynchronously and only changes the UI and
	/// the item's Owned flag.
	/// </summary>
	public void MakePurchase(string ThisItemID, int ThisItemPrice, string ThisItemCurrency, StoreItemData itemScript)
    {
		if(ThisItemCurrency != CurrencyToUse)
		{
			Debug.LogError(string.Format("{0} MakePurchase not using klinks {1}", Time.fixedTime, ThisItemCurrency ?? "null"));
			return;
		}
        ///check if player is logged in
        ///      -> bring up login overlay if not
        
        if (ControlCenter.IsPlayerLoggedIn)
        {
			// PreparePurchase has already closed the popup and dimmed the entry before either
			// callback runs.
			PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest() { ItemId = ThisItemID, Price = ThisItemPrice, VirtualCurrency = ThisItemCurrency },
				result => {
					// Shown again here after SetSelectedItem hid it.
					PurchaseResultText.gameObject.SetActive(true);
					PurchaseResultText.text = "Purchase Successful!";

                    //purchase was successful, keep a hold of this
                    itemScript.Owned = true;

					// Hidden on success so the owned item can't be bought again until
					// SetSelectedItem re-evaluates Owned.
					PurchaseButtonObject.SetActive(false);

                    //update klink balance
                    ControlCenter.instance.UpdateKlinkBalance();
				},
				error => {
                    Debug.LogWarning("purchase failed" + error.GenerateErrorReport());
					PurchaseResultText.gameObject.SetActive(true);
					PurchaseResultText.text = "Purchase Failed:\n" + error.GenerateErrorReport();

					// Also hidden on failure; selecting the item again shows the button, because
					// Owned is still false.
					PurchaseButtonObject.SetActive(false);
				});
        }
        else
        {
            // Nothing is sent when logged out; the player is sent to the login page instead.
            NavbarHandler.instance.OpenLoginPage();
        }
    }

    /// <summary>
    /// Item must carry StoreItemData on its own root, as StoreItemData.SelectThis passes its
    /// gameObject; a null Item throws at the GetComponent call.
    /// </summary>
    public void SetSelectedItem(GameObject Item)
    {
        //deselect before changing values
        if(SelectedItem != null)
        {
            // Only the flag changes here; the old entry's Update turns its highlight off on its
            // next frame.
            SelectedItem.GetComponent<StoreItemData>().Selected = false;
        }

        SelectedItem = Item;
        StoreItemData SelectedItemData = SelectedItem.GetComponent<StoreItemData>();
        SelectedItemData.Selected = true;

        // Owned is set by a successful purchase or by CheckOwnedItems, and decides between the buy
        // button and the owned label.
        if (!SelectedItemData.Owned)
        {
            PurchaseButtonObject.SetActive(true);
            ItemOwnedText.SetActive(false);
        }
        else
        {
            ItemOwnedText.SetActive(true);
            PurchaseButtonObject.SetActive(false);
        }
        // Clears any message left from an earlier purchase attempt.
        PurchaseResultText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Confirm handler for the popup. It does nothing without a selection and otherwise sends the
    /// purchase and updates visuals at once, without waiting for the result.
    /// </summary>
    public void PreparePurchase()
    {
        if (SelectedItem != null)
        {
            StoreItemData itemData = SelectedItem.GetComponent<StoreItemData>();
            // The uint price is cast to int to fit PurchaseItemRequest.Price.
            MakePurchase(itemData.ItemID, (int)itemData.ItemPrice, itemData.Currency, itemData);
            // Closed right away; the result appears later in PurchaseResultText, not in the popup.
            ClosePurchase();

            //move purchased item to the end of its parent hierarchy
            SelectedItem.transform.parent.transform.SetAsLastSibling();

            //change alpha of emedded images so image is darker
            Image[] AllImages = SelectedItem.transform.GetComponentsInChildren<Image>();
            foreach(Image thisImage in AllImages)
            {
                // Only alpha changes, to 0.4, keeping RGB; this is the same dimming
                // CheckOwnedItems applies to owned entries.
                thisImage.color = new Color(thisImage.color.r, thisImage.color.g, thisImage.color.b, 0.4f);
            }
        }
    }

    /// <summary>
    /// Fills the confirmation popup from the selected entry, or opens the login page when logged
    /// out. It does nothing if no item is selected.
    /// </summary>
    public void OpenPurchasePopup()
    {
        if (ControlCenter.IsPlayerLoggedIn)
        {
            if (SelectedItem != null)
            {
                //Get data from selected item and populate PurchasePopup
                StoreItemData itemData = SelectedItem.GetComponent<StoreItemData>();
                if (itemData.ItemClass == "ShipShape")
                {
                    // The indexer throws KeyNotFoundException if AssetLabeler has no sprite for
                    // this ID, unlike the TryGetValue lookups in StoreItemData.
                    PurchasePopupImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[itemData.ItemID];
                    PurchasePopupImage.gameObject.transform.eulerAngles = Vector3.zero;
                    PurchasePopupBackgroundBack.color = PurchasePopupBackgroundPurple[0];
                    PurchasePopupBackgroundFront.color = PurchasePopupBackgroundPurple[1];
                }
                else if (itemData.ItemClass == "Skin" || itemData.ItemClass == "DualColorSkin")
                {
                    PurchasePopupImage.sprite = AssetLabeler.instance.SkinIconLabelsDict[itemData.ItemID];
                    PurchasePopupImage.gameObject.transform.eulerAngles = Vector3.zero;
                    PurchasePopupBackgroundBack.color = PurchasePopupBackgroundGrey[0];
                    PurchasePopupBackgroundFront.color = PurchasePopupBackgroundGrey[1];
                }
                else if (itemData.ItemClass == "Thruster")
                {
                    PurchasePopupImage.sprite = AssetLabeler.instance.ThrustIconLabelsDict[itemData.ItemID];
                    // Thruster and ion-trail icons are rotated 180 degrees on z; ships and skins
                    // reset to zero rotation.
                    PurchasePopupImage.gameObject.transform.eulerAngles = new Vector3(0, 0, 180);
                    PurchasePopupBackgroundBack.color = PurchasePopupBackgroundGrey[0];
                    PurchasePopupBackgroundFront.color = PurchasePopupBackgroundGrey[1];
                }
                else if (itemData.ItemClass == "IonTrail")
                {
                    PurchasePopupImage.sprite = AssetLabeler.instance.IonTrailIconLabelsDict[itemData.ItemID];
                    PurchasePopupImage.gameObject.transform.eulerAngles = new Vector3(0, 0, 180);
                    PurchasePopupBackgroundBack.color = PurchasePopupBackgroundGrey[0];
                    PurchasePopupBackgroundFront.color = PurchasePopupBackgroundGrey[1];
                }

                // A class matching none of the branches keeps the previous popup sprite and
                // colours, but still gets its name and price.
                PurchasePopupItem.text = itemData.ItemName;
                PurchasePopupPrice.text = itemData.ItemPrice.ToString();

                PurchasePopup.SetActive(true);

                //disable the confirmButton if the player doesn't have enough klinks
                if (PersistentData.Klinks < itemData.ItemPrice)
                {
                    // Compares the local balance to the price; with 90 Klinks and a price of 100,
                    // confirm is disabled, and at exactly 100 it is enabled.
                    ConfirmPurchaseButton.animator.SetTrigger("Disabled");
                    ConfirmPurchaseButton.interactable = false;
                }
                else
                {
                    // Clears a Disabled trigger left pending from an earlier popup so it can't
                    // fire after Normal.
                    ConfirmPurchaseButton.animator.ResetTrigger("Disabled");
                    ConfirmPurchaseButton.animator.SetTrigger("Normal");
                    ConfirmPurchaseButton.interactable = true;
                }
            }
        }
        else
        {
            NavbarHandler.instance.OpenLoginPage();
        }
    }

    public void ClosePurchase()
    {
        PurchasePopup.SetActive(false);
    }

    /// <summary>
    /// Returns the store to an unselected state, resets the preview ship and, when logged in,
    /// re-marks owned entries.
    /// </summary>
    public void ResetStore()
    {
        //reset display ship
        DisplayShip.GetComponent<StoreDisplayShip>().ResetShip();

        //clear Selected Item
        if(SelectedItem != null)
        {
            SelectedItem.GetComponent<StoreItemData>().Selected = false;
        }
        SelectedItem = null;
        PurchaseButtonObject.SetActive(false);
        ItemOwnedText.SetActive(false);
        PurchaseResultText.gameObject.SetActive(false);

        //check which items are owned by player
        if (ControlCenter.IsPlayerLoggedIn)
        {
            // Ownership is only checked for a logged-in player, and it relies on
            // InventoryHandler's list being loaded already.
            CheckOwnedItems();
        }
    }

    /// <summary>
    /// Compares each store entry with each inventory item, so cost grows with entries times
    /// inventory size. Matches are flagged, moved to the end of their content field and dimmed.
    /// </summary>
    private void CheckOwnedItems()
    {
        //compare every displayed item to every inventory item
        foreach (GameObject StoreEntry in AllStoreEntries)
        {
            // A missing StoreItemData in an entry would throw at the ID comparison.
            StoreItemData itemData = StoreEntry.GetComponentInChildren<StoreItemData>();
            foreach (ItemInstance inventoryItem in InventoryHandler.instance.AllInventoryItems)
            {
                // Matches on PlayFab ItemId only; several instances of one item mark the entry
                // once because of the break.
                if (inventoryItem.ItemId == itemData.ItemID)
                {
                    //set owned flag in item data
                    itemData.Owned = true;

                    //move to the bottom of parent hierarchy
                    StoreEntry.transform.SetAsLastSibling();

                    //change alpha of emedded images so image is darker
                    Image[] AllImages = StoreEntry.transform.GetComponentsInChildren<Image>();
                    foreach (Image thisImage in AllImages)
                    {
                        // Alpha 0.4 darkens owned entries and leaves their colour unchanged.
                        thisImage.color = new Color(thisImage.color.r, thisImage.color.g, thisImage.color.b, 0.4f);
                    }

                    // Leaves the inner loop so a matched entry is moved and dimmed only once.
                    break;
                }
            }
        }
    }
}
