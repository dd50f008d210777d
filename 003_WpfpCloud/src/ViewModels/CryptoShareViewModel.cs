using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.Views;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The crypto share being set up or managed, and the unlock prompt for encrypted folders.
    /// </summary>
    public class CryptoShareViewModel : ViewModelBase
    {
        private bool hasError;
        public bool HasError
        {
            get { return hasError; }
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }

        private ShareDataModel newShare = new ShareDataModel();
        public ShareDataModel NewShare
        {
            get { return newShare; }
            set
            {
                if (newShare != value)
                {
                    newShare = value;
                    OnPropertyChanged("NewShare");
                }
            }
        }

        /// <summary>
        /// Asks for the crypto pass in ProvideCryptoKeyWindow (Enter unlocks, Escape gives up) and
        /// runs onUnlocked once an UpdateUnlockCryptoMessage reports the folder unlocked.
        /// </summary>
        public void ShowUnlockCryptoMessage(Action onUnlocked)
        {
            Messenger.Default.Unregister<UpdateUnlockCryptoMessage>(this);
            Messenger.Default.Register<UpdateUnlockCryptoMessage>(this, msg =>
            {
                Messenger.Default.Unregister<UpdateUnlockCryptoMessage>(this);
                if (msg.CryptoUnlocked)
                {
                    onUnlocked();
                }
            });

            var window = new ProvideCryptoKeyWindow { DataContext = this };
            window.KeyUp += async (s, e) =>
            {
                if (e.Key != Key.Enter)
                {
                    return;
                }
                int res = await SyncWrapper.Instance.CryptoStart(window.CryptoKey.Password);
                if (res != 0)
                {
                    window.CryptoKey.Clear();
                    MessageHelper.Instance.HandleError(res, "");
                    return;
                }
                window.Close();
                Messenger.Default.Send(new UpdateUnlockCryptoMessage() { CryptoUnlocked = true });
            };
            if (Application.Current.MainWindow == null)
            {
                NotifyIconViewModel.DummyWindow();
            }
            WindowHelper.Instance.ShowWindow(window, Application.Current.MainWindow);
        }

        /// <summary>
        /// Stops the current user's access to the crypto share in NewShare, then reloads the
        /// shares.
        /// </summary>
        public async void StopAccessToCryptoShare()
        {
            var err = new StringBuilder(1024);
            int res = await SyncWrapper.Instance.StopShare(NewShare.ShareId, err, 1024);
            if (await NotifyIconViewModel.CheckBadLoginToken(res, err.ToString()) > 0)
            {
                return;
            }
            NotifyIconViewModel.AppVM.SharesVM.LoadLinks();
        }
    }
}
