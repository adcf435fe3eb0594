/*
 * Wires rack behaviour into the navigation and move/copy managers when the Prism module is
 * initialized, so all three rack types share one icon and both racks and their slots can take
 * rack-mounted devices. A copy always adds a virtual clone of the device, while a move is only
 * offered for virtual devices and is carried out by the current project's MoveDevice. A slot
 * target also requires the device width to equal the slot width and sets the device's rack and
 * slot numbers from that slot.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using Prism.Ioc;
using Prism.Modularity;
using WendyRackModule.Racks.BaseRack;
using WendyRackModule.Racks.FrontTerminatorRack;
using WendyRackModule.Racks.RedundantRelayRack;
using WendyRackModule.Racks.SystemRack;

namespace WendyRackModule
{
    [Export(typeof(IModule))]
    [Export(typeof(WendyRackModule))]
    public class WendyRackModule : IModule
    {
        public const string ModuleId = "WendyRackModule";

        private readonly GlobalResourceDictionary _grd = new GlobalResourceDictionary();
        private Brush _brush_rack;
        [Import] private INavigationManager _navigationManager;
        [Import] private IMoveCopyToManager _moveCopyToManager;
        [Import] private IProjectManager _projectManager;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The as cast leaves the field null if the resource is not a Brush, and the icon
            // handlers then return null.
            _brush_rack = _grd["brush_rack"] as Brush;

            // The lambdas read the field, so they return whatever brush was loaded above.
            _navigationManager.AddGetIconHandle<SystemRack>(x => _brush_rack);
            _navigationManager.AddGetIconHandle<RedundantRelayRack>(x => _brush_rack);
            _navigationManager.AddGetIconHandle<FrontTerminatorRackImpl>(x => _brush_rack);

            // Only slots with no device in them are listed as children of a rack.
            _moveCopyToManager.AddGetChildsHandle<AbstractBaseRack>(x => x.SlotList.Where(y => y.DeviceInSlot == null), 0);
            _moveCopyToManager.AddGetDisplayNameHandle<Slot>(x => $"Slot {x.SlotId}");

            _moveCopyToManager.AddCanCopyToHandle<AbstractBaseRack>((rack, obj) => obj is IRackMountedDevice device && rack.IsCardTypeAddable(device));
            // Move, unlike copy, also requires the device key to be virtual, because copy always
            // places a virtual clone instead of the device itself.
            _moveCopyToManager.AddCanMoveToHandle<AbstractBaseRack>((rack, obj) => obj is IRackMountedDevice device && device.Key.IsVirtual && rack.IsCardTypeAddable(device));

            _moveCopyToManager.AddCopyToHandle<AbstractBaseRack>((rack, obj) =>
            {
                if (obj is IRackMountedDevice device && rack.IsCardTypeAddable(device))
                {
                    rack.AddDevice(device.CreateVirtualClone());
                }
            });

            _moveCopyToManager.AddMoveToHandle<AbstractBaseRack>((rack, obj) =>
            {
                if (obj is IRackMountedDevice device && rack.IsCardTypeAddable(device))
                {
                    _projectManager.CurrentProject.MoveDevice(device, rack);
                }
            });

            // Slot targets check width equality only, not rack-level card type rules.
            _moveCopyToManager.AddCanCopyToHandle<Slot>((slot, obj) => obj is IRackMountedDevice device && device.Width == slot.Width);
            _moveCopyToManager.AddCanMoveToHandle<Slot>((slot, obj) => obj is IRackMountedDevice device && device.Width == slot.Width && device.Key.IsVirtual);

            _moveCopyToManager.AddCopyToHandle<Slot>((slot, obj) =>
            {
                if (obj is IRackMountedDevice device)
                {
                    var copy = device.CreateVirtualClone() as IRackMountedDevice;
                    // The clone gets the target slot's position before being added, so the rack
                    // receives it already placed.
                    copy.RackNo = slot.Parent.RackId;
                    copy.SlotNo = (byte) slot.SlotId;
                    // Marks the placement as the slot the user chose.
                    copy.PositionQuality = PositionQualityEnum.UserDefined;

                    slot.Parent.AddDevice(copy);
                }
            });

            _moveCopyToManager.AddMoveToHandle<Slot>((slot, obj) =>
            {
                if (obj is IRackMountedDevice device)
                {
                    // The original device is repositioned before the project moves it into the
                    // slot's parent rack.
                    device.RackNo = slot.Parent.RackId;
                    device.SlotNo = (byte) slot.SlotId;

                    _projectManager.CurrentProject.MoveDevice(device, slot.Parent);
                }
            });
        }

        /// <summary>
        /// Nothing is registered here because dependencies arrive through MEF imports.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
