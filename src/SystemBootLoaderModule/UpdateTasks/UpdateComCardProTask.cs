/*
 * Runs the inherited comcard update and maps two device-state failures to UpdateTaskException with
 * ERROR severity and a user hint: a locked key switch and an enabled data diode. Each caught
 * exception is replaced by a new one carrying a localized message. Any other exception passes
 * through unchanged.
 */
using System.Collections.Generic;

using CommonDeviceInterface.BootLoader;

using CommonDeviceInterfaces.Device;

using CommonUIInterface.Parameter;

namespace SystemBootLoaderModule.UpdateTasks;

/// <summary>
/// Contains all update work to be done for a new comcard where the package is already downloaded
/// </summary>
public class UpdateComCardProTask : UpdateComCardTask
{
    /// <summary>
    /// Setup is the same as the base task, except that TaskType is ComCardPro.
    /// </summary>
    public UpdateComCardProTask(IDevice dev,
                                IEnumerable<IFirmwarePackage> firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
        : base(dev, firmwarePackages, _blockTasks)
    {
        TaskType = TaskTypeEnum.ComCardPro;
    }

    /// <summary>
    /// this should do the update.
    /// </summary>
    public override void Update(System.Threading.CancellationToken ct)
    {
        try
        {
            // Only the two exception types below are translated; the caught exception instance
            // itself is not passed on.
            base.Update(ct);
        }
        catch (DravaRia.AtgCommunication.InvalidSysProgStateException)
        {
            throw new UpdateTaskException(
                new DravaRia.AtgCommunication.InvalidSysProgStateException((string)i18nString["lblUpdateFailedKeySwitchLocked"]), this,
                TaskExceptionSeverity.ERROR,
                true, (string)i18nString["lblUnlockKeySwitch"]);
        }
        catch (DravaRia.AtgCommunication.InvalidDataDiodeStateException)
        {
            throw new UpdateTaskException(new DravaRia.AtgCommunication.InvalidDataDiodeStateException((string)i18nString["lblUpdateFailedDataDiodeEnabled"]), this,
                TaskExceptionSeverity.ERROR,
                true, (string)i18nString["lblDataDiodeDisabledFwUpdate"]);
        }
    }
}
