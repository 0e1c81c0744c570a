/*
 * Represents one entry in the inventory or ship-select UI. SetItemData stores the item id and sets
 * the icon from the AssetLabeler dictionary for the item's class. Each ButtonPress method passes
 * the id to the matching UIHandler select method and moves that category's selection square onto
 * this entry. Ship entries also move the thruster preview to a per-ship Y offset, which Start
 * reads from StoreThrusterOffset. The preview object is looked up by name in Update.
 */
using UnityEngine.UI;
using UnityEngine;

public class InventoryItem : MonoBehaviour
{
    /// <summary>
    /// Set by SetItemData and used as the key into every AssetLabeler dictionary and UIHandler
    /// select call.
    /// </summary>
    public string ItemID;
    public Image ItemImage;

    /// <summary>
    /// Keeps its serialized value when the item id has no StoreThrusterOffset entry.
    /// </summary>
    public float ThrustDisplayYCoordinate;
    GameObject ThrusterDisplay;


    
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after the SetItemData call that follows Instantiate, so ItemID is already set
        // here.
        if (AssetLabeler.instance.StoreThrusterOffset.ContainsKey(ItemID)) {
            ThrustDisplayYCoordinate = AssetLabeler.instance.StoreThrusterOffset[ItemID];
        }
    }

    // Update is called once per frame
    void Update()
    {
        // If Thruster dispaly is null, find it for next game 
        if (ThrusterDisplay == null) {
            // Searched every frame while null, so it is found again if the named object is
            // recreated; GameObject.Find returns only active objects.
            ThrusterDisplay = GameObject.Find("ThrustDisplayShipSelect");
        }
    }

    public void SetItemData(string ID, string Class)
    {
        ItemID = ID;
        // Class strings must match the catalog's ItemClass values, such as "ShipShape".
        if (Class == "ShipShape")
        {
            if (AssetLabeler.instance.ShipSpriteLabelsDict.ContainsKey(ItemID))
            {
                ItemImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[ItemID];
            }
            else
            {
                Debug.LogError(string.Format("{0} Missing ShipSpriteLabelsDict key ", Time.fixedTime) + ItemID);
            }
        }
        else if (Class == "Thruster")
        {
            if (AssetLabeler.instance.ThrustIconLabelsDict.ContainsKey(ItemID))
            {
                ItemImage.sprite = AssetLabeler.instance.ThrustIconLabelsDict[ItemID];
            }
            else
            {
                Debug.LogError(string.Format("{0} Missing ThrustIconLabelsDict key ", Time.fixedTime) + ItemID);
            }
        }
        else if (Class == "IonTrail")
        {
            if (AssetLabeler.instance.IonTrailIconLabelsDict.ContainsKey(ItemID))
            {
                ItemImage.sprite = AssetLabeler.instance.IonTrailIconLabelsDict[ItemID];
            }
            else
            {
                Debug.LogError(string.Format("{0} Missing IonTrailIconLabelsDict key ", Time.fixedTime) + ItemID);
            }
        }
        else if (Class == "Skin" || Class == "DualColorSkin")
        {
            if (AssetLabeler.instance.SkinIconLabelsDict.ContainsKey(ItemID))
            {
                ItemImage.sprite = AssetLabeler.instance.SkinIconLabelsDict[ItemID];
            }
        }
    }

    public void ButtonPressShip()
    {
        UIHandler.instance.SelectShip(ItemID);
        UIHandler.instance.MoveSpriteSelectionSquare(gameObject);

        // Places the thruster preview at x 0, z 0 and the per-ship Y offset.
        ThrusterDisplay.transform.localPosition = new Vector3(0, ThrustDisplayYCoordinate, 0);
    }

    public void ButtonPressThrust()
    {
        UIHandler.instance.SelectThrust(ItemID);
        UIHandler.instance.MoveThrustSelectionSquare(gameObject);
    }
    public void ButtonPressSkin()
    {
        UIHandler.instance.SelectSkin(ItemID);
        UIHandler.instance.MoveColorSelectionSquare(gameObject);
    }

    public void ButtonPressDualColorSkin() {
        UIHandler.instance.SelectDualColorSkin(ItemID);
        UIHandler.instance.MoveColorSelectionSquare(gameObject);
    }

    public void ButtonPressIon()
    {
        UIHandler.instance.SelectIon(ItemID);
        UIHandler.instance.MoveIonSelectionSquare(gameObject);
    }


}
