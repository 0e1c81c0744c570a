/*
 * Fetches the logged-in player's PlayFab inventory and rebuilds the inventory UI from it.
 * GetInventory requests the inventory asynchronously. On success it stores the item list, copies
 * the balance for StoreHandler.CurrencyToUse into PersistentData.Klinks, then calls
 * PopulateInventory. PopulateInventory destroys the previously spawned entries and instantiates
 * one prefab per recognised item class under that class's container. Each spawned entry receives
 * its item id and class through InventoryItem.SetItemData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using Assets.Scripts;



public class InventoryHandler : MonoBehaviour
{
    /// <summary>
    /// Replaced with the server list on each successful fetch; it is an empty list from Awake until
    /// then.
    /// </summary>
    [HideInInspector] public List<ItemInstance> AllInventoryItems;
    /// <summary>
    /// Null until PopulateInventory first runs; it tracks the UI entries so the next rebuild can
    /// destroy them.
    /// </summary>
    private List<GameObject> SpawnedInventoryItems;

    /// <summary>
    /// Set in Awake so other code can reach the handler statically.
    /// </summary>
    public static InventoryHandler instance;

    //Inventory Handles
    public GameObject InventoryEntryShip;
    public GameObject InventoryEntryThruster;
    public GameObject InventoryEntrySkin;

     public GameObject InventoryEntryDualColorSkin;

    public GameObject ShipInventoryField;
    public GameObject ThrustInventoryField;
    public GameObject SkinInventoryField;

   

    void Awake(){
        //Lets us access the instance from a static context
        instance = this;      
        AllInventoryItems = new List<ItemInstance>();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// When the player is logged out, only an error is logged and no request is made.
    /// </summary>
    public void GetInventory(){
        
        if(ControlCenter.IsPlayerLoggedIn){
            PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), result =>
        {
            AllInventoryItems = result.Inventory;                                       
            PersistentData.Klinks = result.VirtualCurrency[StoreHandler.CurrencyToUse];                       // request current Klink value, not really stored in inventory per-se
            Debug.Log(string.Format("{0} GetInventory() Klink balance: {1}", Time.fixedTime, PersistentData.Klinks));
            PopulateInventory();
        }, error => 
        {
            // On failure the stored inventory and the UI are left as they were.
            Debug.LogWarning(string.Format("{0} GetInventory error: {1}", Time.fixedTime, error.GenerateErrorReport()));
        });

    }
       else{
        Debug.LogError(string.Format("{0} GetInventory Player not logged in", Time.fixedTime));
       }
    }

    public void PopulateInventory ()
    {
        //Destory ea inventory item before spawning to clear the GUI of past inventory items 
        if (SpawnedInventoryItems != null && SpawnedInventoryItems.Count > 0)
        {
            // Runs before the old entries are destroyed.
            UIHandler.instance.RescueSelectionSquares();
            foreach (GameObject invItem in SpawnedInventoryItems)
            {
                UnityEngine.Object.Destroy(invItem);
            }
            SpawnedInventoryItems.RemoveAll(item => item == null);
        }

        // A fresh list holds only the entries spawned by this call.
        SpawnedInventoryItems = new List<GameObject>();
        foreach(ItemInstance item in AllInventoryItems){            
            GameObject newObject = null;
            // Class name must match the class in the catalog (check PlayFab Catalogs)
            if(item.ItemClass == "ShipShape"){
                newObject = Instantiate(InventoryEntryShip, Vector3.zero, InventoryEntryShip.transform.rotation);
                newObject.transform.SetParent(ShipInventoryField.transform, false);
            }
            else if(item.ItemClass == "Thruster"){
                newObject = Instantiate(InventoryEntryThruster, Vector3.zero, InventoryEntryThruster.transform.rotation);
                newObject.transform.SetParent(ThrustInventoryField.transform, false);
            }
            else if(item.ItemClass == "Skin"){
                newObject = Instantiate(InventoryEntrySkin, Vector3.zero, Quaternion.identity);
                newObject.transform.SetParent(SkinInventoryField.transform, false);
            }  else if (item.ItemClass == "DualColorSkin" && GameParameters.ShipUseDualColors == true) {
               newObject = Instantiate(InventoryEntryDualColorSkin, Vector3.zero, Quaternion.identity);
               newObject.transform.SetParent(SkinInventoryField.transform, false);
            }
            // Items whose class matched no branch get no UI entry.
            if(newObject != null){
                // The entry prefabs must carry an InventoryItem component.
                newObject.GetComponent<InventoryItem>().SetItemData(item.ItemId, item.ItemClass);
                SpawnedInventoryItems.Add(newObject);   
            }
        }
    }

}
