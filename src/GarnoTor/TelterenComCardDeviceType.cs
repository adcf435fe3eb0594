/*
 * Concrete device type for the communication card: it passes its type name and two display-text
 * keys to the base, then sets type number 0x80 with subtype 0.
 */
namespace GarnoTor
{
    public class TelterenComCardDeviceType : TelterenDeviceType
    {
        public TelterenComCardDeviceType() : base("A6500-CP", "lblATG_CP", "lblCommunicationCard_A6500_CP")
        {
            this.TypeNo = TelterenDeviceTypes.ComCard;
            this.SubTypeNo = 0;
        }

        /// <summary>
        /// Sort key for lists; 4100000 is lower than the system type's 5000001.
        /// </summary>
        public override decimal UIOrder => new decimal(4100000);

        public override CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType => CommonDeviceInterface.Device.BaseDeviceTypeEnum.DEVICETYPE_CP;

    }
}
