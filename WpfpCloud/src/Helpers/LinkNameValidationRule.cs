/*
 * Binding validation rule that rejects an empty link name with a localized message. It writes the
 * same LinksVM.HasError flag as the comment rule, so whichever rule ran last decides the flag.
 */
using System.Globalization;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    public class LinkNameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(value.ToString()))
            {
                NotifyIconViewModel.AppVM.LinksVM.HasError = true;
                string errorMsg = SettingsViewModel.GetLanguageResource("Link name must not be empty");
                return new ValidationResult(false, errorMsg);
            }
            NotifyIconViewModel.AppVM.LinksVM.HasError = false;
            return ValidationResult.ValidResult;
        }
    }
}
