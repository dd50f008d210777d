/*
 * Popup offering to turn on screenshot uploading: CloseBtn only closes it, while EnableBtn updates
 * the settings view model, stores the flag, calls Clip2Png.GetPng and then closes.
 */
using System.Windows;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for ScreenshotsPopup.xaml
    /// </summary>
    public partial class ScreenshotsPopup : Window
    {
        public ScreenshotsPopup()
        {
            InitializeComponent();

            CloseBtn.Command = new DelegateCommand()
            {
                CommandAction = () =>
                {
                    Close();
                },

                CanExecuteFunc = () => true
            };

            EnableBtn.Command = new DelegateCommand()
            {
                CommandAction = () =>
                {
                    // Turns the option on in the shared settings view model and resets
                    // IsSettingsChanged and changedSettings[10] to false, before the value is
                    // written through SyncWrapper under "upscreens".
                    NotifyIconViewModel.AppVM.SettingsVM.IsUploadScreenshotsActivated = true;
                    NotifyIconViewModel.AppVM.SettingsVM.IsSettingsChanged = false;
                    NotifyIconViewModel.AppVM.SettingsVM.changedSettings[10] = false;

                    SyncWrapper.Instance.SetBoolValue("upscreens", true);
                    Clip2Png.GetPng();
                    Close();
                },

                CanExecuteFunc = () => true
            };
        }
    }
}
