/*
 * One entry in a music library list, showing its name and a thumbnail for either a local folder or
 * a library bundled in Resources. A source containing ":" is treated as a local path, its name
 * taken from the last path part and its thumbnail read from Thumbnail.jpg inside it. Otherwise the
 * folder overload shows the string as it is, and the MusicLibrary overload loads a Thumbnail
 * sprite from Resources. SetThumbnail fits any texture inside areaSize, and OnClick passes the
 * entry on to MusicLibManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using I2.Loc;

public class LibraryItemUI : MonoBehaviour
{
    public Text txtName;
    public RawImage imgThumbnail;
    public RectTransform areaRect;
    /// <summary>
    /// Box that SetThumbnail fits the thumbnail inside while keeping its aspect ratio.
    /// </summary>
    public Vector2 areaSize = new Vector2(260,260);

    string folderPath;
    MusicLibrary musicLib;

    void Start()
    {
        
    }

    public void SetInfo(string folder)
    {
        folderPath = folder;

        if (folderPath.Contains(":"))//local lib
        {
            // GetFileNameWithoutExtension drops text after the last dot, so a folder "My.Lib" is
            // shown as "My".
            string folderName = Path.GetFileNameWithoutExtension(folderPath);
            txtName.text = folderName;
            string thumbnailPath = Path.Combine(folderPath, "Thumbnail.jpg");
            if (File.Exists(thumbnailPath))
            {
                Texture2D tt = ImageLoader.LoadImageByIO(thumbnailPath);

                // Textures wider than 260 px are passed to ImageLoader.SaveImage2 with the path
                // and 260, and the texture it returns is shown.
                if (tt != null && tt.width > 260)
                {
                    tt = ImageLoader.SaveImage2(tt, thumbnailPath, 260);
                }
                SetThumbnail(tt);
            }
        }
        else
        {
            // For non-local sources the string itself is the label.
            txtName.text = folderPath;
        }
    }

    public void SetInfo(MusicLibrary lib)
    {
        musicLib = lib;

        if (musicLib.directory.Contains(":"))//local lib
        {
            string folderName = Path.GetFileNameWithoutExtension(musicLib.directory);
            txtName.text = folderName;
            string thumbnailPath = Path.Combine(musicLib.directory, "Thumbnail.jpg");
            if (File.Exists(thumbnailPath))
            {
                Texture2D tt = ImageLoader.LoadImageByIO(thumbnailPath);

                if (tt != null && tt.width > 260)
                {
                    tt = ImageLoader.SaveImage2(tt, thumbnailPath, 260);
                }
                SetThumbnail(tt);
            }
        }
        else
        {
            // The path is Resources-relative; when no sprite is found the thumbnail stays as
            // before, and only the name is set.
            Sprite sp = Resources.Load<Sprite>(musicLib.directory + "/Thumbnail");
            if(sp != null)
            {
                SetThumbnail(sp.texture);
            }
            txtName.text = musicLib.libName;
        }
    }

    /// <summary>
    /// A null texture returns early and keeps the previous thumbnail.
    /// </summary>
    public void SetThumbnail(Texture2D content)
    {
        if (content == null)
        {
            return;
        }

        float width = areaSize.x;
        // Fits by width first. With areaSize 260 by 260, a 520 by 260 texture gives 260 by 130; a
        // 200 by 400 texture gives height 520, which is too tall, so it becomes 130 by 260.
        float height = width / content.width * content.height;
        if (height > areaSize.y)
        {
            height = areaSize.y;
            width = height / content.height * content.width;
        }

        // Compress is called with the texture's own size, so the shown size comes only from
        // sizeDelta.
        content = ImageLoader.Compress(content, content.width, content.height);

        imgThumbnail.texture = content;
        ((RectTransform)(imgThumbnail.transform)).sizeDelta = new Vector2(width, height);
        ((RectTransform)(imgThumbnail.transform)).anchorMin = new Vector2(0.5f, 0.5f);
        ((RectTransform)(imgThumbnail.transform)).anchorMax = new Vector2(0.5f, 0.5f);
    }

    public string GetFolderPath()
    {
        return folderPath;
    }

    /// <summary>
    /// Updates only the path and label, without reloading the thumbnail.
    /// </summary>
    public void UpdateFolderPath(string folder)
    {
        folderPath = folder;
        string folderName = Path.GetFileNameWithoutExtension(folderPath);
        txtName.text = folderName;
    }

    public MusicLibrary GetMusicLibInfo()
    {
        return musicLib;
    }

    public void OnClick()
    {
        MusicLibManager.instance.UpdateLibDetail(this);
    }

    private static void CopyFile(string source, string target, ref float percent, int bufferSize = 0xA00000)
    {
        byte[] buffer = new byte[bufferSize];
        using (FileStream input = File.Open(source, FileMode.Open, FileAccess.Read))
        using (FileStream output = File.Open(target, FileMode.Create, FileAccess.Write))
        {
            while (input.Position < input.Length)
            {
                int count = input.Read(buffer, 0, buffer.Length);
                output.Write(buffer, 0, count);
                percent = (float)input.Position / input.Length;
                Debug.Log(percent.ToString("p"));
            }
        }
    }
}
