/*
 * Ribbon button that copies the focused device to a target picked in a modal dialog. The command
 * is enabled only while a device is focused, that device can create a virtual clone, and the
 * move/copy manager reports at least one copy target. Each focus change re-queries this through
 * OnDeviceChanged.
 */
using System.ComponentModel.Composition;
using Prism.Commands;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using CommonUIInterface.Ribbon;
using CommonUIInterface.Navigation;
using CommonDeviceInterfaces.Device;
using DeviceFunctionsModule.View;
using CommonUIInterface.GlobalResources;
using System.Windows;
using System.Windows.Media;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "OrganizeRibbonGroup", 30)]
    public class CopyToDeviceRibbonBtn : AbstractFocusedDeviceRibbonBtn<IDevice>
    {
        [Import]
        private IMoveCopyToManager _moveCopyToManager;
        [Import]
        private IMsgProvider _msgProvider;
        private readonly DelegateCommand cmd;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public CopyToDeviceRibbonBtn() : base("lblCopyTo", "DeviceFunctionsModule")
        {
            LargeImage = grd["ico_copy_to"] as ImageSource;
            // The command is kept in a field so that focus changes can raise CanExecuteChanged on
            // it.
            cmd = new DelegateCommand(CopyTo, CanCopyTo);
            Command = cmd;
        }

        private bool CanCopyTo()
        {
            return CurrentDevice != null && CurrentDevice.CanCreateVirtualClone() && _moveCopyToManager.HasAnyCopyToTarget(CurrentDevice);
        }

        private void CopyTo()
        {
            MoveCopyToDialog dialog = new MoveCopyToDialog(CurrentDevice, MoveCopyEnum.Copy);
            // The result pairs the button that was pressed with the target item chosen in the
            // dialog, and the title is the module's localized lblCopyTo text.
            var res = _msgProvider.ShowModalMsg<AbstractMoveCopyItem>(_i18nManager.Value.GetResourceDictionary("DeviceFunctionsModule")["lblCopyTo"] as string, dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info, new ButtonStrings(null, null, "lblCopy", null, _i18nManager.Value));
            // The copy runs only on OK with a selected target, and the target is asked again
            // whether it accepts this device, since the dialog result alone does not guarantee it.
            if (res.Item1 == ResultEnum.Ok && res.Item2 != null && res.Item2.CanCopyTo(CurrentDevice))
            {
                res.Item2.CopyTo(CurrentDevice);
            }
        }

        protected override void OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // The base constructor's initial focus evaluation calls this before cmd is assigned,
            // hence the null-conditional.
            cmd?.RaiseCanExecuteChanged();
        }
    }
}
