/*
 * Groups the ShareDataModel entries of one shared item, with an optional download link. Shares
 * starts as an empty list.
 */
using System.Collections.Generic;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.Models
{
    public class MyShareModel
    {
        public string ShareName { get; set; }
        public MySharesTypeEnum ShareType { get; set; }
        public ulong FolderId { get; set; }
        public List<ShareDataModel> Shares { get; set; } = new List<ShareDataModel>();
        public LinkModel DownloadLink { get; set; }
    }
}
