/*
 * Describes the A6500-CC card with the communication-card base type, and passes its name and label
 * IDs to the base constructor for registration.
 */
namespace ZalmevanBaseInterface
{
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Communication card; its type number 96 matches ZalmevanDeviceTypes.ComCard.
    /// </summary>
    public class ZalmevanComCardDeviceType : ZalmevanDeviceType
    {
        public ZalmevanComCardDeviceType()
            : base("A6500-CC", "lblATG_CC", "lblCommunicationCard_A6500_CC")
        {
            this.TypeNo = ZalmevanDeviceTypes.ComCard;
            this.SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            // This value is far above the monitor-card values (1100000 to 1200001), so it is the
            // largest UIOrder among these device types.
            get { return 4000000; }
        }

        public override BaseDeviceTypeEnum BaseType
        {
            get { return BaseDeviceTypeEnum.DEVICETYPE_CC; }
        }
    }
}
