/*
 * Ribbon button that runs the profile's EditGroupTitle action. It is hidden when the profile lacks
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
    [RibbonExport(typeof(RibbonItem), "ModbusFreeAssignableRibbonGroup", 210)]
    public class EditModbusUserGroupTitleRibbonBtn : ConfigEditorProfileDependendRibbonBtn<IModbusCommands>
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// The lambda maps a profile to its EditGroupTitle action, and the base class invokes it.
        /// </summary>
        public EditModbusUserGroupTitleRibbonBtn() : base(nameof(Views.Properties.Resources.lblEditModbusUserGroupTitle),
            profile => profile.EditGroupTitle,
            "DeviceFunctionsModule")
        {
            this.Order = 20;
            // With this flag set, the group can collapse when every button is hidden.
            this.HideIfInterfaceIsNotImplemented = true;
            this.LargeImage = grd["ico_rename"] as ImageSource;
        }
    }
}
