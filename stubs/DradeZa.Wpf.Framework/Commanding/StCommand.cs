// Stand-in for the maker's DradeZa.Wpf.Framework.Commanding.StCommand (not to be had):
// an ICommand that runs the delegates the view models set.
using System;
using System.Windows.Input;

namespace DradeZa.Wpf.Framework.Commanding
{
    public class StCommand : ICommand
    {
        public StCommand()
        {
        }

        public StCommand(Action<object> executeDelegate)
        {
            ExecuteDelegate = executeDelegate;
        }

        public Action<object> ExecuteDelegate { get; set; }

        /// <summary>
        /// Without a delegate the command can always run.
        /// </summary>
        public Predicate<object> CanExecuteDelegate { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteDelegate == null || CanExecuteDelegate(parameter);
        }

        public void Execute(object parameter)
        {
            ExecuteDelegate?.Invoke(parameter);
        }
    }
}
