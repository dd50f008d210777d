/*
 * Shows the user's used quota from a UserArgs value as readable size text with a localized unit,
 * and shows nothing for anything that is not UserArgs. Units here switch at a full 1024 of the
 * smaller one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Common
{
    public class UsedQuotaToFreaSpaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var myUserArgs = value as UserArgs;

            if (myUserArgs == null) return "";

            return BytesToString(myUserArgs.UsedQuota);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static String BytesToString(ulong byteCount)
        {
            var count = (decimal)byteCount;
            ulong place = 1024;
            // The 0.## format drops trailing zeros: 1536 bytes gives 1.5 KB, and 1048576 fails the
            // 1024 × 1024 test, so it prints as 1 MB. A space separates the number from the unit.
            if (count < new decimal(1024)) return count + " " + SettingsViewModel.GetLanguageResource("B");
            if (count < 1024 * place) return String.Format("{0:0.##}", (count / place)) + " " + SettingsViewModel.GetLanguageResource("KB");

            place = place * 1024;
            if (count < 1024 * place) return String.Format("{0:0.##}", (count / place)) + " " + SettingsViewModel.GetLanguageResource("MB");

            place = place * 1024;
            if (count < 1024 * place) return String.Format("{0:0.##}", (count / place)) + " " + SettingsViewModel.GetLanguageResource("GB");

            place *= 1024;
            return String.Format("{0:0.##}", (count / place)) + " " + SettingsViewModel.GetLanguageResource("TB");
        }
    }
}
