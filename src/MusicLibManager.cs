/*
 * Builds the music library browser: one card per default library taken from MusicControl, and,
 * when a card is chosen, a detail list of MusicItemUI rows for that library's clips. itemObj and
 * musicItemObj are templates hidden at start and cloned under their own parents, and the clones
 * are tracked in lists so they can be destroyed on rebuild. The manager also remembers the one row
 * shown as playing, so choosing another row reverts the previous row's button. Awake sets the
 * static instance that MusicItemUI rows call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TigerForge;

public class MusicLibManager : MonoBehaviour
{
    public GameObject itemObj;
    public RawImage preveiwImg;
    public GameObject musicItemObj;
    public Text txtLibName;

    List<GameObject> itemList = new List<GameObject>();
    List<GameObject> musicItemList = new List<GameObject>();
    Transform rootTrans;

    MusicItemUI curPlayingItem;
    public static MusicLibManager instance;
    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        rootTrans = itemObj.transform.parent;
        itemObj.SetActive(false);
        musicItemObj.SetActive(false);
        // Cards are created one per frame in a coroutine so that many libraries do not all load
        // within a single frame.
        StartCoroutine(UpdateLibItems());
    }

    IEnumerator UpdateLibItems()
    {
        foreach(var item in itemList)
        {
            Destroy(item);
        }
        itemList.Clear();
        foreach(MusicLibrary lib in MusicControl.instance.defaultLibraries)
        {
            GameObject obj = Instantiate<GameObject>(itemObj, rootTrans);
            obj.SetActive(true);
            itemList.Add(obj);
            LibraryItemUI itemUI = obj.GetComponent<LibraryItemUI>();
            itemUI.SetInfo(lib);
            yield return null;
        }
    }

    /// <summary>
    /// 更新音乐库详情列表
    /// </summary>
    /// <param name="libItemUI"></param>
    public void UpdateLibDetail(LibraryItemUI libItemUI)
    {
        foreach(var item in musicItemList )
        {
            Destroy(item);
        }
        musicItemList.Clear();

        txtLibName.text = libItemUI.txtName.text;
        preveiwImg.texture = libItemUI.imgThumbnail.texture;
        MusicLibrary libInfo = libItemUI.GetMusicLibInfo();
        Transform rootTrans = musicItemObj.transform.parent;
        // Only directories without a colon, that is built-in resource paths, get rows; a library
        // on a local drive path shows its name and thumbnail with an empty list.
        if(!libInfo.directory.Contains(":"))
        {
            foreach(string itemName in libInfo.audioName)
            {
                GameObject obj = Instantiate<GameObject>(musicItemObj, rootTrans);

                obj.SetActive(true);

                musicItemList.Add(obj);
                // Joined with a backslash so the path matches the entries MusicControl creates
                // for defaults and the membership checks succeed.
                string itemPath = libInfo.directory + "\\" + itemName;
                MusicItemUI itemUI = obj.GetComponent<MusicItemUI>();
                itemUI.SetPath(itemPath);
                itemUI.txtName.text = itemName;
            }
           
        }

        
    }

    /// <summary>
    /// 删除音乐项
    /// </summary>
    /// <param name="musicItem"></param>
    public void DeleteMusicItem(MusicItemUI musicItem)
    {
        // Removed from the list before destroying, since PlayAll reads musicItemList and indexes
        // its first entry.
        musicItemList.Remove(musicItem.gameObject);
        Destroy(musicItem.gameObject);
    }

    public void SetCurPlayingMusicItem(MusicItemUI musicItem)
    {
        // Passing the current row again keeps its stop sprite; passing null reverts the old row
        // and leaves no current row.
        if(curPlayingItem != null && curPlayingItem != musicItem)
        {
            curPlayingItem.StopPlay();
        }
        curPlayingItem = musicItem;
    }

    /// <summary>
    /// 音乐库详情里，这个按钮可以将本音乐包中的所有音乐添加到播放器播放列表，并自动播放第一首
    /// </summary>
    public void PlayAll()
    {
        if (musicItemList.Count <= 0)
            return;
        
        //添加到播放器列表
        bool alreadyPlaying = false;
        foreach (GameObject itemObj in musicItemList)
        {
            MusicItemUI itemUI = itemObj.GetComponent<MusicItemUI>();
            itemUI.AddToPlaylist();
            if (!alreadyPlaying)
            {
                // Once one row reports playing the flag stays true, so the first row is started
                // only when no row of this library is already playing.
                alreadyPlaying = itemUI.IsPlaying();
            }
        }

        //第一首
        if (!alreadyPlaying)
        {
            musicItemList[0].GetComponent<MusicItemUI>().OnClickPlayBtn();
        }
    }
}
