/*
 * Works like RelayCommand, but Execute casts the command parameter to T and hands it to the
 * action.
 */
using System;
using System.Windows.Input;

namespace RalriBex.Vr.ViewModels.Common
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter of another type throws InvalidCastException. Null throws when T is a
            // non-nullable value type.
            this.execute((T)parameter);
        }
    }
}
