/*
 * Concrete device type for the A6500-CC-D card: it passes its type name and two label ids to the
 * base, then sets ComCard with sub-type 0.
 */
using CommonDeviceInterface.Device;

namespace DixonBaseInterface
{
    public class DixonComCardDeviceType : DixonDeviceType
    {
        public DixonComCardDeviceType()
            : base("A6500-CC-D", "lblATG_CC", "lblCommunicationCard_A6500_CC")
        {
            TypeNo = DixonDeviceTypes.ComCard;
            SubTypeNo = 0x0;
        }

        public override decimal UIOrder => 4000001;

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_CC;
    }
}
