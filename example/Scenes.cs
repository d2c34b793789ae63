// The engine's part, not the game: builds the scenes and prefabs the Unity editor would hold, with
// blank placeholder art and silent clips. Values (speeds, prices, hit points) are plain ones that
// make the game playable.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// NewWorld must run before any scene loads. It resets the engine and the game's static singletons,
/// registers the resources and the builder that fills the static asset fields below, and maps each
/// scene name to its builder; Level, Player and Van read those fields when their scene is built.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Bullets and their collider child use BulletLayer, which NewWorld sets to ignore collisions
    /// with layer 0.
    /// </summary>
    const int EnemyLayer = 8, BulletLayer = 9;
    /// <summary>
    /// Levels[0] is the only level where Level builds a Player, and Music(Levels) lists all three
    /// names.
    /// </summary>
    public static readonly string[] Levels = { "BlockCity", "BlockSubway", "BlockJunkyard" };

    static GUISkin skin;
    /// <summary>
    /// These are filled by the builder in Assets and replaced on each NewWorld; the scene builders
    /// only read them.
    /// </summary>
    static GameObject bulletPrefab, traceBulletPrefab, crate, listener, lightShield, searchLight;
    static ParticleSystem hitParticles, deathParticles, sparks;

    /// <summary>A fresh world with every scene and asset registered; the game's singletons start anew.</summary>
    public static void NewWorld()
    {
        Engine.Reset();
        // For each of the four classes, every non-public static field of the class's own type is
        // nulled. For PlayerController that is defaultController, so the next DefaultController
        // read makes a new controller with an empty player list.
        foreach (Type t in new[] { typeof(EnemyController), typeof(SpawnpointController), typeof(LevelController), typeof(PlayerController) })
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (f.FieldType == t) f.SetValue(null, null);
        Kongregate.isKongregate = false;
        Kongregate.username = "Guest";
        // Bullets pass through objects on layer 0, the default layer.
        Physics.IgnoreLayerCollision(BulletLayer, 0);
        Assets();
        Engine.AddScene("Intro", Intro);
        // The three levels share one builder, which checks the loaded level name.
        foreach (string level in Levels) Engine.AddScene(level, Level);
    }

    static Texture2D Tex(string name, int w, int h)
    {
        var t = new Texture2D(w, h);
        t.name = name;
        return t;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Mono at 44100 samples a second: 1.5 seconds gives 66150 samples, which AudioClip.Create
        // turns back into a length of 1.5.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to the parent; with
        // no parent it is the world position.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = Add<BoxCollider>(go);
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static ParticleSystem Particles(string name, Transform parent, float duration)
    {
        // With a null parent the particle object is a scene root; otherwise it is a child at the
        // parent's origin.
        ParticleSystem ps = Add<ParticleSystem>(Obj(name, parent, Vector3.zero));
        ps.duration = duration;
        return ps;
    }

    static T Renders<T>(string name, Transform parent) where T : Renderer
    {
        T r = Add<T>(Obj(name, parent, Vector3.zero));
        // Each renderer gets a new material as its shared one, so renderers built here never share
        // a material.
        r.sharedMaterial = new Material(Shader.Find("Diffuse"));
        return r;
    }

    static Animation Anim(GameObject go, params string[] clips)
    {
        Animation anim = Add<Animation>(go);
        // Each clip is added under its own name, the name Animation looks states up by; the first
        // one added becomes the default clip.
        foreach (string c in clips) anim.AddClip(new AnimationClip { name = c }, c);
        return anim;
    }

    static void Assets()
    {
        Engine.AddResource("Audio/new_wave", Clip("new_wave", 1.5f));
        Engine.AddResource("GUI/wav_indicator", Tex("wav_indicator", 430, 176));
        // The value returned is ignored here. The builder's work is the static fields it fills and
        // the enemy resources it registers.
        Engine.Asset(() =>
        {
            // PlayerControls.OnGUI looks this style up by the name HUDStyle.
            var style = new GUIStyle { name = "HUDStyle", fontSize = 24 };
            style.normal.textColor = Color.white;
            skin = new GUISkin { name = "HUDSkin", customStyles = new[] { style } };
            skin.label.normal.textColor = Color.white;
            hitParticles = Particles("HitParticles", null, 0.5f);
            deathParticles = Particles("DeathParticles", null, 1f);
            sparks = Particles("Sparks", null, 0.8f);
            listener = new GameObject("AudioListener");
            Add<AudioListener>(listener);
            bulletPrefab = Bullet("Bullet");
            traceBulletPrefab = Bullet("TraceBullet");
            crate = Crate();
            lightShield = LightShield();
            searchLight = SearchLight();
            // One enemy prefab is registered per EnemyType name, as Enemies/<name>. The index i
            // picks that type's values from the five-entry arrays in Enemy.
            string[] names = Enum.GetNames(typeof(EnemyType));
            for (int i = 0; i < names.Length; i++) Engine.AddResource("Enemies/" + names[i], Enemy(names[i], i));
            return 0;
        });
    }

    static GameObject Bullet(string name)
    {
        var go = new GameObject(name);
        go.layer = BulletLayer;
        Add<Bullet>(go);
        Add<MeshRenderer>(go);
        Particles("Impact", go.transform, 0.2f);
        GameObject hit = Obj("Collider", go.transform, Vector3.zero);
        // The child gets BulletLayer as well, because a layer is not inherited from the parent.
        hit.layer = BulletLayer;
        Add<TDCollider>(hit);
        Box(hit, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), true);
        return go;
    }

    static GameObject Enemy(string type, int level)
    {
        var go = new GameObject(type);
        go.layer = EnemyLayer;
        // The component is added by the enum name, so a class of that name deriving from Enemy
        // must exist for the cast to succeed.
        var enemy = (Enemy)go.AddComponent(type);
        // Index 2, for example, gives 8 hit points, 80 points for a kill and a speed of 4.
        enemy.hitPoints = new[] { 10, 20, 8, 30, 50 }[level];
        enemy.pointsForKill = new[] { 100, 150, 80, 200, 300 }[level];
        enemy.hitParticleSystemPrefab = hitParticles;
        enemy.deathParticleSystemPrefab = deathParticles;
        enemy.impactSound = new[] { Clip("impact", 0.3f) };
        enemy.enemySounds = new[] { Clip("growl", 2f), Clip("grunt", 1.5f) };
        Add<NavMeshAgent>(go).speed = new[] { 3f, 2.5f, 4f, 2f, 2f }[level];
        // Centred 1 up with a height of 2, the box spans from the ground to 2 units.
        Box(go, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
        Anim(go, "idle", "Run", "Attack");
        Add<AudioSource>(go);
        Renders<SkinnedMeshRenderer>("Body", go.transform);
        return go;
    }

    static GameObject Crate()
    {
        var go = new GameObject("UpgradeCrate");
        UpgradeCrate c = Add<UpgradeCrate>(go);
        c.pickupEmitter = Particles("Pickup", go.transform, 1f);
        Renders<MeshRenderer>("Mesh", go.transform);
        Add<AudioSource>(go).clip = Clip("pickup", 0.5f);
        Box(go, new Vector3(0, 0.5f, 0), Vector3.one, true);
        return go;
    }

    static GameObject LightShield()
    {
        var go = new GameObject("LightShield");
        LightShield s = Add<LightShield>(go);
        s.dotTime = 0.5f;
        s.damage = 5;
        // The shield's trigger covers 5 by 5 units and is 2 high from the ground.
        Box(go, new Vector3(0, 1, 0), new Vector3(5, 2, 5), true);
        Renders<MeshRenderer>("Glow", go.transform);
        return go;
    }

    static GameObject SearchLight()
    {
        var go = new GameObject("SearchLight");
        SearchLight s = Add<SearchLight>(go);
        s.speed = 1.5f;
        s.damage = 1;
        Anim(go, "Searchlight_Model");
        Box(go, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 1.5f), true);
        Renders<MeshRenderer>("Beam", go.transform);
        return go;
    }

    static void Intro()
    {
        Intro intro = Add<Intro>(new GameObject("Intro"));
        intro.gameLogo = Tex("logo", 512, 128);
        intro.cursor = Tex("cursor", 32, 32);
        GameObject page = new GameObject("Kongregate");
        Add<Kongregate>(page);
        // The menu music rides on the object the page keeps, and fades out once the game starts.
        GameAudio music = Music("Intro");
        music.transform.parent = page.transform;
        // The menu clip and the in-game clip are the same clip, the one Music gave the source.
        music.mainMenuMusic = music.audio.clip;
    }

    /// <summary>
    /// The looping 120 second clip starts as soon as it is built; scenes holds the scene names
    /// handed to GameAudio.
    /// </summary>
    static GameAudio Music(params string[] scenes)
    {
        var go = new GameObject("GameAudio");
        AudioSource source = Add<AudioSource>(go);
        source.clip = Clip("music", 120f);
        source.loop = true;
        source.Play();
        GameAudio music = Add<GameAudio>(go);
        music.ingameMusic = source.clip;
        music.scenesWithMusic = new List<string>(scenes);
        return music;
    }

    /// <summary>One builder for the three levels; BlockCity alone holds the player, who is kept across levels.</summary>
    static void Level()
    {
        // Every level gets a spawn position at the origin, but the player itself is built only in
        // BlockCity.
        Obj("PlayerSpawnPosition", null, Vector3.zero);
        if (Application.loadedLevelName == Levels[0]) Player();

        // The camera starts at the offset DungeonCamera is given and looks at the origin, so the
        // first view matches the followed one. The MainCamera tag is what Camera.main looks for.
        GameObject cam = Obj("Main Camera", null, new Vector3(0, 12, -8));
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        cam.transform.LookAt(Vector3.zero);
        DungeonCamera follow = Add<DungeonCamera>(cam);
        follow.offset = new Vector3(0, 12, -8);
        follow.damping = 3;

        // PlayerControls.Start finds this object by the name WaveController and calls
        // StartSpawning on it in the start level, so the name must stay.
        Add<WaveController>(new GameObject("WaveController"));
        // Four spawn points sit at the corners of a square 36 units across; each registers itself
        // with SpawnpointController in Awake.
        foreach (Vector3 p in new[] { new Vector3(18, 0, 18), new Vector3(-18, 0, 18), new Vector3(18, 0, -18), new Vector3(-18, 0, -18) })
            Add<Spawnpoint>(Obj("Spawnpoint", null, p));

        Van();

        GameObject crates = Obj("UpgradeCrates", null, Vector3.zero);
        UpgradeCrateController cc = Add<UpgradeCrateController>(crates);
        // The controller gets the crate asset's UpgradeCrate component as its prefab.
        cc.cratePrefab = crate.GetComponent<UpgradeCrate>();
        cc.spawnInterval = 30;
        cc.spawnClip = Clip("crate_drop", 1f);
        Obj("CratePoint", crates.transform, new Vector3(6, 0, -4));
        Obj("CratePoint", crates.transform, new Vector3(-6, 0, -4));

        Music(Levels);

        GameObject lamp = Obj("StreetLamp", null, new Vector3(-8, 0, 6));
        Add<Light>(lamp);
        Add<Flickering_Light>(lamp);
        GameObject zone = Obj("StunZone", lamp.transform, Vector3.zero);
        Add<LightStun>(zone);
        // The stun zone is a 4 by 4 trigger, 2 high, childed to the lamp.
        Box(zone, new Vector3(0, 1, 0), new Vector3(4, 2, 4), true);

        ReallySimpleParticleSpawner spawner = Add<ReallySimpleParticleSpawner>(Obj("SparkSpawner", null, new Vector3(8, 3, 6)));
        spawner.poolName = "Particles";
        spawner.prefab = sparks;
        spawner.spawnInterval = 2;
    }

    static void Player()
    {
        GameObject go = Obj("Player", null, Vector3.zero);
        go.tag = "Player";
        Player player = Add<Player>(go);
        player.hudSkin = skin;
        player.alPrefab = listener;
        player.impactSounds = new[] { Clip("ouch", 0.4f), Clip("argh", 0.5f) };
        player.hitParticleSystemPrefab = hitParticles;
        player.deathParticleSystemPrefab = deathParticles;
        GameHUD hud = Add<GameHUD>(go);
        hud.HUDSkin = skin;
        hud.LifeBlockPerRow = 5;
        // gameHUD must be set here, because PlayerControls.Start uses it straight away.
        Add<PlayerControls>(go).gameHUD = hud;
        // PlayerControls moves the player through this CharacterController.
        CharacterController cc = Add<CharacterController>(go);
        cc.center = new Vector3(0, 1, 0);
        Add<AudioSource>(go);
        Add<Light>(Obj("Point light", go.transform, new Vector3(0, 1, 1))).intensity = 0;
        Add<Light>(Obj("Hit light", go.transform, new Vector3(0, 2, 0))).intensity = 0;
        Renders<SkinnedMeshRenderer>("Body", go.transform);

        GameObject weapons = Obj("Weapons", go.transform, Vector3.zero);
        // The arguments after the type go to FireRateInterval, BulletSpeed, BulletHitCount and
        // BulletLiveSpawn in that order; the Magnum gets 0.4, 30, 10 and 1.5.
        Magnum magnum = Gun<Magnum>("Magnum", weapons, WeaponsSelector.WeaponTypes.Magnum, 0.4f, 30, 10, 1.5f);
        MachineGun uzi = Gun<MachineGun>("MachineGun", weapons, WeaponsSelector.WeaponTypes.MachineGun, 0.1f, 30, 4, 1.5f);
        Shotgun shotgun = Gun<Shotgun>("Shotgun", weapons, WeaponsSelector.WeaponTypes.Shotgun, 0.8f, 25, 6, 0.6f);
        shotgun.shootParticle = Particles("Smoke", shotgun.transform, 0.3f);
        MiniGun mini = Gun<MiniGun>("MiniGun", weapons, WeaponsSelector.WeaponTypes.MiniGun, 0.05f, 40, 3, 0.75f);
        // Gun already gave the minigun the plain bullet prefab; this replaces it with the trace
        // bullet.
        mini.BulletPrefab = traceBulletPrefab;
        mini.ImpactParticle = Particles("Impact", mini.transform, 0.2f);
        mini.TraceParticle = Particles("Trace", mini.transform, 0.2f);
        mini.RotationAnimation = Anim(Obj("Barrel", mini.transform, Vector3.zero), "spin");
        // The selector sits on the Weapons object, where PlayerControls finds it with
        // GetComponentInChildren.
        WeaponsSelector selector = Add<WeaponsSelector>(weapons);
        selector.Magnum = magnum.gameObject;
        selector.MachineGun = uzi.gameObject;
        selector.Shotgun = shotgun.gameObject;
        selector.MiniGun = mini.gameObject;
    }

    static T Gun<T>(string name, GameObject weapons, WeaponsSelector.WeaponTypes type, float rate, float speed, int damage, float life) where T : WeaponType
    {
        GameObject go = Obj(name, weapons.transform, Vector3.zero);
        T gun = Add<T>(go);
        gun.type = type;
        gun.weaponIcon = Tex("icon_" + name, 96, 48);
        gun.BulletPrefab = bulletPrefab;
        gun.FireRateInterval = rate;
        gun.BulletSpeed = speed;
        gun.BulletHitCount = damage;
        gun.BulletLiveSpawn = life;
        gun.FirePoint = Obj("FirePoint", go.transform, new Vector3(0, 1, 1.2f)).transform;
        gun.FlashRenderer = Renders<MeshRenderer>("Flash", go.transform);
        gun.FlashRenderer.enabled = false;
        gun.FireClips = new[] { Clip("shot_" + name, 0.3f) };
        Add<AudioSource>(go);
        return gun;
    }

    // The van's items: name, command, and what the item's upgrade prefab holds.
    static void Van()
    {
        // The van stands at z 14. The camera points, the trigger and the items are its children,
        // placed relative to it.
        GameObject van = Obj("UpgradeVan", null, new Vector3(0, 0, 14));
        UpgradeVan shop = Add<UpgradeVan>(van);
        shop.upgradeMaterial = new Material(Shader.Find("Highlight"));
        Obj("CameraAnchorPoint", van.transform, new Vector3(0, 6, -12));
        Obj("CameraLookatPoint", van.transform, new Vector3(0, 1, 0));
        // The upgrade trigger is an 8 by 4 box, 2 high, set 4 units toward negative z from the
        // van.
        Box(Obj("UpgradeTrigger", van.transform, new Vector3(0, 0, -4)), new Vector3(0, 1, 0), new Vector3(8, 2, 4), true);
        for (int i = 0; i < 2; i++)
        {
            GameObject siren = Obj("Siren", van.transform, new Vector3(i * 2 - 1, 3, 0));
            Add<Light>(siren).color = new Color(0, 0, 1);
            Add<AudioSource>(siren).clip = Clip("siren", 0.5f);
            Add<IntervalLight>(siren);
        }

        WeaponsSelector.WeaponTypes[] guns = { WeaponsSelector.WeaponTypes.Magnum, WeaponsSelector.WeaponTypes.MachineGun, WeaponsSelector.WeaponTypes.Shotgun, WeaponsSelector.WeaponTypes.MiniGun };
        // Prices follow the order of guns, so the Magnum costs 0.
        int[] gunPrices = { 0, 10000, 20000, 40000 };
        for (int i = 0; i < 4; i++)
            Item<WeaponUpgradeCommand>(van, "Gun_0" + (i + 1), i, Upgrade<Special>("Gun_0" + (i + 1), gunPrices[i], Special.TYPE.ENTITLEMENT, g => Add<WeaponType>(g).type = guns[i]));
        // The remaining items take indices 4 to 12, so each of the 13 slots is used once.
        Item<SkillSpecialUpgradeCommand>(van, "Special_Ability_03", 4, Upgrade<SearchLightSpecial>("Search Light", 30000, Special.TYPE.CONSUMABLE, g =>
        {
            // The setup runs after Upgrade added the special, so GetComponent finds it.
            SearchLightSpecial s = g.GetComponent<SearchLightSpecial>();
            s.specialTime = 20; s.playerRadius = 10; s.lightCount = 4; s.searchLightPrefab = searchLight; s.soundEffect = Clip("whoosh", 1);
        }));
        Item<SkillSpecialUpgradeCommand>(van, "Special_Ability_04", 5, Upgrade<LightShieldSpecial>("Light Shield", 25000, Special.TYPE.CONSUMABLE, g =>
        {
            LightShieldSpecial s = g.GetComponent<LightShieldSpecial>();
            s.specialTime = 20; s.damage = 5; s.lightShieldPrefab = lightShield; s.soundEffect = Clip("hum", 1);
        }));
        Item<CharSpecialUpgradeCommand>(van, "Character_Ability_01", 6, Upgrade<MovementSpecial>("Movement", 10000, Special.TYPE.CONSUMABLE, null));
        Item<CharSpecialUpgradeCommand>(van, "Character_Ability_02", 7, Upgrade<HealthSpecial>("Health", 10000, Special.TYPE.CONSUMABLE, null));
        Item<CharSpecialUpgradeCommand>(van, "Character_Ability_03", 8, Upgrade<DamageSpecial>("Damage", 10000, Special.TYPE.CONSUMABLE, null));
        Item<FlashUpgradeCommand>(van, "Flashlight_01", 9, Upgrade<FlashBeamLightSpecial>("Beam Light", 5000, Special.TYPE.ENTITLEMENT, null));
        Item<FlashUpgradeCommand>(van, "Flashlight_02", 10, Upgrade<FlashDotSpecial>("Dot Light", 5000, Special.TYPE.ENTITLEMENT, null));
        Item<FlashUpgradeCommand>(van, "Flashlight_03", 11, Upgrade<FlashRangeSpecial>("Range Light", 5000, Special.TYPE.ENTITLEMENT, null));
        Item<FlashUpgradeCommand>(van, "Flashlight_04", 12, Upgrade<FlashDotRangeSpecial>("Dot Range Light", 5000, Special.TYPE.ENTITLEMENT, null));
    }

    /// <summary>
    /// Builds one upgrade object through Engine.Asset and returns what that gives back. The icon
    /// name drops spaces, so Search Light gets icon_SearchLight, and a null setup is skipped.
    /// </summary>
    static GameObject Upgrade<T>(string specialName, int price, Special.TYPE type, Action<GameObject> setup) where T : Special
    {
        return Engine.Asset(() =>
        {
            var go = new GameObject("upgrade " + specialName);
            T special = Add<T>(go);
            special.specialName = specialName;
            special.price = price;
            special.type = type;
            special.icon = Tex("icon_" + specialName.Replace(" ", ""), 48, 48);
            Add<AudioSource>(go);
            if (setup != null) setup(go);
            return go;
        });
    }

    // Items stand in a row of 13 behind the van, 1.5 units apart.
    static void Item<T>(GameObject van, string name, int index, GameObject upgrade) where T : IUpgradeCommand
    {
        // x is (index - 6) * 1.5, so index 0 sits at -9, 6 at 0 and 12 at 9, all 1 up and 1 toward
        // negative z in the van's space.
        GameObject item = Obj(name, van.transform, new Vector3((index - 6) * 1.5f, 1, -1));
        item.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        item.AddComponent<T>().upgrade = upgrade;
    }
}
