/*
 * Returns the first registered AbstractSystemUpdater whose CanUpdate accepts the device, or null
 * when none matches or the locator returns no list.
 */
using System.Linq;

using CommonDeviceInterfaces.Device;

using CommonServiceLocator;

namespace SystemBootLoaderModule.UpdateTasks;

public class AbstractSystemUpdaterFactory
{
    public IUpdater GetSystemUpdater(IDevice device)
    {
        var systemUpdater = ServiceLocator.Current.GetAllInstances<AbstractSystemUpdater>();
        return systemUpdater?.FirstOrDefault(su => su.CanUpdate(device));
    }
}
