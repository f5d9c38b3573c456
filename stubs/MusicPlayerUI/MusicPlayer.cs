// Stand-in for the music player asset (MusicPlayerUI.Runtime): clips in a play list shown as
// rows, played through an AudioSource. Starting a clip emits PlayAudio with the clip's url as
// its data; pausing or stopping emits StopAudio.
using System;
using System.Collections.Generic;
using System.IO;
using TigerForge;
using UnityEngine;
using UnityEngine.UI;

namespace MusicPlayerUI.Runtime
{
    public enum PlayMode { Sequence, RepeatAll, RepeatOne, Shuffle }

    public class MusicPlayer : MonoBehaviour
    {
        [Serializable]
        public struct MusicClip
        {
            public enum Type { URL, BUILT_IN }
            public string name;
            public string url;
            public Type type;
        }

        public List<MusicClip> musicClips = new List<MusicClip>();
        public PlayList playList;
        public AudioSource audioSource;
        public int currentClipIndex;
        PlayMode playMode;

        public bool IsPlaying => audioSource.isPlaying;

        /// <summary>Loads the clip at index into the AudioSource: BUILT_IN from Resources, URL from its file.</summary>
        public void SetUpMusicAudioClip(int index, bool play)
        {
            if (index < 0 || index >= musicClips.Count) return;
            currentClipIndex = index;
            MusicClip clip = musicClips[index];
            audioSource.Stop();
            audioSource.clip = clip.type == MusicClip.Type.BUILT_IN ? Resources.Load<AudioClip>(clip.url)
                : File.Exists(clip.url) ? new AudioClip { name = clip.name } : null;
            if (play) PlayAudioClip();
        }

        public void PlayAudioClip()
        {
            if (currentClipIndex < 0 || currentClipIndex >= musicClips.Count) return;
            if (audioSource.clip == null) SetUpMusicAudioClip(currentClipIndex, false);
            audioSource.Play();
            if (!audioSource.isPlaying) return;
            EventManager.SetData("PlayAudio", musicClips[currentClipIndex].url);
            EventManager.EmitEvent("PlayAudio");
        }

        public void PauseAudioClip()
        {
            audioSource.Pause();
            EventManager.EmitEvent("StopAudio");
        }

        /// <summary>Removing the current clip stops it; the one after it becomes current.</summary>
        public void RemoveItem(int index)
        {
            if (index < 0 || index >= musicClips.Count) return;
            musicClips.RemoveAt(index);
            playList.RemoveItem(index);
            if (index < currentClipIndex) currentClipIndex--;
            else if (index == currentClipIndex)
            {
                audioSource.Stop();
                audioSource.clip = null;
                EventManager.EmitEvent("StopAudio");
            }
        }

        public void ClearAllItems()
        {
            musicClips.Clear();
            playList.Clear();
            currentClipIndex = 0;
            audioSource.Stop();
            audioSource.clip = null;
            EventManager.EmitEvent("StopAudio");
        }

        /// <summary>The url of the clip set up in the AudioSource, null when there is none.</summary>
        public string GetCurPlayingUrl()
        {
            if (audioSource.clip == null || currentClipIndex >= musicClips.Count) return null;
            return musicClips[currentClipIndex].url;
        }

        public PlayMode GetPlayMode() => playMode;
        public void SetPlayMode(PlayMode mode) => playMode = mode;
    }

    /// <summary>One row per clip, cloned from the template and kept right after it.</summary>
    public class PlayList : MonoBehaviour
    {
        public PlayListItem itemTemplate;
        public MusicPlayer player;
        List<PlayListItem> items = new List<PlayListItem>();

        public void AddNewItem(MusicPlayer.MusicClip clip, int index)
        {
            PlayListItem item = Instantiate(itemTemplate, itemTemplate.transform.parent);
            item.gameObject.SetActive(true);
            item.playList = this;
            item.txtName.text = clip.name;
            index = Math.Clamp(index, 0, items.Count);
            items.Insert(index, item);
            item.transform.SetSiblingIndex(itemTemplate.transform.GetSiblingIndex() + 1 + index);
        }

        public PlayListItem GetItem(int index) => index >= 0 && index < items.Count ? items[index] : null;

        public int IndexOf(PlayListItem item) => items.IndexOf(item);

        /// <summary>The stand-in's list has no viewport to scroll.</summary>
        public void SetScrollPostion(int index) { }

        public void RemoveItem(int index)
        {
            Destroy(items[index].gameObject);
            items.RemoveAt(index);
        }

        public void Clear()
        {
            foreach (PlayListItem item in items) Destroy(item.gameObject);
            items.Clear();
        }
    }

    public class PlayListItem : MonoBehaviour
    {
        public Text txtName;
        public PlayList playList;

        public void OnClickPlay() => playList.player.SetUpMusicAudioClip(playList.IndexOf(this), true);
    }
}
