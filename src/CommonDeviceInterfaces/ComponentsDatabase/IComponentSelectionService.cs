using System;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Interface for the selection service
    /// </summary>
    public interface IComponentSelectionService
    {
        /// <summary>
        /// Show the selection dialog
        /// </summary>
        /// <typeparam name="T">Type of the bases to filter</typeparam>
        /// <param name="preSelectedItem">the selected item</param>
        /// <param name="filter">The filter</param>
        T ShowSelectionDialog<T>(T preSelectedItem = null, Func<T, bool> filter = null)
            where T : BaseComponent;
    }
}
