namespace WpfpCloud.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for V2CryptoTabUserActiveView.xaml.
    /// </summary>
    public partial class V2CryptoTabUserActiveView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2CryptoTabUserActiveView"/> class.
        /// </summary>
        public V2CryptoTabUserActiveView()
        {
            // No handlers are attached in code; this view only loads its XAML.
            this.InitializeComponent();
        }
    }
}
