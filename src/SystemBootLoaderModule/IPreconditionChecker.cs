using System.Collections.Generic;
using CommonDeviceInterfaces.Device;

namespace SystemBootLoaderModule
{
    /// <summary>
    /// Checks the preconditions of a system update for the systems it fits.
    /// </summary>
    public interface IPreconditionChecker
    {
        bool FitsTarget(IDevice targetDev);

        IEnumerable<PreCondition> CheckPreconditions(IDevice targetDev);
    }
}
