/*
 * The action a RelayCommand runs, given the command parameter.
 */
namespace WpfpCloud.Behavior
{
    public delegate void ExecuteDelegate(object parameter);
}
