/*
 * Formats a seconds count, given as a value whose text parses as an unsigned integer, into hours,
 * minutes and seconds text for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.Models;

namespace WpfpCloud.Common
{
    public class StatusToTimeLeftConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ulong statusTime = UInt64.Parse(value.ToString());
            ulong time = statusTime;
            ulong s = time % 60;
            ulong m = time / 60;
            ulong h = m / 60;
            m = m % 60;
            // Only the largest nonzero unit and those below it print: 125 seconds gives m = 2, s =
            // 5, shown as "2m 5s".
            if (h > 0)
                return String.Format("{0}h {1}m {2}s", h, m, s);
            if (m > 0)
                return String.Format("{0}m {1}s", m, s);

            return String.Format("{0}s", s);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
