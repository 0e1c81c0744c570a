// The host's art: blank placeholder sprites, textures and sounds named after what they stand for, and the keys
// AssetLabeler, UIHandler and SoundsLibrary are given. The keys match the backend's catalog (stubs/PlayFab/title.json
// item ids) and Ship's enums (ship types, ThrustTypes, IonTextures).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // Ship shapes, in the order of AssetLabeler's sprite lists and of the ship prefab's ion trail presets
    public static readonly string[] ShipTypes =
    {
        "ShipArrow", "ShipBat", "ShipBlimp", "ShipButterfly", "ShipCatamaran", "ShipCentrifuge", "ShipClipper", "ShipDyad",
        "ShipImperial", "ShipKonk", "ShipMartian", "ShipMoth", "ShipPincher", "ShipShuttle", "ShipSlipstream"
    };

    // The shapes and skins a guest may choose from (the catalog sells the others)
    public static readonly string[] FreeShipTypes =
    {
        "ShipBlimp", "ShipButterfly", "ShipCatamaran", "ShipCentrifuge", "ShipClipper", "ShipDyad", "ShipImperial",
        "ShipMartian", "ShipPincher", "ShipSlipstream"
    };

    public static readonly string[] Skins = { "White", "Grey", "Yellow", "Red", "Blue", "Green", "Orange", "Purple" };

    public static readonly string[] FreeSkins = { "White", "Grey", "Yellow" };

    public static readonly string[] DualColorSkins = { "DualRedBlue", "DualGreenOrange", "DualPurpleWhite" };

    public static readonly string[] Thrusters = Enum.GetNames(typeof(Ship.ThrustTypes));

    public static readonly string[] IonTrails = Enum.GetNames(typeof(Ship.IonTextures));

    private const float StoreThrusterOffset = -60f;
    private const float GameThrusterOffset = -6.8f;

    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    private static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    // A blank sprite named after what it shows (one per name)
    private static Sprite Art(string name)
    {
        Sprite sprite;
        if (!sprites.TryGetValue(name, out sprite))
        {
            Texture2D texture = new Texture2D(64, 64);
            texture.name = name;
            sprite = Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            sprites[name] = sprite;
        }
        return sprite;
    }

    private static Texture2D Texture(string name)
    {
        Texture2D texture;
        if (!textures.TryGetValue(name, out texture))
        {
            texture = new Texture2D(64, 64);
            texture.name = name;
            textures[name] = texture;
        }
        return texture;
    }

    // A silent one second sound
    private static AudioClip Sound(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    private static SpriteLabelerClass[] SpriteLabels(IEnumerable<string> keys, string suffix = "")
    {
        List<SpriteLabelerClass> labels = new List<SpriteLabelerClass>();
        foreach (string key in keys)
        {
            labels.Add(new SpriteLabelerClass { SpriteLabelsKey = key, SpriteLabelsAsset = Art(key + suffix) });
        }
        return labels.ToArray();
    }

    private static TextureLabelerClass[] TextureLabels(IEnumerable<string> keys)
    {
        List<TextureLabelerClass> labels = new List<TextureLabelerClass>();
        foreach (string key in keys)
        {
            labels.Add(new TextureLabelerClass { TextureLabelsKey = key, TextureLabelsAsset = Texture(key) });
        }
        return labels.ToArray();
    }

    private static AnimationLabelerClass[] AnimationLabels(IEnumerable<string> keys)
    {
        List<AnimationLabelerClass> labels = new List<AnimationLabelerClass>();
        foreach (string key in keys)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = key;
            labels.Add(new AnimationLabelerClass { AnimationLabelsKey = key, AnimationLabelsAsset = clip });
        }
        return labels.ToArray();
    }

    private static FloatLabelerClass[] OffsetLabels(float offset)
    {
        List<FloatLabelerClass> labels = new List<FloatLabelerClass>();
        foreach (string type in ShipTypes)
        {
            labels.Add(new FloatLabelerClass { ShipTypeKey = type, ThrusterOffset = offset });
        }
        return labels.ToArray();
    }

    // Ship sprites are keyed by shape, and by shape followed by a dual colour skin ("ShipArrowDualRedBlue")
    private static List<string> DualColorShipKeys(string type)
    {
        List<string> keys = new List<string>();
        foreach (string dual in DualColorSkins)
        {
            keys.Add(type + dual);
        }
        return keys;
    }

    private static void FillAssetLabeler(AssetLabeler labeler)
    {
        labeler.AllShipTypes = ShipTypes;
        labeler.AllShipColors = Skins;
        labeler.AllShieldSprites = SpriteLabels(ShipTypes, "Shield");
        labeler.AllShieldBuffedSprites = SpriteLabels(ShipTypes, "ShieldBuffed");
        labeler.AllThrustIconSprites = SpriteLabels(Thrusters, "Icon");
        labeler.AllIonTrailIconSprites = SpriteLabels(IonTrails, "Icon");
        List<string> dualShips = new List<string>();
        foreach (string type in ShipTypes)
        {
            dualShips.AddRange(DualColorShipKeys(type));
        }
        labeler.AllDualColorShipSprites = SpriteLabels(dualShips);
        List<string> skinIcons = new List<string>(Skins);
        skinIcons.AddRange(DualColorSkins);
        labeler.AllSkinIcons = SpriteLabels(skinIcons, "Icon");
        labeler.AllThrustAnimations = AnimationLabels(Thrusters);
        labeler.AllThrustDisplayAnimations = AnimationLabels(Thrusters);
        labeler.AllShipTextures = TextureLabels(Skins);
        labeler.AllIonTrailTextures = TextureLabels(IonTrails);
        labeler.ShopShipThrusterLocations = OffsetLabels(StoreThrusterOffset);
        labeler.GameShipThrusterLocations = OffsetLabels(GameThrusterOffset);
        foreach (string type in ShipTypes)
        {
            List<string> keys = DualColorShipKeys(type);
            keys.Insert(0, type);
            typeof(AssetLabeler).GetField(type + "Sprites").SetValue(labeler, SpriteLabels(keys));
        }
    }

    // Every sound of the library, named after its field
    private static void FillSoundsLibrary(SoundsLibrary library)
    {
        foreach (FieldInfo field in typeof(SoundsLibrary).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(library, Sound(field.Name));
            }
        }
    }
}
