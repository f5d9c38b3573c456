// The scene that Unity's editor would hold, built in code: every script of src/ with its fields
// wired as the scripts read them and the controls' events wired to their handlers. Templates
// start inactive beside their clones.
using System;
using I2.Loc;
using MusicPlayerUI.Runtime;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Called by Host before Engine.Load; it creates every object, sets every field and adds every
/// listener in code.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Every node gets a RectTransform. A null parent makes the node a scene root.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Node(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A null name leaves the sprite null, which show prints as "sprite=none".
    /// </summary>
    static Image Icon(string name, Transform parent, string sprite = null)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = sprite == null ? null : Resources.Load<Sprite>("Images/" + sprite);
        return image;
    }

    /// <summary>
    /// The starting state is set without notifying, so no handler runs while the scene is being
    /// built.
    /// </summary>
    static Toggle Check(string name, Transform parent, bool on)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        toggle.SetIsOnWithoutNotify(on);
        return toggle;
    }

    /// <summary>
    /// Each manager is a root object named after its type, with a plain Transform and outside the
    /// canvas.
    /// </summary>
    static T Manager<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    public static void Build()
    {
        // Camera.main is found by this tag, and BgSpriteControl.UpdateBgSize reads its
        // orthographicSize.
        Camera mainCamera = new GameObject("MainCamera").AddComponent<Camera>();
        mainCamera.gameObject.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 0, -10);
        // The flower button below is placed at x=106, six units right of this camera.
        Camera uiCamera = new GameObject("UICamera").AddComponent<Camera>();
        uiCamera.transform.position = new Vector3(100, 0, -10);

        GameObject background = new GameObject("Background");
        // BgSpriteControl reads the renderer and keeps its sprite as the default in Awake, so the
        // renderer and sprite are set before the script is added.
        SpriteRenderer bgRenderer = background.AddComponent<SpriteRenderer>();
        bgRenderer.sprite = Resources.Load<Sprite>("Images/Background");
        BgSpriteControl bgSpriteControl = background.AddComponent<BgSpriteControl>();
        GameObject character = new GameObject("Character");
        character.transform.position = new Vector3(-3, -2, 0);
        GameObject flower = new GameObject("Flower");

        Manager<PetManager>();
        Manager<FurnitureManager>();
        Manager<CharacterManager>();
        Manager<SteamAchievement>();
        // SoundManager.Awake sets sfxSource.volume, so sfxSource must be assigned before Awake
        // runs.
        SoundManager sound = Manager<SoundManager>();
        sound.sfxSource = sound.gameObject.AddComponent<AudioSource>();
        sound.alertClip = Resources.Load<AudioClip>("Sounds/Alert");
        TimeManager timeManager = Manager<TimeManager>();
        MusicBox musicBox = Manager<MusicBox>();
        // The music player and its AudioSource sit on the music box's own object.
        musicBox.musicPlayer = musicBox.gameObject.AddComponent<MusicPlayer1>();
        musicBox.musicPlayer.audioSource = musicBox.gameObject.AddComponent<AudioSource>();

        Transform canvas = Node("Canvas", null).transform;
        // The countdown label starts at "00:00".
        timeManager.txt_time = Label("Timer", canvas, "00:00");

        // Flowers and the shop.
        DecorationManager decoration = Manager<DecorationManager>();
        decoration.uicam = uiCamera;
        decoration.characterTrans = character.transform;
        decoration.flowerTrans = flower.transform;
        // The Count label that holds the flower number is a child of this button.
        decoration.flowerBtnTans = Node("FlowerButton", canvas).transform;
        decoration.flowerBtnTans.position = new Vector3(106, 4, 0);
        decoration.txt_flower = Label("Count", decoration.flowerBtnTans);
        decoration.decorationUI = Node("Shop", canvas);
        Transform shop = decoration.decorationUI.transform;
        decoration.txt_shopFlower = Label("Balance", shop);
        decoration.petRootTrans = Node("Pets", shop).transform;
        decoration.furnitureRootTrans = Node("Furnitures", shop).transform;
        decoration.characterRootTrans = Node("Characters", shop).transform;
        // The shop item template stays inactive. Its Buy, InUse and Owned nodes are children that
        // can be switched on and off.
        ShopItem shopItem = Add<ShopItem>("ShopItem", shop);
        decoration.shopItemObj = shopItem.gameObject;
        shopItem.gameObject.SetActive(false);
        shopItem.img_icon = Icon("Icon", shopItem.transform);
        shopItem.txt_pirce = Label("Price", shopItem.transform);
        shopItem.buyObj = Node("Buy", shopItem.transform);
        shopItem.inUseObj = Node("InUse", shopItem.transform);
        shopItem.ownedObj = Node("Owned", shopItem.transform);

        // The task editor and its pickers.
        GameObject taskUI = Node("TaskUI", canvas);
        // The editor node is a child of TaskUI, and the manager keeps TaskUI as taskUI.
        TaskManager task = Add<TaskManager>("TaskEditor", taskUI.transform);
        task.taskUI = taskUI;
        Transform editor = task.transform;
        task.if_taskName = Add<InputField>("TaskName", editor);
        task.txt_Date = Label("Date", editor);
        task.txt_time = Label("Time", editor);
        task.if_FocusLength = Add<InputField>("FocusLength", editor);
        task.if_RestLength = Add<InputField>("RestLength", editor);
        task.tg_startTime = Check("StartTime", editor, false);
        task.tg_Now = Check("Now", editor, true);
        task.tg_loopOnce = Check("LoopOnce", editor, true);
        task.tg_loopEveryWeek = Check("LoopEveryWeek", editor, false);
        task.tg_startAlert = Check("StartAlert", editor, false);
        task.tg_focusEndAlert = Check("FocusEndAlert", editor, true);
        task.tg_restEndAlert = Check("RestEndAlert", editor, true);
        task.tg_pauseMusicOnFocusEnd = Check("PauseMusicOnFocusEnd", editor, true);
        // Both pickers start inactive, inside the editor.
        task.datePicker = Add<DatePicker>("DatePicker", editor);
        task.datePicker.gameObject.SetActive(false);
        task.timePicker = Add<TimePicker>("TimePicker", editor);
        task.timePicker.gameObject.SetActive(false);
        // This task item gets no fields set.
        Add<TaskItemUI>("TaskItem", taskUI.transform);

        // The calendar and the records.
        RecordUI record = Add<RecordUI>("Record", canvas);
        Calendar calendar = Add<Calendar>("Calendar", record.transform);
        // Choosing a date on the calendar, for example with "set .../Calendar 2024-03-05", calls
        // record.UpdateRecords.
        calendar.OnDateChanged.AddListener(record.UpdateRecords);
        ItemWeek week = Add<ItemWeek>("Week", calendar.transform);
        week.txt_Week = Label("Days", week.transform, "Mon Tue Wed Thu Fri Sat Sun");
        ItemDay day = Add<ItemDay>("Day", calendar.transform);
        day.gameObject.SetActive(false);
        // The day template stays inactive and is the calendar's template for its day cells.
        calendar.CalendarDateTemplate = day;
        day.recordUI = record;
        day.DayAdapter = Label("Number", day.transform);
        day.seletedMark = Node("Selected", day.transform);
        day.todayMark = Node("Today", day.transform);
        day.signMark = Node("Sign", day.transform);
        record.txt_recordDate = Label("Title", record.transform);
        // The record UI keeps the "Empty" label's GameObject, not its Text.
        record.textRecordInfo = Label("Empty", record.transform, "No focus record").gameObject;
        Transform records = Node("Rows", record.transform).transform;
        ItemRecord itemRecord = Add<ItemRecord>("ItemRecord", records);
        record.itemRecordObj = itemRecord.gameObject;
        itemRecord.gameObject.SetActive(false);
        itemRecord.txt_focusContent = Label("Task", itemRecord.transform);
        itemRecord.txt_focusTime = Label("Time", itemRecord.transform);

        // The music player, its play list and the libraries.
        GameObject player = Node("Player", canvas);
        // The player's CanvasGroup makes show print its alpha.
        player.AddComponent<CanvasGroup>();
        MusicPlayer musicPlayer = player.AddComponent<MusicPlayer>();
        musicPlayer.audioSource = player.AddComponent<AudioSource>();
        MusicControl musicControl = player.AddComponent<MusicControl>();
        musicControl.musicPlayer = musicPlayer;
        // There are two default libraries, each with a resource directory and two track names.
        musicControl.defaultLibraries = new[]
        {
            new MusicLibrary { libName = "Lo-fi", directory = "Music/Lofi", audioName = new[] { "Rain", "Cafe" } },
            new MusicLibrary { libName = "Nature", directory = "Music/Nature", audioName = new[] { "Forest", "Waves" } },
        };
        musicPlayer.playList = Add<PlayList>("PlayList", player.transform);
        // The play list points back to its player and starts hidden. Its Row template is inactive
        // too.
        musicPlayer.playList.player = musicPlayer;
        musicPlayer.playList.gameObject.SetActive(false);
        PlayListItem row = Add<PlayListItem>("Row", musicPlayer.playList.transform);
        row.gameObject.SetActive(false);
        row.txtName = Label("Name", row.transform);
        musicPlayer.playList.itemTemplate = row;

        MusicLibManager library = Add<MusicLibManager>("Library", canvas);
        Transform cards = Node("Libraries", library.transform).transform;
        LibraryItemUI card = Add<LibraryItemUI>("LibraryItem", cards);
        library.itemObj = card.gameObject;
        card.gameObject.SetActive(false);
        card.txtName = Label("Name", card.transform);
        card.imgThumbnail = Add<RawImage>("Thumbnail", card.transform);
        // This cast holds because Node gives every node a RectTransform.
        card.areaRect = (RectTransform)card.transform;
        library.txtLibName = Label("LibName", library.transform);
        library.preveiwImg = Add<RawImage>("Preview", library.transform);
        Transform tracks = Node("Tracks", library.transform).transform;
        MusicItemUI track = Add<MusicItemUI>("MusicItem", tracks);
        library.musicItemObj = track.gameObject;
        track.gameObject.SetActive(false);
        track.txtName = Label("Name", track.transform);
        track.imgPlayBtn = Icon("Play", track.transform, "Play");
        track.imgAddListBtn = Icon("AddList", track.transform, "Add");
        // Unlike the other two icons, the delete icon starts with no sprite.
        track.imgDeleteBtn = Icon("Delete", track.transform);
        track.playSprite = Resources.Load<Sprite>("Images/Play");
        track.stopSprite = Resources.Load<Sprite>("Images/Stop");
        track.addSprite = Resources.Load<Sprite>("Images/Add");
        track.removeSprite = Resources.Load<Sprite>("Images/Remove");

        // Settings.
        SettingsUI settings = Manager<SettingsUI>();
        // SettingsUI is a root manager, but its panel hangs under the canvas.
        settings.settingUi = Node("Settings", canvas);
        Transform panel = settings.settingUi.transform;
        settings.spr_bg = bgRenderer;
        settings.bgSpriteControl = bgSpriteControl;
        settings.defaultColor = new Color(0.78f, 0.86f, 0.78f);
        settings.slider_Alert = Add<Slider>("AlertVolume", panel);
        // Each settings control's change event has its handler added, so "set" on that control
        // reaches the handler.
        settings.slider_Alert.onValueChanged.AddListener(settings.OnAlertValueChanged);
        settings.dropdown_frameRate = Add<Dropdown>("FrameRate", panel);
        // The option indices are 0, 1 and 2, so "set .../FrameRate 1" selects "60".
        foreach (string rate in new[] { "30", "60", "90" }) settings.dropdown_frameRate.options.Add(new Dropdown.OptionData(rate));
        settings.dropdown_frameRate.onValueChanged.AddListener(settings.OnDropdownFrameRateValueChanged);
        settings.dropdown_resulution = Add<Dropdown>("Resolution", panel);
        // The resolution dropdown gets no options here.
        settings.dropdown_resulution.onValueChanged.AddListener(settings.OnDropdownResolutionValueChanged);
        settings.toggle_fullScreen = Check("FullScreen", panel, false);
        settings.toggle_fullScreen.onValueChanged.AddListener(settings.OnToggleFullScreenValueChanged);
        settings.dropdown_language = Add<Dropdown>("Language", panel);
        // The language options follow the order that LocalizationManager.GetAllLanguages returns.
        foreach (string language in LocalizationManager.GetAllLanguages()) settings.dropdown_language.options.Add(new Dropdown.OptionData(language));
        settings.dropdown_language.onValueChanged.AddListener(settings.OnDropdownLanguageValueChanged);
        settings.colorPicker = Add<ColorPicker>("ColorPicker", panel);
        settings.colorPicker.OnChange.AddListener(settings.OnColorChanged);
        settings.img_ColorBtn = Icon("ColorButton", panel);
        // The color button starts with the same default color that SettingsUI holds.
        settings.img_ColorBtn.color = settings.defaultColor;
        settings.toggle_HidePlayer = Check("HidePlayer", panel, false);
        settings.toggle_HidePlayer.onValueChanged.AddListener(settings.OnToggleHidePlayer);
    }
}
