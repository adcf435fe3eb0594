using System;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Defines item type of RibbonApplicationMenuItem-child-element
    /// </summary>
    public interface IRibbonApplicationMenuItemContent
    {
        /// <summary>
        /// Settable, so the host can supply how the content closes the menu.
        /// </summary>
        Action CloseMenu { get; set; }
    }
}
