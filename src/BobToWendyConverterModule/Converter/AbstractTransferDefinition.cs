/*
 * Implements ITransferDefinition by matching devices and profiles on their runtime types. The two
 * Supports methods test an object against the type arguments, and Transfer casts both arguments
 * and passes them to the subclass's TransferImpl.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;

namespace BobToWendyConverterModule.Converter
{
  
    /// <summary>
    /// Base for a transfer that writes a source profile of type TSourceProfile onto a target device
    /// of type TtargetDev.
    /// </summary>
    public abstract class AbstractTransferDefinition<TtargetDev, TSourceProfile> : ITransferDefinition
        where TtargetDev : class, IDevice
        where TSourceProfile : AbstractConfigProfile
    {
        private readonly int _priority;

        protected AbstractTransferDefinition(int priority)
        {
            _priority = priority;
        }

        public int Priority { get { return _priority; } }

        public bool SupportsDeviceTarget(IDevice targetDevice)
        {
            return targetDevice is TtargetDev;
        }

        public bool SupportsSourceProfile(AbstractConfigProfile source)
        {
            return source is TSourceProfile;
        }

        /// <summary>
        /// Callers should check both Supports methods first, because the as casts yield null for a
        /// device or profile of another type, and TransferImpl then receives that null instead of
        /// an exception being raised here.
        /// </summary>
        public IDeviceConfig Transfer(IDevice targetDevice, AbstractConfigProfile source)
        {
            return TransferImpl(targetDevice as TtargetDev, source as TSourceProfile);
        }

        protected abstract IDeviceConfig TransferImpl(TtargetDev targetDevice, TSourceProfile source);
    }
}
