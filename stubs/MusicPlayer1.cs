// Stand-in for the music box's audio player: loads one file into its AudioSource.
using System.IO;
using UnityEngine;

public class MusicPlayer1 : MonoBehaviour
{
    public AudioSource audioSource;

    /// <summary>The two flags are the player's load options; the stand-in has no use for them.</summary>
    public void LoadMusic(string path, bool loop, bool stream)
    {
        audioSource.clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
    }

    public void Play() => audioSource.Play();

    public void Close()
    {
        audioSource.Stop();
        audioSource.clip = null;
    }
}
