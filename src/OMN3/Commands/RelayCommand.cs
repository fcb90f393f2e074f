using System;
using System.Windows.Input;
using Xamarin.Forms;
using OMN3.Models;


namespace OMN3.Commands
{
    /// <summary>
    /// Wraps delegates as an ICommand; only the parameterless action runs on Execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Func<bool> _canExecute;
        private readonly Action _execute;
        private readonly Action<string> _executeString;
        private Action<bool> setRelatedMaps;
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
        /// The string action is stored but Execute never passes it a value.
        /// </summary>
        public RelayCommand(Action<string> executeMyCommand, Func<bool> canExecute)
        {
            _canExecute = canExecute;
            _executeString = executeMyCommand;
        }
        public RelayCommand(Action<bool> setRelatedMaps)
        {
            this.setRelatedMaps = setRelatedMaps;
        }

        /// <summary>
        /// Handlers go to CommandManager.RequerySuggested rather than a list held here.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        /// <summary>
        /// No predicate means the command is executable while enabled; the parameter is ignored.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _isEnabled && (_canExecute == null || _canExecute());
        }

        /// <summary>
        /// False keeps the command from executing, whatever the predicate says.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaiseCanExecuteChanged();
            }
        }
        public void Execute(object parameter)
        {
            _execute();
        }

        /// <summary>
        /// Asks CommandManager to requery every subscribed command, not only this one.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
