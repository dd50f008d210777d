namespace WpfpCloud.Models
{
    /// <summary>
    /// A device trusted for two-factor login (psynclib_get_tfa_device_by_index).
    /// </summary>
    public class TFADevicesModel
    {
        public string Name { get; set; }
    }
}
