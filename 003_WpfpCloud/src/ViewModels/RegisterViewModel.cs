using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// Account data of the register view.
    /// </summary>
    public class RegisterViewModel : ViewModelBase
    {
        public UserArgs UserCredentials { get; } = new UserArgs();
    }
}
