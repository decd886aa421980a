// The engine's part: builds the objects of the two scenes in code, with the fields that the
// editor sets, as the engine loads them. The example and the tests play these scenes.
using System.Linq;
using PolygonArsenal;
using TMPro;
using UnityEngine;

/// <summary>
/// Each builder runs inside Engine.Load, after the old scene's objects that are not kept are gone,
/// so every GameObject made here joins Engine.Objects at once. AddComponent runs Awake and OnEnable
/// on the spot, before the fields assigned after it, so a behaviour sees those fields only from
/// Start on, which the next Engine.Frame runs.
/// </summary>
public static class Scenes
{
    /// <summary>Unloads all, loads the main menu and runs its first frame.</summary>
    public static void Play() => Engine.Play(("MainMenu", MainMenu), ("SampleScene", SampleScene));

    /// <summary>The scene object of that name, active or not.</summary>
    public static GameObject Object(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Objects made inactive here have no behaviours yet, so SetActive calls no OnDisable on them.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.SetActive(active);
        return o;
    }

    static TextMeshProUGUI Text(GameObject o, string text)
    {
        TextMeshProUGUI t = o.AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Aspect 0.5625 is a 9:16 portrait screen; size 5 is only the starting value, which the tests
    /// expect BasicCameraManager to change to about 4.21.
    /// </summary>
    static GameObject MainCamera()
    {
        GameObject camera = Make("Main Camera");
        Camera view = camera.AddComponent<Camera>();
        view.aspect = 0.5625f;
        view.orthographicSize = 5;
        return camera;
    }

    static void MainMenu()
    {
        MainCamera().AddComponent<BasicCameraManager>().adaptPosition = 1;

        Transform canvas = Make("Canvas").transform;
        MainMenuManager menu = Make("MainMenuManager").AddComponent<MainMenuManager>();
        menu.MainMenuPanel = Make("MainMenuPanel", canvas);
        menu.loadingPanel = Make("LoadingPanel", canvas, false);

        GameObject audio = Make("AudioManager");
        // The AudioSource goes on first, so managers added after it can find it even from their
        // Awake, which runs inside AddComponent.
        audio.AddComponent<AudioSource>();
        audio.AddComponent<DontdestroyOnland>();
        audio.AddComponent<AudioManager>();
        audio.AddComponent<audiosecondManager>();
    }

    static void SampleScene()
    {
        GameObject camera = MainCamera();
        camera.AddComponent<Shake>().camAnim = camera.AddComponent<Animator>();

        GameObject core = Make("Fudujizhixin");
        core.transform.position = new Vector3(0, -2, 0);
        core.AddComponent<selfRotation>();
        Make("FudujizhixinManager").AddComponent<FudujizhixinHeart>();
        GameObject textManager = Make("TextManager");
        textManager.AddComponent<TextManager>();

        Transform canvas = Make("Canvas").transform;
        // The core's bar; the tests find it by this name and expect its fill to drop from 1 to
        // 0.66 after one monster.
        Make("Status Fill 00", canvas).AddComponent<SimpleHealthBar>();
        GameObject gameover = Make("GameoverPanel", canvas, false);
        GameObject options = Make("OptionsPanel", canvas, false);
        options.AddComponent<OptionsManger>();
        GameObject buyResponse = Make("BuyResponse", canvas, false);
        Text(Make("BuyResponseText", buyResponse.transform), "");
        GameObject coinNotEnough = Make("CoinNotEnough", canvas, false);

        // The shop: one shell a kind on sale, shown when owned, and the coins.
        GameObject shop = Make("ShopPanel", canvas, false);
        TextMeshProUGUI shopCoins = Text(Make("ShopCoinText", shop.transform), "0");
        CheckIfBoughtWeapons shells = shop.AddComponent<CheckIfBoughtWeapons>();
        // One shell object for each priced kind, named by its id (as in "Shell 12"), in the order
        // of the price table's keys.
        foreach (int id in GameStateManager.weaponPrice.Keys)
            shells.weapons_obj.Add(Make("Shell " + id, shop.transform));
        LoadCoinsManager coins = shop.AddComponent<LoadCoinsManager>();
        coins.coinCountT = shopCoins;
        coins.GameoverPanel = gameover;

        // A monster walks 7 units to the core in under 5 s; three of them end the game.
        GameObject monster = Engine.Prefab("Monster");
        monster.transform.position = new Vector3(0, 5, 0);
        monster.AddComponent<SpriteRenderer>();
        MonsterMovementManager walk = monster.AddComponent<MonsterMovementManager>();
        walk.speed = 1.5f;
        // 0.34 a hit takes the core from 1 to 0.66, 0.32 and then -0.02.
        walk.HurtHealth = 0.34f;
        monster.AddComponent<SimpleHealthBar>();
        // This points at the prefab itself; Engine.Clone swaps references to the original for the
        // copy, so each clone's field names that clone and its own SimpleHealthBar.
        walk.selfHealthBar = monster;
        GameObject warning = Engine.Prefab("LevelUpWarning");
        Text(warning, "怪物升级!");

        GameObject spawner = Make("MonsterManager");
        MonsterManager monsters = spawner.AddComponent<MonsterManager>();
        monsters.textmanager = textManager;
        monsters.monsterLevelText = Text(Make("LevelText", canvas), "1");
        monsters.monsterKilledText = Text(Make("KilledText", canvas), "0");
        monsters.scoreText = Text(Make("ScoreText", canvas), "0");
        monsters.mainCanvas = canvas.gameObject;
        monsters.monsterUpgradeWarningT = warning;
        monsters.monsterUpgradeWaringP = Make("LevelUpParticles").AddComponent<ParticleSystem>();
        monsters.monsterLevel = 1;
        // Sprites "Monster 1" to "Monster 39"; a monster made at level n is expected to wear
        // "Monster n".
        for (int level = 1; level < 40; level++)
            monsters.spritesMonster.Add(new Sprite { name = "Monster " + level });
        monsters.SpawnInterval = 2;
        monsters.monster = monster;

        GameObject turret = Make("Turret");
        PolygonFireProjectile fire = turret.AddComponent<PolygonFireProjectile>();
        // Kinds 0 to 60, each with a Rigidbody to take the turret's force; the tests expect the
        // kind to wrap between 0 and 60.
        fire.projectiles = Enumerable.Range(0, 61).Select(kind =>
        {
            GameObject shell = Engine.Prefab("Projectile " + kind);
            shell.AddComponent<Rigidbody>();
            return shell;
        }).ToArray();
        fire.spawnPosition = Make("SpawnPoint").transform;
        // Straight below the monster's start at x 0, so the aim points along +y.
        fire.spawnPosition.position = new Vector3(0, -1, 0);
        fire.monsterManager = spawner;
        // With 0.5 s between shots, one shell is out within 0.6 s.
        fire.fireBtwTime = 0.5f;

        GameStateManager state = Make("GameStateManager").AddComponent<GameStateManager>();
        state.GameoverPanel = gameover;
        state.PolygonFireOBJ = turret;
        state.BuyResponse = buyResponse;
        state.OptionsPanel = options;
        state.CoinNotEnough = coinNotEnough;
        state.shopCoinCountT = shopCoins;
    }
}
