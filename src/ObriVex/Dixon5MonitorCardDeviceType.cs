/*
 * Defines a Dixon device type of the universal measurement base type, with type number 114 and
 * subtype 0.
 */
using CommonDeviceInterface.Device;
using DixonBaseInterface;

namespace ObriVex
{
    public class Dixon5MonitorCardDeviceType : DixonDeviceType
    {
        public Dixon5MonitorCardDeviceType() : base("A6500-UM-D5", "lblATG_UM_DIXON5", "lblUniversalMeasurementCard_A6500_UM_D5")
        {
            TypeNo = 114;
            SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            get
            {
                // The HW8 variant has the same type and subtype numbers; its UI order is 1200005.
                return 1200003;
            }
        }

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
