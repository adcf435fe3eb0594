/*
 * Describes the A6500-UM_B2_HW8 card as a monitor card with the universal-measurement base type,
 * and gives it its own type name and label IDs.
 */
namespace ZalmevanBaseInterface
{
    using CommonDeviceInterface.Device;

    public class Zalmevan2HW8MonitorDeviceType : ZalmevanDeviceType
    {
        public Zalmevan2HW8MonitorDeviceType()
            : base("A6500-UM_B2_HW8", "lblATG_UM_B2_HW8", "lblUniversalMeasurementCard_A6500_UM_B2_HW8")
        {
            this.TypeNo = ZalmevanDeviceTypes.MonitorCard;
            this.SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            // This value is one above the 1200000 of Zalmevan2MonitorDeviceType.
            get { return 1200001; }
        }

        public override BaseDeviceTypeEnum BaseType
        {
            get { return BaseDeviceTypeEnum.DEVICETYPE_UM; }
        }
    }
}
