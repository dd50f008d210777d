/*
 * Loads the initial crypto view's XAML, then points its bindings at the CryptoVM instance exposed
 * by NotifyIconViewModel.AppVM.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views;

/// <summary>
/// Interaction logic for InitialCryptoView.xaml
/// </summary>
public partial class InitialCryptoView : UserControl
{
    public InitialCryptoView()
    {
        InitializeComponent();
        DataContext = NotifyIconViewModel.AppVM.CryptoVM;
    }
}
