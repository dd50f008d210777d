/*
 * Produces transfer status text for one-way bindings: a null value shows the localized "Ready"
 * string, and otherwise the converter parameter picks the model's upload or download text. Two
 * private helpers format byte counts and seconds with localized or fixed unit labels.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Common
{
    internal class StatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var myStatusModel = value as StatusDataModel;

            if (value == null) return SettingsViewModel.GetLanguageResource("Ready");

            // Past the null check the parameter must be set, and any text other than "up" yields
            // the download string.
            string option = parameter.ToString();

            if(option == "up")
            {
                return myStatusModel.Uploadstr;
            }
            else
            {
                return myStatusModel.Downloadstr;
            }
        }

        private static String CalcBytes(ulong bytes)
        {
            var count = (decimal) bytes;
            ulong place = 1024;
            // Units switch at half of the next one: 700 bytes becomes 700/1024 = 0.68 plus the
            // localized KB label.
            if (count < new decimal(512)) return count + SettingsViewModel.GetLanguageResource("B");
            if (count < 512*place) return String.Format("{0:0.00}", (count/place)) + SettingsViewModel.GetLanguageResource("KB");

            place = place*1024;
            if (count < 512*place) return String.Format("{0:0.00}", (count/place)) + SettingsViewModel.GetLanguageResource("MB");


            place = place*1024;
            if (count < 512*place) return String.Format("{0:0.00}", (count/place)) + SettingsViewModel.GetLanguageResource("GB");

            place *= 1024;
            return String.Format("{0:0.00}", (count/place)) + SettingsViewModel.GetLanguageResource("TB");
        }

        private static String CalcTimeLeft(ulong statusTime)
        {
            ulong time = statusTime;
            ulong s = time % 60;
            // Example: 3725 seconds gives s = 5, m = 62, h = 1, then m = 2, printed as "1h 2m 5s".
            // Once hours appear, minutes print even when they are zero.
            ulong m = time/60;
            ulong h = m / 60;
            m = m % 60;
            if(h > 0)
                return String.Format("{0}h {1}m {2}s", h, m, s);
            if(m > 0)
                return String.Format("{0}m {1}s", m, s);

            return String.Format("{0}s", s);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
