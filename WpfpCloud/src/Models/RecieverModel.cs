namespace WpfpCloud.Models
{
    /// <summary>
    /// A user given access to a link (psynclib_get_email_with_access).
    /// </summary>
    public class RecieverModel
    {
        public ulong Id { get; set; }
        public string Email { get; set; }
    }
}
