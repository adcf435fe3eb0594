/*
 * Ribbon button that runs the config editor profile's DeleteMuces action, removing the selected
 * entries. It is shown only for profiles implementing IModbusCommands.
 */
using DeviceUtilityConfigureModule.Ribbon;
using WendyBaseInterface.Modbus;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using System.Windows.Media;
using Microsoft.Win32;
using System.Xml.XPath;
using Prism.Commands;
using System.Windows;

namespace DeviceFunctionsModule.Ribbons.RibbonBtns
{
    [RibbonExport(typeof(RibbonItem), "ModbusFreeAssignableRibbonGroup", 240)]
    public class DeleteSelectedElementsRibbonBtn : ConfigEditorProfileDependendRibbonBtn<IModbusCommands>
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// The base class receives the profile action through this lambda instead of a command
        /// object.
        /// </summary>
        public DeleteSelectedElementsRibbonBtn() : base(nameof(Views.Properties.Resources.lblRemoveSelectedMuces),
            profile => profile.DeleteMuces,
            "DeviceFunctionsModule")
        {
            // ModbusUserConfigRibbonGroup sorts by the parent entry's Order, not by this property.
            this.Order = 30;
            this.HideIfInterfaceIsNotImplemented = true;
            this.LargeImage = grd["ico_line_delete"] as ImageSource;
        }
    }
}
