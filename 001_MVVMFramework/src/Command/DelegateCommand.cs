/*
 * An ICommand that runs an Action and asks a Func<bool> whether it can run. DisplayText is the
 * caption a view shows for it. CanExecuteChanged follows WPF's CommandManager, so bound controls
 * re-query on input; RaiseCanExecuteChanged asks for that re-query at once.
 */
using System;
using System.Windows.Input;

namespace MVVMFramework.Command
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _Execute;
        private readonly Func<bool> _CanExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public string DisplayText { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute == null || _CanExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _Execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
