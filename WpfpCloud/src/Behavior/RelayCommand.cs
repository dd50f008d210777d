/*
 * Wraps one delegate as an ICommand that can always run. CanExecuteChanged is tied to
 * CommandManager.RequerySuggested, so WPF requeries bound controls whenever it suggests a requery.
 */
using System;
using System.Windows.Input;

namespace WpfpCloud.Behavior
{
    public class RelayCommand : ICommand
    {
        private readonly ExecuteDelegate execute;

        public RelayCommand(ExecuteDelegate execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A null delegate fails here on the first Execute, not in the constructor.
            execute(parameter);
        }
    }
}
