/*
 * Returns a resource path to a sync-direction image for a SyncMode value. The value is parsed from
 * its string form, so both the enum itself and its name are accepted.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.Helpers;

namespace WpfpCloud.Common
{
    public class SyncModeEnumToPictureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Enum.Parse throws for text that is not a SyncMode name or number, and a null value
            // throws on ToString.
            switch ((SyncMode)Enum.Parse(typeof(SyncMode), value.ToString()))
            {
                case SyncMode.ToLocal:
                    return "/briviTec;component/Resources/down24.png";
                case SyncMode.ToCloud:
                    return "/briviTec;component/Resources/up24.png";
                case SyncMode.TwoWay:
                    return "/briviTec;component/Resources/updown24.png";
                // Numeric values outside the listed members get the same image as TwoWay.
                default:
                    return "/briviTec;component/Resources/updown24.png";
            }
        }

        /// <summary>
        /// Returns 0 for every input rather than rebuilding a SyncMode.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0;
        }

    }
}
