// The host's prefabs: the resources StandardShip and Star, and the prefabs the scenes' fields point at (bullet, name
// tags, death sound, one-shot sound, crystal, buff, asteroids, freighter, scene rejoiner, kill feed item, energy segment,
// store, inventory and leaderboard entries). Each is registered as a resource, which makes it an asset kept across scene
// loads (Resources.Load("StandardShip"), Resources.Load("Prefabs/Bullet"), ...).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private const int LayerBullets = 9;
    private const int LayerStars = 10;
    private const int LayerPlayers = 12;
    private const int LayerNametags = 14;
    private const int LayerAsteroids = 15;
    private const int LayerCrystals = 16;

    private static GameObject oneShotSoundPrefab;
    private static GameObject shipDeathPrefab;
    private static GameObject healthCrystalPrefab;
    private static GameObject buffPrefab;
    private static GameObject killfeedItemPrefab;
    private static GameObject[] asteroidPrefabs;
    private static GameObject freighterPrefab;
    private static GameObject sceneRejoinerPrefab;
    private static GameObject energySegmentPrefab;
    private static GameObject storeEntryShip;
    private static GameObject storeEntryThruster;
    private static GameObject storeEntrySkin;
    private static GameObject storeEntryDualColorSkin;
    private static GameObject inventoryEntryShip;
    private static GameObject inventoryEntryThruster;
    private static GameObject inventoryEntrySkin;
    private static GameObject inventoryEntryDualColorSkin;
    private static GameObject leaderboardEntry;

    // An asset is built inactive (so none of its scripts wakes up), then registered and set active for its copies
    private static GameObject BeginAsset(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static GameObject EndAsset(string path, GameObject go)
    {
        Host.RegisterResource(path, go);
        go.SetActive(true);
        return go;
    }

    private static void BuildAssets()
    {
        GameObject bullet = BuildBullet();
        GameObject nametag = BuildTag("Nametag");
        GameObject healthTag = BuildTag("HealthTag");
        BuildShip(bullet, nametag, healthTag);
        BuildStar();

        oneShotSoundPrefab = BuildOneShotSound();
        shipDeathPrefab = BuildShipDeath();
        healthCrystalPrefab = BuildSpaceThing<HealthCrystal>("HealthCrystal", 2f, LayerCrystals);
        buffPrefab = BuildSpaceThing<Buff>("Buff", 3f, 0);
        killfeedItemPrefab = BuildKillfeedItem();
        asteroidPrefabs = new[]
        {
            BuildAsteroid("AsteroidSmall", 4f),
            BuildAsteroid("AsteroidMedium", 8f),
            BuildAsteroid("AsteroidLarge", 16f),
            BuildAsteroid("AsteroidXL", 32f)
        };
        freighterPrefab = BuildFreighter();
        sceneRejoinerPrefab = BuildSceneRejoiner();
        energySegmentPrefab = BuildEnergySegment();

        storeEntryShip = BuildStoreEntry("StoreEntryShip", item => item.SetDisplayShipDesign);
        storeEntryThruster = BuildStoreEntry("StoreEntryThruster", item => item.SetDisplayShipThruster);
        storeEntrySkin = BuildStoreEntry("StoreEntrySkin", item => item.SetDisplayShipSkin);
        storeEntryDualColorSkin = BuildStoreEntry("StoreEntryDualColorSkin", item => item.SetDisplayShipDualSkin);
        inventoryEntryShip = BuildInventoryEntry("InventoryEntryShip", item => item.ButtonPressShip);
        inventoryEntryThruster = BuildInventoryEntry("InventoryEntryThruster", item => item.ButtonPressThrust);
        inventoryEntrySkin = BuildInventoryEntry("InventoryEntrySkin", item => item.ButtonPressSkin);
        inventoryEntryDualColorSkin = BuildInventoryEntry("InventoryEntryDualColorSkin", item => item.ButtonPressDualColorSkin);
        leaderboardEntry = BuildLeaderboardEntry();
    }

    private static SpriteRenderer SpriteOf(GameObject go, string art)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Art(art);
        return renderer;
    }

    private static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    private static TrailRenderer Trail(string name, Transform parent, float x)
    {
        TrailRenderer trail = Node(name, parent, x, -5f).AddComponent<TrailRenderer>();
        Material material = new Material();
        material.name = "IonTrail";
        trail.material = material;
        return trail;
    }

    // ---- the ship and what it fires and shows ----

    private static GameObject BuildBullet()
    {
        GameObject go = BeginAsset("Bullet");
        go.layer = LayerBullets;
        go.tag = "Bullet";
        SpriteOf(go, "Bullet");
        go.AddComponent<Rigidbody2D>();
        Circle(go, 0.5f, true);
        go.AddComponent<Bullet>();
        return EndAsset("Prefabs/Bullet", go);
    }

    // The name tag and the admin's health tag: a text that follows its ship
    private static GameObject BuildTag(string name)
    {
        GameObject go = BeginAsset(name);
        go.layer = LayerNametags;
        Nametag tag = go.AddComponent<Nametag>();
        tag.myText = go.AddComponent<TextMeshProUGUI>();
        return EndAsset("Prefabs/" + name, go);
    }

    private static void BuildShip(GameObject bullet, GameObject nametag, GameObject healthTag)
    {
        GameObject go = BeginAsset("StandardShip");
        go.layer = LayerPlayers;
        go.tag = "Player";
        SpriteRenderer body = SpriteOf(go, ShipTypes[0]);
        Material shipMaterial = new Material();
        shipMaterial.name = "Ship";
        body.material = shipMaterial;
        go.AddComponent<Rigidbody2D>();
        Circle(go, 4f, false);
        go.AddComponent<AudioSource>();
        Transform t = go.transform;

        GameObject nose = Node("Nose", t, 0f, 6f);
        Node("Tip", nose.transform, 0f, 1f);
        GameObject thrust = Node("Thrust", t, 0f, -5f);
        thrust.AddComponent<AudioSource>();
        GameObject shield = Node("Shield", t);
        SpriteOf(shield, ShipTypes[0] + "Shield");
        GameObject thrustAnim = Node("ThrustAnim", t, 0f, GameThrusterOffset);
        SpriteOf(thrustAnim, "Thrust");
        thrustAnim.AddComponent<Animator>();
        thrustAnim.SetActive(false);
        GameObject mapMarker = Node("map_marker", t);
        SpriteOf(mapMarker, ShipTypes[0]);
        GameObject radarMarker = Node("RadarMarker", t);
        SpriteOf(radarMarker, "RadarMarker");
        GameObject zoneTint = Node("ZoneBuffTint", t);
        SpriteOf(zoneTint, "ZoneBuffTint");
        Transform nametagPosition = Node("NametagPosition", t, 0f, 10f).transform;
        Transform healthTagPosition = Node("HealthTagPosition", t, 0f, -10f).transform;
        Transform leftWing = Node("LeftWing", t, -4f, 0f).transform;
        Transform rightWing = Node("RightWing", t, 4f, 0f).transform;

        GameObject[] presets = new GameObject[ShipTypes.Length];
        for (int i = 0; i < ShipTypes.Length; i++)
        {
            GameObject preset = Node("IonTrail" + ShipTypes[i], t);
            IonTrail ionTrail = preset.AddComponent<IonTrail>();
            ionTrail.TrailObjects = new[] { Trail("LeftTrail", preset.transform, -2f), Trail("RightTrail", preset.transform, 2f) };
            preset.SetActive(false);
            presets[i] = preset;
        }
        GameObject thrusterIonTrail = Node("ThrusterIonTrail", t);
        Trail("Trail", thrusterIonTrail.transform, 0f);
        thrusterIonTrail.SetActive(false);

        Ship ship = go.AddComponent<Ship>();
        ship.NametagPosition = nametagPosition;
        ship.NametagPrefab = nametag;
        ship.HealthTagPosition = healthTagPosition;
        ship.HealthTagPrefab = healthTag;
        ship.bulletPrefab = bullet;
        ship.mapMarker = mapMarker;
        ship.radarMarker = radarMarker;
        ship.ionTrailPresets = presets;
        ship.ThrusterIonTrail = thrusterIonTrail;
        ship.myShieldObject = shield;
        ship.thrustObj = thrust;
        ship.ThrustAnim = thrustAnim;
        ship.ZoneFilter = zoneTint;
        ship.LeftWing = leftWing;
        ship.RightWing = rightWing;
        EndAsset("StandardShip", go);
    }

    private static void BuildStar()
    {
        GameObject go = BeginAsset("Star");
        go.layer = LayerStars;
        SpriteOf(go, "Star");
        EndAsset("Star", go);
    }

    // ---- the match's other prefabs ----

    private static GameObject BuildOneShotSound()
    {
        GameObject go = BeginAsset("OneShotSound");
        go.AddComponent<AudioSource>();
        go.AddComponent<OneShotSound>();
        return EndAsset("Prefabs/OneShotSound", go);
    }

    private static GameObject BuildShipDeath()
    {
        GameObject go = BeginAsset("ShipDeath");
        SpriteOf(go, "Explosion");
        go.AddComponent<AudioSource>();
        DeathSound death = go.AddComponent<DeathSound>();
        death.myAnimator = go.AddComponent<Animator>();
        return EndAsset("Prefabs/ShipDeath", go);
    }

    // A crystal or buff: a sprite floating in space that ships fly over
    private static GameObject BuildSpaceThing<T>(string name, float radius, int layer) where T : SpaceObject
    {
        GameObject go = BeginAsset(name);
        go.layer = layer;
        SpriteOf(go, name);
        go.AddComponent<Rigidbody2D>();
        Circle(go, radius, true);
        go.AddComponent<T>();
        return EndAsset("Prefabs/" + name, go);
    }

    private static GameObject BuildKillfeedItem()
    {
        GameObject go = BeginAsset("KillfeedItem");
        KillfeedItem item = go.AddComponent<KillfeedItem>();
        item.myText = go.AddComponent<TextMeshProUGUI>();
        return EndAsset("Prefabs/KillfeedItem", go);
    }

    private static GameObject BuildAsteroid(string name, float scale)
    {
        GameObject go = BeginAsset(name);
        go.layer = LayerAsteroids;
        go.transform.localScale = new Vector3(scale, scale, 1f);
        SpriteOf(go, name);
        go.AddComponent<Rigidbody2D>();
        Circle(go, 1f, false);
        go.AddComponent<AudioSource>();
        go.AddComponent<Asteroid>();
        return EndAsset("Prefabs/" + name, go);
    }

    private static GameObject BuildFreighter()
    {
        GameObject go = BeginAsset("Freighter");
        go.tag = "Freighter";
        SpriteOf(go, "Freighter");
        go.AddComponent<Rigidbody2D>();
        Circle(go, 20f, false);
        go.AddComponent<AudioSource>();
        GameObject[] segments = new GameObject[5];
        for (int i = 0; i < segments.Length; i++)
        {
            segments[i] = Node("HealthSegment" + (i + 1), go.transform, -20f + 10f * i, 25f);
            SpriteOf(segments[i], "FreighterHealthSegment");
        }
        go.AddComponent<Freighter>().HealthSegments = segments;
        return EndAsset("Prefabs/Freighter", go);
    }

    private static GameObject BuildSceneRejoiner()
    {
        GameObject go = BeginAsset("SceneRejoiner");
        go.AddComponent<SceneRejoiner>();
        return EndAsset("Prefabs/SceneRejoiner", go);
    }

    private static GameObject BuildEnergySegment()
    {
        GameObject go = BeginAsset("EnergySegment");
        go.AddComponent<Image>().sprite = Art("EnergySegment");
        return EndAsset("Prefabs/EnergySegment", go);
    }

    // ---- the menu's list entries ----

    // A store entry: a button with the item's name, price and picture; a click selects it and previews it on the store's ship
    private static GameObject BuildStoreEntry(string name, System.Func<StoreItemData, UnityEngine.Events.UnityAction> preview)
    {
        GameObject go = BeginAsset(name);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        StoreItemData item = go.AddComponent<StoreItemData>();
        item.NameText = Label("NameText", go.transform, 0f, 30f, "");
        item.PriceText = Label("PriceText", go.transform, 0f, -30f, "");
        item.ItemImage = Picture("ItemImage", go.transform, 0f, 0f);
        item.ButtonHighlight = Picture("ButtonHighlight", go.transform, 0f, 0f, Art("ButtonHighlight")).gameObject;
        item.ButtonHighlight.SetActive(false);
        button.onClick.AddListener(item.SelectThis);
        button.onClick.AddListener(preview(item));
        return EndAsset("Prefabs/" + name, go);
    }

    // An inventory entry: a button showing the item's picture; a click puts the item on the player's ship
    private static GameObject BuildInventoryEntry(string name, System.Func<InventoryItem, UnityEngine.Events.UnityAction> press)
    {
        GameObject go = BeginAsset(name);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        InventoryItem item = go.AddComponent<InventoryItem>();
        item.ItemImage = Picture("ItemImage", go.transform, 0f, 0f);
        button.onClick.AddListener(press(item));
        return EndAsset("Prefabs/" + name, go);
    }

    private static GameObject BuildLeaderboardEntry()
    {
        GameObject go = BeginAsset("LeaderboardEntry");
        LeaderboardItem item = go.AddComponent<LeaderboardItem>();
        item.RankText = Label("RankText", go.transform, -200f, 0f, "");
        item.NameText = Label("NameText", go.transform, 0f, 0f, "");
        item.DataText = Label("DataText", go.transform, 200f, 0f, "");
        return EndAsset("Prefabs/LeaderboardEntry", go);
    }
}
