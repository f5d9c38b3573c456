using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using SimpleFileBrowser;
using MusicPlayerUI.Runtime;

/// <summary>
/// 播放器UI界面的相关操作，包括：添加音频、导入音频文件、播放、暂停、删除音频等
/// </summary>
public class MusicControl : MonoBehaviour
{
    /// <summary>
    /// Easy Save keys, all stored in the same data file, so a failed load there can be recovered by
    /// deleting just that file.
    /// </summary>
    private string playListKey = "PlayList";
    private string dataFile = "PlayList.json";
    private string curPlayingKey = "curPlayingMusic";
    private string playModeKey = "playMode";

    /// <summary>
    /// Static and shared with MusicItemUI, which checks membership directly; it holds the paths in
    /// the order they were persisted and shown.
    /// </summary>
    public static List<string> playList = new List<string>();

    public MusicPlayer musicPlayer;

    public MusicLibrary[] defaultLibraries;
    CanvasGroup canvasGroup;
    bool showPlayerUI;
    float startShowTime;
    float curAlpha;
    float waitHideTime = 0.5f;
    bool autoHidePlayer;

    string curPlayingMusicPath;
    public static MusicControl instance;
    List<string> discardList = new List<string>();
    /// <summary>
    /// Awake restores the saved list before any Start runs, so MusicLibManager and the item buttons
    /// see the same playList when they build their UI.
    /// </summary>
    private void Awake()
    {
        // The list view is forced active here so its items can be created later in Start even if
        // the scene saved it hidden.
        musicPlayer.playList.gameObject.SetActive(true);

        instance = this;

        // Any load error (for example a corrupt file) deletes the whole playlist file, and the
        // defaults below then fill the empty list.
        try
        {
            if (ES3.KeyExists(playListKey, dataFile))
            {
                playList = ES3.Load<List<string>>(playListKey, dataFile);
            }


            curPlayingMusicPath = ES3.Load<string>(curPlayingKey, dataFile, curPlayingMusicPath);
            PlayMode mode = musicPlayer.GetPlayMode();
            mode = ES3.Load<PlayMode>(playModeKey, dataFile, mode);
            musicPlayer.SetPlayMode(mode);
        }
        catch
        {
            ES3.DeleteFile(dataFile);
        }

        // 如果播放列表为空，则加载默认音乐库里面音频
        if(playList.Count <= 0)
        {
            foreach(MusicLibrary lib in defaultLibraries)
            {
                foreach(string itemName in lib.audioName)
                {
                    string url = lib.directory + "\\" + itemName;
                    playList.Add(url);
                }
            }
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        canvasGroup = musicPlayer.GetComponent<CanvasGroup>();
        StartCoroutine(UpdatePlayList());

        startShowTime = Time.time;
    }

    /// <summary>
    /// Builds one clip per frame to spread the load; entries whose file or resource is gone are
    /// skipped here and pruned from playList only after the loop. The loop runs over a copy, as the
    /// user may import, delete or clear between frames; an entry no longer listed is not built.
    /// </summary>
    private IEnumerator UpdatePlayList()
    {
        musicPlayer.musicClips.Clear();
        foreach(string clip in playList.ToArray())
        {
            if (!string.IsNullOrEmpty(clip) && playList.Contains(clip))
            {
                //初始化MusicClip结构体
                MusicPlayer.MusicClip item = new MusicPlayer.MusicClip();

                // A colon marks an absolute local path such as one with a drive letter; any other
                // value is treated as a Resources path.
                if (clip.Contains(":"))
                {
                    // 本地文件不存在则丢弃
                    if (!File.Exists(clip))
                    {
                        discardList.Add(clip);
                        continue;
                    }
                    item.type = MusicPlayer.MusicClip.Type.URL;
                    item.name = Path.GetFileNameWithoutExtension(clip);
                }
                else
                {
                    // 内置资源不存在则丢弃
                    if (Resources.Load(clip) == null)
                    {
                        discardList.Add(clip);
                        continue;
                    }
                    item.type = MusicPlayer.MusicClip.Type.BUILT_IN;
                    // A built-in clip's name is the text after the last backslash; with no
                    // backslash, LastIndexOf gives -1 and the whole path is used.
                    item.name = clip.Substring(clip.LastIndexOf("\\") + 1);
                }
               
                item.url = clip;
                // The index counts only the listed clips that were kept: the discarded ones still
                // stand before it until pruned. So UI positions stay in step with musicClips even
                // when entries are discarded, deleted or imported meanwhile.
                int index = playList.IndexOf(clip) - discardList.Count;
                //初始化音乐列表
                musicPlayer.musicClips.Insert(index, item);
                musicPlayer.playList.AddNewItem(item, index);
                // Only an exact match with the path saved at quit restores the previous track.
                if(clip == curPlayingMusicPath)
                {
                    musicPlayer.SetUpMusicAudioClip(index,true);
                }
                yield return null;
            }
        }

        if(!musicPlayer.IsPlaying)
        {
            //开始播放
            musicPlayer.PlayAudioClip();
        }
        musicPlayer.playList.SetScrollPostion(musicPlayer.currentClipIndex);
        

        foreach(var dis in discardList)
        {
            if (playList.Contains(dis)) playList.Remove(dis);
            yield return null;
        }

        Resources.UnloadUnusedAssets();
    }
    // Update is called once per frame
    void Update()
    {
        // Fade-in runs over 0.2 s from the alpha at the moment the pointer entered; for example
        // with curAlpha 0.4 at 0.1 s it gives 0.7.
        if(showPlayerUI)
        {
            if (Time.time - startShowTime < 0.2f)
            {
                canvasGroup.alpha = Mathf.Lerp(curAlpha, 1, (Time.time - startShowTime) / 0.2f);
            }
            else
            {
                canvasGroup.alpha = 1;
            }
        }
        else
        {
            // Fade-out starts only after waitHideTime (0.5 s) and also lasts 0.2 s, so the player
            // is fully hidden 0.7 s after the pointer leaves.
            if(autoHidePlayer && (Time.time - startShowTime >= waitHideTime))
            {
                if ((Time.time - waitHideTime - startShowTime) < 0.2f)
                {
                    canvasGroup.alpha = Mathf.Lerp(curAlpha, 0, (Time.time - startShowTime-waitHideTime) / 0.2f);
                }
                else
                {
                    canvasGroup.alpha = 0;
                }
            }
        }
    }

    public void OnPointerEnter()
    {
        showPlayerUI = true;
        startShowTime = Time.time;
        // The current alpha is captured so that interrupting a fade continues from where it was
        // instead of jumping.
        curAlpha = canvasGroup.alpha;
    }

    public void OnPointerExit()
    {
        showPlayerUI = false;
        startShowTime = Time.time;
        curAlpha = canvasGroup.alpha;
    }

    /// <summary>
    /// Replaces every clip with this single file, but leaves playList and the list UI untouched.
    /// </summary>
    public void SetContent(string filePath)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            return;
        musicPlayer.musicClips.Clear();
        MusicPlayer.MusicClip item = new MusicPlayer.MusicClip();
        item.url = filePath;
        item.name = Path.GetFileNameWithoutExtension(filePath);
        item.type = MusicPlayer.MusicClip.Type.URL;
        musicPlayer.musicClips.Add(item);
    }

