/*
 * Calendar cell from UIWidgets that adds three marks: one for today, one for the selected date,
 * and one for days on which TimeManager holds a focus record. SetDate sets the today and record
 * marks whenever the cell gets its date, and DateChanged sets the selected mark and the
 * other-month colour.
 */
using System;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class ItemDay : CalendarDate
{
    public GameObject seletedMark;
    public GameObject todayMark;
    public GameObject signMark;


    public RecordUI recordUI;

    void Start()
    {
        // When this cell holds the calendar's selected date, raising OnDateChanged once at start
        // lets listeners show that date without a click.
        if (Calendar != null && Calendar.IsSameDay(Calendar.Date, CurrentDate))
        {
            Calendar.OnDateChanged.Invoke(Calendar.Date);
        }
    }

    public void SetIsToday(bool isToday)
    {
        todayMark.SetActive(isToday);
    }

    public void UpdateSelected(bool isSelected)
    {
        seletedMark.SetActive(isSelected);
    }

    public override void SetDate(DateTime currentDate)
    {
        base.SetDate(currentDate);
        // CurrentDate is read after base.SetDate, and it must carry no time of day to equal
        // DateTime.Now.Date.
        if (DateTime.Now.Date == CurrentDate)
        {
            SetIsToday(true);
        }
        else
        {
            SetIsToday(false);
        }

        if (TimeManager.instance.IsFocusRecordExist(CurrentDate))
        {
            signMark.SetActive(true);
        }
        else
        {
            signMark.SetActive(false);
        }
    }

    public override void DateChanged()
    {
        base.DateChanged();
        if (Calendar.IsSameDay(Calendar.Date, CurrentDate))
        {
            seletedMark.SetActive(true);
        }
        else
        {
            seletedMark.SetActive(false);
        }

        // Within the displayed month nothing is changed; the OtherMonth colour is set only for
        // weekend or holiday days outside that month.
        if (Calendar.IsSameMonth(Calendar.DateDisplay, CurrentDate))
        {
            if (!Calendar.IsWeekend(CurrentDate) && !Calendar.IsHoliday(CurrentDate))
            {
            }
        }
        else
        {
            if (Calendar.IsWeekend(CurrentDate) || Calendar.IsHoliday(CurrentDate))
            {
                DayAdapter.color = OtherMonth;
            }
        }
    }
}
