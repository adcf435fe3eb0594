using System.Collections.ObjectModel;

namespace CommonDeviceInterface.IPConnect
{
    /// <summary>
    /// Handles the discovered items in a shared way.
    /// </summary>
    public interface IIpAutoDiscoverManager
    {
        /// <summary>
        /// Read-only view of the items discovered so far; changes raise collection events.
        /// </summary>
        ReadOnlyObservableCollection<AutoDiscoverItem> DiscoveredItems { get; }
    }
}
