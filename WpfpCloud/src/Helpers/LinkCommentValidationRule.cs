/*
 * Binding validation rule that rejects empty comment text with a localized message and stores the
 * outcome in the links view model's HasError flag, which every call overwrites.
 */
using System.Globalization;
using System.Windows.Controls;
using WpfpCloud.ViewModels;


namespace WpfpCloud.Helpers
{
    public class LinkCommentValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(value.ToString()))
            {
                NotifyIconViewModel.AppVM.LinksVM.HasError = true;
                string errorMsg = SettingsViewModel.GetLanguageResource("Comment must not be empty");
                return new ValidationResult(false, errorMsg);
            }
            // Clearing the flag on success lets a corrected entry remove an error set by an
            // earlier call.
            NotifyIconViewModel.AppVM.LinksVM.HasError = false;
            return ValidationResult.ValidResult;
        }
    }
}
