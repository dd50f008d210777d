namespace WpfpCloud.ViewModels
{
    /// <summary>
    /// Shared state of the crypto views: whether an operation is running and the quality score of
    /// the passphrase being typed.
    /// </summary>
    public class CryptoViewModel : ViewModelBase
    {
        private bool isLoading;
        private int passwordQuality;

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    OnPropertyChanged("IsLoading");
                }
            }
        }

        public int PasswordQuality
        {
            get { return passwordQuality; }
            set
            {
                if (passwordQuality != value)
                {
                    passwordQuality = value;
                    OnPropertyChanged("PasswordQuality");
                }
            }
        }
    }
}
