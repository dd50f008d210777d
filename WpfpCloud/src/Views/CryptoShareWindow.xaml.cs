using System.Windows;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for CryptoShareWindow.xaml
    /// </summary>
    public partial class CryptoShareWindow : Window
    {
        /// <summary>
        /// Host window. Its content is supplied through currentContent.
        /// </summary>
        public CryptoShareWindow()
        {
            InitializeComponent();
        }

    }
}
