/*
 * Turns a UserArgs quota record into a "<used> of <total> used" line. Convert chooses the total
 * and passes each byte count to BytesFormat, which appends a number and a localized unit suffix to
 * one shared StringBuilder. Input that is not a UserArgs, or has a Quota of zero, yields an empty
 * string.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Common
{
    public class StorageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Locks on the converter instance, so calls through one shared instance run one at a
            // time.
            lock (this)
            {
                UserArgs user = value as UserArgs;
                StringBuilder text = new StringBuilder(256);
                if (user != null && (user.Quota != 0))
                {
                    BytesFormat(text, user.UsedQuota);
                    text.Append(" of ");
                    // The larger of FreeQuota and Quota is shown as the total; when they are
                    // equal, Quota is used.
                    switch (user.FreeQuota > user.Quota)
                    {
                        case true:
                            {
                                BytesFormat(text, user.FreeQuota);
                                break;
                            }

                        default:
                            {
                                BytesFormat(text, user.Quota);
                                break;
                            }
                    }

                    text.Append(" used");
                    return text.ToString();
                }

                return "";
            }
        }

        /// <summary>
        /// Divides by successive powers of 1024 until the size falls below the next threshold,
        /// stopping at TB. Example: 5,368,709,120 fails the 1024, 1024² and 1024³ checks, then
        /// passes the 1024⁴ check, giving 5,368,709,120 / 1024³ = "5" plus the GB suffix. Sizes
        /// under 1024 are appended unformatted, while larger ones use format, so 1536 becomes "1.5"
        /// plus the KB suffix, with the current culture's decimal separator.
        /// </summary>
        private static void BytesFormat(StringBuilder infoString, decimal size, string format = "{0:0.##}")
        {
            ulong kB = 1024uL;
            if (size < new decimal(1024))
            {
                infoString.Append(size.ToString() + SettingsViewModel.GetLanguageResource("B"));
                return;
            }

            if (size < kB * 1024)
            {
                infoString.Append(string.Format(format, size / kB) + SettingsViewModel.GetLanguageResource("KB"));
                return;
            }

            kB *= 1024;
            if (size < kB * 1024)
            {
                infoString.Append(string.Format(format, size / kB) + SettingsViewModel.GetLanguageResource("MB"));
                return;
            }

            kB *= 1024;
            if (size < kB * 1024)
            {
                infoString.Append(string.Format(format, size / kB) + SettingsViewModel.GetLanguageResource("GB"));
                return;
            }

            // Anything of 1024⁴ or more is shown in TB, however large.
            kB *= 1024;
            infoString.Append(string.Format(format, size / kB) + SettingsViewModel.GetLanguageResource("TB"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
