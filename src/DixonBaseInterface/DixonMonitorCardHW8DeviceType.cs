/*
 * HW8 variant of the monitor card type. It has the same TypeNo, sub-type, base type and long label
 * as A6500-UM-D, but its own name and short label.
 */
using CommonDeviceInterface.Device;

namespace DixonBaseInterface
{
    public class DixonMonitorCardHW8DeviceType : DixonDeviceType
    {
        public DixonMonitorCardHW8DeviceType()
            : base("A6500-UM-D-HW8","lblATG_UM_DIXON_HW8", "lblUniversalMeasurementCard_A6500_UM_D")
        {
            TypeNo = DixonDeviceTypes.MonitorCard;
            SubTypeNo = 0x0;
        }

        public override decimal UIOrder => 1200002;

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
