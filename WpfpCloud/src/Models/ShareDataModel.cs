/*
 * One share or pending share request. ToShare in SyncWrapper fills the permission flags from the
 * library's bit mask, and SharePermissions turns them back into a mask. CanEdit is only derived,
 * so it never reaches the library.
 */
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    public class ShareDataModel : ViewModelBase
    {
        private bool canCreate;
        private bool canDelete;
        private bool canEdit;
        private bool canModify;
        private bool canManage;

        public string ShareName { get; set; }
        public ulong ShareId { get; set; }
        public ulong FolderId { get; set; }
        public string Message { get; set; }
        public bool IsBussinesShare { get; set; }
        public string FromEmail { get; set; }
        public string ToEmail { get; set; }
        public bool IsTeam { get; set; }
        public ulong UserId { get; set; }
        /// <summary>
        /// True for entries from the request list. For those, ShareId holds the request id and
        /// ToEmail the invited address.
        /// </summary>
        public bool IsRequest { get; set; }

        public bool CanCreate
        {
            get { return canCreate; }
            set { canCreate = value; OnPropertyChanged("CanCreate"); }
        }

        public bool CanDelete
        {
            get { return canDelete; }
            set { canDelete = value; OnPropertyChanged("CanDelete"); }
        }

        /// <summary>
        /// Set when any of create, modify or delete is set (mask 7).
        /// </summary>
        public bool CanEdit
        {
            get { return canEdit; }
            set { canEdit = value; OnPropertyChanged("CanEdit"); }
        }

        public bool CanModify
        {
            get { return canModify; }
            set { canModify = value; OnPropertyChanged("CanModify"); }
        }

        public bool CanManage
        {
            get { return canManage; }
            set { canManage = value; OnPropertyChanged("CanManage"); }
        }
    }
}
