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

namespace MVVMFramework.Command
{
    /// <summary>
    /// The same with a typed command parameter (the WebGUI's delete buttons pass their item).
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _Execute;
        private readonly Func<T, bool> _CanExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute == null || _CanExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _Execute((T)parameter);
        }
    }
}
