using System.Collections.Generic;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Waits after a firmware reboot until the ComCard Pro is reachable again; the ComCard Pro is a
    /// com card of its own system, so the wait is that of the com card.
    /// </summary>
    public class WaitForComCardProOnlineTask : WaitForComCardOnlineTask
    {
        public WaitForComCardProOnlineTask(IDevice dev,
                                           IEnumerable<IFirmwarePackage> firmwarePackages,
                                           IEnumerable<UpdateTask> _blockTasks = null) :
                                           base(dev, firmwarePackages, _blockTasks)
        {
            Name = "Wait for ComCard Pro...";
            TaskType = TaskTypeEnum.WaitForEventPro;
        }
    }
}
