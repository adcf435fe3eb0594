using System;
using Prism.Commands;

namespace CommonUIInterface.CommandHelper
{
    /// <summary>
    /// A command for DelegateCommands that get a toggle button in the RibbonControl.
    /// </summary>
    public class ToggleDelegateCommand : DelegateCommand, IToggleCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ToggleDelegateCommand(Action executeMethod, Func<bool> canExecuteMethod) : base(executeMethod, canExecuteMethod)
        {
        }

        /// <summary>
        /// An event that is throw if the IsChecked-peroperty changed.
        /// </summary>
        public event EventHandler IsCheckedChanged;

        private bool _isChecked;
        /// <summary>
        /// Gets or sets the current state of the command.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            // Raised on every assignment, even when the value is unchanged, so listeners must
            // tolerate repeats; the event args passed are null.
            set
            {
                _isChecked = value;

                // The null check avoids invoking an event with no subscribers.
                if (IsCheckedChanged != null)
                    IsCheckedChanged(this, null);
            }
        }
    }
}
