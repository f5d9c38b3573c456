/*
 * Tests the Canvas/Settings controls: each is set through a Session, its effect on the scene or on
 * Time, Screen, Application and LocalizationManager is checked, and a restart on the same save
 * folder must restore it. Some tests write an ES3 key directly before a restart to check that an
 * unknown saved value falls back to a default.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    const string Panel = "Canvas/Settings/";

    [Fact]
    public void AlertVolumeSetsTheAlertAndIsKept()
    {
        Session game = new Session();
        Assert.Equal(1, game.Get<Slider>(Panel + "AlertVolume").value);
        game.Run($"set {Panel}AlertVolume 0.3");
        Assert.Equal(0.3f, game.Get<AudioSource>("SoundManager").volume);
        game = game.Restart();
        Assert.Equal(0.3f, game.Get<Slider>(Panel + "AlertVolume").value);
        Assert.Equal(0.3f, game.Get<AudioSource>("SoundManager").volume);
    }

    [Fact]
    public void FrameRateIsSavedAndAnUnknownOneFallsBackTo30()
    {
        Session game = new Session();
        game.Run("wait 0.1");
        // Engine's frame length is one over Application.targetFrameRate, so a default of 30 reads
        // 1/30; dropdown index 1 makes it 60.
        Assert.Equal(1 / 30f, Time.deltaTime);
        game.Run($"set {Panel}FrameRate 1");
        Assert.Equal(1 / 60f, Time.deltaTime);
        game = game.Restart();
        Assert.Equal(1, game.Get<Dropdown>(Panel + "FrameRate").value);
        Assert.Equal(60, Application.targetFrameRate);
        // 45 matches no option, so after the restart the dropdown goes back to index 0 and the
        // rate to 30.
        ES3.Save("frameRate", 45);
        game = game.Restart();
        Assert.Equal(0, game.Get<Dropdown>(Panel + "FrameRate").value);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void ResolutionListsEachSizeOnceAndFullScreenTakesTheDisplays()
    {
        Session game = new Session();
        Dropdown resolution = game.Get<Dropdown>(Panel + "Resolution");
        // The list starts on 1280 x 720; choosing 2560 x 1080 grows the background's scale from
        // 9.26 to 12.35.
        Assert.Equal(new[] { "1280 x 720", "1920 x 1080", "2560 x 1080" }, resolution.options.ConvertAll(o => o.text));
        Assert.Equal(0, resolution.value);
        Transform background = Host.Find("Background").transform;
        Assert.Equal("(9.26, 9.26, 1)", background.localScale.ToString());
        game.Run($"set {Panel}Resolution 2");
        Assert.Equal((2560, 1080, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal("(12.35, 12.35, 1)", background.localScale.ToString());
        // Full screen takes 2560 x 1080 although 1280 x 720 was chosen just before.
        game.Run($"set {Panel}Resolution 0", $"set {Panel}FullScreen true");
        Assert.Equal((2560, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        game.Run($"set {Panel}FullScreen false");
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void LanguageIsSelectedSavedAndAnUnknownOneIgnored()
    {
        Session game = new Session();
        Assert.Equal(0, game.Get<Dropdown>(Panel + "Language").value);
        game.Run($"set {Panel}Language 1");
        // Index 1 is Chinese and the shop balance switches at once; a saved unknown language is
        // ignored and English comes back.
        Assert.Equal("当前：0", game.Text("Canvas/Shop/Balance"));
        game = game.Restart();
        Assert.Equal("Chinese", LocalizationManager.CurrentLanguage);
        Assert.Equal(1, game.Get<Dropdown>(Panel + "Language").value);
        ES3.Save("currentLanguage", "Klingon");
        game = game.Restart();
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal("Current: 0", game.Text("Canvas/Shop/Balance"));
    }

    [Fact]
    public void BackgroundColourIsOpaqueResetsAndIsSavedOnQuit()
    {
        Session game = new Session();
        game.Run($"set {Panel}ColorPicker #336699");
        Assert.Equal("#336699FF", game.Get<SpriteRenderer>("Background").color.ToString());
        Assert.Equal("#336699FF", game.Get<Image>(Panel + "ColorButton").color.ToString());
        SettingsUI settings = game.Get<SettingsUI>("SettingsUI");
        // The alpha of 40 is dropped: 10, 20, 30 shows as #0A141E with FF alpha, and the colour is
        // kept over a restart.
        settings.OnColorChanged(new Color32(10, 20, 30, 40));
        Assert.Equal("#0A141EFF", game.Get<SpriteRenderer>("Background").color.ToString());
        game = game.Restart();
        Assert.Equal("#0A141EFF", game.Get<SpriteRenderer>("Background").color.ToString());
        game.Run("call SettingsUI ResetBgColor");
        Assert.Equal("#C7DBC7FF", game.Get<SpriteRenderer>("Background").color.ToString());
        Assert.Equal("#C7DBC7FF", game.Get<Image>(Panel + "ColorButton").color.ToString());
    }

    [Fact]
    public void BackgroundImageCoversTheViewComesBackAndIsRemoved()
    {
        Session game = new Session();
        string image = Path.Combine(game.SaveDir, "wide.png");
        // JPEG bytes under a .png name still load, and a 400 by 100 image gets a scale of 10; a
        // file that is no image keeps the previous sprite.
        File.WriteAllBytes(image, new Texture2D(400, 100).EncodeToJPG());
        game.Run("call SettingsUI OnAddBg", "pick " + image);
        SpriteRenderer background = game.Get<SpriteRenderer>("Background");
        Assert.Equal("wide", background.sprite.name);
        Assert.Equal("(10, 10, 1)", background.transform.localScale.ToString());
        File.WriteAllText(Path.Combine(game.SaveDir, "broken.jpg"), "no image");
        game.Run("call SettingsUI OnAddBg", "pick " + Path.Combine(game.SaveDir, "broken.jpg"));
        Assert.Equal("wide", background.sprite.name);
        game = game.Restart();
        background = game.Get<SpriteRenderer>("Background");
        Assert.Equal("wide", background.sprite.name);
        game.Run("call SettingsUI OnRemoveBg");
        Assert.Equal("Background", background.sprite.name);
        game = game.Restart();
        Assert.Equal("Background", game.Get<SpriteRenderer>("Background").sprite.name);
    }

    [Fact]
    public void HidePlayerTurnsAutoHideOnAndIsAppliedAtStart()
    {
        Session game = new Session();
        // HidePlayer on makes the player's group transparent within a second, off makes it opaque
        // within 0.3 s, and the saved toggle hides it again after the restart.
        game.Run($"set {Panel}HidePlayer true", "wait 1");
        Assert.Equal(0, game.Get<CanvasGroup>("Canvas/Player").alpha);
        game.Run($"set {Panel}HidePlayer false", "wait 0.3");
        Assert.Equal(1, game.Get<CanvasGroup>("Canvas/Player").alpha);
        game.Run($"set {Panel}HidePlayer true");
        game = game.Restart();
        Assert.True(game.Get<Toggle>(Panel + "HidePlayer").isOn);
        game.Run("wait 1");
        Assert.Equal(0, game.Get<CanvasGroup>("Canvas/Player").alpha);
    }

    [Fact]
    public void QuitEndsTheProgramAfterEveryOnApplicationQuit()
    {
        Session game = new Session();
        // Quitting must have written the play list file and the HidePlayer key.
        game.Run("call SettingsUI QuitGame");
        Assert.True(game.Host.Ended);
        Assert.True(File.Exists(Path.Combine(game.SaveDir, "PlayList.json")));
        Assert.True(ES3.KeyExists("HidePlayer"));
    }
}
