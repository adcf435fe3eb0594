/*
 * Exported through MEF as both a generic device factory and a rack factory; the generic base is
 * bound to SystemRack, and this class supplies the rack type, device type and support description.
 */
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.WendyRack;
using WendyRackModule.Racks.BaseRack;
using System.ComponentModel.Composition;

namespace WendyRackModule.Racks.SystemRack
{
    /// <summary>
    /// Factory of the system rack (rack type 1); the rack manager also keeps one as its default.
    /// </summary>
    [Export(typeof(IDeviceFactory)), ExportAttribute(typeof(IWendyRackFactory))]
    public class SystemRackFactory : AbstractBaseRackFactory<SystemRack>
    {
        public override int RackType
        {
            get
            {
                return 1;
            }
        }

        public override IDeviceType DeviceType
        {
            get
            {
                // Each read returns a new device type object, so two reads are never the same
                // instance.
                return new WendySystemRackDeviceType();
            }
        }

        protected override DeviceSuportDescription CreateDeviceSuportDescription()
        {
            // Built from the DeviceType property, so it holds its own fresh device type object,
            // filed under the rack group with the ico_rack icon.
            return new DeviceSuportDescription(DeviceType, WendyGroups.RackGroup, 1, "ico_rack");
        }
    }
}
