using System.ComponentModel.Composition;
using ZalmevanBaseInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using ZalmevanComCardModule;
using IxveRa.Profile;

namespace ZalmevanComCardModule
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    public class ZalmevanComCardProfileFactory 
        : WendyComCardProfileFactory
    {
        public override uint ProfileVersionPriority => 2;

        /// <summary>
        /// Claims only devices whose type matches ZalmevanComCardDeviceType; a null device passes a
        /// null type to the comparison.
        /// </summary>
        public override bool SupportsDevice(IDevice device) => new ZalmevanComCardDeviceType().DeviceTypeEqual(device?.DeviceType);
    }
}
