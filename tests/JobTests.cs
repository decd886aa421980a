// One test for each thing the game does, with the rules it rests on, through the example's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PolygonArsenal;
using TMPro;
using Together;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and the save file are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor's reset runs before every test; it
/// leaves the static GameStateManager.CoinCount alone, so tests that care set it themselves.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        // With no save file the game starts as on a first run; Scenes.Play then unloads
        // everything, kept objects too, and builds the main menu again.
        File.Delete("SaveFile.es3");
        Scenes.Play();
    }

    static GameObject Object(string name) => Scenes.Object(name);
    static T Get<T>(string name) where T : Component => Scenes.Object(name).GetComponent<T>();
    static GameStateManager State => Get<GameStateManager>("GameStateManager");
    static PolygonFireProjectile Turret => Get<PolygonFireProjectile>("Turret");
    static MonsterManager Monsters => Get<MonsterManager>("MonsterManager");
    static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    /// <summary>
    /// Prefabs stay out of Engine.Objects, so this counts scene objects and live clones only.
    /// </summary>
    static List<GameObject> Named(string name) => Engine.Objects.Where(o => o.name == name).ToList();

    /// <summary>
    /// startGame loads SampleScene at once; the frame after it runs Start for the new scene's
    /// behaviours.
    /// </summary>
    static void StartGame()
    {
        Get<MainMenuManager>("MainMenuManager").startGame();
        Engine.Frame();
    }

    static void Wait(float seconds)
    {
        // 60 frames for each second, as Engine.Frame takes 1/60 s at time scale 1.
        for (int i = 0; i < seconds * 60; i++)
            Engine.Frame();
    }

    static string Printed(Action run)
    {
        // Console output goes to a StringWriter while run runs, to read what the stubs print.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        run();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void StartGameShowsLoadingAndLoadsTheGameScene()
    {
        MainMenuManager menu = Get<MainMenuManager>("MainMenuManager");
        menu.startGame();
        Assert.False(menu.MainMenuPanel.activeSelf);
        Assert.True(menu.loadingPanel.activeSelf);
        Assert.Equal("SampleScene", Engine.SceneName);
        Assert.NotNull(Object("MonsterManager"));
    }

    [Fact]
    public void QuitEndsTheGameAndItsSaveLastsToTheNextStart()
    {
        Get<MainMenuManager>("MainMenuManager").quitGame();
        Assert.False(Engine.Running);

        Scenes.Play();
        StartGame();
        // Coins and shell are saved on quit; CoinCount is zeroed below so the 30 read after the
        // restart can only come from SaveFile.es3, which Scenes.Play leaves in place.
        GameStateManager.CoinCount = 30;
        State.ChooseWeapon(14);
        State.quitGame();
        Assert.False(Engine.Running);
        Assert.Equal(30, ES3.Load<int>("coin"));
        Assert.Equal(14, ES3.Load<int>("weapon"));

        GameStateManager.CoinCount = 0;
        Scenes.Play();
        StartGame();
        Assert.Equal(30, GameStateManager.CoinCount);
        Assert.Equal(14, Turret.currentProjectile);
    }

    [Fact]
    public void WithNoSaveTheGameWritesShellZeroAndNoCoins()
    {
        // 99 before the start: with no save, the start is expected to write 0 for coins and weapon
        // and to set CoinCount to 0.
        GameStateManager.CoinCount = 99;
        StartGame();
        Assert.Equal(0, ES3.Load<int>("weapon"));
        Assert.Equal(0, ES3.Load<int>("coin"));
        Assert.Equal(0, Turret.currentProjectile);
        Assert.Equal(0, GameStateManager.CoinCount);
    }

    [Fact]
    public void BuyWeaponAnswersWithAndWithoutASavedPack()
    {
        StartGame();
        State.BuyWeapon(12);
        Assert.True(Object("BuyResponse").activeSelf);
        Assert.Equal("复读币不足!", Text("BuyResponseText"));
        Assert.False(ES3.KeyExists("weapon_package"));
        Assert.Equal(0, Turret.currentProjectile);

        // Prices follow from the coins left: 100 - 50 = 50 for shell 12, and 250 - 200 = 50 for
        // shell 18, which 50 coins cannot buy.
        GameStateManager.CoinCount = 100;
        State.BuyWeapon(12);
        Assert.Equal("购买成功!", Text("BuyResponseText"));
        Assert.Equal(new List<int> { 12 }, ES3.Load<List<int>>("weapon_package"));
        Assert.Equal(12, Turret.currentProjectile);
        Assert.Equal(12, ES3.Load<int>("weapon"));
        Assert.Equal(50, ES3.Load<int>("coin"));
        Assert.Equal("50", Text("ShopCoinText"));

        State.BuyWeapon(12);
        Assert.Equal("已经购买过该炮弹!", Text("BuyResponseText"));
        Assert.Equal(50, GameStateManager.CoinCount);

        State.BuyWeapon(18);
        Assert.Equal("复读币不足!", Text("BuyResponseText"));
        Assert.Equal(new List<int> { 12 }, ES3.Load<List<int>>("weapon_package"));
        Assert.Equal(12, Turret.currentProjectile);

        GameStateManager.CoinCount = 250;
        State.BuyWeapon(18);
        Assert.Equal("购买成功!", Text("BuyResponseText"));
        Assert.Equal(new List<int> { 12, 18 }, ES3.Load<List<int>>("weapon_package"));
        Assert.Equal(18, ES3.Load<int>("weapon"));
        Assert.Equal(50, ES3.Load<int>("coin"));
    }

    [Fact]
    public void TheTurretFiresTheChosenShell()
    {
        StartGame();
        State.ChooseWeapon(13);
        // With fireBtwTime 0.5, 0.6 s is expected to bring exactly one shell, of the chosen kind
        // 13.
        Wait(0.6f);
        Assert.Single(Named("Projectile 13(Clone)"));
        Assert.Empty(Named("Projectile 0(Clone)"));
    }

    [Fact]
    public void AnAdThatEndsPaysCoins()
    {
        StartGame();
        TGSDK.shownAd = null;
        // The ad stub only notes the placement; calling AdCompleteCallback as the service would is
        // expected to pay 100 coins, which a restart keeps.
        State.playADS();
        Assert.Equal("YOUR_AD_PLACEMENT_ID", TGSDK.shownAd);
        TGSDK.AdCompleteCallback(TGSDK.shownAd);
        Assert.Equal(100, GameStateManager.CoinCount);
        Assert.Equal("100", Text("ShopCoinText"));
        State.restartGame();
        Engine.Frame();
        Assert.Equal(100, GameStateManager.CoinCount);
    }

    [Fact]
    public void ResetDeletesTheSaveAndReloadsTheGame()
    {
        StartGame();
        GameStateManager.CoinCount = 100;
        State.BuyWeapon(12);
        // The keys go at once; the turret and coins are back at 0 only after the frame that
        // follows the reload.
        State.resetWeapons();
        Assert.False(ES3.KeyExists("weapon"));
        Assert.False(ES3.KeyExists("coin"));
        Assert.False(ES3.KeyExists("weapon_package"));
        Engine.Frame();
        Assert.Equal(0, Turret.currentProjectile);
        Assert.Equal(0, GameStateManager.CoinCount);
    }

    [Fact]
    public void RestartAndReturnToTheMenuRunTimeAgain()
    {
        StartGame();
        GameStateManager before = State;
        // 0.1 is less than one hit of 0.34, so the first monster, 7 units away at 1.5 a second,
        // ends the game at about 4.67 s, within the 5 s waited.
        Get<FudujizhixinHeart>("FudujizhixinManager").initHealth = 0.1f;
        Wait(5);
        Assert.Equal(0, Time.timeScale);
        State.restartGame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("SampleScene", Engine.SceneName);
        Assert.NotSame(before, State);

        // A frame first, so the reloaded scene's behaviours have run Start before the health is
        // lowered again.
        Engine.Frame();
        Get<FudujizhixinHeart>("FudujizhixinManager").initHealth = 0.1f;
        Wait(5);
        State.returnMain();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MainMenu", Engine.SceneName);
        StartGame();
        Assert.Single(Monsters.monsters);
    }

    [Fact]
    public void EscapeShowsTheOptionsOnTopAndPauses()
    {
        StartGame();
        // The key counts as down for the next Frame only; Frame clears it afterwards.
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        GameObject options = Object("OptionsPanel");
        Assert.True(options.activeSelf);
        // The options panel is expected to be moved to the end of the canvas's children, over the
        // other panels.
        Assert.Same(options.transform, options.transform.parent.children.Last());
        Assert.Equal(0, Time.timeScale);
        options.SetActive(false);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheShopCoinPanelPausesAndKeepsTheGameOverPause()
    {
        StartGame();
        GameObject shop = Object("ShopPanel");
        GameStateManager.CoinCount = 42;
        shop.SetActive(true);
        Assert.Equal("42", Text("ShopCoinText"));
        Assert.Equal(0, Time.timeScale);
        shop.SetActive(false);
        Assert.Equal(1, Time.timeScale);

        State.GameOver();
        shop.SetActive(true);
        shop.SetActive(false);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheShopShowsOwnedShellsOnly()
    {
        StartGame();
        GameObject shop = Object("ShopPanel");
        // An extra object at the end of weapons_obj, after the shells; the test expects it hidden
        // while nothing is owned and shown after a purchase.
        GameObject back = new GameObject("Back");
        shop.GetComponent<CheckIfBoughtWeapons>().weapons_obj.Add(back);
        shop.SetActive(true);
        Assert.False(Object("Shell 12").activeSelf);
        Assert.False(back.activeSelf);
        shop.SetActive(false);

        GameStateManager.CoinCount = 100;
        State.BuyWeapon(12);
        back.SetActive(true);
        shop.SetActive(true);
        Assert.True(Object("Shell 12").activeSelf);
        Assert.False(Object("Shell 13").activeSelf);
        Assert.True(back.activeSelf);
    }

    [Fact]
    public void MonstersComeWithTheLevelsSpriteAndHealth()
    {
        StartGame();
        MonsterManager monsters = Monsters;
        Assert.Equal("Monster 1", Assert.Single(monsters.monsters).GetComponent<SpriteRenderer>().sprite.name);
        // At 2 s the interval brings the second monster; monsters[0] is still the first, expected
        // at health 41.1.
        Wait(2.1f);
        Assert.Equal(2, monsters.monsters.Count);
        Assert.Equal(41.1f, monsters.monsters[0].GetComponent<MonsterMovementManager>().currentHealth, 3);

        monsters.monsterLevel = 3;
        // The forced spawn is the third of this run and wears "Monster 3"; its health of 43.9 is
        // checked only after a frame.
        monsters.GenerateMonster();
        Assert.Equal(3, monsters.monsterGenerationCount);
        GameObject third = monsters.monsters[2];
        Assert.Equal("Monster 3", third.GetComponent<SpriteRenderer>().sprite.name);
        Engine.Frame();
        Assert.Equal(43.9f, third.GetComponent<MonsterMovementManager>().currentHealth, 3);
    }

    [Fact]
    public void MonstersAtTheCoreHurtItUntilTheGameIsOver()
    {
        StartGame();
        GameObject first = Monsters.monsters[0];
        // The first monster reaches the core at about 4.67 s (7 / 1.5) and is gone by 5 s, leaving
        // 1 - 0.34 = 0.66.
        Wait(5);
        Assert.DoesNotContain(first, Engine.Objects);
        Assert.Equal(0.66f, Get<FudujizhixinHeart>("FudujizhixinManager").initHealth, 3);
        Assert.Equal(0.66f, Get<SimpleHealthBar>("Status Fill 00").fill, 3);
        Assert.False(Object("GameoverPanel").activeSelf);

        // By 9 s the monsters spawned at about 2 s and 4 s arrive too, near 6.67 s and 8.67 s, and
        // the third hit brings the core to -0.02.
        Wait(4);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Object("GameoverPanel").activeSelf);
    }

    [Fact]
    public void KilledMonstersCountAndEverySixtySpawnsRaiseTheLevel()
    {
        StartGame();
        MonsterManager monsters = Monsters;
        monsters.GenerateMonster();
        Engine.Frame();
        MonsterMovementManager first = monsters.monsters[0].GetComponent<MonsterMovementManager>();
        MonsterMovementManager second = monsters.monsters[1].GetComponent<MonsterMovementManager>();
        first.getHurt(10);
        Assert.Equal((first.selfInitHealth - 10) / first.selfInitHealth, first.GetComponent<SimpleHealthBar>().fill, 3);

        first.getHurt(500);
        Engine.Frame();
        Assert.DoesNotContain(first.gameObject, Engine.Objects);
        Assert.Equal(new[] { second.gameObject }, monsters.monsters);
        Assert.Equal("1", Text("KilledText"));
        Assert.Equal("1", Text("ScoreText"));
        Assert.Equal(1, monsters.monsterLevel);
        Assert.Empty(Named("LevelUpWarning(Clone)"));

        // With 60 spawns counted, the next kill raises the level to 2, plays the particles, cuts
        // the interval from 2 to 1.96 and shows a warning clone that is gone within 1.6 s.
        monsters.monsterGenerationCount = 60;
        second.getHurt(500);
        Assert.Equal(2, monsters.monsterLevel);
        Assert.Equal("2", Text("LevelText"));
        Assert.Equal("2", Text("ScoreText"));
        Assert.True(monsters.monsterUpgradeWaringP.isPlaying);
        Assert.Equal(1.96f, monsters.SpawnInterval, 3);
        Assert.Single(Named("LevelUpWarning(Clone)"));
        Wait(1.6f);
        Assert.Empty(Named("LevelUpWarning(Clone)"));
    }

    [Fact]
    public void TheTurretAimsAtTheFirstMonsterAndItsKindsWrap()
    {
        StartGame();
        // The monster is straight above the spawn point, so forward is (0, 1, 0) and a speed of
        // 500 is expected as a force of 500 along y.
        Turret.AdjustSpeed(500);
        Wait(0.6f);
        GameObject shell = Assert.Single(Named("Projectile 0(Clone)"));
        Assert.Equal(-1, shell.transform.position.y);
        Assert.Equal(1, shell.transform.forward.y, 3);
        Assert.Equal(500, shell.GetComponent<Rigidbody>().force.y, 3);

        Monsters.monsters[0].GetComponent<MonsterMovementManager>().getHurt(500);
        // The only monster is dead and the next comes at 2 s, past the 1.6 s reached here, so no
        // second shell is fired.
        Wait(1);
        Assert.Single(Named("Projectile 0(Clone)"));

        // Kinds wrap: from 0 back to 60, the last of the 61 prefabs, and from 60 on to 0.
        Turret.previousEffect();
        Assert.Equal(60, Turret.currentProjectile);
        Turret.nextEffect();
        Assert.Equal(0, Turret.currentProjectile);
    }

    [Fact]
    public void SoundsPlayThroughThePoolOrTheAudioSource()
    {
        GameObject audio = Object("AudioManager");
        string Played(Action<string> playSound) =>
            string.Concat(new[] { "collection", "error", "other" }.Select(clip => clip + ": " + Printed(() => playSound(clip)).Trim() + "; "));
        Assert.Equal("collection: [native audio] plays collection.mp3; error: ; other: ; ", Played(audio.GetComponent<AudioManager>().playSound));
        Assert.Equal("collection: ; error: [native audio] plays error.wav; other: ; ", Played(audio.GetComponent<audiosecondManager>().playSound));
        Assert.Equal(new[] { "error" }, audio.GetComponent<AudioSource>().played.Select(c => c.name));
    }

    [Fact]
    public void TheCameraFitsTheScreen()
    {
        Camera view = Camera.main;
        // 2.368421 / 0.5625 is about 4.2105, so the camera's y is about 5 - 4.2105 = 0.79.
        Assert.Equal(2.368421f / 0.5625f, view.orthographicSize, 4);
        Assert.Equal(5 - view.orthographicSize, view.transform.position.y, 4);

        SceneManager.LoadScene(0);
        Get<BasicCameraManager>("Main Camera").maintainWidth = false;
        Engine.Frame();
        // With maintainWidth off, x is 2.368421 - 5 × 0.5625 = -0.444 and y stays 0.
        Assert.Equal(2.368421f - 5 * 0.5625f, Camera.main.transform.position.x, 4);
        Assert.Equal(0, Camera.main.transform.position.y);
    }

    [Fact]
    public void ShakeTriggersTheCameraAnimation()
    {
        StartGame();
        Get<Shake>("Main Camera").shake();
        Assert.Equal(new[] { "shake" }, Get<Animator>("Main Camera").triggers);
    }

    [Fact]
    public void TheAdServiceStartsAndItsObjectIsKept()
    {
        // Scenes.Play is wrapped to catch what the ad stub prints while the main menu loads.
        string printed = Printed(Scenes.Play);
        Assert.Contains("[TGSDK] initialized for YOUR_TGSDK_APP_ID", printed);
        Assert.Contains("[TGSDK] ad preloaded", printed);
        Assert.True(TGSDK.CouldShowAd("YOUR_AD_PLACEMENT_ID"));
        GameObject audio = Object("AudioManager");
        StartGame();
        // The same AudioManager object is still found after SampleScene loads, so it was kept.
        Assert.Same(audio, GameObject.Find("AudioManager"));
    }

    [Fact]
    public void TheCoreSpins()
    {
        StartGame();
        Transform core = Object("Fudujizhixin").transform;
        float before = core.eulerAngles.z;
        Engine.Frame();
        // 0.6 of z each frame is 36 a second at 60 frames.
        Assert.Equal(before + 0.6f, core.eulerAngles.z, 4);
    }
}
