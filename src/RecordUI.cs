/*
 * Lists focus records for a chosen day, week or month, adding up time per task text across daily
 * ES3 files. UpdateRecords clears the old rows, lets the aggregator for recordType fill two
 * parallel lists (texts and summed seconds), then clones one ItemRecord row per text, or shows
 * textRecordInfo when nothing was found. SetRecordType and language changes rebuild from the last
 * date passed in, which is kept in curSelectedDate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using System;
using I2.Loc;

public class RecordUI : MonoBehaviour
{
    public GameObject itemRecordObj;
    public GameObject textRecordInfo;
    public Text txt_recordDate;
    List<GameObject> itemRecordList = new List<GameObject>();
    /// <summary>
    /// Parallel to allTimeList: index i holds a distinct task text and its summed seconds.
    /// </summary>
    List<string> allContentList = new List<string>();
    List<float> allTimeList = new List<float>();

    RecordType recordType;
    DateTime curSelectedDate;

    void Start()
    {
        itemRecordObj.SetActive(false);
        txt_recordDate.text = "";

        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
    }

    private void OnDestroy()
    {
        // Unsubscribe so the static event keeps no destroyed panel.
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }

    void OnLocalizeEvent()
    {
        // Rebuilds both the rows and the range label, because the label text is translated.
        UpdateRecords(curSelectedDate);
    }

    public void UpdateRecords(DateTime date)
    {
        curSelectedDate = date;

        foreach (GameObject g in itemRecordList)
        {
            // Rows are destroyed and the list cleared first, so a rebuild never adds rows to the
            // old ones.
            Destroy(g);
        }
        itemRecordList.Clear();
        textRecordInfo.SetActive(false);

        // Clones go under the template's parent so they appear in the same layout.
        Transform parentTrans = itemRecordObj.transform.parent;
        switch (recordType)
        {
            case RecordType.Day:
                UpdateDayRecords(date);
                break;
            case RecordType.Week:
                UpdateWeekRecords(date);
                break;
            case RecordType.Month:
                UpdateMonthRecords(date);
                break;
        }

        if (allContentList.Count <= 0)
        {
            textRecordInfo.SetActive(true);
            return;
        }

        for (int i = 0; i < allContentList.Count; i++)
        {
            GameObject itemRecord = Instantiate(itemRecordObj, parentTrans);
            itemRecord.SetActive(true);
            itemRecordList.Add(itemRecord);

            ItemRecord itemRecordSc = itemRecord.GetComponent<ItemRecord>();
            itemRecordSc.SetFocusContent(allContentList[i]);
            // A text with no time entry is shown as 0 minutes.
            if (i >= allTimeList.Count)
            {
                itemRecordSc.SetFocusTime(0);
            }
            else
            {
                itemRecordSc.SetFocusTime(allTimeList[i]);
            }
        }
    }

    public void SetRecordType(int type)
    {
        // The int comes from UI events and is cast directly; the list is rebuilt only when the
        // type really changes.
        RecordType newType = (RecordType)type;
        if (recordType != newType)
        {
            recordType = newType;
            UpdateRecords(curSelectedDate);
        }
    }

    void UpdateDayRecords(DateTime date)
    {
        allContentList.Clear();
        allTimeList.Clear();

        string filePath = TimeManager.instance.GetRecordFilePath(date);
        try
        {
            // Missing keys give empty lists, and an exception from a file is swallowed, so a bad
            // day file only shows no records.
            List<string> contentList = ES3.Load<List<string>>("focusContents", filePath, new List<string>());
            List<float> timeList = ES3.Load<List<float>>("focusTimes", filePath, new List<float>());

            // Equal texts are merged. Example: texts Read, Code, Read with times 600, 300, 1200
            // give Read 1800 and Code 300.
            for (int i = 0; i < contentList.Count; i++)
            {
                if (!allContentList.Contains(contentList[i]))
                {
                    allContentList.Add(contentList[i]);
                    allTimeList.Add(0);
                }

                int index = allContentList.IndexOf(contentList[i]);
                if (index < allTimeList.Count)
                {
                    // A text without a matching time entry adds nothing to its total.
                    if (i < timeList.Count)
                        allTimeList[index] += timeList[i];
                }
            }
        }
        catch
        {
        }
        string str;
        LocalizationManager.TryGetTranslation("Day record", out str);
        // Label is the translated title plus the month and day in MM.dd form.
        txt_recordDate.text = str + "(" + date.ToString("MM.dd") + ")";
    }

    /// <summary>
    /// Adds up the seven daily files of the Monday-to-Sunday week that contains the date.
    /// </summary>
    void UpdateWeekRecords(DateTime date)
    {
        allContentList.Clear();
        allTimeList.Clear();
        // 获取给定日期是一周中的第几天
        int dayOfWeek = (int)date.DayOfWeek;
        if (dayOfWeek == 0)
        {
            // DayOfWeek gives 0 for Sunday, so it is turned into 7 to make Sunday the last day.
            dayOfWeek = 7;
        }

        // 计算本周第一天的日期
        DateTime firstDayOfTheWeek = date.AddDays(1 - dayOfWeek);
        for (int i = 0; i < 7; i++)
        {
            DateTime newDate = firstDayOfTheWeek.AddDays(i);
            string filePath = TimeManager.instance.GetRecordFilePath(newDate);
            try
            {
                // Loading and merging work as in UpdateDayRecords, but totals run across all seven
                // days.
                List<string> contentList = ES3.Load<List<string>>("focusContents", filePath, new List<string>());
                List<float> timeList = ES3.Load<List<float>>("focusTimes", filePath, new List<float>());

                for (int j = 0; j < contentList.Count; j++)
                {
                    if (!allContentList.Contains(contentList[j]))
                    {
                        allContentList.Add(contentList[j]);
                        allTimeList.Add(0);
                    }

                    int index = allContentList.IndexOf(contentList[j]);
                    if (index < allTimeList.Count)
                    {
                        if (j < timeList.Count)
                            allTimeList[index] += timeList[j];
                    }
                }
            }
            catch
            {
            }
        }

        string str;
        LocalizationManager.TryGetTranslation("Week records", out str);
        // Shows the range from Monday to Sunday in MM.dd form.
        txt_recordDate.text = str + "(" + firstDayOfTheWeek.ToString("MM.dd") + "~" + firstDayOfTheWeek.AddDays(6).ToString("MM.dd") + ")";
    }

    void UpdateMonthRecords(DateTime date)
    {
        allContentList.Clear();
        allTimeList.Clear();

        // 计算这个月的第一天
        DateTime firstDayOfMonth = date.AddDays(-date.Day + 1);

        // 计算这个月的天数
        int daysInMonth = System.DateTime.DaysInMonth(date.Year, date.Month);

        // One file per day of the month; in a leap-year February DaysInMonth gives 29.
        for (int i = 0; i < daysInMonth; i++)
        {
            DateTime newDate = firstDayOfMonth.AddDays(i);
            string filePath = TimeManager.instance.GetRecordFilePath(newDate);
            try
            {
                List<string> contentList = ES3.Load<List<string>>("focusContents", filePath, new List<string>());
                List<float> timeList = ES3.Load<List<float>>("focusTimes", filePath, new List<float>());

                for (int j = 0; j < contentList.Count; j++)
                {
                    if (!allContentList.Contains(contentList[j]))
                    {
                        allContentList.Add(contentList[j]);
                        allTimeList.Add(0);
                    }

                    int index = allContentList.IndexOf(contentList[j]);
                    if (index < allTimeList.Count)
                    {
                        if (j < timeList.Count)
                            allTimeList[index] += timeList[j];
                    }
                }
            }
            catch
            {
            }
        }
        string str;
        LocalizationManager.TryGetTranslation("Month records", out str);
        // The range ends on the month's last day, first day plus daysInMonth - 1.
        txt_recordDate.text = str + "(" + firstDayOfMonth.ToString("MM.dd") + "~" + firstDayOfMonth.AddDays(daysInMonth - 1).ToString("MM.dd") + ")";
    }
}
