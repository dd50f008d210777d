namespace WpfpCloud.Models
{
    /// <summary>
    /// One backup: its local folder and the remote folder id it is backed up to.
    /// </summary>
    public class BackUpModel
    {
        public uint Id { get; set; }
        public ulong FolderId { get; set; }
        public string LocalFolderPath { get; set; }
    }
}
