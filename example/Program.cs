/*
 * Drives the game from the console. It builds the scene, runs one frame, and prints the screen
 * pixels of the menu buttons, shop items and play targets. It then reads commands until input ends
 * or the game quits. A tap arms one tap and runs one frame, and a wait runs frames for the given
 * seconds. After each valid command it prints the texts, states, counters and the GUI drawn in the
 * last frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Object = UnityEngine.Object;

// Plays the host's part: builds the scene, then runs frames from typed commands.
Scene.Build();
Engine.Frame();
var spawn = Object.FindObjectOfType<SpawnOnTap>();
var score = spawn.GetComponent<Score>();
var menu = Object.FindObjectOfType<CamAnim>().GetComponent<Camera>();
var shop = Object.FindObjectOfType<Shop>();
string Show(Vector3 pixel) => $"{pixel.x} {pixel.y}";
string At(Camera camera, Vector3 point) => Show(Scene.Pixel(camera, point));

Console.WriteLine("Where to tap (pixels from the bottom left of a 1080 x 1920 screen):");
Console.WriteLine("  menu: " + string.Join(", ", new[] { "Play", "Shop", "Advert", "Quit" }.Select(t => $"{t} {At(menu, GameObject.FindGameObjectsWithTag(t)[0].transform.position)}")));
Console.WriteLine("  shop items: " + string.Join(", ", shop.objects.Select((o, i) => $"{shop.names[i]} {At(menu, o.position)}")));
Console.WriteLine($"  play: ice button {At(Camera.main, Object.FindObjectOfType<IceyCube>().transform.position)}, top of the stack {Show(Scene.Top)}, side of the stack {Show(Scene.Side)}");
Console.WriteLine("Commands: tap X Y | wait SECONDS");
Status();

string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The tap is armed for one frame only, since Engine.Frame clears it when it is done.
    if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out var x) && float.TryParse(words[2], out var y))
    {
        Engine.Tap(new Vector3(x, y, 0));
        Engine.Frame();
    }
    else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out var seconds))
    {
        // At a fixed sixtieth of a second per frame, wait 2 runs 120 frames, and wait 0.01 still
        // runs one because 0 < 0.6.
        for (int i = 0; i < seconds * 60 && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }
    else
    {
        Console.WriteLine("usage: tap X Y | wait SECONDS");
        continue;
    }
    Status();
}
if (Engine.quit)
{
    Console.WriteLine("The game quit.");
}

void Status()
{
    int blocks = GameObject.FindGameObjectsWithTag("Faces").Count(g => !g.GetComponent<Faces>().bottom);
    string state = spawn.dead ? "dead" : spawn.playing ? "playing" : "not playing";
    Console.WriteLine($"{score.current.text} | {score.highest.text} | coins {score.coinText[0].text} | temporary coins {score.tempText.text} | ice blocks {spawn.iceText.text}");
    Console.WriteLine($"  menu {menu.GetComponent<Animator>().state} | {state} | blocks standing {blocks} | spawn list {spawn.Norm.Count} | shop text {(shop.shopInfoBack.activeSelf ? $"\"{shop.shopInfoText.text}\"" : "hidden")} | ads shown {Advertisement.shown}");
    foreach (var (what, r) in Engine.drawn)
    {
        // GUI rects start at the top left, so the centre is flipped to the bottom-left tap origin:
        // a rect with y 0 and height 100 gives 1920 - 0 - 50 = 1870.
        Console.WriteLine($"  GUI {what} at {r.x + r.width / 2} {Screen.height - r.y - r.height / 2} (rect {r.x} {r.y} {r.width} {r.height})");
    }
}
