/*
 * Contract one system updater fulfils for the update wizard: it builds the ordered update tasks
 * from the packages and compatibility rows, switches maintenance mode, checks authentication with
 * optional credentials, and gives a card's rack and slot numbers as bytes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using SystemBootLoaderModule.UpdateWizzard;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Builds and frames the update tasks of a system, as the update wizard runs them.
    /// </summary>
    public interface IUpdater
    {
        IEnumerable<UpdateTask> GetUpdateTasks<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> _compatibilityCollection) where T : IDevice;

        void SetMaintenanceMode<T>(T baseDevice, bool _IsMaintenanceMode) where T : IDevice;

        AuthenticationAttemptResult CheckAuthentication<T>(T baseDevice, ICredentials credentials = null) where T : IDevice;

        byte GetRackNumber(IDevice device);

        byte GetSlotNumber(IDevice device);
    }
}
