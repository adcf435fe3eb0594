using System;
using System.Collections.ObjectModel;

namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Manges the main ribbon.
    /// The main ribbon uses often in the main view
    /// </summary>
    /// <seealso cref="SecondMainViewManager"/>
    public interface IRibbonManager
    {
        /// <summary>
        /// Exposed read-only; menu items change only through the Add and Remove methods.
        /// </summary>
        ReadOnlyObservableCollection<RibbonApplicationMenuItem> ApplicationMenuItems { get; }
        ReadOnlyObservableCollection<RibbonTab> Tabs { get; }

        /// <summary>
        /// Carries the menu item to be shown.
        /// </summary>
        event EventHandler<RibbonApplicationMenuItem> OnShowRibbonApplicationMenuItem;

        void ShowRibbonApplicationMenuItem(RibbonApplicationMenuItem item);
        void AddRibbonApplicationMenuItem(RibbonApplicationMenuItem item);
        void RemoveRibbonApplicationMenuItem(RibbonApplicationMenuItem item);

        /// <summary>
        /// Sets the current ribbonview. If not set the mainviewexists.
        /// </summary>
        string CurrentRibbonContext { get; set; }
        void Init();
        
        
    }
}
