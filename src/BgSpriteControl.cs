using System;
using System.Collections;
using System.IO;
using UnityEngine;
using SimpleFileBrowser;

/// <summary>
/// Sits on the background SpriteRenderer: shows a user image in place of the scene's sprite,
/// remembers its path with ES3 and keeps the background covering the main camera's view.
/// </summary>
public class BgSpriteControl : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    Sprite defaultSprite;
    string bgPathKey = "BackgroundImage";

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        defaultSprite = spriteRenderer.sprite;
        string path = ES3.Load(bgPathKey, "");
        if (!string.IsNullOrEmpty(path))
        {
            LoadBg(path);
        }
    }

    void Start()
    {
        UpdateBgSize();
    }

    /// <summary>
    /// Scales the background so that its sprite covers the main camera's view at the current
    /// screen size.
    /// </summary>
    public void UpdateBgSize()
    {
        Sprite sprite = spriteRenderer.sprite;
        float viewHeight = Camera.main.orthographicSize * 2;
        float viewWidth = viewHeight * Screen.width / Screen.height;
        float spriteWidth = sprite.rect.width / sprite.pixelsPerUnit;
        float spriteHeight = sprite.rect.height / sprite.pixelsPerUnit;
        float scale = Math.Max(viewWidth / spriteWidth, viewHeight / spriteHeight);
        transform.localScale = new Vector3(scale, scale, 1);
    }

    public void AddBg()
    {
        FileBrowser.SetFilters(false, new FileBrowser.Filter("Images", new string[] { ".jpg", ".png" }));
        FileBrowser.SetDefaultFilter(".jpg");
        StartCoroutine(ShowLoadDialogCoroutine());
    }

    IEnumerator ShowLoadDialogCoroutine()
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Load Background", "Load");
        if (FileBrowser.Success && LoadBg(FileBrowser.Result[0]))
        {
            ES3.Save(bgPathKey, FileBrowser.Result[0]);
        }
    }

    /// <summary>
    /// Returns false and keeps the current background when the file is no image.
    /// </summary>
    bool LoadBg(string path)
    {
        Texture2D texture = ImageLoader.LoadImageByIO(path);
        if (texture == null)
        {
            return false;
        }
        texture.name = Path.GetFileNameWithoutExtension(path);
        spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        UpdateBgSize();
        return true;
    }

    /// <summary>
    /// Goes back to the scene's sprite and forgets the image's path.
    /// </summary>
    public void RemoveBg()
    {
        spriteRenderer.sprite = defaultSprite;
        ES3.Save(bgPathKey, "");
        UpdateBgSize();
    }
}
