/*
 * A public link, upload link or multi-item link, as created or read by SyncWrapper. The properties
 * that link settings edit raise change events; the rest are set once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Models
{
    public class LinkModel : ViewModelBase
    {
        /// <summary>
        /// name and comment are public backing fields; writing them directly raises no change
        /// event.
        /// </summary>
        public string name;
        public string comment;
        /// <summary>
        /// Paths as UTF-8 bytes, in the order of Paths; used for links over several items.
        /// </summary>
        public List<byte[]> utf8Path;
        private DateTime? expire;
        private bool isuploadforeveryone;
        private bool isuploadforusers;
        private ObservableCollection<RecieverModel> users;

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; OnPropertyChanged("Comment"); }
        }

        public ulong LinkId { get; set; }
        public ulong Itemid { get; set; }
        /// <summary>
        /// Starts empty. CreatePublicLink and CreateUploadLink store the library's link text here.
        /// </summary>
        public string Code { get; set; } = string.Empty;
        /// <summary>
        /// Holds one path for a single-item link, or every path, in order, for a tree link.
        /// </summary>
        public List<string> Paths { get; set; }
        public bool Isupload { get; set; }
        public bool Isfolder { get; set; }
        public bool HasPassword { get; set; }
        public ulong Trafic { get; set; }
        public ulong Downloads { get; set; }
        public DateTime Created { get; set; }

        /// <summary>
        /// null means no expiry. GetLinks sets a date only for an expire value above 0, and
        /// ChangeLinkExpire sends null as 0.
        /// </summary>
        public DateTime? Expire
        {
            get { return expire; }
            set { expire = value; OnPropertyChanged("Expire"); }
        }

        public bool Isuploadforeveryone
        {
            get { return isuploadforeveryone; }
            set { isuploadforeveryone = value; OnPropertyChanged("Isuploadforeveryone"); }
        }

        public bool Isuploadforusers
        {
            get { return isuploadforusers; }
            set { isuploadforusers = value; OnPropertyChanged("Isuploadforusers"); }
        }

        public ObservableCollection<RecieverModel> Users
        {
            get { return users; }
            set { users = value; OnPropertyChanged("Users"); }
        }
    }
}
