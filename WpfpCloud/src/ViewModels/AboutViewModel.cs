/*
 * Page view model whose Name always returns the fixed string "About"; it holds no other state.
 */
namespace WpfpCloud.ViewModels
{
    public class AboutViewModel : ViewModelBase, IPageViewModel
    {
        #region IPageViewModel Members
        public string Name
        {
            get
            {
                return "About";
            }
        }
        #endregion
    }
}
