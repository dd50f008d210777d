namespace WpfpCloud.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for V2CryptoOwnerNotSettedCrypto.xaml.
    /// </summary>
    public partial class V2CryptoOwnerNotSettedCrypto : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2CryptoOwnerNotSettedCrypto"/> class.
        /// </summary>
        public V2CryptoOwnerNotSettedCrypto()
        {
            // There are no handlers here; the code-behind only loads the XAML.
            this.InitializeComponent();
        }
    }
}
