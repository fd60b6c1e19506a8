/*
 * Creates the floor, the base block, the block prefabs and the gameplay camera, which carries the
 * spawning, scoring and ad scripts. It also creates the menu camera with its animator states and
 * tagged buttons, the shop and a decoration, then links the scripts through their fields. No
 * script is awoken until the first Engine.Frame, so every field is already set when Awake and
 * Start run. Pixel projects a world point to the pixel a tap should use, and Top and Side derive
 * fixed play targets from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Builds in code what the game's scene holds, with the scripts wired as the scene would. Art is missing:
// objects are plain boxes with blank materials.
public static class Scene
{
    /// <summary>
    /// This is the offset of the gameplay camera from the block it follows. With the base at (0,
    /// 0.5, 0), the camera starts at (0, 2.095, 0.676), and Top and Side subtract the offset again
    /// to get back to that block.
    /// </summary>
    static readonly Vector3 view = new Vector3(0, 1.595f, 0.6760001f);
    /// <summary>
    /// Shop names, prices, item objects and prefabs all share this index, so the order must stay
    /// the same across them.
    /// </summary>
    static readonly string[] items = { "Ice", "Monacle", "RedNose", "TopHat", "Glasses", "Eyebrows" };

    public static void Build()
    {
        // The floor's top is at y 0, so the unit base block centred at y 0.5 rests on it.
        Make("Floor", new Vector3(0, -0.5f, 0)).AddComponent<Collider>().size = new Vector3(20, 1, 20);
        var bottom = Block("Base");
        bottom.transform.position = new Vector3(0, 0.5f, 0);
        bottom.GetComponent<Faces>().bottom = true;
        // This gives seven prefabs: the items with Ice renamed Block, then Ice Block last, which
        // is why index 6 is the ice block below.
        var blocks = items.Select(n => n == "Ice" ? "Block" : n).Append("Ice Block").Select(n => Prefab(Block(n))).ToArray();
        foreach (var b in blocks)
        {
            // Prefabs are not live, so physics skips them and only their copies fall.
            b.AddComponent<Rigidbody>();
        }
        var ice = blocks[6];
        ice.GetComponent<Faces>().iceMat = new Material { color = new Color(0.6f, 0.9f, 1, 1) };
        var death = Prefab(Make("Death", Vector3.zero));
        death.AddComponent<DestroyScript>();
        var coin = Prefab(Make("Collect Coin", Vector3.zero));
        coin.AddComponent<DestroyScript>();

        var game = Make("Main Camera", bottom.transform.position + view);
        game.tag = "MainCamera";
        game.transform.rotation = Quaternion.AngleAxis(180, Vector3.up) * Quaternion.AngleAxis(67, new Vector3(1, 0, 0));
        game.AddComponent<Camera>();
        game.AddComponent<Animator>();
        game.AddComponent<AudioSource>();
        game.AddComponent<Ads>();
        var button = Make("Ice Button", new Vector3(2, -4, 1), game.transform, "Ice");
        button.layer = 8;
        button.AddComponent<Collider>();
        var faces = new[] { Make("Shocked", Vector3.zero, button.transform), Make("Happy", Vector3.zero, button.transform) };
        faces[0].SetActive(false);
        button.AddComponent<IceyCube>().shockedHappy = faces;
        var spawn = game.AddComponent<SpawnOnTap>();
        spawn.Norm = new List<GameObject> { blocks[0] };
        spawn.ice = ice;
        spawn.iceText = Text("Ice Count");
        spawn.bottomObj = bottom.transform;
        spawn.deathPrefab = death;
        var score = game.AddComponent<Score>();
        score.current = Text("Height");
        score.highest = Text("Best");
        score.coinText = new[] { Text("Coins") };
        score.tempText = Text("Temp Coins");
        score.tempText.text = "x 0";
        score.collectCoiny = coin;

        var menu = Make("Menu Camera", new Vector3(100, 0, -10));
        menu.AddComponent<Camera>();
        menu.AddComponent<AudioListener>();
        menu.AddComponent<PlayRewardedAd>();
        var anim = menu.AddComponent<Animator>();
        anim.state = "Menu";
        // An on entry switches to its target as soon as a bool of that key is true, or a trigger
        // of that key is waiting, which uses the trigger up. Otherwise, a state with next moves on
        // after length seconds and first sends its events to the menu camera's scripts. For
        // example, Play in Menu runs PlayAnimation for two seconds, then sends SetPlaying and
        // settles in Playing.
        anim.states = new Dictionary<string, AnimatorState>
        {
            ["Menu"] = new AnimatorState { on = { ["Play"] = "PlayAnimation", ["Shop"] = "ShopOpen" } },
            ["PlayAnimation"] = new AnimatorState { length = 2, next = "Playing", events = new[] { "SetPlaying" } },
            ["Playing"] = new AnimatorState(),
            ["ShopOpen"] = new AnimatorState { length = 1, next = "Shop" },
            ["Shop"] = new AnimatorState { on = { ["Shop"] = "ShopClose" } },
            ["ShopClose"] = new AnimatorState { length = 1, next = "Menu" },
            ["Breh"] = new AnimatorState { length = 2, next = "Menu", events = new[] { "StopPlaying", "RemoveOldShit", "NormalSpeed", "Trigger" } },
        };
        var camAnim = menu.AddComponent<CamAnim>();
        camAnim.sOT = spawn;
        camAnim.anim = anim;
        camAnim.skin = new GUISkin();
        spawn.otherCam = menu;
        Make("Play", new Vector3(100, 2.5f, 0), null, "Play").AddComponent<Collider>();
        Make("Shop", new Vector3(98.2f, 4.2f, 0), null, "Shop").AddComponent<Collider>();
        Make("Quit", new Vector3(100, 4.2f, 0), null, "Quit").AddComponent<Collider>();
        Make("Advert", new Vector3(101.8f, 4.2f, 0), null, "Advert").AddComponent<Collider>();

        var shop = Make("Shop", Vector3.zero).AddComponent<Shop>();
        shop.names = items;
        shop.prices = new[] { 5, 20, 25, 30, 35, 40 };
        shop.cam = menu.transform;
        shop.objects = items.Select((n, i) =>
        {
            // The items form two rows of three: i = 4 lands at x 98.4 + 1.6 = 100, y -3, while the
            // first three sit at y 1.2.
            var item = Make(n + " Item", new Vector3(98.4f + 1.6f * (i % 3), i < 3 ? 1.2f : -3, 0));
            item.AddComponent<Collider>();
            item.AddComponent<ShopItems>().number = i;
            return item.transform;
        }).ToArray();
        // Take(6) keeps Block through Eyebrows, Skip(1) drops Block and Prepend puts the ice block
        // first. Item 0, named Ice, therefore sells the ice block, and each other item sells its
        // namesake.
        shop.objPrefabs = blocks.Take(6).Skip(1).Prepend(ice).ToArray();
        shop.skin = new GUISkin();
        shop.shopTexts = new[] { Text("Shop Title").gameObject };
        shop.shopInfoBack = Make("Info Back", Vector3.zero);
        shop.shopInfoBack.SetActive(false);
        shop.shopInfoText = Make("Info Text", Vector3.zero, shop.shopInfoBack.transform).AddComponent<TextMesh>();

        var sun = Make("Sun", new Vector3(-50, 0, 0));
        Make("Planet", new Vector3(-45, 0, 0)).AddComponent<PlanetRotate>().objectToRotateAround = sun.transform;
        var decoration = Make("Decoration", new Vector3(-50, 5, 0));
        decoration.AddComponent<RandomColours>();
        Make("Part", Vector3.zero, decoration.transform).AddComponent<Renderer>();
        Make("Part", Vector3.up, decoration.transform).AddComponent<Renderer>();
    }

    // The gameplay camera follows the last block, so these pixels stay put.
    public static Vector3 Top => Pixel(Camera.main, Camera.main.transform.position - view + new Vector3(0, 0.5f, 0));
    public static Vector3 Side => Pixel(Camera.main, Camera.main.transform.position - view + new Vector3(0, -0.2f, 0.5f));

    /// <summary>
    /// Reverses Camera.ScreenPointToRay for an orthographic view. The offset is turned into camera
    /// space, scaled by 1920 / (2 * size) (192 pixels a unit at size 5) and measured from the
    /// screen centre, with depth dropped. One unit right of centre gives x 540 + 192 = 732.
    /// </summary>
    public static Vector3 Pixel(Camera camera, Vector3 point)
    {
        var local = Quaternion.Inverse(camera.transform.rotation) * (point - camera.transform.position);
        float scale = Screen.height / (2 * camera.orthographicSize);
        return new Vector3(MathF.Round(Screen.width / 2f + local.x * scale), MathF.Round(Screen.height / 2f + local.y * scale), 0);
    }

    /// <summary>
    /// The parent is set before localPosition, so a given position is relative to that parent.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        g.transform.localPosition = position;
        return g;
    }

    static GameObject Prefab(GameObject g)
    {
        Engine.Prefab(g);
        return g;
    }

    static TextMesh Text(string name) => Make(name, Vector3.zero).AddComponent<TextMesh>();

    /// <summary>
    /// The block is tagged Faces, which the program counts, and gets Happy, Shocked and Angry
    /// children half a unit along its local z.
    /// </summary>
    static GameObject Block(string name)
    {
        var g = Make(name, Vector3.zero, null, "Faces");
        g.AddComponent<Collider>();
        g.AddComponent<Renderer>();
        g.AddComponent<Faces>().happyShockedAngry = new[] { "Happy", "Shocked", "Angry" }.Select(f => Make(f, new Vector3(0, 0, 0.5f), g.transform)).ToArray();
        return g;
    }
}
