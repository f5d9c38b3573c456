/*
 * Drives the program through a Session's text commands (wait, call, pick, cancel, set, show, quit)
 * and checks MusicControl's static play list, the AudioSource on Canvas/Player and the rows the UI
 * clones. A bracketed index picks one clone, so Rows + "[3]" is the fourth row. The built-in
 * tracks load as Rain, Cafe, Forest, Waves, and most assertions count on that order.
 */
using System;
using System.IO;
using System.Linq;
using MusicPlayerUI.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MusicTests
{
    const string Rows = "Canvas/Player/PlayList/Row(Clone)";
    const string Tracks = "Canvas/Library/Tracks/MusicItem(Clone)";

    /// <summary>A folder whose name holds a ':', as the scripts' local paths do, with two tracks.</summary>
    static string LocalFolder()
    {
        // The Guid keeps each test's files apart; both songs are copies of the built-in Rain.wav,
        // so One and Two differ only by file name.
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "music:" + Guid.NewGuid().ToString("N"))).FullName;
        foreach (string song in new[] { "One.wav", "Two.wav" })
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources/Music/Lofi/Rain.wav"), Path.Combine(folder, song));
        return folder;
    }

    static string Names() => string.Join(",", MusicControl.instance.musicPlayer.musicClips.Select(c => c.name));
    static AudioSource Player() => Host.Find("Canvas/Player").GetComponent<AudioSource>();
    /// <summary>
    /// Joins the sprite names of track i's AddList and Play buttons with a space; below, "Remove
    /// Stop" marks a track that is in the list and playing, and "Add Play" one that is not in the
    /// list.
    /// </summary>
    static string Track(Session game, int i) => game.Get<Image>($"{Tracks}[{i}]/AddList").sprite.name + " " + game.Get<Image>($"{Tracks}[{i}]/Play").sprite.name;

    [Fact]
    public void PlayListFillsFromTheLibrariesAndComesBackAfterQuit()
    {
        string folder = LocalFolder();
        Session game = new Session();
        game.Run("wait 0.2");
        Assert.Equal("Rain,Cafe,Forest,Waves", Names());
        Assert.Equal("Rain", game.Text(Rows + "[0]/Name"));
        Assert.Equal("Rain", Player().clip.name);
        // One becomes entry 4, row 3 (Waves) plays and the mode becomes Shuffle; with One.wav then
        // deleted from disk, the restart must drop it yet still restore the playing clip and the
        // mode.
        game.Run("call Canvas/Player OnClickAddLocalFile", $"pick {folder}/One.wav", $"call {Rows}[3] OnClickPlay", "call Canvas/Player SetPlayMode Shuffle");
        File.Delete(Path.Combine(folder, "One.wav"));

        game = game.Restart();
        game.Run("wait 0.2");
        Assert.Equal("Rain,Cafe,Forest,Waves", Names());
        Assert.DoesNotContain(folder + "/One.wav", MusicControl.playList);
        Assert.True(Player().isPlaying);
        Assert.Equal("Waves", Player().clip.name);
        Assert.Equal(PlayMode.Shuffle, MusicControl.instance.musicPlayer.GetPlayMode());
    }

    [Fact]
    public void PlayerPlaysPausesDeletesClearsImportsAndFades()
    {
        string folder = LocalFolder();
        Session game = new Session();
        game.Run("wait 0.2", "call Canvas/Player Pause");
        Assert.False(Player().isPlaying);
        game.Run("call Canvas/Player Play");
        Assert.True(Player().isPlaying);
        // With four tracks, 4 and -1 are out of range and change nothing; index 1 removes Cafe,
        // and Forest moves up to row 1.
        game.Run("call Canvas/Player DeletePlaylistItem 4", "call Canvas/Player DeletePlaylistItem -1", "call Canvas/Player DeletePlaylistItem 1");
        Assert.Equal("Rain,Forest,Waves", Names());
        Assert.Equal("Forest", game.Text(Rows + "[1]/Name"));

        // None.wav does not exist, so only One and Two are added; picking Two again adds no
        // duplicate and cancel adds nothing, leaving five entries.
        game.Run("call Canvas/Player OnClickAddLocalFile", $"pick {folder}/One.wav {folder}/Two.wav {folder}/None.wav");
        game.Run("call Canvas/Player OnClickAddLocalFile", $"pick {folder}/Two.wav", "call Canvas/Player OnClickAddLocalFile", "cancel");
        Assert.Equal("Rain,Forest,Waves,One,Two", Names());
        Assert.Equal(5, MusicControl.playList.Count);
        Assert.Contains("ACH_Import_Music", Host.Find("SteamAchievement").GetComponent<SteamAchievement>().unlocked);

        CanvasGroup group = game.Get<CanvasGroup>("Canvas/Player");
        // With HidePlayer on, the player is still fully shown 0.45 s after the pointer leaves, is
        // hidden by 0.75 s, and is fully shown again 0.25 s after the pointer returns.
        game.Run("set Canvas/Settings/HidePlayer true", "call Canvas/Player OnPointerEnter", "wait 0.25", "call Canvas/Player OnPointerExit", "wait 0.45");
        Assert.Equal(1, group.alpha);
        game.Run("wait 0.3");
        Assert.Equal(0, group.alpha);
        game.Run("call Canvas/Player OnPointerEnter", "wait 0.25");
        Assert.Equal(1, group.alpha);

        game.Run("call Canvas/Player ClearPlaylist");
        Assert.Empty(MusicControl.playList);
        Assert.Equal("", Names());
        Assert.False(Player().isPlaying);
    }

    [Fact]
    public void PlayListLoadsOnWhileTheUserImportsAndDeletes()
    {
        string folder = LocalFolder();
        Session game = new Session();
        // These commands run before the first wait, while the libraries still load: deleting row 0
        // removes Rain, One ends up after Waves, and the player starts on Cafe.
        game.Run("call Canvas/Player OnClickAddLocalFile", $"pick {folder}/One.wav", "call Canvas/Player DeletePlaylistItem 0", "wait 0.2");
        Assert.Equal("Cafe,Forest,Waves,One", Names());
        Assert.Equal("One", game.Text(Rows + "[3]/Name"));
        Assert.Equal("Cafe", Player().clip.name);
        Assert.True(Player().isPlaying);
    }

    [Fact]
    public void LibraryRowsFollowThePlayListAndThePlayer()
    {
        Session game = new Session();
        game.Run("wait 0.2");
        Assert.Equal("Lo-fi", game.Text("Canvas/Library/Libraries/LibraryItem(Clone)[0]/Name"));
        Assert.Equal("(130, 260)", ((RectTransform)Host.Find("Canvas/Library/Libraries/LibraryItem(Clone)[1]/Thumbnail").transform).sizeDelta.ToString());
        game.Run("call Canvas/Player DeletePlaylistItem 2", "call Canvas/Library/Libraries/LibraryItem(Clone)[1] OnClick");
        Assert.Equal("Nature", game.Text("Canvas/Library/LibName"));
        Assert.Equal(new[] { "Add Play", "Remove Play" }, new[] { Track(game, 0), Track(game, 1) });

        game.Run($"call {Tracks}[0] OnClickPlayBtn");
        Assert.Equal("Forest", Player().clip.name);
        Assert.Equal(new[] { "Remove Stop", "Remove Play" }, new[] { Track(game, 0), Track(game, 1) });
        game.Run($"call {Tracks}[1] OnClickPlayBtn");
        Assert.Equal(new[] { "Remove Play", "Remove Stop" }, new[] { Track(game, 0), Track(game, 1) });
        game.Run("call Canvas/Player Pause");
        Assert.Equal("Remove Play", Track(game, 1));
        game.Run($"call {Tracks}[1] OnClickAddListBtn", "call Canvas/Library PlayAll");
        Assert.Equal("Rain,Cafe,Forest,Waves", Names());
        Assert.Equal("Forest", Player().clip.name);
        Assert.Equal(new[] { "Remove Stop", "Remove Play" }, new[] { Track(game, 0), Track(game, 1) });
        game.Run("call Canvas/Player SetPlayMode Shuffle", $"call {Tracks}[1] OnClickPlayBtn", "call Canvas/Library PlayAll");
        Assert.Equal("Waves", Player().clip.name);

        // A library folder named Lo.Fi shows as Lo; its 520 by 300 thumbnail loads at half size,
        // 260 wide, and is laid out 260 by 150.
        string folder = LocalFolder() + "/Lo.Fi";
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(folder + "/Thumbnail.jpg", new Texture2D(520, 300).EncodeToJPG());
        game.Run($"call Canvas/Library/Libraries/LibraryItem(Clone)[0] SetInfo {folder}");
        Assert.Equal("Lo", game.Text("Canvas/Library/Libraries/LibraryItem(Clone)[0]/Name"));
        Assert.Equal(260, ImageLoader.LoadImageByIO(folder + "/Thumbnail.jpg").width);
        Assert.Equal("(260, 150)", ((RectTransform)Host.Find("Canvas/Library/Libraries/LibraryItem(Clone)[0]/Thumbnail").transform).sizeDelta.ToString());
    }

    [Fact]
    public void MusicBoxPlaysItsFileTwoSecondsLaterAndCloses()
    {
        string folder = LocalFolder();
        Session game = new Session();
        MusicBox box = Host.Find("MusicBox").GetComponent<MusicBox>();
        // Only the existing One.wav is played later; the missing file and the empty string set
        // after it leave it in place.
        game.Run($"call MusicBox SetContent {folder}/One.wav", $"call MusicBox SetContent {folder}/None.wav");
        box.SetContent("");
        // At 1.8 s the source is still silent and by 2.0 s it plays One.
        game.Run("call MusicBox StartPlay", "wait 1.8");
        AudioSource source = box.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        game.Run("wait 0.2");
        Assert.True(source.isPlaying);
        Assert.Equal("One", source.clip.name);
        // Close also removes the MusicBox object, so show finds nothing at its path.
        game.Run("call MusicBox Close");
        Assert.False(source.isPlaying);
        Assert.Contains("no object at MusicBox", game.Run("show MusicBox"));
    }
}
