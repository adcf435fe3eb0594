/*
 * Supplies the shared base rack factory with what marks out redundant relay racks: a rack type
 * code, a device type and a support description; MEF exports it as both a device factory and a
 * rack factory.
 */
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.WendyRack;
using WendyRackModule.Racks.BaseRack;
using System.ComponentModel.Composition;

namespace WendyRackModule.Racks.RedundantRelayRack
{
    [Export(typeof(IDeviceFactory)), ExportAttribute(typeof(IWendyRackFactory))]
    public class RedundantRelayRackFactory : AbstractBaseRackFactory<RedundantRelayRack>
    {
        public override int RackType
        {
            get
            {
                return 2;
            }
        }

        public override IDeviceType DeviceType
        {
            get
            {
                // Each read builds a new device type object rather than reusing one.
                return new WendyRedundantRelayRackDeviceType();
            }
        }

        protected override DeviceSuportDescription CreateDeviceSuportDescription()
        {
            // Goes through the DeviceType getter, so the description gets its own new instance.
            return new DeviceSuportDescription( DeviceType, WendyGroups.RackGroup, 1, "ico_rack" );
        }
    }
}
