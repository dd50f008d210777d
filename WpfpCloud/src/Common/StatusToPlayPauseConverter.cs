/*
 * Maps a PStatusEnum value to a tray-menu presentation, and the converter parameter picks the
 * form: an Image element, a pack URI string, or a localized label. Paused and Stopped form one
 * group and every other status forms the other, so all three outputs switch together.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Common
{
    public class StatusToPlayPauseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if value is null or not a PStatusEnum, and parameter.ToString()
            // below throws on a null parameter, so every binding must supply both.
            PStatusEnum status = (PStatusEnum)value;
            string uri;
            switch (parameter.ToString())
            {
                case "ToIcon":
                    if (status == PStatusEnum.Paused || status == PStatusEnum.Stopped)
                    {
                        uri = "pack://application:,,,/briviTec;component/Resources/TrayMenuIcons/pl16.png";
                    }
                    else
                    {
                        uri = "pack://application:,,,/briviTec;component/Resources/TrayMenuIcons/pa16.png";
                    }

                    // The URI must resolve as a pack resource in the running application, or the
                    // BitmapImage constructor throws; the returned Image is fixed at height 16.
                    return new Image { Source = new BitmapImage(new Uri(uri)), Height = 16 };
                // Same URI choice as "ToIcon", but the raw string is returned so the binding
                // target can build its own image.
                case "ToImage":
                    if (status == PStatusEnum.Paused || status == PStatusEnum.Stopped)
                    {
                        uri = "pack://application:,,,/briviTec;component/Resources/TrayMenuIcons/pl16.png";
                    }
                    else
                    {
                        uri = "pack://application:,,,/briviTec;component/Resources/TrayMenuIcons/pa16.png";
                    }

                    return uri;
                // Any other parameter yields text: the "Resume" resource for Paused or Stopped and
                // the "Pause" resource otherwise, both looked up through SettingsViewModel.
                default:
                    if (status == PStatusEnum.Paused || status == PStatusEnum.Stopped)
                    {
                        return SettingsViewModel.GetLanguageResource("Resume");
                    }
                    else
                    {
                        return SettingsViewModel.GetLanguageResource("Pause");
                    }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
