/*
 * Wraps two parameterless delegates as an ICommand; both members ignore the command parameter.
 */
using System;
using System.Windows.Input;

namespace AppCore.Interfaces
{
    public class Command : ICommand
    {
        public delegate void ICommandOnExecute();
        private ICommandOnExecute _execute;
        public delegate bool ICommandOnCanExecute();
        private ICommandOnCanExecute _canExecute;

        #region Constructors
        public Command(ICommandOnExecute onExecuteMethod, ICommandOnCanExecute onCanExecuteMethod = null)
        {
            _execute = onExecuteMethod;
            _canExecute = onCanExecuteMethod;
        }
        #endregion

        /// <summary>
        /// Handlers are neither stored nor raised, so bound controls get no change notice and only
        /// learn the state when they call CanExecute themselves.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate given, the command can always execute.
            return _canExecute == null ? true : _canExecute();
        }

        public void Execute(object parameter)
        {
            if (_execute != null)
                _execute();
        }
    }
}
