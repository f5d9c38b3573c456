/*
 * Serializable record of a music library's name, directory and audio names.
 */
using UnityEngine;

[System.Serializable]
public class MusicLibrary
{
    public string libName;
    /// <summary>
    /// LibraryItemUI treats a value with ":" as a local path and any other value as a Resources
    /// path.
    /// </summary>
    public string directory;
    public string[] audioName;
}
