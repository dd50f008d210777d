/*
 * Links tab selection to an integer: Convert reports whether the tab named by the binding
 * parameter matches the selected value in value, and ConvertBack turns a checked tab back into its
 * parameter. Choosing the tab whose parameter is 7 also starts a link refresh.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Common
{
    public class TabToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            lock (this)
            {
                // Both strings must parse as integers, or int.Parse throws. Example: value 23 with
                // parameter 2 matches through 23 / 10 == 2, and value 1 with parameter 10 matches
                // through the first special case.
                int tab = int.Parse(parameter.ToString());
                int val = int.Parse(value.ToString());
                if (val == tab)
                {
                    return true;
                }

                if (val == 1 && tab == 10)
                {
                    return true;
                }

                if (val == 2 && tab == 20)
                {
                    return true;
                }

                if (val == 3 && tab == 30)
                {
                    return true;
                }

                if (val > 9 && tab == (val / 10))
                {
                    return true;
                }

                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                // Choosing the tab whose parameter is 7 refreshes shared links.
                if (parameter.ToString() == "7")
                {
                    RefreshSharedLinks();
                }

                return parameter;
            }

            // An unchecked tab yields -1 instead of its parameter.
            return -1;
        }

        /// <summary>
        /// ConvertBack does not wait for this method, and LoadLinks runs only after RefreshLinks
        /// has finished.
        /// </summary>
        private static async void RefreshSharedLinks()
        {
            await SyncWrapper.Instance.RefreshLinks();
            NotifyIconViewModel.AppVM.SharesVM.LoadLinks();
        }
    }
}
