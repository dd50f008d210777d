/*
 * Lets the user choose read, edit or manage permission for the share being created, and keeps the
 * menu check marks in step with the NewShare held by the shared share view model.
 */
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for InviteColaboratorsTab.xaml
    /// </summary>
    public partial class InviteColaboratorsTab : UserControl
    {

        /// <summary>
        /// Holds the most recently constructed instance.
        /// </summary>
        public static InviteColaboratorsTab current;
        public InviteColaboratorsTab()
        {
            InitializeComponent();
            current = this;
        }


        /// <summary>
        /// Replaces NewShare with a fresh object that keeps only the name, ids and message; any
        /// other field of the old object is not carried over.
        /// </summary>
        private void NewSharePermissionsChanged(object sender, RoutedEventArgs e)
        {

            var share = new ShareDataModel()
            {
                ShareName = NotifyIconViewModel.AppVM.CryptoShareVM.NewShare.ShareName,
                ShareId = NotifyIconViewModel.AppVM.CryptoShareVM.NewShare.ShareId,
                FolderId = NotifyIconViewModel.AppVM.CryptoShareVM.NewShare.FolderId,
                Message = NotifyIconViewModel.AppVM.CryptoShareVM.NewShare.Message
            };

            var selectedMenuItem = e.Source as MenuItem;

            // Expects the event source to be the SetRead, SetEdit or SetManage menu item. SetEdit
            // turns on the four edit rights, SetManage turns those on plus manage and the business
            // flag, and any other name turns all of them off.
            var allowEdit = selectedMenuItem.Name == "SetEdit" || selectedMenuItem.Name == "SetManage" ? true : false;

            share.CanCreate = allowEdit;
            share.CanDelete = allowEdit;
            share.CanEdit = allowEdit;

            share.CanModify = allowEdit;
            share.CanManage = selectedMenuItem.Name == "SetManage" ? true : false;

            //Here we determin if it's a business share or not
            share.IsBussinesShare = selectedMenuItem.Name == "SetManage" ? true : false;

            NotifyIconViewModel.AppVM.CryptoShareVM.NewShare = share;

            this.permissionSelector.UpdateLayout();
        }

        /// <summary>
        /// Reverses the mapping above to set the check marks. Manage wins over the edit rights, any
        /// single edit right selects SetEdit, and otherwise SetRead. Exactly one item ends up
        /// checked, except when there is no share, which leaves them as they were.
        /// </summary>
        private void NewShare_Loaded(object sender, RoutedEventArgs e)
        {
            var share = NotifyIconViewModel.AppVM.CryptoShareVM.NewShare;

            if (share == null)
                return;

            if (share.CanManage)
            {
                SetManage.IsChecked = true;
                SetRead.IsChecked = false;
                SetEdit.IsChecked = false;
                return;
            }

            if (share.CanCreate || share.CanModify || share.CanDelete || share.CanEdit)
            {
                SetEdit.IsChecked = true;
                SetRead.IsChecked = false;
                SetManage.IsChecked = false;
                return;
            }

            SetRead.IsChecked = true;
            SetEdit.IsChecked = false;
            SetManage.IsChecked = false;
        }

    }
}
