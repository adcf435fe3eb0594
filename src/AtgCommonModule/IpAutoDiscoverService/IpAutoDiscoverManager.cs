using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.IPConnect;

namespace AtgCommonModule.IpAutoDiscoverService;

/// <summary>
/// Keeps the devices that the discovery services report, one item per UniqueID. A repeated
/// announcement only updates LastContact; a new address or name replaces the item.
/// </summary>
[Export(typeof(IIpAutoDiscoverManager))]
public class IpAutoDiscoverManager : IIpAutoDiscoverManager
{
    private readonly ObservableCollection<AutoDiscoverItem> _discoveredItems = new ObservableCollection<AutoDiscoverItem>();

    [ImportingConstructor]
    public IpAutoDiscoverManager([ImportMany] IEnumerable<IIpAutoDiscoverService> services)
    {
        DiscoveredItems = new ReadOnlyObservableCollection<AutoDiscoverItem>(_discoveredItems);
        foreach (var service in services)
        {
            service.OnDeviceDiscovered += OnDeviceDiscovered;
        }
    }

    public ReadOnlyObservableCollection<AutoDiscoverItem> DiscoveredItems { get; }

    /// <summary>
    /// Called on the services' receive threads, so the list is changed under a lock.
    /// </summary>
    private void OnDeviceDiscovered(object? sender, AutoDiscoverItem item)
    {
        lock (_discoveredItems)
        {
            var known = _discoveredItems.FirstOrDefault(x => x.UniqueID == item.UniqueID);
            if (known == null)
            {
                _discoveredItems.Add(item);
            }
            else if (known.Url != item.Url || known.Name != item.Name)
            {
                _discoveredItems[_discoveredItems.IndexOf(known)] = item;
            }
            else
            {
                known.LastContact = item.LastContact;
            }
        }
    }
}
