/*
 * Window code-behind whose only logic runs on close, where it clears the loading flag on the
 * shared crypto view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for ConfirmCryptoWindow.xaml
    /// </summary>
    public partial class ConfirmCryptoWindow : Window
    {
        public ConfirmCryptoWindow()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Closed fires however the window is shut, so the loading state is reset on every
            // close.
            NotifyIconViewModel.AppVM.CryptoVM.IsLoading = false;
        }
    }
}
