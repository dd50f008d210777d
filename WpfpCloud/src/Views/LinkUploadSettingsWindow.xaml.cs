/*
 * Shows the link-upload settings window; its code-behind does nothing beyond the XAML-generated
 * initialization.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.Common;
using WpfpCloud.Helpers.Tokenizer;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    public partial class LinkUploadSettingsWindow : Window
    {
        public LinkUploadSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
