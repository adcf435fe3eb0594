/*
 * Ribbon button that runs the profile's ShiftModbusGroup action. It is hidden for profiles without
 * IModbusCommands.
 */
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using DeviceUtilityConfigureModule.Ribbon;
using Microsoft.Win32;
using System.Windows.Media;
using System.Xml.XPath;
using WendyBaseInterface.Modbus;

namespace DeviceFunctionsModule.Ribbons.RibbonBtns
{
    [RibbonExport(typeof(RibbonItem), "ModbusFreeAssignableRibbonGroup", 200)]
    public class ShiftGroupRibbonBtn : ConfigEditorProfileDependendRibbonBtn<IModbusCommands>
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// The lambda selects the ShiftModbusGroup action, and the base class invokes it on the
        /// current profile.
        /// </summary>
        public ShiftGroupRibbonBtn() : base(nameof(Views.Properties.Resources.lblShiftModbusGroup),
            profile => profile.ShiftModbusGroup,
            "DeviceFunctionsModule")
        {
            this.Order = 30;
            // A hidden button lets ModbusUserConfigRibbonGroup collapse if all its buttons are
            // hidden.
            this.HideIfInterfaceIsNotImplemented = true;
            this.LargeImage = grd["ico_table_move"] as ImageSource;
        }
    }
}
