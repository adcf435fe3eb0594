/*
 * Describes the A6500-UM card, the monitor-card type with the lowest UIOrder. It has the same
 * TypeNo, sub-type and base type as the B2 variants, and its type name tells it apart.
 */
namespace ZalmevanBaseInterface
{
    using CommonDeviceInterface.Device;

    public class ZalmevanMonitorDeviceType : ZalmevanDeviceType
    {
        public ZalmevanMonitorDeviceType()
            : base("A6500-UM", "lblATG_UM_B", "lblUniversalMeasurementCard_A6500_UM_B")
        {
            this.TypeNo = ZalmevanDeviceTypes.MonitorCard;
            this.SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            get { return 1100000; }
        }

        public override BaseDeviceTypeEnum BaseType
        {
            get { return BaseDeviceTypeEnum.DEVICETYPE_UM; }
        }
    }
}
