/*
 * Describes a Dixon6 monitor card device type by passing three identifying strings to the base
 * constructor and setting its type number, sub-type and base type.
 */
using CommonDeviceInterface.Device;
using DixonBaseInterface;

namespace Dixon6BaseInterface
{
    public class Dixon6MonitorCardDeviceType : DixonDeviceType
    {
        public Dixon6MonitorCardDeviceType() : base("A6500-UM-D6", "lblATG_UM_DIXON6", "lblUniversalMeasurementCard_A6500_UM_D6")
        {
            TypeNo = DixonDeviceTypes.MonitorCard;
            SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            get
            {
                // Sits below the HW8 variant's 1200005, so this card orders first.
                return 1200003;
            }
        }

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
