/*
 * One way to turn a source profile into a config for a target device. It states which sources and
 * targets it supports, and it has a priority.
 */
using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Profile
{
    public interface ITransferDefinition
    {
        bool SupportsSourceProfile(AbstractConfigProfile source);

        bool SupportsDeviceTarget(IDevice targetDevice);

        IDeviceConfig Transfer(IDevice targetDevice, AbstractConfigProfile source);

        int Priority { get; }
    }
}
