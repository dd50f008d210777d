namespace WpfpCloud.Views
{
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for DriveSettingView.xaml
	/// </summary>
	public partial class DriveSettingView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DriveSettingView"/> class.
		/// </summary>
		public DriveSettingView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Passes the clicked link's own NavigateUri to explorer. Setting Handled stops WPF from
		/// navigating as well.
		/// </summary>
		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			string navigateUri = (sender as System.Windows.Documents.Hyperlink).NavigateUri.ToString();
			Process.Start("explorer", navigateUri);
			e.Handled = true;
		}
	}
}
