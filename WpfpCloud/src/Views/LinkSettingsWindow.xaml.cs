/*
 * Lets the user choose who may upload to the currently selected shared link (no one, anyone, or
 * specific users) and lets them delete that link. Every handler reads the same selected link from
 * the shares view model. A change is sent through SyncWrapper, then copied into the model's two
 * flags and into which menu item shows the check image. Loaded sets the first check from the
 * flags. Menu clicks and the button change it and then raise the selected-link change
 * notification. Choosing specific users also opens a modal dialog that shares this window's
 * DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.ViewModels;
using System.Text;

namespace WpfpCloud.Views
{
    public partial class LinkSettingsWindow : Window
	{
		public LinkSettingsWindow()
		{
			InitializeComponent();
			Loaded += LinkSettingsWindow_Loaded;
		}

        /// <summary>
        /// The branches exclude each other, and "everyone" wins. If both flags were set, only
        /// AnyUpload gets the check. When neither is set, the last condition always holds, so
        /// exactly one item is marked.
        /// </summary>
        void LinkSettingsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var model = NotifyIconViewModel.AppVM.SharesVM.SelectedLink;
            if (model.Isuploadforeveryone)
            {
                AnyUpload.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
            }
            else if (model.Isuploadforusers)
            {
                UploudForSp.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
            }
            else if (!model.Isuploadforeveryone && !model.Isuploadforusers)
            {
                NoUpload.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
            }
        }

		void OnMenuItemClick(Object sender, RoutedEventArgs e)
		{
			// The 1024-character buffer and its capacity are passed to the wrapper, but its
			// contents are not read afterwards.
			var strBuilder = new StringBuilder(1024);
			var model = NotifyIconViewModel.AppVM.SharesVM.SelectedLink;
			// The option is chosen by the MenuItem's Name, so these strings must match the names
			// in the XAML.
			MenuItem menuItem = e.Source as MenuItem;

			// Each option calls the wrapper only when the state actually changes. For example,
			// NoUpload with both flags already false does nothing here, but the notification at
			// the end still fires.
			if (menuItem.Name == "NoUpload")
			{
				if (model.Isuploadforeveryone || model.Isuploadforusers)
				{
					// The two numbers pass (everyone, users) as 0 or 1. Here (0,0) means no
					// upload, and the other branches send (1,0) for anyone and (0,1) for specific
					// users.
					SyncWrapper.Instance.ChangeLinkUploud(model.LinkId, 0, 0, strBuilder, 1024);
					model.Isuploadforeveryone = false;
					model.Isuploadforusers = false;
					// The recipient list is emptied when leaving restricted upload. Switching to
					// specific users leaves Users as it is.
					model.Users = new System.Collections.ObjectModel.ObservableCollection<Models.RecieverModel>();
					UploudForSp.Icon = null;
					AnyUpload.Icon = null;
					NoUpload.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
				}
			}

			if (menuItem.Name == "AnyUpload")
			{
				if (!model.Isuploadforeveryone)
				{
					SyncWrapper.Instance.ChangeLinkUploud(model.LinkId, 1, 0, strBuilder, 1024);
					model.Isuploadforeveryone = true;
					model.Isuploadforusers = false;
					model.Users = new System.Collections.ObjectModel.ObservableCollection<Models.RecieverModel>();
					UploudForSp.Icon = null;
					NoUpload.Icon = null;
					AnyUpload.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
				}
			}

			if (menuItem.Name == "UploudForSp")
			{
				if (!model.Isuploadforusers)
				{
					SyncWrapper.Instance.ChangeLinkUploud(model.LinkId, 0, 1, strBuilder, 1024);
					model.Isuploadforusers = true;
					model.Isuploadforeveryone = false;
					AnyUpload.Icon = null;
					NoUpload.Icon = null;
					UploudForSp.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
				}
				// The dialog opens even when specific users were already chosen, so this item also
				// edits the recipient list. ShowDialog blocks until the dialog closes, so the
				// notification below sees its changes.
				new LinkUploadSettingsWindow { Owner = this, DataContext = DataContext, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
			}
			// Runs after every click, including clicks that changed nothing.
			NotifyIconViewModel.AppVM.SharesVM.RaiseSelectedLinkChanged();
		}


		/// <summary>
		/// Builds the warning from localized pieces: message, a space, "folder" or "file", then the
		/// closing question, with the link's name in the title. On Yes it deletes the link
		/// remotely, drops it from both shared collections and closes the window. The event is
		/// marked handled either way, so no navigation follows.
		/// </summary>
		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			var model = NotifyIconViewModel.AppVM.SharesVM.SelectedLink;
			string title = SettingsViewModel.GetLanguageResource("Stop access to");
			string message = SettingsViewModel.GetLanguageResource("Other people will no longer have access to this");
            string middle;
            if (model.Isfolder)
            {
                middle = SettingsViewModel.GetLanguageResource("folder");
            }
            else
            {
                middle = SettingsViewModel.GetLanguageResource("file");
            }
            string end = SettingsViewModel.GetLanguageResource("Are you sure");
			if (MessageBox.Show(System.Windows.Application.Current.MainWindow, message + " " + middle + end, title + " " + model.Name, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
			{
				var strBuilder = new StringBuilder(1024);
                SyncWrapper.Instance.DeleteLink(NotifyIconViewModel.AppVM.SharesVM.SelectedLink.LinkId, strBuilder, 1024);
                SharesViewModel.Links.Remove(model);
                SharesViewModel.RequestFiles.Remove(model);
				Close();
			}
			e.Handled = true;
		}

		/// <summary>
		/// Follows the same steps as the specific-users menu option: switch only if needed, always
		/// open the recipients dialog, then notify.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var strBuilder = new StringBuilder(1024);
			var model = NotifyIconViewModel.AppVM.SharesVM.SelectedLink;
			if (!model.Isuploadforusers)
			{
				SyncWrapper.Instance.ChangeLinkUploud(model.LinkId, 0, 1, strBuilder, 1024);
				model.Isuploadforusers = true;
				model.Isuploadforeveryone = false;
				AnyUpload.Icon = null;
				NoUpload.Icon = null;
				UploudForSp.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/selected.png")), Height = 16 };
			}
			new LinkUploadSettingsWindow { Owner = this, DataContext = DataContext, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
			NotifyIconViewModel.AppVM.SharesVM.RaiseSelectedLinkChanged();
		}
	}
}
