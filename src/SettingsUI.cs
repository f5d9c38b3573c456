/*
 * Builds and applies the settings panel: SFX volume, frame rate, resolution and full screen,
 * language, background colour and auto-hiding of the player. Start fills each control from the
 * engine's current state or from values stored with ES3, using the without-notify setters so
 * loading does not fire the change handlers and write values back. The change handlers apply a
 * choice at once; frame rate and language are saved immediately, while background colour and the
 * hide-player toggle are written only in OnApplicationQuit. The chosen frame rate is also kept in
 * the public static frameRate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UIWidgets;

/// <summary>
/// 程序设置项处理
/// </summary>
public class SettingsUI : MonoBehaviour
{
    public GameObject settingUi;
    public Slider slider_Alert;
    public Dropdown dropdown_frameRate;
    public Dropdown dropdown_resulution;
    public Toggle toggle_fullScreen;
    public Dropdown dropdown_language;
    public SpriteRenderer spr_bg;
    public ColorPicker colorPicker;
    public Image img_ColorBtn;
    public Color defaultColor;

    public Toggle toggle_HidePlayer;

    public BgSpriteControl bgSpriteControl;

    Resolution[] resolutions;
    List<string> languages = new List<string>();
    public static int frameRate = 30;
    void Start()
    {
        settingUi.SetActive(false);

        slider_Alert.SetValueWithoutNotify(SoundManager.instance.SfxVolume);

        InitFrameRate();
        InitResolution();
        InitLanguage();

        colorPicker.gameObject.SetActive(false);

        // 自定义背景颜色
        try
        {
            // Both loads share one try block, so a failure reading the colour also skips the
            // hide-player setting and leaves the player's hiding mode as it was.
            img_ColorBtn.color = (ES3.Load<Color>("BackgroundColor", img_ColorBtn.color));

            // 是否自动隐藏播放器
            bool hidePlayer = ES3.Load<bool>("HidePlayer", false);
            toggle_HidePlayer.SetIsOnWithoutNotify(hidePlayer);
            MusicControl.instance.SetAutoHidePlayer(hidePlayer);
        }
        catch { }

        // Applied after the try block so the sprite and picker match the button even when loading
        // failed.
        spr_bg.color = img_ColorBtn.color;
        colorPicker.Color = img_ColorBtn.color;

    }
   
    /// <summary>
    /// 设置帧率
    /// </summary>
    void InitFrameRate()
    {
        try
        {
            frameRate = ES3.Load<int>("frameRate", 30);
        }
        catch
        {
          
        }
        // Only 30, 60 and 90 map to dropdown entries 0 to 2; any other stored value, such as 120,
        // is reset to 30 and shows entry 0.
        switch (frameRate)
        {
            case 30:dropdown_frameRate.SetValueWithoutNotify(0);break;
            case 60:dropdown_frameRate.SetValueWithoutNotify(1);break;
            case 90:dropdown_frameRate.SetValueWithoutNotify(2);break;
            default:
                frameRate = 30;
                dropdown_frameRate.SetValueWithoutNotify(0);
                break;
        }
        Application.targetFrameRate = frameRate;
    }

    /// <summary>
    /// 设置分辨率
    /// </summary>
    public void InitResolution()
    {      
        int width = Screen.width;
        int height = Screen.height;
        dropdown_resulution.ClearOptions();
        int i = 0;
        int m_CurrentResolutionIndex = 0;

        // Each mode is rebuilt with only width and height, so modes differing only in refresh rate
        // compare equal and Distinct keeps one; for example 1920 x 1080 at 60 Hz and at 144 Hz
        // give a single option.
        resolutions = Screen.resolutions
            .Select(resolution => new Resolution { width = resolution.width, height = resolution.height })
            .Distinct().ToArray();

        foreach (Resolution item in resolutions)
        {
            Dropdown.OptionData option = new Dropdown.OptionData();

            option.text = item.width + " x " + item.height;
            dropdown_resulution.options.Add(option);

            // If no listed size equals the current screen size, the selection stays at entry 0.
            if (item.width == width && item.height == height)
            {
                m_CurrentResolutionIndex = i;
            }
            i++;
        }

        dropdown_resulution.SetValueWithoutNotify(m_CurrentResolutionIndex);
        dropdown_resulution.RefreshShownValue();


        toggle_fullScreen.SetIsOnWithoutNotify(Screen.fullScreen);

    }

    /// <summary>
    /// 设置语言
    /// </summary>
    void InitLanguage()
    {
        if (LocalizationManager.Sources.Count == 0)
        {
            // Sources are refreshed only when none are loaded, before the language list is read
            // from them.
            LocalizationManager.UpdateSources();
        }
        languages = LocalizationManager.GetAllLanguages();

        string language;
        language = LocalizationManager.CurrentLanguage;
        try
        {
            if (ES3.KeyExists("currentLanguage"))
            {
                language = ES3.Load<string>("currentLanguage");
            }
        }
        catch { }

        // A saved language that the localization sources do not offer is ignored, and the current
        // language is kept and shown instead.
        if (LocalizationManager.HasLanguage(language))
        {
            LocalizationManager.CurrentLanguage = language;
        }
        else
        {
            language = LocalizationManager.CurrentLanguage;
        }
        dropdown_language.SetValueWithoutNotify(languages.IndexOf(language));
    }

    /// <summary>
    /// AlertSliderValueChangedEvent
    /// </summary>
    /// <param name="value"></param>
    public void OnAlertValueChanged(float value)
    {
        SoundManager.instance.SfxVolume = value;
    }
    
    /// <summary>
    ///  帧数改变选择事件
    /// </summary>
    /// <param name="index"></param>
    
    public void OnDropdownFrameRateValueChanged(int index)
    {
        // A local value hiding the static field; an index outside 0 to 2 falls back to 30.
        int frameRate = 30;
        switch (index)
        {
            case 0: frameRate = 30; break;
            case 1: frameRate = 60; break;
            case 2: frameRate = 90; break;
        }
        SettingsUI.frameRate = frameRate;
        Application.targetFrameRate = frameRate;
        ES3.Save<int>("frameRate", frameRate);
    }


    /// <summary>
    /// 分辨率选择事件
    /// </summary>
    /// <param name="index"></param>
    public void OnDropdownResolutionValueChanged(int index)
    {
        if (index >= Screen.resolutions.Length)
        {
            index = 0;
        }
        // Keeps the current full-screen state, then asks bgSpriteControl to refit the background
        // to the new size.
        Screen.SetResolution(resolutions[index].width, resolutions[index].height, Screen.fullScreen);
        bgSpriteControl.UpdateBgSize();
    }

    public void OnToggleFullScreenValueChanged(bool value)
    {
        if(value)
        {
            // Turning full screen on uses Screen.currentResolution, the display's current mode,
            // not the dropdown choice; turning it off only clears the flag and keeps the size.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, value);
            bgSpriteControl.UpdateBgSize();
        }else
        {
            Screen.fullScreen = value;
        }     
    }
    
    /// <summary>
    /// 语言选择事件
    /// </summary>
    /// <param name="index"></param>
    public void OnDropdownLanguageValueChanged(int index)
    {
        if (index >= languages.Count)
            return;
        LocalizationManager.CurrentLanguage = languages[index];
        ES3.Save<string>("currentLanguage", languages[index]);
    }

    /// <summary>
    /// 点击按钮拾色
    /// </summary>
    public void OnClickPickColor()
    {
        colorPicker.gameObject.SetActive(true);
    }

    /// <summary>
    /// 拾色器颜色改变事件
    /// </summary>
    /// <param name="color"></param>
    public void OnColorChanged(Color32 color)
    {
        // The picker's alpha is overwritten so the background and the button colour stay fully
        // opaque.
        color.a = 255;
        spr_bg.color = color;
        img_ColorBtn.color = color;
    }

    /// <summary>
    /// 重置背景色
    /// </summary>
    public void ResetBgColor()
    {
        // Neither a reset nor a picker change is saved here; the colour is stored from
        // img_ColorBtn on quit.
        img_ColorBtn.color = defaultColor;
        spr_bg.color = defaultColor;
    }

    /// <summary>
    /// 播放器设置界面“总是自动隐藏播放器”Toggle事件
    /// </summary>
    /// <param name="value"></param>
    public void OnToggleHidePlayer(bool value)
    {
        MusicControl.instance.SetAutoHidePlayer(value);
    }

    

    /// <summary>
    /// 背景设置界面，添加按钮点击事件
    /// </summary>
    public void OnAddBg()
    {
        bgSpriteControl.AddBg();
    }
    
    /// <summary>
    /// 背景设置界面，移除按钮点击事件
    /// </summary>
    public void OnRemoveBg()
    {
        bgSpriteControl.RemoveBg();
    }

    /// <summary>
    /// 点击“退出”按钮
    /// </summary>
    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// 获取设置中的分辨率
    /// </summary>
    /// <returns></returns>
    public static List<Resolution> GetResolutions()
    {
        // Returns one Resolution per distinct width and height; when a size appears in several
        // modes, the refresh rate kept is that of the last such mode in Screen.resolutions, so 60
        // then 144 gives 144. The order follows the hash set.
        var uniqueResolutions = new HashSet<System.Tuple<int, int>>();
        var resolutionScreens = Screen.resolutions;
        var map = new Dictionary<System.Tuple<int, int>, int>();
        for (int i = 0; i < resolutionScreens.GetLength(0); i++)
        {
            var t = new System.Tuple<int, int>(resolutionScreens[i].width, resolutionScreens[i].height);
            uniqueResolutions.Add(t);
            if (!map.ContainsKey(t))
            {
                map.Add(t, resolutionScreens[i].refreshRate);
            }
            else
            {
                map[t] = resolutionScreens[i].refreshRate;
            }
        }

        List<Resolution> res = new List<Resolution>(uniqueResolutions.Count);
        foreach (var resolution in uniqueResolutions)
        {
            Resolution mRes = new Resolution();
            mRes.width = resolution.Item1;
            mRes.height = resolution.Item2;
            int refreshRate;
            if (map.TryGetValue(resolution, out refreshRate))
            {
                mRes.refreshRate = refreshRate;
            }
            res.Add(mRes);
        }
        return res;

    }
    /// <summary>
    /// 程序结束保存配置
    /// </summary>
    private void OnApplicationQuit()
    {
        // img_ColorBtn holds the background value to store, since every colour change and reset
        // updates it together with spr_bg.
        ES3.Save<Color>("BackgroundColor", img_ColorBtn.color);

        ES3.Save<bool>("HidePlayer", toggle_HidePlayer.isOn);
    }

}
