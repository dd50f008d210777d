/*
 * Binding validation rule for a share name. It rejects null, empty text and any text containing
 * '/', and reports each outcome through CryptoShareVM.HasError. Its messages are fixed English
 * strings, not looked up through GetLanguageResource like the other rules.
 */
using System.Globalization;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    public class ShareNameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string msg = string.Empty;
            if (value == null)
            {
                NotifyIconViewModel.AppVM.CryptoShareVM.HasError = true;
                msg = "Share name should not be empty";
                return new ValidationResult(false, msg);
            }
            string input = value.ToString();

            if (string.IsNullOrEmpty(input))
            {
                NotifyIconViewModel.AppVM.CryptoShareVM.HasError = true;
                msg = "Share name should not be empty";
                return new ValidationResult(false, msg);
            }

            // Only '/' is rejected, e.g. "a/b" fails while "a\b" and "a:b" pass.
            if (input.Contains("/"))
            {
                NotifyIconViewModel.AppVM.CryptoShareVM.HasError = true;
                msg = "Share name should not contain '/'";
                return new ValidationResult(false, msg);
            }
            NotifyIconViewModel.AppVM.CryptoShareVM.HasError = false;
            return ValidationResult.ValidResult;
        }
    }
}
