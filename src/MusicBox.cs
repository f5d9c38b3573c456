/*
 * Plays one audio file through a MusicPlayer1: SetContent loads it if the file exists, StartPlay
 * starts playback after a 2-second delay, and Close stops the player, destroys this object and
 * unloads unused assets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicBox : MonoBehaviour
{
    public MusicPlayer1 musicPlayer;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetContent(string filePath)
    {
        // A null, empty or missing path returns without touching the player.
        if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
        {
            return;
        }
        musicPlayer.LoadMusic(filePath, false, true);
    }

    public void StartPlay()
    {
        StartCoroutine(Play(2f));    
    }

    IEnumerator Play(float delay)
    {
        yield return new WaitForSeconds(delay);
        musicPlayer.Play();
    }

    public void Close()
    {
        musicPlayer.Close();
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Closes only the player, leaving this object alive, unlike Close.
    /// </summary>
    public void OnClose()
    {
        musicPlayer.Close();
    }
}
