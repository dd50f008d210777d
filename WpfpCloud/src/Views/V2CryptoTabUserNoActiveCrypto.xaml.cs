namespace WpfpCloud.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for V2CryptoTabUserNoActiveCrypto.xaml.
    /// </summary>
    public partial class V2CryptoTabUserNoActiveCrypto : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2CryptoTabUserNoActiveCrypto"/> class.
        /// </summary>
        public V2CryptoTabUserNoActiveCrypto()
        {
            // There is no logic here; the constructor only loads the XAML.
            this.InitializeComponent();
        }
    }
}
