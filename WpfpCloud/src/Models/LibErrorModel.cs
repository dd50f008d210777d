namespace WpfpCloud.Models
{
    /// <summary>
    /// One entry of the sync library's error list (psynclib_get_LibError).
    /// </summary>
    public class LibErrorModel
    {
        public int Type { get; set; }
        public string Path { get; set; }
        public string FileName { get; set; }
    }
}
