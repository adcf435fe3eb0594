/*
 * Ribbon button that runs the profile's CompressModbusGroups action. It is shown only for profiles
 * with IModbusCommands.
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
    [RibbonExport(typeof(RibbonItem), "ModbusFreeAssignableRibbonGroup", 230)]
    public class RemapCompleteRibbonBtn : ConfigEditorProfileDependendRibbonBtn<IModbusCommands>
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        /// <summary>
        /// The lambda hands the CompressModbusGroups action to the base class, which runs it when
        /// the button is pressed.
        /// </summary>
        public RemapCompleteRibbonBtn() : base(nameof(Views.Properties.Resources.lblRemapCompleteRibbonBtn),
            profile => profile.CompressModbusGroups,
            "DeviceFunctionsModule")
        {
            this.Order = 10;
            // The button is hidden outright for profiles lacking the interface.
            this.HideIfInterfaceIsNotImplemented = true;
            this.LargeImage = grd["ico_table_merge"] as ImageSource;
        }
    }
}
