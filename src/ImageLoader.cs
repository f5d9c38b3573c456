using System.IO;
using UnityEngine;

/// <summary>
/// Reads image files into textures and makes scaled copies; scaling samples the source pixels.
/// </summary>
public static class ImageLoader
{
    /// <summary>
    /// Null when the file is missing or is no image.
    /// </summary>
    public static Texture2D LoadImageByIO(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
        {
            return null;
        }
        return texture;
    }

    /// <summary>
    /// Returns a copy scaled to width keeping the aspect, and writes it to path as JPG.
    /// </summary>
    public static Texture2D SaveImage2(Texture2D texture, string path, int width)
    {
        int height = Mathf.RoundToInt((float)texture.height * width / texture.width);
        Texture2D result = Scale(texture, width, height);
        File.WriteAllBytes(path, result.EncodeToJPG());
        return result;
    }

    /// <summary>
    /// Returns a width x height copy, compressed.
    /// </summary>
    public static Texture2D Compress(Texture2D texture, int width, int height)
    {
        Texture2D result = Scale(texture, width, height);
        result.Compress(false);
        return result;
    }

    static Texture2D Scale(Texture2D texture, int width, int height)
    {
        Color32[] source = texture.GetPixels32();
        Color32[] pixels = new Color32[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                pixels[y * width + x] = source[y * texture.height / height * texture.width + x * texture.width / width];
            }
        }
        Texture2D result = new Texture2D(width, height);
        result.SetPixels32(pixels);
        result.Apply();
        return result;
    }
}
