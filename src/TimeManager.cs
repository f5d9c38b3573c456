using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TigerForge;

/// <summary>
/// Runs a task's focus phase and then its rest phase, counting down on txt_time, and keeps one
/// ES3 record file per day with the focused task names and seconds.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public Text txt_time;

    TaskInfo curTask;
    float timeLeft;
    bool focusing;
    bool resting;

    public static TimeManager instance;

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!focusing && !resting)
            return;

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            if (focusing)
            {
                OnFocusEnd();
            }
            else
            {
                resting = false;
                if (curTask.endRestAlert)
                {
                    SoundManager.instance.PlayAlert();
                }
            }
        }
        txt_time.text = TimeSpan.FromSeconds(Math.Ceiling(timeLeft)).ToString(@"mm\:ss");
    }

    /// <summary>
    /// Starts the focus phase: task.focusLength minutes.
    /// </summary>
    public void StartTaskTimer(TaskInfo task)
    {
        curTask = task;
        timeLeft = task.focusLength * 60;
        focusing = true;
        resting = false;
        txt_time.text = TimeSpan.FromSeconds(timeLeft).ToString(@"mm\:ss");
    }

    public bool IsFocusing()
    {
        return focusing;
    }

    /// <summary>
    /// Records the task in today's file, emits FocusFinished, plays the alert when asked, then
    /// starts the rest phase.
    /// </summary>
    void OnFocusEnd()
    {
        focusing = false;
        string filePath = GetRecordFilePath(DateTime.Today);
        List<string> contentList = ES3.Load("focusContents", filePath, new List<string>());
        List<float> timeList = ES3.Load("focusTimes", filePath, new List<float>());
        contentList.Add(curTask.taskName);
        timeList.Add(curTask.focusLength * 60);
        ES3.Save("focusContents", contentList, filePath);
        ES3.Save("focusTimes", timeList, filePath);

        EventManager.EmitEvent("FocusFinished");
        if (curTask.endFocusAlert)
        {
            SoundManager.instance.PlayAlert();
        }

        timeLeft = curTask.restLength * 60;
        resting = true;
    }

    /// <summary>
    /// One record file per day, under the save folder.
    /// </summary>
    public string GetRecordFilePath(DateTime date)
    {
        return "Records/" + date.ToString("yyyy-MM-dd") + ".sav";
    }

    public bool IsFocusRecordExist(DateTime date)
    {
        return ES3.KeyExists("focusContents", GetRecordFilePath(date));
    }
}
