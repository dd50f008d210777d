/*
 * Maps an UploadStatusEnum flag set to a Visibility, and the integer converter parameter selects
 * which flag test applies. Some codes test a single flag and others combine tests as each case
 * spells out. Code 65 is the one case that returns a number instead of a Visibility. HasNone and
 * HasNoneOrHoveredOrPaused supply the tests for statuses with few or no flags. A parameter that
 * does not parse, a code without a case, or a value that is not an UploadStatusEnum all give
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.Common
{
    public class UploadStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // parameter.ToString() still throws on a null parameter; only a non-numeric string
            // falls through to Collapsed.
            bool parsed = int.TryParse(parameter.ToString(), out int para);
            if (value is UploadStatusEnum && parsed)
            {
                UploadStatusEnum status = (UploadStatusEnum)value;
                switch (para)
                {
                    case 0:
                        // Code 0 shows the element only when none of the six flags is set.
                        if (HasNone(status))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 1:
                        if (status.HasFlag(UploadStatusEnum.Offline))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 2:
                        if (status.HasFlag(UploadStatusEnum.Paused))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 3:
                        // Code 3 is visible when either Paused or Offline is set.
                        if (status.HasFlag(UploadStatusEnum.Paused) || status.HasFlag(UploadStatusEnum.Offline))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 4:
                        if (status.HasFlag(UploadStatusEnum.Running))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 8:
                        if (status.HasFlag(UploadStatusEnum.Finished))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 12:
                        // Code 12 is visible when either Running or Finished is set.
                        if (status.HasFlag(UploadStatusEnum.Running) || status.HasFlag(UploadStatusEnum.Finished))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 16:
                        if (status.HasFlag(UploadStatusEnum.Hovered))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 32:
                        if (status.HasFlag(UploadStatusEnum.Error))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 39:
                        // Code 39 accepts Error, Offline, Paused or Running; Finished or Hovered
                        // on their own collapse it.
                        if (status.HasFlag(UploadStatusEnum.Error) || status.HasFlag(UploadStatusEnum.Offline) || status.HasFlag(UploadStatusEnum.Paused) || status.HasFlag(UploadStatusEnum.Running))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 47:
                        // The Paused term counts only when HasNoneOrHoveredOrPaused is false,
                        // which needs Offline, Running, Finished or Error, and each of those
                        // already makes the condition true on its own, so Paused alone never does.
                        // Example: Paused|Hovered gives Collapsed, while Paused|Running gives
                        // Visible.
                        if (status.HasFlag(UploadStatusEnum.Error) || status.HasFlag(UploadStatusEnum.Offline) || (status.HasFlag(UploadStatusEnum.Paused) && !HasNoneOrHoveredOrPaused(status)) || status.HasFlag(UploadStatusEnum.Running) || status.HasFlag(UploadStatusEnum.Finished))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 64:
                        // Code 64 is visible when no flag is set or Hovered is set.
                        if (HasNone(status) || status.HasFlag(UploadStatusEnum.Hovered))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 65:
                        // Code 65 returns 0.4 (a boxed double) for Offline or Paused and 1 (a
                        // boxed int) otherwise.
                        if (status.HasFlag(UploadStatusEnum.Offline) || status.HasFlag(UploadStatusEnum.Paused))
                        {
                            return 0.4;
                        }
                        else
                        {
                            return 1;
                        }
                    case 129:
                        // Code 129 allows only Hovered and Paused, so it is visible with neither,
                        // either or both of them.
                        if (HasNoneOrHoveredOrPaused(status))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 130:
                        // Code 130 needs Running without Offline, Paused, Finished or Error;
                        // Hovered does not matter.
                        if (!status.HasFlag(UploadStatusEnum.Offline) && !status.HasFlag(UploadStatusEnum.Paused) && status.HasFlag(UploadStatusEnum.Running) && !status.HasFlag(UploadStatusEnum.Finished) && !status.HasFlag(UploadStatusEnum.Error))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 131:
                        // Code 131 is the same as 130 except that Error is allowed.
                        if (!status.HasFlag(UploadStatusEnum.Offline) && !status.HasFlag(UploadStatusEnum.Paused) && status.HasFlag(UploadStatusEnum.Running) && !status.HasFlag(UploadStatusEnum.Finished))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 132:
                        // Code 132 needs both Offline and Paused, without Finished.
                        if (status.HasFlag(UploadStatusEnum.Offline) && status.HasFlag(UploadStatusEnum.Paused) && !status.HasFlag(UploadStatusEnum.Finished))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 133:
                        // Code 133 needs Paused without Offline; code 134 below also excludes
                        // Finished.
                        if (!status.HasFlag(UploadStatusEnum.Offline) && status.HasFlag(UploadStatusEnum.Paused))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    case 134:
                        if (!status.HasFlag(UploadStatusEnum.Offline) && status.HasFlag(UploadStatusEnum.Paused) && !status.HasFlag(UploadStatusEnum.Finished))
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    default:
                        {
                            return Visibility.Collapsed;
                        }
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// True only when none of Offline, Paused, Running, Finished, Hovered or Error is set.
        /// </summary>
        public bool HasNone(UploadStatusEnum status)
        {
            return !status.HasFlag(UploadStatusEnum.Offline) &&
                    !status.HasFlag(UploadStatusEnum.Paused) &&
                    !status.HasFlag(UploadStatusEnum.Running) &&
                    !status.HasFlag(UploadStatusEnum.Finished) &&
                    !status.HasFlag(UploadStatusEnum.Hovered) &&
                    !status.HasFlag(UploadStatusEnum.Error);
        }

        /// <summary>
        /// Like HasNone but does not test Paused or Hovered, so a status made up only of those two
        /// still counts.
        /// </summary>
        public bool HasNoneOrHoveredOrPaused(UploadStatusEnum status)
        {
            return !status.HasFlag(UploadStatusEnum.Offline) &&
                    !status.HasFlag(UploadStatusEnum.Running) &&
                    !status.HasFlag(UploadStatusEnum.Finished) &&
                    !status.HasFlag(UploadStatusEnum.Error);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
