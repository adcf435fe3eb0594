/*
 * Describes the A6500-UM_B2 card as a monitor card with sub-type 0 and the universal-measurement
 * base type, and registers its label IDs through the base constructor.
 */
namespace ZalmevanBaseInterface
{
    using CommonDeviceInterface.Device;

    public class Zalmevan2MonitorDeviceType : ZalmevanDeviceType
    {
        public Zalmevan2MonitorDeviceType()
            : base("A6500-UM_B2", "lblATG_UM_B2", "lblUniversalMeasurementCard_A6500_UM_B2")
        {
            this.TypeNo = ZalmevanDeviceTypes.MonitorCard;
            this.SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            // This value lies between ZalmevanMonitorDeviceType's 1100000 and the HW8 variant's
            // 1200001.
            get { return 1200000; }
        }

        public override BaseDeviceTypeEnum BaseType
        {
            get { return BaseDeviceTypeEnum.DEVICETYPE_UM; }
        }
    }
}
