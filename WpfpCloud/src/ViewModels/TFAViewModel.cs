/*
 * Runs the client side of a two-factor sign-in. It asks SyncWrapper to push notifications to the
 * account's devices or, when the account has none, to send an SMS code, and exposes the results as
 * bindable properties. CurrentView is a plain integer that the handlers set to 0, 1, 2 or 3 so the
 * view can switch pages; Devices, Phone and Code hold data returned by SyncWrapper. Each ICommand
 * is built lazily in its getter around one public handler, and many handlers first close a dialog
 * window passed in as the command parameter. Server error codes become localized message boxes,
 * except the login codes, which go to NotifyIconViewModel.HandleBadLogin. Codes the user types are
 * checked locally, then handed back through TFASetCode.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfpCloud.Behavior;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views.TFA;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// A single instance serves as the DataContext for both the page and the two pop-up windows it
    /// opens, so every window shares the same state and commands.
    /// </summary>
    public class TFAViewModel : ViewModelBase, IPageViewModel
    {
        /// <summary>
        /// Page selector for the view; the handlers in this class set it to 0, 1, 2 or 3 and never
        /// to any other value.
        /// </summary>
        private int currentView;

        /// <summary>
        /// Backing list for Devices; it stays null until Devices is first read or assigned.
        /// </summary>
        private List<TFADevicesModel> devices;

        private string phone;

        private string code;


        /// <summary>
        /// Logger for the exceptions that the code-entry and contact-support handlers catch and
        /// swallow.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region ICommand
        private ICommand openLoggedDevicesWindowCommand;

        private ICommand sendCodeSMSCommand;

        private ICommand notRecievingCodeCommand;

        private ICommand continueSecurityCodeCommand;

        private ICommand continueRecoveryCodeCommand;

        private ICommand closeLoggedDevicesWindowCommand;

        private ICommand closeCantRecieveTheCodeWindowCommand;

        private ICommand openRecoveryViewCommand;

        private ICommand gotoRecoveryViewCommand;

        private ICommand resendSMSCommand;

        private ICommand resendCodeCommand;

        private ICommand contactSupportCommand;

        private ICommand cannotFindRecoveryCodesCommand;
        #endregion

        public TFAViewModel()
        {
        }

        /// <summary>
        /// Fixed identifier required by IPageViewModel.
        /// </summary>
        public string Name => "TFAViewModel";

        /// <summary>
        /// The setter raises PropertyChanged only when the number actually changes, so setting the
        /// current page again does nothing.
        /// </summary>
        public int CurrentView
        {
            get
            {
                return currentView;
            }
            set
            {

                if (currentView != value)
                {
                    currentView = value;
                    OnPropertyChanged("CurrentView");
                }
            }
        }
        /// <summary>
        /// The getter never returns null: it creates an empty list on first read, so Devices.Count
        /// checks are always safe. The setter empties the old list before swapping in the new one,
        /// so any holder of the old reference sees it go empty. It raises PropertyChanged on every
        /// assignment, even when the value is the same.
        /// </summary>
        public List<TFADevicesModel> Devices
        {
            get
            {
                if (devices == null)
                {
                    devices = new List<TFADevicesModel>();
                }
                return devices;
            }
            set
            {
                if (devices != null)
                {
                    devices.Clear();
                }
                devices = value;
                OnPropertyChanged("Devices");
            }
        }
        /// <summary>
        /// Raw phone number from the SMS request; PropertyChanged fires only when the text changes.
        /// </summary>
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                if (value != phone)
                {
                    phone = value;
                    OnPropertyChanged("Phone");
                }
            }
        }
        /// <summary>
        /// Despite its name, this holds the formatted country-code prefix shown next to the phone
        /// number, not a security code. Example: country code "44" is stored as " +44 ".
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                if (value != code)
                {
                    code = value;
                    OnPropertyChanged("Code");
                }
            }
        }
        /// <summary>
        /// Entry point of the flow. If the account has TFA devices, it asks for notifications to be
        /// pushed and loads the device list. Otherwise it goes straight to the SMS path, which
        /// switches CurrentView to 1.
        /// </summary>
        public async Task SendNotifications()
        {
            if (await SyncWrapper.Instance.GetHasTFADevices())
            {
                // Item2 is the status, where 0 means success; Item1 is passed back to
                // TFAGetDevices to fetch the devices that received the notification.
                Tuple<uint, int> response = await SyncWrapper.Instance.TFASendNotifications();
                if (response.Item2 == 0)
                {
                    Devices = await SyncWrapper.Instance.TFAGetDevices(response.Item1);
                }
                else
                {
                    HandleSendNotificationsError(response.Item2);
                }
            }
            else
            {
                HandleSendCodeSMSCommand(null);
            }
        }
        /// <summary>
        /// A negative code means the server could not be reached, and a positive code is looked up
        /// in the switch. A code of 0 shows nothing.
        /// </summary>
        private async Task HandleSendNotificationsError(int err)
        {
            string content;
            string heder;
            if (err < 0)
            {
                content = SettingsViewModel.GetLanguageResource("Could not connect to the server");
                heder = SettingsViewModel.GetLanguageResource("Network error");
                MessageHelper.Instance.ShowError(heder, content);
            }
            else if (err > 0)
            {
                switch (err)
                {
                    // Both login codes are handled the same way: control goes to the shared
                    // bad-login handling rather than to a message box.
                    case 1000:
                    case 2000:
                        NotifyIconViewModel.HandleBadLogin("Bad login data");
                        break;
                    case 2064:
                        NotifyIconViewModel.HandleBadLogin("Expired token");
                        break;
                    case 2255:
                        content = SettingsViewModel.GetLanguageResource("You reached the limit of this action");
                        heder = SettingsViewModel.GetLanguageResource("Error");
                        MessageHelper.Instance.ShowError(heder, content);
                        break;
                    case 2301:
                        content = SettingsViewModel.GetLanguageResource("have any devices with logged briviTec account");
                        heder = SettingsViewModel.GetLanguageResource("No devices");
                        // Only this branch awaits the message box, so the "can't receive the code"
                        // dialog opens after the user dismisses the error.
                        await MessageHelper.Instance.ShowError(heder, content);
                        HandleNotRecievingCodeCommand(null);
                        break;
                    default:
                        content = SettingsViewModel.GetLanguageResource("Unknown error");
                        heder = SettingsViewModel.GetLanguageResource("Error");
                        MessageHelper.Instance.ShowError(heder, content);
                        break;
                }
            }

        }
        #region OpenLoggedDevicesWindowCommand
        public ICommand OpenLoggedDevicesWindowCommand
        {
            get
            {
                if (openLoggedDevicesWindowCommand == null)
                {
                    openLoggedDevicesWindowCommand = new RelayCommand(
                        HandleOpenLoggedDevicesWindowCommand);
                }
                return openLoggedDevicesWindowCommand;
            }
        }

        /// <summary>
        /// If there are no devices to list, it shows the "No devices" error and stops. Otherwise it
        /// builds a new window each time and shows it only when WindowHelper reports no such child
        /// is already open on the main window.
        /// </summary>
        public void HandleOpenLoggedDevicesWindowCommand(object parameter)
        {
            string content;
            string heder;
            if (Devices.Count == 0)
            {
                heder = SettingsViewModel.GetLanguageResource("No devices");
                content = SettingsViewModel.GetLanguageResource("have any devices with logged briviTec account");
                MessageHelper.Instance.ShowError(heder, content);
                return;
            }
            LoggedDevicesWindows loggedDevicesWindows = new LoggedDevicesWindows();
            // The window binds to this same instance, so its list and its close button use Devices
            // and CloseLoggedDevicesWindowCommand.
            loggedDevicesWindows.DataContext = this;
            if (!WindowHelper.Instance.HasChild(loggedDevicesWindows, Application.Current.MainWindow))
            {
                WindowHelper.Instance.ShowWindow(loggedDevicesWindows, Application.Current.MainWindow);
            }
        }
        #endregion
        #region SendCodeSMSCommand
        public ICommand SendCodeSMSCommand
        {
            get
            {
                if (sendCodeSMSCommand == null)
                {
                    sendCodeSMSCommand = new RelayCommand(
                        HandleSendCodeSMSCommand);
                }
                return sendCodeSMSCommand;
            }
        }

        /// <summary>
        /// Sets CurrentView to 1 before the request, so the page switches even if the SMS fails.
        /// TFASendSms writes the country code and phone number into the two buffers. An error shows
        /// a message, but Code and Phone are still set from whatever the buffers hold. Example:
        /// country code "44" and number "7000" give Code " +44 " and Phone "7000".
        /// </summary>
        public async void HandleSendCodeSMSCommand(object parameter)
        {
            CurrentView = 1;
            // Capacity-1024 builders act as output buffers that the sync layer fills in.
            StringBuilder countryCode = new StringBuilder(1024);
            StringBuilder phoneNumber = new StringBuilder(1024);
            var response = await SyncWrapper.Instance.TFASendSms(countryCode, phoneNumber);
            if (response != 0)
            {
                HandleSMSError(response);
            }

            // An empty country code clears the prefix rather than leaving a stray " + ".
            if (countryCode.Length > 0)
            {
                Code = " +" + countryCode.ToString() + " ";
            }
            else
            {
                Code = string.Empty;
            }
            Phone = phoneNumber.ToString();
        }
        /// <summary>
        /// Uses the same sign rule and login codes as HandleSendNotificationsError. It adds two
        /// SMS-specific codes, has no "No devices" case, and never opens a follow-up dialog.
        /// </summary>
        private static void HandleSMSError(int err)
        {
            string content;
            string heder;
            if (err < 0)
            {
                content = SettingsViewModel.GetLanguageResource("Could not connect to the server");
                heder = SettingsViewModel.GetLanguageResource("Network error");
                MessageHelper.Instance.ShowError(heder, content);
            }
            else if (err > 0)
            {
                switch (err)
                {
                    case 1000:
                    case 2000:
                        NotifyIconViewModel.HandleBadLogin("Bad login data");
                        break;
                    case 2064:
                        NotifyIconViewModel.HandleBadLogin("Expired token");
                        break;
                    case 2255:
                        content = SettingsViewModel.GetLanguageResource("You reached the limit of this action");
                        heder = SettingsViewModel.GetLanguageResource("Error");
                        MessageHelper.Instance.ShowError(heder, content);
                        break;
                    case 3012:
                        content = SettingsViewModel.GetLanguageResource("Can not deliver SMS");
                        heder = SettingsViewModel.GetLanguageResource("Error");
                        MessageHelper.Instance.ShowError(heder, content);
                        break;
                    case 4007:
                        content = SettingsViewModel.GetLanguageResource("SMS can not be send");
                        heder = SettingsViewModel.GetLanguageResource("Error");
                        MessageHelper.Instance.ShowError(heder, content);
                        break;
                    default:
                        content = SettingsViewModel.GetLanguageResource("Unknown error");
                        heder = SettingsViewModel.GetLanguageResource("Error");
                        MessageHelper.Instance.ShowError(heder, content);
                        break;
                }
            }
        }
        #endregion
        #region NotRecievingCodeCommand
        public ICommand NotRecievingCodeCommand
        {
            get
            {
                if (notRecievingCodeCommand == null)
                {
                    notRecievingCodeCommand = new RelayCommand(
                        HandleNotRecievingCodeCommand);
                }
                return notRecievingCodeCommand;
            }
        }

        /// <summary>
        /// Opens the "can't receive the code" window through ShowDialog, skipping it if the main
        /// window already has one. Because its DataContext is this instance, the resend, recovery
        /// and support buttons in that window reach the handlers below.
        /// </summary>
        public void HandleNotRecievingCodeCommand(object parameter)
        {
            CantRecieveTheCodeWindow cantRecieveTheCodeWindow = new CantRecieveTheCodeWindow();
            cantRecieveTheCodeWindow.DataContext = this;
            if (!WindowHelper.Instance.HasChild(cantRecieveTheCodeWindow, Application.Current.MainWindow))
            {
                WindowHelper.Instance.ShowDialog(cantRecieveTheCodeWindow, Application.Current.MainWindow);
            }
        }
        #endregion

        #region ContinueSecurityCodeCommand
        public ICommand ContinueSecurityCodeCommand
        {
            get
            {
                if (continueSecurityCodeCommand == null)
                {
                    continueSecurityCodeCommand = new RelayCommand(
                        HandleContinueSecurityCodeCommand);
                }
                return continueSecurityCodeCommand;
            }
        }
        /// <summary>
        /// The parameter must be an object array whose first item is a boxed bool and whose second
        /// is the TextBox holding the code. A wrong shape throws a cast or null-reference
        /// exception, which the catch logs and swallows without telling the user.
        /// </summary>
        public async void HandleContinueSecurityCodeCommand(object parameter)
        {
            try
            {
                object[] data = (object[])parameter;
                
                bool stepOut = (bool)data[0];
                string code = (data[1] as TextBox).Text;
                // The code is accepted only if it is exactly 6 characters and all of them are
                // numeric. Example: "123456" passes, while "12345a" and "1234567" show the error.
                // Char.IsNumber also accepts non-ASCII numeric characters, not just 0 to 9.
                if (code.Any(x => !Char.IsNumber(x)) || code.Length != 6)
                {
                    string heder = SettingsViewModel.GetLanguageResource("Incorrect security code");
                    string content = SettingsViewModel.GetLanguageResource("Check your security code and try again");
                    MessageHelper.Instance.ShowError(heder, content);
                    return;
                }

                // The third argument is false for a security code; the recovery handler passes
                // true.
                SyncWrapper.Instance.TFASetCode(code, stepOut, false);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }

        }
        #endregion
        #region ContinueRecoveryCodeCommand
        public ICommand ContinueRecoveryCodeCommand
        {
            get
            {
                if (continueRecoveryCodeCommand == null)
                {
                    continueRecoveryCodeCommand = new RelayCommand(
                        HandleContinueRecoveryCodeCommand);
                }
                return continueRecoveryCodeCommand;
            }
        }
        /// <summary>
        /// Takes the same object array shape as the security-code handler but applies a different
        /// check and passes true to TFASetCode.
        /// </summary>
        public async void HandleContinueRecoveryCodeCommand(object parameter)
        {
            try
            {
                object[] data = (object[])parameter;

                bool stepOut = (bool)data[0];
                string code = (data[1] as TextBox).Text;
                // Exactly 8 letters or digits are required. Example: "AB12CD34" passes, while
                // "AB12-D34" fails on the hyphen.
                if (code.Any(x => !Char.IsLetterOrDigit(x)) || code.Length != 8)
                {
                    string heder = SettingsViewModel.GetLanguageResource("Incorrect security code");
                    string content = SettingsViewModel.GetLanguageResource("Check your security code and try again");
                    MessageHelper.Instance.ShowError(heder, content);
                    return;
                }

                await SyncWrapper.Instance.TFASetCode(code, stepOut, true);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
        }
        #endregion
        #region CloseLoggedDevicesWindowCommand
        public ICommand CloseLoggedDevicesWindowCommand
        {
            get
            {
                if (closeLoggedDevicesWindowCommand == null)
                {
                    closeLoggedDevicesWindowCommand = new RelayCommand(
                        HandleCloseLoggedDevicesWindowCommand);
                }
                return closeLoggedDevicesWindowCommand;
            }
        }

        /// <summary>
        /// The window to close comes in as the command parameter; any other parameter, or null, is
        /// ignored.
        /// </summary>
        public void HandleCloseLoggedDevicesWindowCommand(object parameter)
        {
            LoggedDevicesWindows loggedDevicesWindows = parameter as LoggedDevicesWindows;
            if (loggedDevicesWindows != null)
            {
                loggedDevicesWindows.Close();
            }
        }
        #endregion
        #region CloseCantRecieveTheCodeWindowCommand
        public ICommand CloseCantRecieveTheCodeWindowCommand
        {
            get
            {
                if (closeCantRecieveTheCodeWindowCommand == null)
                {
                    closeCantRecieveTheCodeWindowCommand = new RelayCommand(
                        HandleCloseCantRecieveTheCodeWindowCommand);
                }
                return closeCantRecieveTheCodeWindowCommand;
            }
        }

        /// <summary>
        /// The same pattern as the logged-devices close handler, applied to the "can't receive the
        /// code" window.
        /// </summary>
        public void HandleCloseCantRecieveTheCodeWindowCommand(object parameter)
        {
            CantRecieveTheCodeWindow cantRecieveTheCodeWindow = parameter as CantRecieveTheCodeWindow;
            if (cantRecieveTheCodeWindow != null)
            {
                cantRecieveTheCodeWindow.Close();
            }
        }
        #endregion
        #region OpenRecoveryViewCommand
        public ICommand OpenRecoveryViewCommand
        {
            get
            {
                if (openRecoveryViewCommand == null)
                {
                    openRecoveryViewCommand = new RelayCommand(
                        HandleOpenRecoveryViewCommand);
                }
                return openRecoveryViewCommand;
            }
        }

        /// <summary>
        /// Closes the dialog passed in, if any, then switches to page 2.
        /// </summary>
        public void HandleOpenRecoveryViewCommand(object parameter)
        {
            CantRecieveTheCodeWindow cantRecieveTheCodeWindow = parameter as CantRecieveTheCodeWindow;
            if (cantRecieveTheCodeWindow != null)
            {
                cantRecieveTheCodeWindow.Close();
            }
            CurrentView = 2;
        }
        #endregion
        #region GotoRecoveryViewCommand
        public ICommand GotoRecoveryViewCommand
        {
            get
            {
                if (gotoRecoveryViewCommand == null)
                {
                    gotoRecoveryViewCommand = new RelayCommand(
                        HandleGotoRecoveryViewCommand);
                }
                return gotoRecoveryViewCommand;
            }
        }

        /// <summary>
        /// Switches to page 2 like the handler above, but there is no dialog to close.
        /// </summary>
        public void HandleGotoRecoveryViewCommand(object parameter)
        {
            CurrentView = 2;
        }
        #endregion
        #region ResendSMSCommand
        public ICommand ResendSMSCommand
        {
            get
            {
                if (resendSMSCommand == null)
                {
                    resendSMSCommand = new RelayCommand(
                        HandleResendSMSCommand);
                }
                return resendSMSCommand;
            }
        }

        /// <summary>
        /// Closes the dialog, then runs the full SMS request again, which resets CurrentView to 1
        /// and refreshes Code and Phone.
        /// </summary>
        public void HandleResendSMSCommand(object parameter)
        {
            CantRecieveTheCodeWindow cantRecieveTheCodeWindow = parameter as CantRecieveTheCodeWindow;
            if (cantRecieveTheCodeWindow != null)
            {
                cantRecieveTheCodeWindow.Close();
            }
            HandleSendCodeSMSCommand(null);
        }
        #endregion
        #region ResendCodeCommand
        public ICommand ResendCodeCommand
        {
            get
            {
                if (resendCodeCommand == null)
                {
                    resendCodeCommand = new RelayCommand(
                        HandleResendCodeCommand);
                }
                return resendCodeCommand;
            }
        }

        /// <summary>
        /// Closes the dialog, sets CurrentView to 0, and requests notifications again. Unlike
        /// SendNotifications, it does not first check GetHasTFADevices, so an account with no
        /// devices gets its answer through the error handler.
        /// </summary>
        public async void HandleResendCodeCommand(object parameter)
        {
            CantRecieveTheCodeWindow cantRecieveTheCodeWindow = parameter as CantRecieveTheCodeWindow;
            if (cantRecieveTheCodeWindow != null)
            {
                cantRecieveTheCodeWindow.Close();
            }
            CurrentView = 0;
            Tuple<uint, int> response = await SyncWrapper.Instance.TFASendNotifications();
            if (response.Item2 == 0)
            {
                // On success the device list is replaced; on failure it goes through the same
                // error mapping, where the "No devices" code reopens the "can't receive the code"
                // dialog.
                Devices = await SyncWrapper.Instance.TFAGetDevices(response.Item1);
            }
            else
            {
                HandleSendNotificationsError(response.Item2);
            }
        }
        #endregion
        #region ContactSupportCommand
        public ICommand ContactSupportCommand
        {
            get
            {
                if (contactSupportCommand == null)
                {
                    contactSupportCommand = new RelayCommand(
                        HandleContactSupportCommand);
                }
                return contactSupportCommand;
            }
        }

        /// <summary>
        /// Closes the dialog, then opens a fixed support address in the default browser. If the
        /// address does not parse as an absolute URI, it returns without a message, and a failure
        /// to launch the browser is only logged.
        /// </summary>
        public void HandleContactSupportCommand(object parameter)
        {
            CantRecieveTheCodeWindow cantRecieveTheCodeWindow = parameter as CantRecieveTheCodeWindow;
            if (cantRecieveTheCodeWindow != null)
            {
                cantRecieveTheCodeWindow.Close();
            }
            if (!Uri.TryCreate("https://www.storage-vendor.example/company/contactus.html", UriKind.Absolute, out Uri uri))
            {
                return;
            }
            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }
        #endregion
        #region CannotFindRecoveryCodesCommand
        /// <summary>
        /// Wraps HandleContactSupportCommand, so this button behaves exactly like
        /// ContactSupportCommand.
        /// </summary>
        public ICommand CannotFindRecoveryCodesCommand
        {
            get
            {
                if (cannotFindRecoveryCodesCommand == null)
                {
                    cannotFindRecoveryCodesCommand = new RelayCommand(
                        HandleContactSupportCommand);
                }
                return cannotFindRecoveryCodesCommand;
            }
        }
        #endregion
        /// <summary>
        /// Shows the "update required" message and returns the message box result, so the caller
        /// decides what to do next.
        /// </summary>
        internal async Task<MessageBoxResult> HandleOtherTFATypeError()
        {
            string heder = SettingsViewModel.GetLanguageResource("App update required");
            string content = SettingsViewModel.GetLanguageResource("You are running an outdated version of the app");
            return await MessageHelper.Instance.ShowError(heder, content);
        }
        /// <summary>
        /// Sets CurrentView to 3; no other method in this class selects that page.
        /// </summary>
        internal void GoToGoogleCodeView()
        {
            CurrentView = 3;
        }
    }
}
