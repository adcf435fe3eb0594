/*
 * Describes the HW8 variant of the Dixon6 monitor card, sharing the plain card's third constructor
 * string, type numbers and base type but not its first two strings.
 */
using CommonDeviceInterface.Device;
using DixonBaseInterface;

namespace Dixon6BaseInterface
{
    public class Dixon6MonitorCardHW8DeviceType : DixonDeviceType
    {
        public Dixon6MonitorCardHW8DeviceType() : base("A6500-UM-D6-HW8", "lblATG_UM_DIXON6_HW8", "lblUniversalMeasurementCard_A6500_UM_D6")
        {
            TypeNo = DixonDeviceTypes.MonitorCard;
            SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            get
            {
                // Sits above the plain card's 1200003, so this variant orders after it.
                return 1200005;
            }
        }

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
