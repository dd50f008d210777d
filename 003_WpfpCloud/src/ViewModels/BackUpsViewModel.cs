using System.Collections.Generic;
using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// The backups the sync engine holds, read afresh on each access.
    /// </summary>
    public class BackUpsViewModel : ViewModelBase
    {
        public static List<BackUpModel> BackUps
        {
            get { return SyncWrapper.Instance.GetBackUps(); }
        }
    }
}
