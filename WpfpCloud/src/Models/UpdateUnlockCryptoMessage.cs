/*
 * Wraps one boolean flag, CryptoUnlocked, as a settable payload object.
 */
namespace WpfpCloud.Models
{
    public class UpdateUnlockCryptoMessage
    {
        public bool CryptoUnlocked { get; set; }
    }
}
