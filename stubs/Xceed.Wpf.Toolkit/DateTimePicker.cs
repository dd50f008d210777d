// Stand-in for the Xceed WPF toolkit's DateTimePicker: WPF's DatePicker for the day plus a text
// box for the time ("HH:mm"), together editing Value, never earlier than Minimum.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, OnMinimumChanged));

        private readonly DatePicker datePicker = new DatePicker();
        private readonly TextBox timeBox = new TextBox { Width = 50, Margin = new Thickness(4, 0, 0, 0), VerticalContentAlignment = VerticalAlignment.Center };
        private bool showing;

        public DateTimePicker()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(datePicker);
            panel.Children.Add(timeBox);
            Content = panel;
            datePicker.SelectedDateChanged += (s, e) => ReadValue();
            timeBox.LostFocus += (s, e) => ReadValue();
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTime? Minimum
        {
            get { return (DateTime?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        private void ReadValue()
        {
            if (showing)
            {
                return;
            }
            if (datePicker.SelectedDate == null)
            {
                Value = null;
                return;
            }
            TimeSpan time;
            if (!TimeSpan.TryParse(timeBox.Text, CultureInfo.InvariantCulture, out time))
            {
                time = Value.HasValue ? Value.Value.TimeOfDay : TimeSpan.Zero;
            }
            Value = datePicker.SelectedDate.Value.Date + time;
            ShowValue();
        }

        private void ShowValue()
        {
            showing = true;
            datePicker.SelectedDate = Value?.Date;
            timeBox.Text = Value.HasValue ? Value.Value.ToString("HH:mm", CultureInfo.InvariantCulture) : string.Empty;
            showing = false;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DateTimePicker)d).ShowValue();
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            DateTime? minimum = ((DateTimePicker)d).Minimum;
            DateTime? date = (DateTime?)value;
            return date.HasValue && minimum.HasValue && date.Value < minimum.Value ? minimum : date;
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimePicker picker = (DateTimePicker)d;
            picker.datePicker.DisplayDateStart = picker.Minimum?.Date;
            picker.CoerceValue(ValueProperty);
        }
    }
}
