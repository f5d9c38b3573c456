/*
 * Drives the task editor panel: it fills in a default name and focus and rest lengths, lets the
 * user pick a date and time through cloned picker widgets and adjust the lengths with plus and
 * minus buttons, then packs the form into a TaskInfo and hands it to TimeManager to start the
 * timer. The panel hides itself on submit and cannot be shown or hidden while TimeManager reports
 * a focus in progress. It also listens for the FocusFinished event and pauses music through
 * MusicControl when the matching toggle is on.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using System;
using TigerForge;
/// <summary>
/// 任务管理类：创建任务、调用计时器
/// </summary>
public class TaskManager : MonoBehaviour
{
    public InputField if_taskName;
    public DatePicker datePicker;
    public Text txt_Date;
    public TimePicker timePicker;
    public Text txt_time;

    public Toggle tg_startTime;
    public Toggle tg_Now;
    public InputField if_FocusLength;
    public InputField if_RestLength;
    public Toggle tg_loopOnce;
    public Toggle tg_loopEveryWeek;
    public Toggle tg_startAlert;
    public Toggle tg_focusEndAlert;
    public Toggle tg_restEndAlert;
    public GameObject taskUI;
    public Toggle tg_pauseMusicOnFocusEnd;

    TimeSpan curSelectedTime;
    DateTime curSelectedDate;

    TaskInfo curTask;
    public static TaskManager instance;
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        taskUI.SetActive(true);
        if_taskName.SetTextWithoutNotify("Study");
        if_FocusLength.SetTextWithoutNotify(25.ToString());
        if_RestLength.SetTextWithoutNotify(10.ToString());

        // Paired with StopListening in OnDestroy so a destroyed manager is no longer called back.
        EventManager.StartListening("FocusFinished", OnFocusFinished);
    }
    private void OnDestroy()
    {
        EventManager.StopListening("FocusFinished", OnFocusFinished);
    }
    public void OnEnable()
    {
        // Runs each time the panel is enabled, so the date and time reset to now and earlier picks
        // are dropped.
        curSelectedDate = DateTime.Today;
        curSelectedTime = DateTime.Now.TimeOfDay;
        txt_time.text = DateTime.Now.ToShortTimeString();
        txt_Date.text = DateTime.Now.ToShortDateString();
    }
    public void ShowTimePiker()
    {
        // Each call shows a fresh clone of the picker, seeded with the last chosen time.
        timePicker.Clone().Show(curSelectedTime, this.OnTimeSelected, this.Canceled, null, null, null);
    }
    void OnTimeSelected(TimeSpan value)
    {
        curSelectedTime = value;
        txt_time.text = curSelectedTime.ToString(@"hh\:mm");
    }

    private void Canceled()
    {
        Debug.Log("canceled");
    }

    public void ShowDatePider()
    {
        // C# picks the OnTimeSelected overload taking DateTime here, the one that fits a date
        // result.
        datePicker.Clone().Show(curSelectedDate, this.OnTimeSelected, this.Canceled, null, null, null);

    }

    void OnTimeSelected(DateTime value)
    {
        curSelectedDate = value;
        txt_Date.text = curSelectedDate.ToShortDateString();
    }
    

    public void AddFocusMimute()
    {
        int length;
        // Text that does not parse gives 0, so pressing plus on "abc" shows 1; there is no upper
        // bound.
        int.TryParse(if_FocusLength.text, out length);
        length++;
        if_FocusLength.SetTextWithoutNotify(length.ToString());
    }

    public void SubFocusMimute()
    {
        int length;
        int.TryParse(if_FocusLength.text, out length);
        length--;
        // Minus never goes below 1: "1" stays "1", and text that does not parse also becomes 1.
        if (length < 1)
            length = 1;
        if_FocusLength.SetTextWithoutNotify(length.ToString());
    }
    public void AddRestMimute()
    {
        int length;
        int.TryParse(if_RestLength.text, out length);
        length++;
        if_RestLength.SetTextWithoutNotify(length.ToString());
    }
    public void SubRestMimute()
    {
        int length;
        int.TryParse(if_RestLength.text, out length);
        length--;
        if (length < 1)
            length = 1;
        if_RestLength.SetTextWithoutNotify(length.ToString());
    }

    /// <summary>
    /// 点击提交按钮
    /// </summary>
    public void OnClickSubmit()
    {
        curTask = new TaskInfo();
        curTask.taskName = if_taskName.text;
        // Text that does not parse counts as 0, as with the +/- buttons.
        int.TryParse(if_FocusLength.text, out curTask.focusLength);
        int.TryParse(if_RestLength.text, out curTask.restLength);
        curTask.endFocusAlert = tg_focusEndAlert.isOn;
        curTask.endRestAlert = tg_restEndAlert.isOn;
        this.gameObject.SetActive(false);

        //开启计时器
        TimeManager.instance.StartTaskTimer(curTask);
    }

    /// <summary>
    /// 任务编辑界面切换显示/隐藏
    /// </summary>
    /// <param name="isShow"></param>
    public void Show(bool isShow)
    {
        // While a focus period runs, the editor neither opens nor closes.
        if(TimeManager.instance.IsFocusing())
            return;
        this.gameObject.SetActive(isShow);
    }

    void OnFocusFinished()
    {
        if(tg_pauseMusicOnFocusEnd.isOn)
        {
            MusicControl.instance.Pause();
        }
    }
}

/// <summary>
/// 保存任务数据结构
/// </summary>
public class TaskInfo
{
    public string taskName;
    /// <summary>
    /// Filled from the form by OnClickSubmit; the two alert flags come from the end-of-focus and
    /// end-of-rest toggles.
    /// </summary>
    public int focusLength;
    public int restLength;
    public bool endFocusAlert;
    public bool endRestAlert;
}
