using System;
using System.Windows.Input;


namespace OMN3.Commands
{
    /// <summary>
    /// Wraps delegates as an ICommand; the string and bool actions receive the command parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Func<bool> _canExecute;
        private readonly Action _execute;
        private readonly Action<string> _executeString;
        private Action<bool> _executeBool;
        private bool _isEnabled = true;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }
        /// <summary>
        /// The string action receives the command parameter as a string.
        /// </summary>
        public RelayCommand(Action<string> executeMyCommand, Func<bool> canExecute)
        {
            _canExecute = canExecute;
            _executeString = executeMyCommand;
        }
        public RelayCommand(Action<bool> executeBool)
        {
            _executeBool = executeBool;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A disabled command cannot execute, whatever its predicate says.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// No predicate means the command is always executable while enabled; the parameter is ignored.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _isEnabled && (_canExecute == null || _canExecute());
        }
        public void Execute(object parameter)
        {
            if (_executeString != null)
                _executeString(parameter as string);
            else if (_executeBool != null)
                _executeBool(parameter is bool value && value);
            else
                _execute();
        }

        /// <summary>
        /// Tells this command's subscribers to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
