/*
 * Binding validation rule for a password: empty text and text shorter than six characters each
 * fail with a localized message, and anything else passes. Unlike the other rules here, it sets no
 * view-model HasError flag.
 */
using System;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    class PasswordValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string passwordValue = value.ToString();
            string errorMsg = String.Empty;

            if (String.IsNullOrEmpty(passwordValue))
            {
                errorMsg = SettingsViewModel.GetLanguageResource("Password cannot be empty");
                return new ValidationResult(false, errorMsg);                
            }
            else if (passwordValue.Length < 6)
            {
                // Length counts UTF-16 chars: "abcde" (5) fails here, "abcdef" (6) passes.
                errorMsg = SettingsViewModel.GetLanguageResource("Password should be atleast 6 characters");
                return new ValidationResult(false, errorMsg);
            }
            else {
                return new ValidationResult(true, null);
            }
           
        }
    }
}
