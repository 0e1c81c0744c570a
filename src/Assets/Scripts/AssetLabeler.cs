using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpriteLabelerClass
{
    public Sprite SpriteLabelsAsset;
    public string SpriteLabelsKey;
}

[Serializable]
public class AnimationLabelerClass
{
    public AnimationClip AnimationLabelsAsset;
    public string AnimationLabelsKey;
}

[Serializable]
public class TextureLabelerClass
{
    public Texture2D TextureLabelsAsset;
    public string TextureLabelsKey;
}

[Serializable]
public class FloatLabelerClass
{
    public float ThrusterOffset;
    public string ShipTypeKey;
}

public class AssetLabeler : MonoBehaviour
{
    #region Asset Declarations

    [Header("AllShipTypesSameOrderAsStandardShipIonTrailPresets")]
    public string[] AllShipTypes;
    public string[] AllShipColors;
    public SpriteLabelerClass[] AllShieldSprites;
    public SpriteLabelerClass[] AllShieldBuffedSprites;
    public SpriteLabelerClass[] AllThrustIconSprites;
    public SpriteLabelerClass[] AllIonTrailIconSprites;
    public SpriteLabelerClass[] AllDualColorShipSprites;
    public SpriteLabelerClass[] AllSkinIcons;

    public AnimationLabelerClass[] AllThrustAnimations;
    public AnimationLabelerClass[] AllThrustDisplayAnimations;

    public TextureLabelerClass[] AllShipTextures;
    public TextureLabelerClass[] AllIonTrailTextures;

    public FloatLabelerClass[] ShopShipThrusterLocations;
    public FloatLabelerClass[] GameShipThrusterLocations;

    #endregion

    #region Sprite Labelling Assets

    public SpriteLabelerClass[] ShipArrowSprites;
    public SpriteLabelerClass[] ShipBatSprites;
    public SpriteLabelerClass[] ShipBlimpSprites;
    public SpriteLabelerClass[] ShipButterflySprites;
    public SpriteLabelerClass[] ShipCatamaranSprites;
    public SpriteLabelerClass[] ShipCentrifugeSprites;
    public SpriteLabelerClass[] ShipClipperSprites;
    public SpriteLabelerClass[] ShipDyadSprites;
    public SpriteLabelerClass[] ShipImperialSprites;
    public SpriteLabelerClass[] ShipKonkSprites;
    public SpriteLabelerClass[] ShipMartianSprites;
    public SpriteLabelerClass[] ShipMothSprites;
    public SpriteLabelerClass[] ShipPincherSprites;
    public SpriteLabelerClass[] ShipShuttleSprites;
    public SpriteLabelerClass[] ShipSlipstreamSprites;
    #endregion

    #region Dictionary declarations

    public Dictionary<string, Sprite> ShipSpriteLabelsDict = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> ThrustIconLabelsDict = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> IonTrailIconLabelsDict = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> ShieldSpriteLabelsDict = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> ShieldBuffedSpriteLabelsDict = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> SkinIconLabelsDict = new Dictionary<string, Sprite>();
    public Dictionary<string, Texture2D> ShipTextureLabelsDict = new Dictionary<string, Texture2D>();
    public Dictionary<string, Texture2D> IonTrailLabelsDict = new Dictionary<string, Texture2D>();
    public Dictionary<string, float> StoreThrusterOffset = new Dictionary<string, float>();
    public Dictionary<string, float> GameThrusterOffset = new Dictionary<string, float>();

    #endregion

    public static AssetLabeler instance;

    private void Awake()
    {
        Debug.Log($"{Time.fixedTime} AssetLabeler Awake");

        if (instance != null)
        {
            Debug.LogWarning($"{Time.fixedTime} Ignoring request for another copy of AssetLabeler to be started");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        CreateDictionaries();
    }

    private void CreateDictionaries()
    {
        foreach (var spriteLabeller in ShipArrowSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipBatSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipBlimpSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipButterflySprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipCatamaranSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipCentrifugeSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipClipperSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipDyadSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipImperialSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipKonkSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipMartianSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipMothSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipPincherSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipShuttleSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in ShipSlipstreamSprites)
        {
            ShipSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in AllThrustIconSprites)
        {
            ThrustIconLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in AllIonTrailIconSprites)
        {
            IonTrailIconLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in AllShieldSprites)
        {
            ShieldSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in AllShieldBuffedSprites)
        {
            ShieldBuffedSpriteLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var spriteLabeller in AllSkinIcons)
        {
            SkinIconLabelsDict.Add(spriteLabeller.SpriteLabelsKey, spriteLabeller.SpriteLabelsAsset);
        }

        foreach (var textureLabeller in AllShipTextures)
        {
            ShipTextureLabelsDict.Add(textureLabeller.TextureLabelsKey, textureLabeller.TextureLabelsAsset);
        }

        foreach (var textureLabeller in AllIonTrailTextures)
        {
            IonTrailLabelsDict.Add(textureLabeller.TextureLabelsKey, textureLabeller.TextureLabelsAsset);
        }

        foreach (var floatLabeller in ShopShipThrusterLocations)
        {
            StoreThrusterOffset.Add(floatLabeller.ShipTypeKey, floatLabeller.ThrusterOffset);
        }

        foreach (var floatLabeller in GameShipThrusterLocations)
        {
            GameThrusterOffset.Add(floatLabeller.ShipTypeKey, floatLabeller.ThrusterOffset);
        }

        DictionariesCreated = true;

    }

    [HideInInspector] public bool DictionariesCreated;

}
