// Stand-in for the Unity engine's assets and scene components: ScriptableObject, Sprite,
// Texture2D (through StbImageSharp and StbImageWriteSharp), AudioClip, Resources, Camera,
// SpriteRenderer, CanvasGroup and AudioSource (the audio device's stand-in, which logs what plays).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                pixels = new Color32[width * height];
                // Pixels stay in the file's order, top row first; Unity's GetPixels32 starts from
                // the bottom row.
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = new Color32(image.Data[i * 4], image.Data[i * 4 + 1], image.Data[i * 4 + 2], image.Data[i * 4 + 3]);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public byte[] EncodeToJPG()
        {
            byte[] data = pixels.SelectMany(p => new[] { p.r, p.g, p.b, p.a }).ToArray();
            using MemoryStream stream = new MemoryStream();
            // Quality is fixed at 90 here, while Unity's EncodeToJPG without an argument uses 75.
            new ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 90);
            return stream.ToArray();
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
        /// <summary>
        /// Empty here; in Unity, Apply uploads pixel changes to the GPU, while here reads see the
        /// array itself.
        /// </summary>
        public void Apply() { }
        /// <summary>Unity compresses for the GPU; there is no GPU here, the pixels stay as they are.</summary>
        public void Compress(bool highQuality) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit = 100;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped here, while Unity keeps it on the sprite;
            // pixelsPerUnit stays at its default of 100.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    /// <summary>A named clip; there is no audio device, so no samples are kept.</summary>
    public class AudioClip : Object { }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The file under Resources whose path without extension is the one asked for.</summary>
        static string Find(string path, params string[] extensions)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            return extensions.Select(e => full + e).FirstOrDefault(File.Exists);
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            string file = Find(path, ".png", ".jpg", ".wav");
            if (file == null) return null;
            if (loaded.TryGetValue(file, out Object asset)) return asset;
            string name = Path.GetFileNameWithoutExtension(file);
            if (file.EndsWith(".wav")) asset = new AudioClip { name = name };
            else
            {
                Texture2D texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                asset = new Sprite { texture = texture, rect = new Rect(0, 0, texture.width, texture.height), name = name };
            }
            loaded[file] = asset;
            return asset;
        }

        /// <summary>ScriptableObjects from the folder's .json files, by file name; fields are set by
        /// name, and a Sprite field holds a Resources path.</summary>
        public static T[] LoadAll<T>(string path) where T : ScriptableObject
        {
            string folder = Path.Combine(Root, path.Replace('\\', '/'));
            if (!Directory.Exists(folder)) return new T[0];
            List<T> assets = new List<T>();
            foreach (string file in Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                if (!loaded.TryGetValue(file, out Object asset))
                {
                    T item = (T)Activator.CreateInstance(typeof(T));
                    item.name = Path.GetFileNameWithoutExtension(file);
                    foreach (JProperty p in JObject.Parse(File.ReadAllText(file)).Properties())
                    {
                        System.Reflection.FieldInfo f = typeof(T).GetField(p.Name);
                        f.SetValue(item, f.FieldType == typeof(Sprite) ? Load<Sprite>((string)p.Value) : p.Value.ToObject(f.FieldType));
                    }
                    loaded[file] = asset = item;
                }
                assets.Add((T)asset);
            }
            return assets.ToArray();
        }

        /// <summary>Loaded assets stay loaded: memory is not tracked here.</summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>An orthographic camera; screen points run from (0, 0) to (Screen.width, Screen.height).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// Camera rotation is ignored and the projection is always orthographic, unlike Unity,
        /// which applies the camera's full transform and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / HalfWidth * Screen.width / 2 + Screen.width / 2f,
                (p.y - c.y) / orthographicSize * Screen.height / 2 + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth,
                c.y + (p.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize, c.z + p.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    /// <summary>The audio device's stand-in: it plays nothing aloud and logs what starts playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Stays true until Pause or Stop; in Unity it turns false once a clip that is not looping
        /// reaches its end.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying) Debug.Log($"{name} plays {clip.name} at volume {volume:0.##}");
        }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }
}
