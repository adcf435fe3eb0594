/*
 * Device type for the A6500-UM-D card. Its type name, not its numbers, separates it from the HW8
 * variant, which shares MonitorCard and sub-type 0.
 */
using CommonDeviceInterface.Device;

namespace DixonBaseInterface
{
    public class DixonMonitorCardDeviceType : DixonDeviceType
    {
        public DixonMonitorCardDeviceType()
            : base("A6500-UM-D","lblATG_UM_DIXON", "lblUniversalMeasurementCard_A6500_UM_D")
        {
            TypeNo = DixonDeviceTypes.MonitorCard;
            SubTypeNo = 0x0;
        }

        public override decimal UIOrder => 1200001;

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
