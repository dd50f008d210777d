/*
 * Chooses a logo image path from an UploadStatusEnum flag set by testing flags in a fixed priority
 * order, so the first check that matches decides the result. Anything that is not an
 * UploadStatusEnum gets the same path as a status with none of the tested flags.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.Common
{
    public class UploadStatusToLogoSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is UploadStatusEnum)
            {
                UploadStatusEnum status = (UploadStatusEnum)value;
                // Offline combined with Finished or Running outranks every other combination.
                if (status.HasFlag(UploadStatusEnum.Offline) && (status.HasFlag(UploadStatusEnum.Finished) || status.HasFlag(UploadStatusEnum.Running)))
                {
                    return "/briviTec;component/Resources/LogoNoNet.png";
                }

                // Finished returns here, so the Paused check below can match only when Running is
                // set.
                if (status.HasFlag(UploadStatusEnum.Finished))
                {
                    return "/briviTec;component/Resources/LogoReady.png";
                }

                if (status.HasFlag(UploadStatusEnum.Paused) && (status.HasFlag(UploadStatusEnum.Finished) || status.HasFlag(UploadStatusEnum.Running)))
                {
                    return "/briviTec;component/Resources/LogoPaused.png";
                }

                if (status.HasFlag(UploadStatusEnum.Running))
                {
                    return "/briviTec;component/Resources/LogoBlank.png";
                }

                // Reached only without Finished or Running. Example: Offline|Hovered skips the
                // first check and arrives here.
                if (status.HasFlag(UploadStatusEnum.Hovered))
                {
                    return "/briviTec;component/Resources/LogoBlue.png";
                }

                return "/briviTec;component/Resources/LogoGrey.png";
            }

            return "/briviTec;component/Resources/LogoGrey.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
