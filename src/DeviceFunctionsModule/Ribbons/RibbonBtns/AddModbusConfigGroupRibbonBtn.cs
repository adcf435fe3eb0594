/*
 * Ribbon button that appears for a config editor profile and runs that profile's
 * AddModbusUserConfigurationGroup. It relies on the IModbusCommands-dependent base class.
 */
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using DeviceUtilityConfigureModule.Ribbon;
using Microsoft.Win32;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;
using System.Xml.XPath;
using WendyBaseInterface.Modbus;

namespace DeviceFunctionsModule.Ribbons.RibbonBtns
{
    [RibbonExport(typeof(RibbonItem), "ModbusFreeAssignableRibbonGroup", 242)]
    public class AddModbusConfigGroupRibbonBtn : ConfigEditorProfileDependendRibbonBtn<IModbusCommands>
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// The lambda picks which profile action this button runs, so the base class can bind to
        /// it.
        /// </summary>
        public AddModbusConfigGroupRibbonBtn() : base(nameof(Views.Properties.Resources.lblAddModbusConfigGroupRibbonBtn),
            profile => profile.AddModbusUserConfigurationGroup,
            "DeviceFunctionsModule")
        {
            this.Order = 20;
            // Hides the button when the profile does not implement IModbusCommands.
            this.HideIfInterfaceIsNotImplemented = true;
            this.LargeImage = grd["ico_table_split"] as ImageSource;
        }
    }
}
