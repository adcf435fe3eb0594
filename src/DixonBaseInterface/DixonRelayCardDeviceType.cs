/*
 * Device type for the A6500-RC-D card, reporting RelayCard with sub-type 0. Its UIOrder of 3000001
 * falls between the temperature card and the com card.
 */
using CommonDeviceInterface.Device;

namespace DixonBaseInterface
{
    public class DixonRelayCardDeviceType : DixonDeviceType
    {
        public DixonRelayCardDeviceType()
            : base("A6500-RC-D", "lblATG_RC_DIXON", "lblRelayLogicCard_A6500_RC_D")
        {
            TypeNo = DixonDeviceTypes.RelayCard;
            SubTypeNo = 0x0;
        }

        public override decimal UIOrder => 3000001;

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_RC;
    }
}
