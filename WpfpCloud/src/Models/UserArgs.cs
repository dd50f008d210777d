/*
 * The account state from GetUserInfo; Email and IsLoggedIn raise change events.
 */
using WpfpCloud.Helpers.Enums;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    public class UserArgs : ViewModelBase
    {
        private bool isLoggedIn;
        private string email;

        public string Email
        {
            get { return email; }
            set { email = value; OnPropertyChanged("Email"); }
        }

        public string Auth { get; set; }

        /// <summary>
        /// GetUserInfo sets this true whenever an e-mail was read.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return isLoggedIn; }
            set { isLoggedIn = value; OnPropertyChanged("IsLoggedIn"); }
        }

        public bool IsBusiness { get; set; }
        public bool IsOwner { get; set; }
        public bool IsVerified { get; set; }
        public StoragePlanEnum Plan { get; set; }
        public ulong Quota { get; set; }
        public ulong UsedQuota { get; set; }

        /// <summary>
        /// Never negative: a used quota above the quota gives 0. For example, 100 and 120 give 0,
        /// while 100 and 40 give 60.
        /// </summary>
        public ulong FreeQuota
        {
            get { return Quota > UsedQuota ? Quota - UsedQuota : 0; }
        }
    }
}
