/*
 * Ribbon button that moves the focused device to another target. The constructor binds a Prism
 * DelegateCommand to MoveTo and CanMoveTo. The command is enabled only while a device is focused
 * and the imported manager reports a move target. OnDeviceChanged makes the ribbon re-query that
 * state whenever the focus changes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.UiMessages;
using DeviceFunctionsModule.View;
using Prism.Commands;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "OrganizeRibbonGroup", 20)]
    public class MoveDeviceRibbonBtn : AbstractFocusedDeviceRibbonBtn<IDevice>
    {
        [Import]
        private IMoveCopyToManager _moveCopyToManager;
        [Import]
        private IMsgProvider _msgProvider;
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private DelegateCommand cmd;

        public MoveDeviceRibbonBtn() : base("lblMoveTo", "DeviceFunctionsModule")
        {
            this.LargeImage = grd["ico_move_to"] as System.Windows.Media.ImageSource;
            this.cmd = new Prism.Commands.DelegateCommand(MoveTo, CanMoveTo);
            this.Command = this.cmd;
        }

        private bool CanMoveTo ()
        {
            // The && stops on a null device, so the manager is only asked about an actual device.
            return CurrentDevice != null && this._moveCopyToManager.HasAnyMoveToTarget(CurrentDevice);
        }

        private void MoveTo()
        {
            var requester = new MoveCopyToDialog(CurrentDevice, MoveCopyEnum.Move);
            var result = this._msgProvider.ShowModalMsg<AbstractMoveCopyItem>(CommonUIInterface.Ribbon.I18nRibbonItem._i18nManager.Value
                .GetResourceDictionary("DeviceFunctionsModule")["lblMoveTo"] as string, 
                requester, ButtonSetEnum.OkCancel, 
                ErrorLevelEnum.Info, 
                new ButtonStrings(null, null, "lblMoveBtn", null, CommonUIInterface.Ribbon.I18nRibbonItem._i18nManager.Value, null));
            // Moves only after OK, with a returned target that accepts the current device itself;
            // Cancel or an empty selection does nothing.
            if (result.Item1 == ResultEnum.Ok && result.Item2 != null && result.Item2.CanMoveTo(this.CurrentDevice))
            {
                result.Item2.MoveTo(this.CurrentDevice);
            }
        }

        protected override void OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // cmd is assigned in this class's constructor body, which runs after the base
            // constructor, so a device change raised before then finds it null.
            cmd?.RaiseCanExecuteChanged();
        }
    }
}
