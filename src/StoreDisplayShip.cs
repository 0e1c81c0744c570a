// The ship shown in the store (object StoreDisplayShip): previews a catalog item's design, thruster, skin or dual colour skin,
// through AssetLabeler's dictionaries as UIHandler does for the menu's ship display. ResetShip shows the player's own ship again.

using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class StoreDisplayShip : MonoBehaviour
{
    public GameObject ThrustDisplay; // child showing the thruster animation
    private Image ShipImage;
    private Animator ThrustAnim;
    private string ShipKey;
    private string SkinKey;
    private Material SkinMaterial; // the copy made for the last preview, destroyed when the next one replaces it

    void Awake()
    {
        ShipImage = GetComponent<Image>();
        ThrustAnim = ThrustDisplay.GetComponent<Animator>();
    }

    public void ResetShip()
    {
        Debug.Log($"{Time.fixedTime} StoreDisplayShip ResetShip {PersistentData.PlayerShipKey}");
        SkinKey = PersistentData.PlayerSkinKey;
        SetShipDesign(PersistentData.PlayerShipKey);
        if (PersistentData.UsingDualColor)
        {
            SetShipDualColorSkin(PersistentData.PlayerShipKey + PersistentData.PlayerDualColorSkinKey);
        }
        SetShipThruster(PersistentData.PlayerThrustKey);
    }

    public void SetShipDesign(string shipKey)
    {
        ShipKey = shipKey;
        ShipImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[ShipKey];
        SetSkinTexture(SkinKey);

        if (AssetLabeler.instance.StoreThrusterOffset.TryGetValue(ShipKey, out float thrustOffset))
        {
            ThrustDisplay.transform.localPosition = new Vector3(0, thrustOffset, 0);
        }
    }

    public void SetShipThruster(string thrustKey)
    {
        ThrustAnim.Play(thrustKey);
    }

    public void SetShipSkin(string skinKey)
    {
        SkinKey = skinKey;
        SetShipDesign(ShipKey);
    }

    // dualColorKey is the ship's key followed by the dual colour skin's key, as the dual colour sprites are labelled
    public void SetShipDualColorSkin(string dualColorKey)
    {
        ShipImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[dualColorKey];
        SetSkinTexture(GameParameters.ShipWhiteTextureKey);
    }

    private void SetSkinTexture(string skinKey)
    {
        Material shipMaterial = new Material(ShipImage.material);
        shipMaterial.SetTexture("Skin", AssetLabeler.instance.ShipTextureLabelsDict[skinKey]);
        ShipImage.material = shipMaterial;
        Destroy(SkinMaterial);
        SkinMaterial = shipMaterial;
    }
}
