/*
 * A page the main window can show through AppViewModel.CurrentPageViewModel.
 */
namespace WpfpCloud.ViewModels
{
    public interface IPageViewModel
    {
        string Name { get; }
    }
}
