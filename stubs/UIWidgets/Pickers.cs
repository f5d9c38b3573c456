// Stand-in for New UI Widgets' DatePicker, TimePicker and ColorPicker. A picker's clone is a
// dialog that stays open until the host's pick or cancel answers it.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
    public abstract class Picker : MonoBehaviour
    {
        /// <summary>The open dialog, which the host answers.</summary>
        public static Picker Opened;
        public abstract void Pick(string value);
        public abstract void Cancel();
    }

    public abstract class Picker<TValue, TPicker> : Picker where TPicker : Picker<TValue, TPicker>
    {
        public TValue Value;
        Action<TValue> onSelect;
        Action onCancel;

        public TPicker Clone() => Instantiate((TPicker)this, transform.parent);

        /// <summary>The options after onCancel are the widget's own; the stand-in ignores them.</summary>
        public void Show(TValue value, Action<TValue> onSelect, Action onCancel, params object[] options)
        {
            Value = value;
            this.onSelect = onSelect;
            this.onCancel = onCancel;
            gameObject.SetActive(true);
            Opened = this;
        }

        protected void Select(TValue value)
        {
            Close();
            onSelect?.Invoke(value);
        }

        public override void Cancel()
        {
            Close();
            onCancel?.Invoke();
        }

        void Close()
        {
            Opened = null;
            Destroy(gameObject);
        }
    }

    public class DatePicker : Picker<DateTime, DatePicker>
    {
        public override void Pick(string value) => Select(DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
    }

    public class TimePicker : Picker<TimeSpan, TimePicker>
    {
        public override void Pick(string value) => Select(TimeSpan.ParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture));
    }

    public class ColorPicker : MonoBehaviour
    {
        Color32 color;
        public UnityEvent<Color32> OnChange = new UnityEvent<Color32>();

        public Color32 Color
        {
            get => color;
            set
            {
                color = value;
                OnChange.Invoke(value);
            }
        }
    }
}
