// Stand-in for New UI Widgets' Calendar and CalendarDate: a 6 x 7 grid of clones of the cell
// template for the month shown, weeks starting on Monday.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIWidgets
{
    public class Calendar : MonoBehaviour
    {
        public CalendarDate CalendarDateTemplate;
        public UnityEvent<DateTime> OnDateChanged = new UnityEvent<DateTime>();
        DateTime date = DateTime.Today;
        DateTime dateDisplay = DateTime.Today;
        List<CalendarDate> cells = new List<CalendarDate>();

        /// <summary>The selected day; the month shown moves to it.</summary>
        public DateTime Date
        {
            get => date;
            set
            {
                date = value.Date;
                dateDisplay = date;
                UpdateCells(true);
            }
        }

        public DateTime DateDisplay
        {
            get => dateDisplay;
            set
            {
                dateDisplay = value.Date;
                UpdateCells(true);
            }
        }

        void Start()
        {
            CalendarDateTemplate.gameObject.SetActive(false);
            for (int i = 0; i < 42; i++)
            {
                CalendarDate cell = Instantiate(CalendarDateTemplate, CalendarDateTemplate.transform.parent);
                cell.Calendar = this;
                cell.gameObject.SetActive(true);
                cells.Add(cell);
            }
            UpdateCells(false);
        }

        void UpdateCells(bool notify)
        {
            DateTime first = new DateTime(dateDisplay.Year, dateDisplay.Month, 1);
            first = first.AddDays(-(((int)first.DayOfWeek + 6) % 7));
            for (int i = 0; i < cells.Count; i++) cells[i].SetDate(first.AddDays(i));
            foreach (CalendarDate cell in cells) cell.DateChanged();
            if (notify) OnDateChanged.Invoke(date);
        }

        public bool IsSameDay(DateTime a, DateTime b) => a.Date == b.Date;
        public bool IsSameMonth(DateTime a, DateTime b) => a.Year == b.Year && a.Month == b.Month;
        public bool IsWeekend(DateTime day) => day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
        /// <summary>No holidays are set.</summary>
        public bool IsHoliday(DateTime day) => false;
    }

    public class CalendarDate : MonoBehaviour
    {
        public Calendar Calendar;
        public DateTime CurrentDate;
        public Text DayAdapter;
        public Color DefaultColor = Color.black;
        public Color OtherMonth = Color.gray;

        public virtual void SetDate(DateTime currentDate)
        {
            CurrentDate = currentDate.Date;
            DayAdapter.text = CurrentDate.Day.ToString();
        }

        public virtual void DateChanged()
        {
            // Every cell takes DefaultColor, so OtherMonth is never applied here; the widget
            // colours days outside the month shown with OtherMonth.
            DayAdapter.color = DefaultColor;
        }
    }
}
