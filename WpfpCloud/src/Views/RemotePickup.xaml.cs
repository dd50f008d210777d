/*
 * Code-behind for a tree view that loads a folder's children when that folder is selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WpfpCloud.Models;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for RemotePickup.xaml
    /// </summary>
    public partial class RemotePickup : UserControl
    {
        public RemotePickup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called on every selection change. Only Folder items get LoadChildren; any other item
        /// type is ignored.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView? treeView = sender as TreeView;
            if (treeView.SelectedItem is Folder)
            {
                (treeView.SelectedItem as Folder).LoadChildren();
            }
        }
    }
}
