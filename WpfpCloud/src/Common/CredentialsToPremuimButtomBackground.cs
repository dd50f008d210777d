/*
 * Picks the premium button's fill from the user's details. A null or non-UserArgs value still
 * yields green, business users or those above the quota limit get grey, and otherwise the green
 * comes in one of two shades chosen by the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using WpfpCloud.Models;

namespace WpfpCloud.Common
{
    /// <summary>
    /// Change the premium button background colour
    /// </summary>
    public class CredentialsToPremuimButtomBackground : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var myUserArgs = value as UserArgs;
            if (myUserArgs == null)
            {
                // The text "over" selects the slightly darker green (0x82, 0xBF) instead of 0x89,
                // 0xCC.
                if (parameter != null && parameter.ToString() == "over")
                	//#FF82BF00
                    return new SolidColorBrush(Color.FromArgb(0xFF,0x82,0xbf,0));
                //FF89cc00
                	return new SolidColorBrush(Color.FromArgb(0xFF,0x89,0xcc,0));
            }
            // 1073741824000 is 1000 × 1024³ bytes; a quota exactly equal to it is not greater and
            // keeps the green.
            ulong plan = 1073741824000;
            if (myUserArgs.IsBusiness || myUserArgs.Quota > plan)
            {
            	//FF808080        
                return new SolidColorBrush(Color.FromArgb(0xFF,0x80,0x80,0x80));
            }
            if (parameter != null && parameter.ToString() == "over")
              	//#FF82BF00
                return new SolidColorBrush(Color.FromArgb(0xFF,0x82,0xbf,0));

            //#FF89cc00
            return new SolidColorBrush(Color.FromArgb(0xFF,0x89,0xcc,0));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
