/*
 * A tree of remote folders for binding. Each Folder keeps its parent and a child collection that
 * LoadChildren fills from SyncWrapper.ListRemoteFolder. The selection and expansion flags raise
 * change events for the view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    /// <summary>
    /// A node of the remote folder tree; its children are read from the sync library on demand.
    /// </summary>
    public class Folder : ViewModelBase
    {
        private bool isExpanded;
        private bool isSelected;

        /// <summary>
        /// folderId defaults to 0 when only a path is known; ListRemoteFolder passes both the path
        /// and the id.
        /// </summary>
        public Folder(string name, string fullPath, Folder parent = null, ulong folderId = 0)
        {
            Name = name;
            FullPath = fullPath;
            Parent = parent;
            FolderId = folderId;
            Children = new ObservableCollection<Folder>();
        }

        public string Name { get; set; }
        public string FullPath { get; set; }
        public Folder Parent { get; set; }
        public ulong FolderId { get; set; }
        public ObservableCollection<Folder> Children { get; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// Replaces the children with the new listing, so an empty list from a failed listing
        /// clears them. Clear runs after the await, on the context the caller awaited from.
        /// </summary>
        public async Task LoadChildren()
        {
            List<Folder> folders = await SyncWrapper.Instance.ListRemoteFolder(this);
            Children.Clear();
            foreach (Folder folder in folders)
            {
                Children.Add(folder);
            }
        }
    }
}
