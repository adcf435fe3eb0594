/*
 * Wraps another ICommand so that running it is posted to the WPF application dispatcher instead of
 * happening inline, while CanExecute and CanExecuteChanged pass straight through to the wrapped
 * command. The constructor subscribes to the inner command's CanExecuteChanged and re-raises it
 * with this wrapper as sender. Execute returns before the inner command has run.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CommonUIInterface.CommandHelper
{
    /// <summary>
    /// Helper экшн в UI потоке для асинхроных комманд
    /// </summary>
    public class AsyncDispatcherCommand : ICommand
    {
        private ICommand innerCommand;

        public AsyncDispatcherCommand(ICommand command)
        {
            innerCommand = command;
            innerCommand.CanExecuteChanged += this.innerCommand_CanExecuteChanged;
        }

        private void innerCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            this.RaiseCanExecuteChanged(e);
        }

        public bool CanExecute(object parameter)
        {
            return innerCommand.CanExecute(parameter);
        }

        private void RaiseCanExecuteChanged(EventArgs eventArgs)
        {
            var handler = this.CanExecuteChanged;
            if (handler != null)
                handler(this, eventArgs);
        }

        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // The parameter is captured in the closure, and the inner command runs later on the
            // dispatcher's thread.
            this.Dispatch(() => innerCommand.Execute(parameter));
        }

        void Dispatch(Action action)
        {
            // When there is no dispatcher, the action is not queued and the inner command never
            // runs.
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.InvokeAsync(action);
            }
        }
    }
}
