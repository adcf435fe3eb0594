/*
 * Defines the HW8 variant as a Dixon universal measurement device type.
 */
using CommonDeviceInterface.Device;
using DixonBaseInterface;

namespace ObriVex
{
    public class Dixon5MonitorCardHW8DeviceType : DixonDeviceType
    {
        public Dixon5MonitorCardHW8DeviceType() : base("A6500-UM-D5-HW8", "lblATG_UM_DIXON5_HW8", "lblUniversalMeasurementCard_A6500_UM_D5")
        {
            // Same numbers as the D5 type; the two differ in name keys and UI order.
            TypeNo = 114;
            SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            get
            {
                return 1200005;
            }
        }

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
