using System;
using System.Windows.Input;


namespace CommonUIInterface.CommandHelper
{
    /// <summary>
    /// Interface for Command classes that get a toggle button in the RibbonControl (RadRibbonCheckBox).
    /// </summary>
    public interface IToggleCommand : ICommand
    {
        /// <summary>
        /// Gets a value indicates if checkbox is checked.
        /// </summary>
        bool IsChecked { get; }


        /// <summary>
        /// An event that is throw if the IsChecked-peroperty changed.
        /// </summary>
        event EventHandler IsCheckedChanged;
    }
}
