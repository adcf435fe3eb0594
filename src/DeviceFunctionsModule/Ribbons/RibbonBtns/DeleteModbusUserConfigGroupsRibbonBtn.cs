/*
 * Ribbon button that runs the config editor profile's DeleteModbusUserConfigGroup action. It
 * depends on the profile implementing IModbusCommands.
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
    [RibbonExport(typeof(RibbonItem), "ModbusFreeAssignableRibbonGroup", 238)]
    public class DeleteModbusUserConfigGroupsRibbonBtn : ConfigEditorProfileDependendRibbonBtn<IModbusCommands>
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// The lambda selects the profile action to run; the label key comes from nameof, so
        /// renaming the resource breaks the build.
        /// </summary>
        public DeleteModbusUserConfigGroupsRibbonBtn() : base(nameof(Views.Properties.Resources.lblDelMucGroup),
            profile => profile.DeleteModbusUserConfigGroup,
            "DeviceFunctionsModule")
        {
            this.Order = 30;
            // The button is hidden, not just disabled, for profiles without IModbusCommands.
            this.HideIfInterfaceIsNotImplemented = true;
            this.LargeImage = grd["ico_table_delete"] as ImageSource;
        }
    }
}
