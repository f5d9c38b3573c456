using UnityEngine;

/// <summary>
/// Plays the alert clip; its volume is the alert volume, saved with ES3 and restored in Awake.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource sfxSource;
    public AudioClip alertClip;

    string volumeKey = "SfxVolume";

    public static SoundManager instance;

    private void Awake()
    {
        instance = this;
        sfxSource.volume = ES3.Load(volumeKey, 1f);
    }

    public float SfxVolume
    {
        get { return sfxSource.volume; }
        set
        {
            sfxSource.volume = value;
            ES3.Save(volumeKey, value);
        }
    }

    public void PlayAlert()
    {
        sfxSource.clip = alertClip;
        sfxSource.Play();
    }
}