    /// <summary>
    /// 开始播放音乐
    /// </summary>
    public void StartPlay()
    {     
        StartCoroutine(Play(2));       
    }
    IEnumerator Play(float delay)
    {
        yield return new WaitForSeconds(delay);
        musicPlayer.PlayAudioClip();
    }

    /// <summary>
    /// 删除指定索引的播放列表中的曲目
    /// </summary>
    /// <param name="index"></param>
    public void DeletePlaylistItem(int index)
    {
        // Out-of-range indexes, including the -1 returned by GetPlaylistIndex for a path that is
        // not listed, are ignored.
        if (index < 0 || index>playList.Count-1)
            return;
        
        playList.RemoveAt(index);
        musicPlayer.RemoveItem(index);
    }

    /// <summary>
    /// 返回当前正在播放音频的路径
    /// </summary>
    /// <returns></returns>
    public string GetCurPlayingClipPath()
    {
        string path = "";
        if(musicPlayer.IsPlaying && musicPlayer.currentClipIndex >=0 && musicPlayer.currentClipIndex < musicPlayer.musicClips.Count)
        {
            path = musicPlayer.musicClips[musicPlayer.currentClipIndex].url;
        }

        return path;
    }

    /// <summary>
    /// 添加一个自定义音频到播放列表
    /// </summary>
    /// <param name="clipPath"></param>
    public void AddPlaylistItem(string clipPath)
    {
        // Duplicates are rejected, so each path appears at most once in the list.
        if (playList.Contains(clipPath))
            return;
        MusicPlayer.MusicClip clip = new MusicPlayer.MusicClip();
        if (clipPath.Contains(":"))
        {
            if (!File.Exists(clipPath))
                return;
            clip.type = MusicPlayer.MusicClip.Type.URL;
            clip.name = Path.GetFileNameWithoutExtension(clipPath);
        }
        else
        {
            clip.type = MusicPlayer.MusicClip.Type.BUILT_IN;
            clip.name = clipPath.Substring(clipPath.LastIndexOf("\\") + 1);
        }

        clip.url = clipPath;
        musicPlayer.musicClips.Add(clip);

        // The UI item goes in at playList.Count before the path is appended, so its index matches
        // the path's final position.
        musicPlayer.playList.AddNewItem(clip, playList.Count);

        playList.Add(clipPath);
    }

