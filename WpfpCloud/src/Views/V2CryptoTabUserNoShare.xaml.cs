namespace WpfpCloud.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for V2CryptoTabUserNoShare.xaml.
    /// </summary>
    public partial class V2CryptoTabUserNoShare : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2CryptoTabUserNoShare"/> class.
        /// </summary>
        public V2CryptoTabUserNoShare()
        {
            // Code-behind only loads the XAML; there are no handlers.
            this.InitializeComponent();
        }
    }
}
