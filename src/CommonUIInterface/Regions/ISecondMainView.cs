using System;
using System.ComponentModel;
using System.Windows;

namespace CommonUIInterface.Regions
{
    /// <summary>
    /// Defines the use of the second main view.
    /// </summary>
    /// <remarks>
    /// With this second view the user can uses specielle features like debugging in developermode.
    /// </remarks>
    public interface ISecondMainView
    {
        /// <summary>
        /// is called when the second view is closing. Eventargs.Cancel can disable the closing.
        /// </summary>
        event EventHandler<CancelEventArgs> OnClosing;

        /// <summary>
        /// The ribbon context name this view brings; read-only, so the view fixes it.
        /// </summary>
        string RibbonContext { get;  }
    }

}
