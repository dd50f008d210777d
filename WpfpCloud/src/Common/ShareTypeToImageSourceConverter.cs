/*
 * Maps a share type, given as its enum value or matching text, to a pack URI string for its icon.
 * Folders and virtual folders have their own images, anything else gets the unknown icon, and null
 * yields no image.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.Common
{
    public class ShareTypeToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            MySharesTypeEnum result;
            // Enum.TryParse also accepts numeric text, so a number outside the defined members
            // parses and reaches the default branch. Text that fails to parse returns the same
            // unknown icon.
            if (Enum.TryParse(value.ToString(), out result))
            {
                switch (result)
                {
                    case MySharesTypeEnum.FOLDER:
                        return "pack://application:,,,/briviTec;component/Resources/24x24/folder.png";
                    case MySharesTypeEnum.VIRTUAL_FOLDER:
                        return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/virtual-folder.png";
                    default:
                        return "pack://application:,,,/briviTec;component/Resources/24x24/unknown.png";
                }
            }

            return "pack://application:,,,/briviTec;component/Resources/24x24/unknown.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
