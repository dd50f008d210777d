/*
 * Hosts a TabControl whose starting tab is taken from the public selectedIndex field, which a
 * caller sets before the view loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for CryptoShareView.xaml
    /// </summary>
    public partial class CryptoShareView : UserControl
    {
        public int selectedIndex;
        public CryptoShareView()
        {
            InitializeComponent();
            Loaded += CryptoShareView_Loaded;
        }

        private void CryptoShareView_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher rather than set directly, so the tab is chosen after
            // loading work finishes. Later changes to selectedIndex have no effect.
            Dispatcher.BeginInvoke(new Action(() => TabControl.SelectedIndex = selectedIndex));
        }
    }
}
