// Stand-in for the Unity engine's value types and services: vectors, colours, Mathf, Time,
// Input, Screen, Application, Debug and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color black => new Color(0, 0, 0);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        /// <summary>
        /// Prints the Color32 hex form, such as #FF0000FF for red; Unity prints RGBA with the float
        /// channels.
        /// </summary>
        public override string ToString() => ((Color32)this).ToString();
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        static byte Byte(float v) => (byte)Math.Round(Math.Clamp(v, 0, 1) * 255);
        public static implicit operator Color32(Color c) => new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
        public override string ToString() => $"#{r:X2}{g:X2}{b:X2}{a:X2}";
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    /// <summary>
    /// Only these keys exist, and their numbers differ from Unity's (Space is 32 and A is 97
    /// there), so stored KeyCode numbers do not carry over.
    /// </summary>
    public enum KeyCode { None, Space, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        /// <summary>Keys the host pressed; they read as down during the next frame only.</summary>
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    /// <summary>The stand-in display: 2560 x 1080 at most, one fixed list of modes; a window
    /// starts at 1280 x 720.</summary>
    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static bool fullScreen;
        public static Resolution currentResolution => new Resolution { width = 2560, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 },
            new Resolution { width = 2560, height = 1080, refreshRate = 60 },
        };
        /// <summary>
        /// Takes effect at once; Unity applies a resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>Set by Quit; the host ends the program after the frame.</summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from company and product names; here it is the
                // PERSISTENT_DATA_PATH variable or a fixed folder under application data.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[Log] " + message);
        public static void LogException(Exception e) => Console.WriteLine("[Exception] " + e);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
