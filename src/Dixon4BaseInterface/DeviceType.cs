/*
 * Defines two monitor card device types that differ only in model code, first label key and UI
 * order, sharing the type number, sub-type zero, second label key and universal measurement base
 * type.
 */
using DixonBaseInterface;
using CommonDeviceInterface;

namespace Dixon4BaseInterface
{
    public class Dixon4MonitorCardDeviceType : DixonDeviceType
    {
        public Dixon4MonitorCardDeviceType()
            : base("A6500-UM-D4","lblATG_UM_DIXON4","lblUniversalMeasurementCard_A6500_UM_D4")
        {
            // Both card types set the same type and sub-type numbers, so these values alone cannot
            // tell them apart.
            TypeNo = DixonDeviceTypes.MonitorCard;
            SubTypeNo = 0;
        }

        public override decimal UIOrder => 1200003;

        public override CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType => CommonDeviceInterface.Device.BaseDeviceTypeEnum.DEVICETYPE_UM;
    }

    public class Dixon4MonitorCardHW8DeviceType : DixonDeviceType
    {
        public Dixon4MonitorCardHW8DeviceType()
            : base("A6500-UM-D4-HW8", "lblATG_UM_DIXON4_HW8", "lblUniversalMeasurementCard_A6500_UM_D4")
        {
            TypeNo = DixonDeviceTypes.MonitorCard;
            SubTypeNo = 0;
        }

        /// <summary>
        /// 1200005 is two above the plain card's 1200003.
        /// </summary>
        public override decimal UIOrder => 1200005;

        public override CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType => CommonDeviceInterface.Device.BaseDeviceTypeEnum.DEVICETYPE_UM;
    }
}
