/*
 * Turns a value whose text parses as an unsigned integer into a short size string such as 0.59K
 * for one-way bindings, passing the parsed count to BytesToString.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WpfpCloud.Common
{
    public class BytesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ulong byteCount;
            // A null value, before the data has loaded, shows no size.
            if (value == null) return "";
            if (parameter != null)
            {
                string option = parameter.ToString();
                // ulong.Parse throws on text that is not a non-negative whole number, so the bound
                // value must turn into plain digits.
                byteCount = ulong.Parse(value.ToString());
            }
            else
            {
                byteCount = ulong.Parse(value.ToString());
            }


            return BytesToString(byteCount);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static String BytesToString(ulong byteCount)
        {
            var count = (decimal) byteCount;
            ulong place = 1024;
            // Each unit takes over at half of itself: 511 bytes prints 511B, while 600 bytes
            // becomes 600/1024 = 0.5859, shown as 0.59K. Formatting uses the thread's current
            // culture, not the culture argument.
            if (count < new decimal(512)) return count + "B";
            if (count < 512*place) return String.Format("{0:0.00}", (count/place)) + "K";

            place = place*1024;
            if (count < 512*place) return String.Format("{0:0.00}", (count/place)) + "M";

            place = place*1024;
            if (count < 512*place) return String.Format("{0:0.00}", (count/place)) + "G";

            place *= 1024;
            return String.Format("{0:0.00}", (count/place)) + "T";
        }
    }
}
