// Stand-in for the Unity engine, written for this project: GUI, screen, input, time, saved ints,
// random numbers and quitting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin;

        public static void Label(Rect position, string text) => Engine.drawn.Add(("Label \"" + text + "\"", position));

        public static bool Button(Rect position, string text, string style)
        {
            Engine.drawn.Add(("Button " + style, position));
            float x = Engine.mouse.x, y = Screen.height - Engine.mouse.y;
            return Engine.tapped && x >= position.x && x <= position.x + position.width && y >= position.y && y <= position.y + position.height;
        }
    }

    public static class Screen
    {
        public const int width = 1080, height = 1920;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;

        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.tapped;
    }

    public static class Time
    {
        /// <summary>
        /// Each frame is a fixed sixtieth of a second, unlike Unity, which measures the last
        /// frame's real time.
        /// </summary>
        public static float deltaTime => 1 / 60f;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values go to a text file that is read, and on SetInt rewritten, on every call; Unity
        /// keeps them in the platform's own store.
        /// </summary>
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "playerprefs.txt");

        static Dictionary<string, int> Load() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Load().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Random
    {
        static System.Random source = new System.Random();

        public static float value => (float)source.NextDouble();

        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}
