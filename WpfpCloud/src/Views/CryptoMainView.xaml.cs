/*
 * Loads the view's XAML and then sets its data context to the crypto view model reached through
 * NotifyIconViewModel.AppVM.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views;

/// <summary>
/// Interaction logic for CryptoMainView.xaml
/// </summary>
public partial class CryptoMainView : UserControl
{
    public CryptoMainView()
    {
        InitializeComponent();
        DataContext = NotifyIconViewModel.AppVM.CryptoVM;
    }
}
