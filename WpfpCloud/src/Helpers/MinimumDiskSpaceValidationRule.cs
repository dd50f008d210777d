/*
 * Binding validation rule for the minimum disk space setting. It accepts only whole numbers of at
 * least 2048 and reports each outcome through SettingsVM.HasError.
 */
using System.Globalization;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    public class MinimumDiskSpaceValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {

            string errorMsg = string.Empty;
            if (string.IsNullOrEmpty(value.ToString()))
            {
                NotifyIconViewModel.AppVM.SettingsVM.HasError = true;
                errorMsg = SettingsViewModel.GetLanguageResource("Minimum Disk Space less than");
                return new ValidationResult(false, errorMsg);
            }

            // TryParse fails on non-digits, a minus sign or values beyond the ulong range. For
            // example, "2047" is rejected and "2048" accepted, and both failure kinds show the
            // same message as empty input.
            if (!ulong.TryParse(value.ToString(), out ulong diskSpace) || diskSpace < 2048)
            {
                NotifyIconViewModel.AppVM.SettingsVM.HasError = true;
                errorMsg = SettingsViewModel.GetLanguageResource("Minimum Disk Space less than");
                return new ValidationResult(false, errorMsg);
            }

            NotifyIconViewModel.AppVM.SettingsVM.HasError = false;
            return ValidationResult.ValidResult;
        }
    }
}
