/*
 * Shows message boxes and task dialogs, and turns server result codes into user messages. The
 * Show* methods only choose the buttons and icon, then pass to ShowMessage. ShowMessage runs the
 * box on the UI dispatcher and picks an owner window, creating a tiny hidden window when none
 * exists and closing it afterwards. HandleError either sends the user to login or maps a code to
 * localized text and shows it without awaiting.
 */
using log4net;
using Ookii.Dialogs.Wpf;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    public class MessageHelper
    {

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static object _lock = new object();
        private static object _lockDummy = new object();
        private static MessageHelper theHelper = null;        
        /// <summary>
        /// Created lazily with double-checked locking: the outer null check skips the lock once the
        /// instance exists, and the inner check stops two threads from both creating one.
        /// </summary>
        public static MessageHelper Instance
        {
            get
            {
                if (theHelper == null)
                {
                    lock (_lock)
                    {
                        if (theHelper == null)
                        {
                            theHelper = new MessageHelper();
                        }
                    }
                }
                return theHelper;
            }
        }

        public async Task<MessageBoxResult> ShowError(string title, string error, Window owner = null)
        {
            MessageBoxButton buttons = MessageBoxButton.OK;
            MessageBoxImage icon = MessageBoxImage.Error;
            return await ShowMessage(buttons, icon, title, error, owner);

        }
        /// <summary>
        /// Shows OK and Cancel with the information icon, not the error icon; the caller reads OK
        /// or Cancel from the result.
        /// </summary>
        public async Task<MessageBoxResult> ShowErrorOKC(string title, string error, Window owner = null)
        {
            MessageBoxButton buttons = MessageBoxButton.OKCancel;
            MessageBoxImage icon = MessageBoxImage.Information;
            return await ShowMessage(buttons, icon, title, error, owner);

        }        
        public async Task<MessageBoxResult> ShowYesNo(string title, string error, Window owner = null)
        {
            MessageBoxButton buttons = MessageBoxButton.YesNo;
            MessageBoxImage icon = MessageBoxImage.Information;
            return await ShowMessage(buttons, icon, title, error, owner);
        }
        public async Task<MessageBoxResult> ShowInfo(string title, string info, Window owner = null, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            MessageBoxImage icon = MessageBoxImage.Information;
            return await ShowMessage(buttons, icon, title, info, owner);
        }
        /// <summary>
        /// Here buttons comes before owner, the reverse of ShowInfo, so positional callers must
        /// follow this order.
        /// </summary>
        public async Task<MessageBoxResult> ShowWarning(string title, string info, MessageBoxButton buttons = MessageBoxButton.OK, Window owner = null)
        {
            MessageBoxImage icon = MessageBoxImage.Warning;
            return await ShowMessage(buttons, icon, title, info, owner);
        }
        /// <summary>
        /// Returns None when no WPF application exists or when showing the box throws; otherwise it
        /// returns the button the user pressed.
        /// </summary>
        private async Task<MessageBoxResult> ShowMessage(MessageBoxButton buttons, MessageBoxImage icon, string title, string msg, Window owner = null)
        {
            if (Application.Current == null)
            {
                return MessageBoxResult.None;
            }

            // Send is the highest dispatcher priority, so the box runs ahead of other queued UI
            // work, and callers on any thread can await it.
            var op = Application.Current.Dispatcher.InvokeAsync( ()=>
            {
                MessageBoxResult res = MessageBoxResult.None;
                try
                {
                    if (owner == null)
                    {
                        // Owner fallback order: the caller's window, then the active window, then
                        // MainWindow, and only then a hidden helper window.
                        owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                        if (owner == null)
                        {
                            owner = Application.Current.MainWindow;
                        }
                    }

                    bool isDummy = false;
                    // With no window at all, ShowDummyWindow makes a new window MainWindow so the
                    // box still has an owner.
                    if (owner == null)
                    {
                        ShowDummyWindow();
                        owner = Application.Current.MainWindow;
                        isDummy = true;
                    }
                    if (owner != null)
                    {
                        res = MessageBox.Show(owner, msg, title, buttons, icon);
                    }
                    // Only a window created for this box is closed, and only after the modal box
                    // has returned.
                    if (isDummy)
                    {
                        ClearDummyWindow();
                    }
                }
                catch (Exception ex)
                {

                    log.Error(ex.ToString());
                }

                return res;

            }, DispatcherPriority.Send);
            // After the await the operation has completed, so reading Result does not block.
            await op;
            return op.Result;
        }
        /// <summary>
        /// Shows dummy window if there is no active window
        /// </summary>
        private void ShowDummyWindow()
        {
          
            // The window is 2x2, Topmost and placed at the primary screen's bottom-right corner,
            // just outside its area, and it replaces MainWindow until closed.
            lock (_lockDummy)
            {
                Window win = new Window();
                win.Name = "briviTec_D";
                win.Visibility = Visibility.Hidden;
                win.Topmost = true;
                win.Width = 2;
                win.Height = 2;
                win.WindowStartupLocation = WindowStartupLocation.Manual;
                win.Top = System.Windows.SystemParameters.PrimaryScreenHeight;
                win.Left = System.Windows.SystemParameters.PrimaryScreenWidth;
                Application.Current.MainWindow = win;
                win.Show();
            }
           
        }
        /// <summary>
        /// Closes the dummy window.
        /// </summary>
        public void ClearDummyWindow()
        {

            // Closes whatever window is MainWindow at call time, not specifically the helper
            // window.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Close();
                log.Warn("Dummy close");
            }
        }

        /// <summary>
        /// Messages with corresponding for the error by RES error code
        /// </summary>
        internal void HandleError(int res, string err)
        {

            // A message starting with "Log in failed." switches to the login screen with a
            // bad-token message, and no box is shown.
            if (err != null && err.StartsWith("Log in failed."))
            {           
                NotifyIconViewModel.MoveToLogin();               
                NotifyIconViewModel.AppVM.LoginVM.Message = "Bad login token";
                return;
            }

            // The localized text is looked up under "e" plus the code, e.g. res = -2 gives key
            // "e-2"; an empty result falls through to the generic branches below.
            string localizedError = SettingsViewModel.GetLanguageResource("e" + res);
            string captionError = SettingsViewModel.GetLanguageResource("Error");
            if (string.IsNullOrEmpty(localizedError))
            {
                // Fallback order: a negative code with no server text means no connection, a code
                // with no text shows the raw number, otherwise the server text is shown. For
                // example, res = -1 with err = null gives "Can't connect to server".
                if (res < 0 && string.IsNullOrEmpty(err))
                {
                    // ShowError is not awaited in any branch, so HandleError returns while the box
                    // is still open.
                    ShowError(captionError, SettingsViewModel.GetLanguageResource("Can't connect to server"));
                }
                else
                if (string.IsNullOrEmpty(err))
                {
                    ShowError(captionError, "Unhandled error:" + res);
                }
                else
                {

                    ShowError(captionError, err);

                }
            }
            else
            {
                ShowError(captionError, localizedError);
            }

        }

        /// <summary>
        /// Returns true only when the confirm button is clicked; Cancel or closing the dialog gives
        /// false. Empty captions fall back to "OK" and "Cancel".
        /// </summary>
        public async Task<bool> ShowCustomConfirmDialog(string title, string text, string confirmBtnCaption, string cancelcBtnCaption)
        {
            TaskDialog dialog = new TaskDialog();
            dialog.WindowTitle = title;
            dialog.MainInstruction = text;
            string confirmCaption = confirmBtnCaption;
            if (string.IsNullOrEmpty(confirmCaption))
            {
                confirmCaption = "OK";
            }
            string cancelCaption = cancelcBtnCaption;
            if (string.IsNullOrEmpty(cancelCaption))
            {
                cancelCaption = "Cancel";
            }
            TaskDialogButton confirmButton = new TaskDialogButton(confirmCaption);
            TaskDialogButton cancelButton = new TaskDialogButton(cancelCaption);
            dialog.Buttons.Add(confirmButton);
            dialog.Buttons.Add(cancelButton);
            dialog.MainIcon = TaskDialogIcon.Warning;
            Window owner = Application.Current.MainWindow;
            if (owner == null)
            {
                // With no MainWindow, the main window is shown and given 100 ms to appear before
                // it is used as owner. If it is still null, the failure is only logged and the
                // dialog still opens.
                WindowHelper.Instance.ShowMainWindow();
                await Task.Delay(100);
                owner = Application.Current.MainWindow;
            }
            if (owner == null)
            {
                NotifyIconViewModel.log.Error("ActivateDebugCommand Owner==null");
            }
            if (dialog.ShowDialog(owner) == confirmButton)
            {               
       
                return true;


            }
            else
                return false;

        }

        /// <summary>
        /// Shows an OK-only warning with a verification checkbox and no owner window. It returns
        /// the checkbox state once the dialog closes and does not report which button was pressed.
        /// </summary>
        public bool ShowMessageWithCheckBox(string title, string text, string checkBoxText)
        {
            TaskDialog dialog = new TaskDialog();
            TaskDialogButton OKButton = new TaskDialogButton("OK");
            dialog.VerificationText = checkBoxText;
            dialog.WindowTitle = title;
            dialog.Content = text;
            dialog.MainIcon = TaskDialogIcon.Warning;
            dialog.Buttons.Add(OKButton);
            dialog.ShowDialog();
            return dialog.IsVerificationChecked;
        }
    }
}
