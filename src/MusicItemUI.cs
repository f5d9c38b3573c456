/*
 * One row in a music library's detail list, bound to a single clip path and kept in step with
 * MusicControl's shared playList and its player. The row keeps no separate flags: the play
 * button's sprite records whether this row is playing, and the add button's sprite records whether
 * its path is listed, so IsPlaying and HasAddedToList just compare sprites. MusicLibManager tracks
 * which row is current, and the PlayAudio and StopAudio events from EventManager refresh rows when
 * playback changes elsewhere. SetPath must run before any handler, since each one reads clipPath.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TigerForge;

/// <summary>
/// 音频库中单个音乐项的逻辑处理
/// </summary>
public class MusicItemUI : MonoBehaviour
{

    [Header("===UI===")]
    public Text txtName;
    public Image imgPlayBtn;
    public Sprite playSprite;
    public Sprite stopSprite;
    public Image imgAddListBtn;
    public Sprite addSprite;
    public Sprite removeSprite;

    public Image imgDeleteBtn;

    string clipPath;

    private void Start()
    {
        EventManager.StartListening("PlayAudio", OnPlayMusic);
        EventManager.StartListening("StopAudio", OnStopMusic);
    }

    private void OnDestroy()
    {
        EventManager.StopListening("PlayAudio", OnPlayMusic);
        EventManager.StopListening("StopAudio", OnStopMusic);
    }

    /// <summary>
    /// 设置单个音乐的路径，用于参考音乐在播放列表中是否有添加过
    /// </summary>
    /// <param name="path"></param>
    public void SetPath(string path)
    {
        clipPath = path;
        // The play sprite is set only when the path is listed; an unlisted row keeps whatever play
        // sprite its template had.
        if(MusicControl.playList.Contains(clipPath))
        {
            imgAddListBtn.sprite = removeSprite;
            if (MusicControl.instance.GetCurPlayingClipPath() == clipPath)
            {
                imgPlayBtn.sprite = stopSprite;
                MusicLibManager.instance.SetCurPlayingMusicItem(this);
            }
            else
            {
                imgPlayBtn.sprite = playSprite;
            }
        }
        else
        {
            imgAddListBtn.sprite = addSprite;
        }

        // A colon marks an absolute local file, the same test MusicControl uses, so only imported
        // files get a delete button and built-in resources do not.
        if(clipPath.Contains(":"))
        {
            imgDeleteBtn.gameObject.SetActive(true);
        }
        else
        {
            imgDeleteBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 点击播放控制音乐播放与暂停
    /// </summary>
    public void OnClickPlayBtn()
    {
        if (imgPlayBtn.sprite == stopSprite)
        {
            MusicControl.instance.musicPlayer.PauseAudioClip();
            imgPlayBtn.sprite = playSprite;
            MusicLibManager.instance.SetCurPlayingMusicItem(null);
        }
        else
        {
            // PlayMusic adds the path to the playlist when it is missing, which is why the add
            // button also switches to its remove sprite here.
            MusicControl.instance.PlayMusic(clipPath);
            imgPlayBtn.sprite = stopSprite;
            MusicLibManager.instance.SetCurPlayingMusicItem(this);
            imgAddListBtn.sprite = removeSprite;
        }
    }

    public void StopPlay()
    {
        imgPlayBtn.sprite = playSprite;
    }
    /// <summary>
    /// 点击“添加到播放列表”按钮
    /// </summary>
    public void OnClickAddListBtn()
    {
        if(imgAddListBtn.sprite == addSprite)
        {
            
            MusicControl.instance.AddPlaylistItem(clipPath);
            imgAddListBtn.sprite = removeSprite;
        }
        else
        {
            // GetPlaylistIndex returns -1 for a path no longer listed, and DeletePlaylistItem
            // returns early on any negative index.
            MusicControl.instance.DeletePlaylistItem(MusicControl.instance.GetPlaylistIndex(clipPath));            
            imgAddListBtn.sprite = addSprite;
        }
    }

    public void AddToPlaylist()
    {
        // Skips rows already marked as listed, so PlayAll can call this on every row without
        // adding duplicates.
        if (!HasAddedToList())
        {
            MusicControl.instance.AddPlaylistItem(clipPath);
            imgAddListBtn.sprite = removeSprite;
        }
    }
    /// <summary>
    /// Changes only the sprite and leaves playList untouched.
    /// </summary>
    public void RemoveFromPlaylist()
    {
        imgAddListBtn.sprite = addSprite;
    }

    /// <summary>
    /// 点击“删除”按钮
    /// </summary>
    public void OnClickDeleteBtn()
    {
        if(clipPath.Contains(":"))
        {
            MusicControl.instance.DeletePlaylistItem(MusicControl.instance.GetPlaylistIndex(clipPath));
            MusicLibManager.instance.DeleteMusicItem(this);
        }
    }

    void OnPlayMusic()
    {
        // Every row receives each PlayAudio event; only the row whose path equals the event's
        // string marks itself current.
        if(EventManager.GetString("PlayAudio")== clipPath)
        {
            MusicLibManager.instance.SetCurPlayingMusicItem(this);
            imgPlayBtn.sprite = stopSprite;
        }
    }

    void OnStopMusic()
    {
        // Any stop event resets whichever row shows the stop sprite, whatever path actually
        // stopped.
        if (imgPlayBtn.sprite == stopSprite)
        {
            MusicLibManager.instance.SetCurPlayingMusicItem(null);
            imgPlayBtn.sprite = playSprite;
        }

    }

    public bool IsPlaying()
    {
        return imgPlayBtn.sprite == stopSprite;
    }

    public bool HasAddedToList()
    {
        return imgAddListBtn.sprite == removeSprite;
    }
}
