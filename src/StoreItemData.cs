/*
 * Holds one store entry's catalog data and drives its name and price labels, image and selection
 * highlight. StoreHandler.PopulateStore passes the data in through SetItemDisplay. The image comes
 * from StoreHandler's downloaded CatalogImages when there is a URL, and otherwise from
 * AssetLabeler's local dictionaries, with Update retrying while LookForImage is set. Button
 * handlers forward selection and purchase to StoreHandler.instance, and previews go to the object
 * named "StoreDisplayShip" found at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts;

public class StoreItemData : MonoBehaviour
{
    public string ItemID;
    /// <summary>
    /// Set in Awake to StoreHandler.CurrencyToUse and passed back to MakePurchase, which rejects
    /// any other value.
    /// </summary>
    public string Currency;
    public uint ItemPrice;
    public string ItemName;
    private string ItemImageURL;
    /// <summary>
    /// Code compares against ShipShape, Thruster, Skin, DualColorSkin and IonTrail.
    /// </summary>
    public string ItemClass; //Skin, Thruster, Shape
    public TextMeshProUGUI NameText; //assign in inspector
    public TextMeshProUGUI PriceText; //assign in inspector
    public Image ItemImage;
    private bool SetUpItem;
    /// <summary>
    /// True until a sprite is found under the URL case, or until AssetLabeler's dictionaries exist
    /// under the local case.
    /// </summary>
    private bool LookForImage;

    public GameObject ButtonHighlight;
    private GameObject StoreDisplayShip;

    [HideInInspector]
    public bool Selected;
    [HideInInspector]
    public bool Owned;

    private void Awake()
    {
        // An early return leaves Currency at its serialized value, which MakePurchase would then
        // refuse.
        if(NameText == null)
        {
            Debug.LogError(string.Format("{0} NameText in StoreItemData SetItemDisplay is not set", Time.fixedTime));
            return;
        }

        Currency = StoreHandler.CurrencyToUse;
    }

    private void Start()
    {
        // Looked up once by name; if absent at Start it stays null and every preview method does
        // nothing.
        StoreDisplayShip = GameObject.Find("StoreDisplayShip");
    }

    private void Update()
    {
        if (LookForImage)
        {
            // Polled every frame because the download or AssetLabeler's dictionaries may finish
            // after SetItemDisplay.
            SetImage();
        }

        //highlight selected item by turning on ButtonHighlight
        if (this.gameObject.activeInHierarchy)
        {
            if (Selected && !ButtonHighlight.activeInHierarchy)
            {
                ButtonHighlight.SetActive(true);
            }
            else if (!Selected && ButtonHighlight.activeInHierarchy)
            {
                ButtonHighlight.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by PopulateStore just after Instantiate, so Awake has already run but Start has not.
    /// </summary>
    public void SetItemDisplay(string ID, uint Price, string Name, string URL, string Class)
    {
        ItemID = ID;
        ItemPrice = Price;
        ItemName = Name;
        ItemImageURL = URL;
        ItemClass = Class;

        if (NameText == null)
        {
            Debug.LogError(string.Format("{0} NameText in StoreItemData SetItemDisplay is not set", Time.fixedTime));
            return;
        }

        NameText.text = ItemName;
        PriceText.text = ItemPrice.ToString();

        LookForImage = true; //load cover art flag

        // First attempt is made immediately; if nothing is found yet, Update retries while
        // LookForImage stays true.
        SetImage();

        SetUpItem = true; //image set up completed flag (done after trying at start
    }

    private void SetImage()
    {
        // With a URL only CatalogImages is consulted, with no fallback to local assets, so a
        // failed download leaves polling running.
        if (!string.IsNullOrEmpty(ItemImageURL))
        {
            Debug.LogWarning(string.Format("{0} SetImage ItemImageURL {1}", Time.fixedTime, ItemImageURL));
            Sprite thisSprite = null;
            if (StoreHandler.instance.CatalogImages.TryGetValue(ItemID, out thisSprite))
            {
                ItemImage.sprite = thisSprite;
                LookForImage = false;
            }
        }
        else
        {
            //try using local assets
            GetImageFromDictionary();
        }
    }

    /// <summary>
    /// Buys directly, skipping the popup and its balance check.
    /// </summary>
    public void PurchaseThis()
    {
        StoreHandler.instance.MakePurchase(ItemID, (int)ItemPrice, Currency, this);
    }

    public void SelectThis()
    {
        StoreHandler.instance.SetSelectedItem(this.gameObject);
    }

    private void GetImageFromDictionary()
    {
        Sprite thisSprite = null;
        // Until the dictionaries exist, LookForImage stays true and this is retried next frame.
        if (AssetLabeler.instance.DictionariesCreated)
        {
            if (ItemClass == "ShipShape")
            {
                if (AssetLabeler.instance.ShipSpriteLabelsDict.TryGetValue(ItemID, out thisSprite))
                {
                    ItemImage.sprite = thisSprite;
                }
            }
            else if (ItemClass == "Thruster")
            {
                if(AssetLabeler.instance.ThrustIconLabelsDict.TryGetValue(ItemID, out thisSprite))
                {
                    ItemImage.sprite = thisSprite;
                }
            }
            else if(ItemClass == "IonTrail")
            {
                if (AssetLabeler.instance.IonTrailIconLabelsDict.TryGetValue(ItemID, out thisSprite))
                {
                    ItemImage.sprite = thisSprite;
                }
            }
            else if (ItemClass == "DualColorSkin" || ItemClass == "Skin")
            {
                if (AssetLabeler.instance.SkinIconLabelsDict.TryGetValue(ItemID, out thisSprite))
                {
                    ItemImage.sprite = thisSprite;
                }
            }

            // Cleared once the dictionaries exist, even when no key matched, leaving the prefab's
            // sprite in place.
            LookForImage = false;
        }
    }

    public void SetDisplayShipDesign()
    {
        //if a display ship is set, tell it to set itself up with this item's ID
        if (StoreDisplayShip != null)
        {
            StoreDisplayShip.GetComponent<StoreDisplayShip>().SetShipDesign(ItemID);
        }
    }

    public void SetDisplayShipThruster()
    {
        //if a display ship is set, tell it to set itself up with this item's ID
        if (StoreDisplayShip != null)
        {
            StoreDisplayShip.GetComponent<StoreDisplayShip>().SetShipThruster(ItemID);
        }
    }

    public void SetDisplayShipSkin()
    {
        //if a display ship is set, tell it to set itself up with this item's ID
        if (StoreDisplayShip != null)
        {
            StoreDisplayShip.GetComponent<StoreDisplayShip>().SetShipSkin(ItemID);
        }
    }

    public void SetDisplayShipDualSkin()
    {
        // Unlike the other preview methods, the key is PersistentData.PlayerShipKey followed by
        // ItemID, not ItemID alone.
        string ThisKey = PersistentData.PlayerShipKey + ItemID;
        Debug.LogWarning("SetDisplayShipDualSkin " + ThisKey);

        //if a display ship is set, tell it to set itself up with this item's ID
        if (StoreDisplayShip != null)
        {
            StoreDisplayShip.GetComponent<StoreDisplayShip>().SetShipDualColorSkin(ThisKey);
        }
    }
}
