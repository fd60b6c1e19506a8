/*
 * Plays the game's scene from xunit tests. Each test gets a new instance, and the constructor puts
 * a new temporary file name in the PLAYERPREFS variable before calling Load. Load clears and
 * rebuilds the scene, then caches the spawner, score, menu animator and shop. Tests drive input
 * with Tap and move time with Wait and Until, which count 60 frames to a second. Play, Stack,
 * Freeze, Die, Restart and OpenShop chain these into game steps. Every test calls static Engine
 * members, so the assembly attribute runs the tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the example builds, through the stand-in's frames and taps.
public class GameTests
{
    /// <summary>
    /// These four are reassigned on every Load, so a test that calls Load again reads the rebuilt
    /// scene's components.
    /// </summary>
    SpawnOnTap spawn;
    Score score;
    Animator menu;
    Shop shop;

    public GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        Load();
    }

    void Load()
    {
        // Clearing first leaves only the newly built scene for the FindObjectOfType lookups below,
        // which take the first match.
        Engine.Clear();
        Scene.Build();
        Engine.Frame();
        spawn = Object.FindObjectOfType<SpawnOnTap>();
        score = spawn.GetComponent<Score>();
        menu = Object.FindObjectOfType<CamAnim>().GetComponent<Animator>();
        shop = Object.FindObjectOfType<Shop>();
    }

    static void Wait(float seconds)
    {
        // Runs seconds * 60 frames, rounded up when the product is fractional; for example, 2.5
        // seconds is 150 frames.
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Frame();
        }
    }

    static bool Until(Func<bool> done, float seconds)
    {
        // Checks the condition before every frame and stops at the first true. The final call also
        // counts a condition that only became true on the last frame; 2.6 seconds allows at most
        // 156 frames.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Engine.Frame();
        }
        return done();
    }

    static void Tap(Vector3 pixel)
    {
        Engine.Tap(pixel);
        // One frame after each tap, so the tap has been through a frame before the caller asserts
        // anything.
        Engine.Frame();
    }

    /// <summary>
    /// Projects the first object with the tag through the menu animator's camera; indexing [0]
    /// throws if no object has that tag.
    /// </summary>
    Vector3 Menu(string tag) => Scene.Pixel(menu.GetComponent<Camera>(), GameObject.FindGameObjectsWithTag(tag)[0].transform.position);
    Vector3 Item(int i) => Scene.Pixel(menu.GetComponent<Camera>(), shop.objects[i].position);
    /// <summary>
    /// Uses Camera.main, not the menu camera, to find the ice button's pixel.
    /// </summary>
    static Vector3 IceButton => Scene.Pixel(Camera.main, Object.FindObjectOfType<IceyCube>().transform.position);
    /// <summary>
    /// Counts only Faces-tagged objects whose bottom flag is false, so an empty result means no
    /// stacked blocks.
    /// </summary>
    static GameObject[] Blocks => GameObject.FindGameObjectsWithTag("Faces").Where(g => !g.GetComponent<Faces>().bottom).ToArray();
    static bool Drawn(string what) => Engine.drawn.Any(d => d.what == what);

    static Vector3 Gui(string style)
    {
        var r = Engine.drawn.First(d => d.what == "Button " + style).rect;
        // GUI rects measure y from the top and taps from the bottom. On a 600-pixel screen, a
        // button at y 10 with height 40 is tapped at 600 - 10 - 20 = 570.
        return new Vector3(r.x + r.width / 2, Screen.height - r.y - r.height / 2, 0);
    }

    void Play()
    {
        Tap(Menu("Play"));
        // 2.5 seconds is past the 2.1 seconds after which PlayStartsAGame already sees the Playing
        // state.
        Wait(2.5f);
    }

    void Stack(int blocks)
    {
        for (int i = 0; i < blocks; i++)
        {
            Tap(Scene.Top);
            Wait(1);
        }
    }

    void Freeze()
    {
        Tap(IceButton);
        Tap(Scene.Top);
        Wait(1.2f);
    }

    void Die()
    {
        Tap(Scene.Side);
        // Fails the test unless the side tap kills the run within 2.6 seconds.
        Assert.True(Until(() => spawn.dead, 2.6f));
        Engine.Frame();
    }

    void Restart()
    {
        // The 1.1-second wait matches BlockOnTheFloorEndsTheRun, where a tap after 1.1 seconds
        // moves the menu to the Breh state.
        Wait(1.1f);
        Tap(Scene.Top);
        Wait(4.6f);
    }

    void OpenShop(int coins)
    {
        // Stored before Load, so the rebuilt scene starts with this coin count.
        PlayerPrefs.SetInt("Coins", coins);
        Load();
        Tap(Menu("Shop"));
        Wait(1.5f);
    }

    void View(int item)
    {
        Tap(Item(item));
        Wait(0.5f);
    }

    [Fact]
    public void PlayStartsAGame()
    {
        Tap(Menu("Play"));
        Assert.Equal("PlayAnimation", menu.state);
        Assert.False(spawn.playing);
        Wait(2.1f);
        Assert.Equal("Playing", menu.state);
        Assert.True(spawn.playing);
        Assert.False(menu.GetComponent<Camera>().enabled);
        Assert.False(menu.GetComponent<AudioListener>().enabled);
    }

    [Fact]
    public void TapOnTheTopStacksOneBlockWhileTheCameraMovesUp()
    {
        Play();
        float y = Camera.main.transform.position.y;
        Tap(Scene.Top);
        // The second tap comes one frame after the first, yet Assert.Single below shows that only
        // one block is placed.
        Tap(Scene.Top);
        Wait(1);
        var block = Assert.Single(Blocks);
        Assert.Equal("Block(Clone)", block.name);
        Assert.Equal(1.5f, block.transform.position.y, 3);
        Assert.Equal("Height: 1", score.current.text);
        Assert.Equal("x 1", score.tempText.text);
        Assert.Equal(y + 1, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void FacesShowHappyShockedAndAngry()
    {
        Play();
        Stack(1);
        // Reads the last block's three faces in the order happy, shocked, angry.
        bool[] Shown() => spawn.lastPlaced.GetComponent<Faces>().happyShockedAngry.Select(f => f.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false }, Shown());
        Tap(Scene.Side);
        Wait(0.2f);
        Assert.Equal(new[] { false, true, false }, Shown());
        Assert.True(Until(() => spawn.dead, 2.5f));
        Wait(0.1f);
        Assert.Equal(new[] { false, false, true }, Shown());
    }

    [Fact]
    public void IceBlockFreezesTheTowerAndBanksTheCoins()
    {
        Play();
        Stack(2);
        // Captured before the ice block lands, so these are only the two stacked blocks.
        var bodies = Blocks.Select(b => b.GetComponent<Rigidbody>()).ToList();
        Tap(IceButton);
        Tap(Scene.Top);
        // The first run starts with 5 ice blocks, so one use leaves 4; after the Load at the end
        // the count is still 4.
        Assert.Equal("4", spawn.iceText.text);
        Wait(0.1f);
        // Each body must report kinematic and also convert to false as a UnityEngine.Object.
        Assert.All(bodies, b => Assert.True(b.isKinematic && !b));
        Assert.All(Blocks, b => Assert.Equal(spawn.ice.GetComponent<Faces>().iceMat.color, b.GetComponent<Renderer>().material.color));
        Wait(1);
        Assert.Equal("x 0", score.tempText.text);
        // Both stacked blocks turn into banked coins, and the run's temporary count drops back to
        // 0.
        Assert.Equal("x 2", score.coinText[0].text);
        Assert.All(bodies, b => Assert.All(b.GetComponent<Faces>().happyShockedAngry, f => Assert.False(f)));
        Assert.All(spawn.lastPlaced.GetComponent<Faces>().happyShockedAngry, f => Assert.True(f));
        Load();
        Assert.Equal("4", spawn.iceText.text);
    }

    [Fact]
    public void IceButtonWithNoIceBlocksDoesNothing()
    {
        PlayerPrefs.SetInt("IceCubes", 0);
        Load();
        Play();
        Tap(IceButton);
        Assert.False(spawn.spawnIce);
        Tap(Scene.Top);
        Assert.Equal("0", spawn.iceText.text);
        Assert.False(spawn.lastPlaced.GetComponent<Faces>().freeze);
    }

    [Fact]
    public void BlockOnTheFloorEndsTheRun()
    {
        Play();
        Stack(1);
        Freeze();
        Die();
        Assert.Single(Blocks);
        Assert.Equal("Death(Clone)", Object.FindObjectOfType<DestroyScript>().name);
        Assert.NotNull(spawn.bottomObj.GetComponent<Rigidbody>());
        Wait(1.1f);
        Tap(Scene.Top);
        // A tap 1.1 seconds after death puts the menu in the Breh state.
        Assert.Equal("Breh", menu.state);
    }

    [Fact]
    public void RestartClearsTheRunAndKeepsTheBest()
    {
        Play();
        Stack(2);
        Die();
        var home = Camera.main.transform.position;
        Restart();
        Assert.Equal("Height: 0", score.current.text);
        Assert.Equal("x 0", score.tempText.text);
        Assert.Equal("Best: 3", score.highest.text);
        Assert.Empty(Blocks);
        // The camera ends more than one unit below where it stood at the death.
        Assert.True(Camera.main.transform.position.y < home.y - 1);
        Assert.True(spawn.playing && !spawn.dead);
        Stack(1);
        // A later one-block run does not lower the best score, either on screen or under
        // HighestScore.
        Assert.Equal("Best: 3", score.highest.text);
        Assert.Equal(3, PlayerPrefs.GetInt("HighestScore"));
    }

    [Fact]
    public void TapsDuringAnimationsRunThemAtFourTimes()
    {
        Tap(Menu("Play"));
        Tap(Scene.Top);
        // A tap during the play animation runs it at speed 4. The speed is back to 1 once the
        // animation ends about 0.6 seconds later, and the same holds for the restart animation.
        Assert.Equal(4, menu.speed);
        Wait(0.6f);
        Assert.True(spawn.playing);
        Assert.Equal(1, menu.speed);
        Die();
        Wait(1.1f);
        Tap(Scene.Top);
        Assert.Equal(4, menu.speed);
        Wait(0.6f);
        Assert.Equal("PlayAnimation", menu.state);
        Assert.Equal(1, menu.speed);
    }

    [Fact]
    public void ScoresAndCoinsAreShownAndSaved()
    {
        Play();
        Stack(2);
        Freeze();
        Assert.Equal("Height: 3", score.current.text);
        Assert.Equal("Best: 3", score.highest.text);
        Load();
        Assert.Equal("Best: 3", score.highest.text);
        Assert.Equal("x 2", score.coinText[0].text);
    }

    [Fact]
    public void FirstRunGivesFiveIceBlocksAndLaterRunsLoadTheCount()
    {
        Assert.Equal("5", spawn.iceText.text);
        PlayerPrefs.SetInt("IceCubes", 2);
        Load();
        Assert.Equal("2", spawn.iceText.text);
    }

    [Fact]
    public void ShopShowsAnItemAndPutsItBack()
    {
        OpenShop(0);
        Assert.Equal("Shop", menu.state);
        var home = shop.objects[0].position;
        View(0);
        var cam = menu.transform;
        // Assert.True with == relies on the Vector3 equality tolerance of 1e-5. The viewed item
        // sits two units in front of the menu camera.
        Assert.True(shop.objects[0].position == cam.position + cam.forward * 2);
        Assert.Equal("5", shop.shopInfoText.text);
        Tap(Gui("Next"));
        Assert.Equal("10", shop.shopInfoText.text);
        Tap(Gui("Previous"));
        Tap(Gui("Previous"));
        // The price shows 5 per unit, so 5 becomes 10 at amount 2. Two Previous taps stop at
        // amount 1, not 0.
        Assert.Equal(1, shop.amount);
        Tap(Menu("Shop"));
        Wait(0.5f);
        Assert.True(shop.objects[0].position == home);
        Assert.Equal("Shop", menu.state);
        // The first Shop tap only puts the viewed item back; a second tap is needed to leave for
        // the menu.
        Tap(Menu("Shop"));
        Wait(1.1f);
        Assert.Equal("Menu", menu.state);
    }

    [Fact]
    public void BuyingAddsIceBlocksAndAccessories()
    {
        OpenShop(100);
        View(0);
        Tap(Gui("Next"));
        Tap(Gui("Accept"));
        Wait(0.5f);
        // Two ice blocks at 5 each cost 10 of the 100 coins, and the ice count rises from 5 to 7.
        Assert.Equal(90, score.coins);
        Assert.Equal("7", spawn.iceText.text);
        View(1);
        Tap(Gui("Accept"));
        // Item 1 costs 20, taking the coins from 90 to 70, and adds its prefab to Norm, which
        // still has two entries after Load.
        Assert.Equal(70, PlayerPrefs.GetInt("Coins"));
        Assert.Contains(shop.objPrefabs[1], spawn.Norm);
        Load();
        Assert.Equal(7, spawn.iceBlocks);
        Assert.Equal(2, spawn.Norm.Count);
    }

    [Fact]
    public void ShopSellsOnlyWhatCoinsCoverAndAccessoriesOnce()
    {
        OpenShop(30);
        View(1);
        // Item 1 shows no Next button, so only one can be bought.
        Assert.False(Drawn("Button Next"));
        Tap(Gui("Accept"));
        Wait(0.5f);
        View(1);
        Tap(Gui("Accept"));
        Wait(0.5f);
        // Item 1 is bought once, taking 30 coins to 10. The second Accept charges nothing, and
        // Norm keeps two entries.
        Assert.Equal(10, score.coins);
        Assert.Equal(2, spawn.Norm.Count);
        View(2);
        Tap(Gui("Accept"));
        Assert.Equal(10, score.coins);
        Assert.Equal(0, PlayerPrefs.GetInt("RedNose"));
        // Item 2 costs more than the 10 coins left, so Accept buys nothing and the item stays in
        // view.
        Assert.True(shop.viewing);
    }

    [Fact]
    public void AdOfferPaysFiftyCoins()
    {
        Tap(Menu("Advert"));
        Assert.Equal("+50", shop.shopInfoText.text);
        Assert.True(Drawn("Label \"Watch an ad for 50 coins?\""));
        Tap(Gui("Accept"));
        Assert.Equal(1, Advertisement.shown);
        Assert.Equal("x 50", score.coinText[0].text);
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void SkippedOrFailedAdsPayNothingAndShopClosesTheOffer()
    {
        Tap(Menu("Advert"));
        // The offer stays open after a skipped ad, so Accept can be tapped again for the failed
        // one; neither result pays.
        foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.result = result;
            Tap(Gui("Accept"));
        }
        Assert.Equal(0, score.coins);
        Tap(Menu("Shop"));
        // Tapping Shop hides the offer panel at once, before the menu animation finishes.
        Assert.False(shop.shopInfoBack.activeSelf);
        Wait(1.5f);
        Assert.Equal("Menu", menu.state);
        Assert.False(Drawn("Button Accept"));
    }

    [Fact]
    public void EveryThirdGameOverShowsAnAd()
    {
        Play();
        for (int run = 1; run <= 3; run++)
        {
            // The count is still 0 before the first three deaths and reaches 1 only after the
            // third run.
            Assert.Equal(0, Advertisement.shown);
            Die();
            Restart();
        }
        Assert.Equal(1, Advertisement.shown);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Tap(Menu("Quit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PlanetTurnsAtItsSpeed()
    {
        var planet = Object.FindObjectOfType<PlanetRotate>();
        var centre = planet.objectToRotateAround.position;
        var before = planet.transform.position - centre;
        Wait(1);
        var after = planet.transform.position - centre;
        // The angle in degrees comes from the arccosine of the x-z dot product over both vector
        // lengths. It only reads correctly for turns of up to 180 degrees in one second.
        float degrees = MathF.Acos((before.x * after.x + before.z * after.z) / (before.magnitude * after.magnitude)) * 180 / MathF.PI;
        Assert.Equal(planet.rotationSpeed, degrees, 1);
        // The distance from the centre stays the same to three decimal places, so the planet
        // orbits rather than drifts.
        Assert.Equal(before.magnitude, after.magnitude, 3);
    }

    [Fact]
    public void RandomColoursGivesAllPartsOneColour()
    {
        var colours = Object.FindObjectOfType<RandomColours>().GetComponentsInChildren<Renderer>().Select(r => r.material.color).ToList();
        Assert.Equal(2, colours.Count);
        // Both renderers get the same colour, and it differs from a new Material's default colour.
        Assert.Single(colours.Distinct());
        Assert.NotEqual(new Material().color, colours[0]);
    }

    [Fact]
    public void DestroyScriptRemovesItsObjectAfterOneSecond()
    {
        Play();
        Stack(1);
        Tap(IceButton);
        Tap(Scene.Top);
        // Until stops at the first frame where a DestroyScript object exists, which is when the
        // one-second timing starts.
        Assert.True(Until(() => Object.FindObjectOfType<DestroyScript>(), 1));
        var coin = Object.FindObjectOfType<DestroyScript>();
        Wait(0.9f);
        Assert.True(coin);
        Wait(0.2f);
        // The object is still alive after 0.9 seconds and gone by 1.1 seconds.
        Assert.False(coin);
    }
}
