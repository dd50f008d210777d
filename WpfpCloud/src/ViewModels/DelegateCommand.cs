/*
 * ICommand that runs a parameterless Action and ignores the command parameter. CanExecute is true
 * when no CanExecuteFunc is set, and WPF queries it again whenever CommandManager raises
 * RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace WpfpCloud.ViewModels
{
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }

        public Func<bool> CanExecuteFunc { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public void Execute(object parameter)
        {
            CommandAction();
        }
    }
}
