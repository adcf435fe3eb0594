/*
 * Device type for the A6500-TP-D card, reporting TempProcCard with sub-type 0. Its UIOrder of
 * 2000001 lies between the monitor cards' 1200001–1200002 and the relay card's 3000001.
 */
using CommonDeviceInterface.Device;

namespace DixonBaseInterface
{
    public class DixonTempProcCardDeviceType : DixonDeviceType
    {
        public DixonTempProcCardDeviceType()
            : base("A6500-TP-D","lblATG_TP_DIXON", "lblTempProcessCard_A6500_TP_D")
        {
            TypeNo = DixonDeviceTypes.TempProcCard;
            SubTypeNo = 0x0;
        }

        public override decimal UIOrder => 2000001;

        public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.DEVICETYPE_TP;
    }
}