    /// <summary>
    /// 返回播放列表中指定音频索引
    /// </summary>
    /// <param name="clipPath"></param>
    /// <returns></returns>
    public int GetPlaylistIndex(string clipPath)
    {
        return playList.IndexOf(clipPath);
    }
    public void PlayMusic(string clipPath)
    {
        if(!playList.Contains(clipPath))
        {
            AddPlaylistItem(clipPath);
        }
        int index = GetPlaylistIndex(clipPath);
        // GetItem may return null, for example when AddPlaylistItem refused a missing local file,
        // and then nothing plays.
        PlayListItem item = musicPlayer.playList.GetItem(index);
        if(item != null)
        {
            item.OnClickPlay();
        }
    }
    /// <summary>
    /// 浏览本地文件点击事件
    /// </summary>
    public void OnClickAddLocalFile()
    {
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Audios", new string[] { ".mp3", ".ogg", ".wav", ".flac" }));
        FileBrowser.SetDefaultFilter(".mp3");
        StartCoroutine(ShowLoadDialogCoroutine());
    }
    IEnumerator ShowLoadDialogCoroutine()
    {
        // Show a load file dialog and wait for a response from user
        // Load files only, Allow multiple selection: true
        // Initial path: default, Initial filename: empty
        // Title: "Load Music", Submit button text: "Load"
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, true, null, null, "Load Music", "Load");

        // Dialog is closed
        // Print whether the user has selected some files or cancelled the operation (FileBrowser.Success)
        Debug.Log(FileBrowser.Success);
        if (FileBrowser.Success)
        {
            // Print paths of the selected files (FileBrowser.Result) (null, if FileBrowser.Success is false)
            for (int i = 0; i < FileBrowser.Result.Length; i++)
            {
                Debug.Log(FileBrowser.Result[i]);
                AddPlaylistItem(FileBrowser.Result[i]);
            }

            // 成就提示
            SteamAchievement.Instance?.UnlockAchievement("ACH_Import_Music");
        }
    }
    /// <summary>
    /// Persists the list, the current url and the play mode for Awake to restore next time.
    /// </summary>
    void OnApplicationQuit()
    {
        ES3.Save(playListKey, playList, dataFile);
        ES3.Save(curPlayingKey, musicPlayer.GetCurPlayingUrl(), dataFile);
        ES3.Save(playModeKey, musicPlayer.GetPlayMode(), dataFile);
    }

    public void Pause()
    {
        musicPlayer.PauseAudioClip();
    }
    public void Play()
    {
        musicPlayer.PlayAudioClip();
    }
    public void ClearPlaylist()
    {
        playList.Clear();
        musicPlayer.ClearAllItems();
    }

    /// <summary>
    /// 隐藏播放器UI
    /// </summary>
    /// <param name="hidePlayer"></param>
    public void SetAutoHidePlayer(bool hidePlayer)
    {
        autoHidePlayer = hidePlayer;
        // Turning auto-hide off also sets the UI to shown, so Update fades it back in.
        showPlayerUI = !hidePlayer;
    }
}
