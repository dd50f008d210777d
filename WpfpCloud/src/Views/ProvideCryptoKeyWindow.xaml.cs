/*
 * Window for entering the crypto key. Pressing Escape dismisses it and reports that unlocking did
 * not happen.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for ProvideCryptoKeyWindow.xaml
    /// </summary>
    public partial class ProvideCryptoKeyWindow : Window
    {
        public ProvideCryptoKeyWindow()
        {
            InitializeComponent();

        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                NotifyIconViewModel.log.Debug("Escape pressed closing window");
                this.Close();
                UpdateUnlockCryptoMessage message = new UpdateUnlockCryptoMessage() { CryptoUnlocked = false };
                // Broadcast through the default MVVM Light messenger, so any subscriber waiting on
                // the unlock learns that it was abandoned even though the window is already
                // closed.
                Messenger.Default.Send(message);
            }
        }
    }
}
