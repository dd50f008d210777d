/*
 * A data region offered for sign-up, as GetApiServers reads it.
 */
namespace WpfpCloud.Models
{
    public class ApiServerModel
    {
        public string Binpai { get; set; }
        public uint LocationId { get; set; }
    }
}
