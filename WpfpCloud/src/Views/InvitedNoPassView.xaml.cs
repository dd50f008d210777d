using System.Windows.Controls;


namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for InvitedNoPassView.xaml
    /// </summary>
    public partial class InvitedNoPassView : UserControl
    {
        /// <summary>
        /// Has no code-behind logic. The view is defined entirely in XAML.
        /// </summary>
        public InvitedNoPassView()
        {
            InitializeComponent();
        }

    }
}
