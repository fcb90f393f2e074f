/*
 * Wraps an object-parameter action and an optional predicate as an ICommand, passing the command
 * parameter straight to both. CanExecuteChanged fires only when RaiseCanExecuteChanged is called,
 * so callers must call it whenever the predicate's answer may have changed.
 */
using System;
using System.Windows.Input;

namespace OMN3.Commands
{
    public class RelayParamCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayParamCommand(Action<object> execute)
        {
            // A null action is rejected here, so Execute needs no null check.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public RelayParamCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Tells this command's subscribers to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
        public bool CanExecute(object parameter)
        {
            // With no predicate, every parameter is accepted.
            return _canExecute == null || _canExecute(parameter);
        }
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }


}
