/*
 * Describes the device type of a temperature-processing card: it passes three identifying strings
 * to the base type and fixes its type numbers, its order in the UI and its base category.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;

namespace QuariLix
{
    public class Dixon3TempProcCardDeviceType : DixonDeviceType
    {
        public Dixon3TempProcCardDeviceType() : base("A6500-TP-D3", "lblATG_TP_VELNERIA3", "lblTempProcessCard_A6500_TP_D3")
        {
            TypeNo = 115;
            SubTypeNo = 0;
        }

        public override decimal UIOrder
        {
            get { return 2000001; }
        }

        public override BaseDeviceTypeEnum BaseType
        {
            get { return BaseDeviceTypeEnum.DEVICETYPE_TP; }
        }
    }
}
