// The game's main scene, built in code as the scene file would hold it: the network manager and its
// prefabs, the car, the scene's services and UI, a ground box. Art is blank placeholders.
using System;
using MP;
using MP.Audio;
using MP.Referee;
using MP.UI;
using Teldebex.Cameras;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MainScene
{
    public MNetworkManager manager;
    public GameObject carPrefab, mainUI, loadOutUI, pausePanel, winPanel;
    public Text announceText, winText, teamText;
    public InputField nameInput;
    public Material redMat, bluMat;
    public BaseReferee referee;
    public Wardrobe wardrobe;

    /// <summary>
    /// With a parent the object is made its child, and without one it is a root object, so for a
    /// root the local position is also the world position.
    /// </summary>
    static GameObject Obj(GameObject parent, string name, Vector3 position = default(Vector3))
    {
        var go = parent ? EngineHost.Child(parent, name) : new GameObject(name);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// fields alternates names and values, so ("startAmmo", 10) sets startAmmo to 10. An odd count
    /// makes fields[i + 1] throw IndexOutOfRangeException after the earlier pairs have been set.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) EngineHost.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    static RectTransform Panel(GameObject parent, string name)
    {
        return Obj(parent, name).AddComponent<RectTransform>();
    }

    static Text Label(GameObject parent, string name)
    {
        return Add<Text>(Panel(parent, name).gameObject);
    }

    /// <summary>
    /// onClick takes a UnityAction, so the Action is wrapped in a lambda. Without an action, the
    /// button has no listener.
    /// </summary>
    static Button Button(GameObject parent, string name, Action onClick = null)
    {
        var b = Add<Button>(Panel(parent, name).gameObject);
        if (onClick != null) b.onClick.AddListener(() => onClick());
        return b;
    }

    /// <summary>A serialized struct or class of the game's, filled field by field.</summary>
    static object Make(Type type, params object[] fields)
    {
        // Passing true also accepts a non-public parameterless constructor. A struct comes back
        // boxed, so the field sets below land on the same boxed value that is returned.
        var o = Activator.CreateInstance(type, true);
        for (int i = 0; i < fields.Length; i += 2) EngineHost.Set(o, (string)fields[i], fields[i + 1]);
        return o;
    }

    static Transform Blank(string name)
    {
        var go = EngineHost.Prefab(name);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        go.AddComponent<MeshRenderer>();
        return go.transform;
    }

    public static GameObject Ground(Vector3 size, Vector3 center)
    {
        // RBUtil's one-argument GroundCast casts only against the Ground layer, so this collider
        // must be on it to be hit.
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        ground.transform.position = center;
        // The box is centred on the object, so its top face is at center.y + size.y / 2. For
        // Build's 200 x 1 x 200 box at y -0.5, that puts the surface at y 0.
        ground.AddComponent<BoxCollider>().size = size;
        return ground;
    }

    static T Projectile<T>(string name, GameObject explosion) where T : Missile
    {
        var go = EngineHost.Prefab(name);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1f);
        var hiss = Obj(go, "Hiss");
        Obj(hiss, "HissSound").AddComponent<AudioSource>();
        var trail = Obj(go, "Trail").AddComponent<ParticleSystem>();
        // GetComponent<Explosion> also finds a subclass such as LanceExplosion, which
        // ExplosionPrefab may have added. The sound is a MultiAudio on Hiss, with its AudioSource
        // one level lower on HissSound.
        return Add<T>(go, "hiss", hiss.AddComponent<MultiAudio>(), "trail", trail, "explosion", explosion.GetComponent<Explosion>(),
            "_meshParent", Obj(go, "Mesh").transform);
    }

    static GameObject ExplosionPrefab<T>(string name) where T : Explosion
    {
        var go = EngineHost.Prefab(name);
        var box = go.AddComponent<BoxCollider>();
        // The 6-unit trigger cube is the reach of Explosion.OnTriggerEnter: a car whose collider
        // enters it is pushed and damaged.
        box.size = new Vector3(6, 6, 6);
        box.isTrigger = true;
        go.AddComponent<T>();
        return go;
    }

    public static Transform CoinPrefab<T>(string name, params object[] fields) where T : Coin
    {
        var go = EngineHost.Prefab(name);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        go.AddComponent<MeshRenderer>();
        // The caller's pairs are copied and the AudioSource is appended under aus, so one Add call
        // sets them all. For example, the two entries ("weaponType", RocketLauncher) become four.
        var fieldsAndSound = new object[fields.Length + 2];
        fields.CopyTo(fieldsAndSound, 0);
        fieldsAndSound[fields.Length] = "aus";
        fieldsAndSound[fields.Length + 1] = go.AddComponent<AudioSource>();
        Add<T>(go, fieldsAndSound);
        return go.transform;
    }

    static MPBaseWeapon Weapon<T>(GameObject weapons, string name, MPBaseWeapon.WeaponType type, int startAmmo, Missile missile, params object[] more)
        where T : MPBaseWeapon
    {
        var go = Obj(weapons, name);
        var pivot = Obj(go, "Pivot", new Vector3(0, 1, 0));
        // Pivot is 1 up and LaunchPoint is 2 forward of the pivot, so the launch point sits at (0,
        // 1, 2) in the weapon's local space.
        var launchPoint = Obj(pivot, "LaunchPoint", new Vector3(0, 0, 2));
        var mesh = Obj(go, "Mesh");
        mesh.AddComponent<MeshRenderer>();
        var w = Add<T>(go, "_type", type, "startAmmo", startAmmo, "launchPoint", launchPoint.transform, "pivot", pivot.transform,
            "meshParent", mesh.transform, "missilePRed", missile, "miMeshPRed", Blank(name + "Loaded"));
        // The extra pairs are set after the standard ones, so a caller's entry with the same name
        // overrides it.
        for (int i = 0; i < more.Length; i += 2) EngineHost.Set(w, (string)more[i], more[i + 1]);
        return w;
    }

    GameObject BuildCar()
    {
        var car = EngineHost.Prefab("Car");
        car.tag = "Player";
        car.AddComponent<Rigidbody>().mass = 1000;
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        var vehicleParent = Obj(car, "VehicleParent");
        // Wheel i sits at (xs[i], -0.3, zs[i]). The first two are at z 1.2 and the last two at z
        // -1.2, alternating x -0.8 and 0.8, so Wheel3 is at (0.8, -0.3, -1.2).
        float[] xs = { -0.8f, 0.8f, -0.8f, 0.8f }, zs = { 1.2f, 1.2f, -1.2f, -1.2f };
        for (int i = 0; i < 4; i++)
        {
            var wheel = Obj(car, "Wheel" + i, new Vector3(xs[i], -0.3f, zs[i]));
            wheel.AddComponent<WheelCollider>();
            wheel.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            wheel.AddComponent<MeshRenderer>();
        }

        var weapons = Obj(car, "Weapons");
        // Start ammo is 10 for the launcher, 3 for the thrower and 0 for the lance. Each weapon
        // gets its own projectile prefab, and each projectile its own explosion prefab.
        Weapon<MPWeapon>(weapons, "RocketLauncher", MPBaseWeapon.WeaponType.RocketLauncher, 10,
            Projectile<Missile>("Missile", ExplosionPrefab<Explosion>("Explosion")));
        Weapon<MPThrowWeapon>(weapons, "MushroomThrower", MPBaseWeapon.WeaponType.Mushroom, 3,
            Projectile<Mushroom>("Mushroom", ExplosionPrefab<Explosion>("MushroomExplosion")));
        // The lance tip is a kinematic trigger 3 units forward under Weapons. The lance takes its
        // collider, its Transform as missileFollowParent, and the particle system added to it.
        var lanceTip = Obj(weapons, "LanceTip", new Vector3(0, 0, 3));
        lanceTip.AddComponent<Rigidbody>().isKinematic = true;
        var tipCollider = lanceTip.AddComponent<BoxCollider>();
        tipCollider.isTrigger = true;
        lanceTip.AddComponent<CollisionCallback>();
        Weapon<MPLanceWeapon>(weapons, "Lance", MPBaseWeapon.WeaponType.Lance, 0,
            Projectile<LanceMissile>("LanceMissile", ExplosionPrefab<LanceExplosion>("LanceExplosion")),
            "collder", tipCollider, "missileFollowParent", lanceTip.transform, "LanceParticleEffects", lanceTip.AddComponent<ParticleSystem>());

        // In reflection names, '+' marks a nested type, here SpawnableCoin inside ItemSpawner in
        // the Game assembly. If the type is not found, GetType returns null and
        // Array.CreateInstance throws ArgumentNullException.
        var spawnable = Type.GetType("MP.ItemSpawner+SpawnableCoin, Game");
        var spawnables = Array.CreateInstance(spawnable, 6);
        Transform[] coins =
        {
            CoinPrefab<Coin>("DroppedCoin"),
            CoinPrefab<WeaponEnableItem>("MissileLauncherItem", "weaponType", MPBaseWeapon.WeaponType.RocketLauncher),
            CoinPrefab<WeaponEnableItem>("MushroomLauncherItem", "weaponType", MPBaseWeapon.WeaponType.Mushroom),
            CoinPrefab<WeaponEnableItem>("LanceLauncherItem", "weaponType", MPBaseWeapon.WeaponType.Lance),
            CoinPrefab<AmmoCollectCoin>("MissileAmmo"),
            CoinPrefab<AmmoCollectCoin>("MushroomAmmo"),
        };
        // Index i is cast to Coin.CoinType, so the order of coins must follow that enum: the
        // prefab at position i is registered for the CoinType whose value is i.
        for (int i = 0; i < 6; i++) spawnables.SetValue(Make(spawnable, "type", (Coin.CoinType)i, "prefab", coins[i]), i);

        Add<MPCarController>(car);
        car.AddComponent<MPCarUserControl>();
        // In its Awake, Arsenal collects every MPBaseWeapon under the car, inactive ones included,
        // so it cycles through the three weapons built above.
        car.AddComponent<Arsenal>();
        car.AddComponent<Inventory>();
        car.AddComponent<Health>();
        // Health.TakeDamage calls this ItemSpawner's SpawnLostItems when hit points run out,
        // before the coin count and the weapons are cleared.
        Add<ItemSpawner>(car, "spawnables", spawnables);
        Add<SyncPosition>(car, "rb", car.GetComponent<Rigidbody>());
        car.AddComponent<Announcer>();
        Add<TeamLookHelper>(car, "redMat", redMat, "bluMat", bluMat, "vehicleParent", vehicleParent.transform);
        car.AddComponent<MPCamInfo>();
        return car;
    }

    Transform VehicleLookPrefab(string name)
    {
        var go = EngineHost.Prefab(name);
        var avatarParent = Obj(go, "AvatarParent", new Vector3(0, 0.5f, 0));
        var body = Obj(go, "Body").AddComponent<MeshRenderer>();
        var wheels = new GameObject[4];
        for (int i = 0; i < 4; i++) (wheels[i] = Obj(go, "WheelMesh" + i)).AddComponent<MeshRenderer>();
        var booster = Obj(go, "Booster").AddComponent<ParticleSystem>();
        // TeamSettings is non-public, so it is fetched by reflection. One instance is made per
        // team, each holding only that team's body material.
        var settings = typeof(VehicleLook).GetNestedType("TeamSettings", System.Reflection.BindingFlags.NonPublic);
        Add<VehicleLook>(go, "avatarParent", avatarParent.transform, "wheelMeshes", wheels, "carBodyRenderer", body,
            "boosterParticles", new[] { booster },
            "redSettings", Make(settings, "carBodyMaterial", redMat), "blueSettings", Make(settings, "carBodyMaterial", bluMat));
        return go.transform;
    }

    void BuildWardrobe()
    {
        var avatars = new AvatarPrefabDictionary();
        foreach (LoadOut.AvatarE a in new[] { LoadOut.AvatarE.StealthAssassin, LoadOut.AvatarE.Golf, LoadOut.AvatarE.Baxter })
            avatars[a] = new AvatarPrefab { avatar = a, displayName = a.ToString(), prefab = Blank(a.ToString()) };
        var vehicles = new VehiclePrefabDictionary();
        foreach (LoadOut.VehicleE v in new[] { LoadOut.VehicleE.BoxJeep, LoadOut.VehicleE.Convertiblah })
            vehicles[v] = new VehicleLookPrefab { vehicle = v, displayName = v.ToString(), prefab = VehicleLookPrefab(v.ToString()) };
        wardrobe = Add<Wardrobe>(new GameObject("Wardrobe"), "avatarLookup", avatars, "vehicleLookup", vehicles);
    }

    LazyPrefabWidget Susan(GameObject parent, string prefix)
    {
        var widget = Obj(parent, prefix + "Susan");
        var susan = Obj(widget, prefix + "LazySusan").AddComponent<UILazySusan>();
        // The arrow buttons and the name label are made on parent, beside the widget object rather
        // than under it. LazySusanWidget on the widget drives the UILazySusan on its child.
        Add<LazySusanWidget>(widget, "ls", susan, "leftButton", Button(parent, prefix + "Left"), "rightButton", Button(parent, prefix + "Right"));
        var lpw = new LazyPrefabWidget { susanWidget = widget.GetComponent<LazySusanWidget>() };
        EngineHost.Set(lpw, "displayNameText", Label(parent, prefix + "Name"));
        return lpw;
    }

    void BuildUI()
    {
        var canvas = Panel(null, "Canvas").gameObject;
        mainUI = Panel(canvas, "MainUI").gameObject;
        mainUI.tag = "MainUI";
        // GameObject.Find and FindObjectsOfType skip inactive objects, so Program reports MainUI,
        // and the AnnounceText under it, as hidden until MainUI is activated.
        mainUI.SetActive(false);
        announceText = Label(mainUI, "AnnounceText");
        Add<AnnounceUI>(Obj(canvas, "AnnounceUI"), "anounceText", announceText);
        // The debug log label hangs directly on the canvas, outside MainUI, so it can show while
        // MainUI is inactive. DebugHUD.ToggleVisible switches it on and off.
        Add<DebugHUD>(Obj(canvas, "DebugHUD"), "logText", Label(canvas, "DebugLog"));

        loadOutUI = Panel(canvas, "LoadOutUI").gameObject;
        nameInput = Panel(loadOutUI, "NameInput").gameObject.AddComponent<InputField>();
        teamText = Label(loadOutUI, "Team");
        var avatarSelect = Panel(loadOutUI, "AvatarSelect").gameObject;
        var uiAvatar = avatarSelect.AddComponent<UIAvatar>();
        uiAvatar.avatarWidget = Susan(avatarSelect, "Avatar");
        var vehicleSelect = Panel(loadOutUI, "VehicleSelect").gameObject;
        var uiVehicle = vehicleSelect.AddComponent<UIVehicleLook>();
        uiVehicle.vehicleWidget = Susan(vehicleSelect, "Vehicle");
        Add<LoadOutSequence>(new GameObject("LoadOutSequence"), "loadOutCam", Obj(null, "LoadOutCam").AddComponent<Camera>(),
            "loadOutUI", loadOutUI.GetComponent<RectTransform>(), "uiAvatar", uiAvatar, "uiVehicleLook", uiVehicle,
            "nameInput", nameInput, "team", teamText, "nextButton", Button(loadOutUI, "Next"));

        var pauseMenuObject = Obj(canvas, "PauseMenu");
        pausePanel = Panel(pauseMenuObject, "PausePanel").gameObject;
        var pauseMenu = Add<GKPauseMenu>(pauseMenuObject, "MenuPanel", pausePanel.GetComponent<RectTransform>());
        // Program's click command finds a button by its object name, so "click Unpause" calls
        // pauseMenu.Unpause, but only while PausePanel is active.
        Button(pausePanel, "Unpause", pauseMenu.Unpause);
        Button(pausePanel, "Quit", pauseMenu.QuitTheGame);

        winPanel = Panel(canvas, "WinPanel").gameObject;
        winText = Label(winPanel, "WinText");
        Add<WinSequence>(Obj(canvas, "WinSequence"), "winPanel", winPanel.GetComponent<RectTransform>(), "winText", winText);
        Add<UIModeController>(Obj(null, "UIModeController"), "mainUI", mainUI.GetComponent<RectTransform>());
    }

    /// <summary>Builds the whole scene into a new, empty world; the first frame wakes it.</summary>
    public static MainScene Build()
    {
        EngineHost.Reset();
        // The materials are set in the initializer, before BuildCar and BuildWardrobe read redMat
        // and bluMat. If they were created later, those fields would still be null when passed on.
        var scene = new MainScene { redMat = new Material { name = "Red" }, bluMat = new Material { name = "Blue" } };
        scene.carPrefab = scene.BuildCar();
        var player = EngineHost.Prefab("Player");
        // The player prefab refers to the car prefab through playerP and is then handed to the
        // network manager as m_PlayerPrefab.
        Add<PlayerConnectionObject>(player, "playerP", scene.carPrefab.transform);
        var network = new GameObject("NetworkManager");
        scene.manager = Add<MNetworkManager>(network, "m_PlayerPrefab", player);
        network.AddComponent<MNetworkManagerHud>();

        scene.referee = Obj(null, "Referee").AddComponent<CaptureFlagReferee>();
        var services = Obj(null, "Services");
        services.AddComponent<TeamAssignmentService>();
        services.AddComponent<SpawnPointService>();
        for (int i = 0; i < 4; i++)
        {
            // The spawn points sit at x 0, 10, 20 and 30, one unit above the ground's top face.
            var point = Obj(null, "SpawnPoint" + i, new Vector3(i * 10, 1, 0));
            point.AddComponent<BoxCollider>().isTrigger = true;
            point.AddComponent<SpawnPoint>();
        }
        Add<AnnounceQueue>(Obj(null, "AnnounceQueue"), "secondsBetween", 1f);
        scene.BuildWardrobe();
        scene.BuildUI();
        var thirdCam = Obj(null, "ThirdCam");
        // Main Camera hangs under a Pivot 3 up and 8 back. ThirdCam copies the car's pose onto the
        // rig, so the camera keeps that offset in the car's frame. The MainCamera tag is what
        // Camera.main, and so MPCamInfo, finds.
        var cam = Obj(Obj(thirdCam, "Pivot", new Vector3(0, 3, -8)), "Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        thirdCam.AddComponent<ThirdCam>();
        Ground(new Vector3(200, 1, 200), new Vector3(0, -0.5f, 0));
        return scene;
    }
}
