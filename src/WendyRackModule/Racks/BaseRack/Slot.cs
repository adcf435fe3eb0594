/*
 * Models one slot of a rack in the UI, which holds at most one rack-mounted device and shows a
 * tooltip for it. Drag, drop and clipboard requests go to the device when it implements the
 * matching interface; otherwise the slot decides itself. An empty slot on a virtual rack accepts a
 * device as wide as the slot. It then gives the device this slot's number and the rack's id, marks
 * its position as user-defined and hands it to the parent rack through AddDevice. Pasting adds a
 * virtual clone instead of the pasted object.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DragAndDrop;
using Prism.Mvvm;
using System;
using System.Windows;
using WendyBaseInterface.WendyRack;

namespace WendyRackModule.Racks.BaseRack
{
    /// <summary>
    /// Slot which is part of the racks UI
    /// </summary>

    public class Slot : BindableBase, IDragable, IDropable, CommonUIInterface.Clipboard.IClipboardTarget
    {
        private CommonProjectInterface.Project.IProjectManager _projectMgr;
        private CommonUIInterface.Navigation.INavigationManager _navigationManager;
        int _slotId;
        IWendyRack _parent;
        int _width;
        IRackMountedDevice _deviceInSlot;

        public Slot(int slotId, IWendyRack parent, int width, CommonUIInterface.Navigation.INavigationManager navigationManager, CommonProjectInterface.Project.IProjectManager projectMgr)
        {
            _navigationManager = navigationManager;
            _projectMgr = projectMgr;
            _slotId = slotId;
            _parent = parent;
            _width = width;

        }

        public IWendyRack Parent => _parent;

        public int SlotId => _slotId;

        public int Width => _width;

        public IRackMountedDevice DeviceInSlot
        {
            get => _deviceInSlot;
            // Setting a device makes this slot's rack its parent. Tooltip is raised as well
            // because it is computed from the device.
            set
            {
                _deviceInSlot = value;
                if (_deviceInSlot != null)
                    _deviceInSlot.Parent = _parent;
                RaisePropertyChanged(nameof(DeviceInSlot));
                RaisePropertyChanged(nameof(Tooltip));
            }
        }

        public object Tooltip
        {
            get
            {
                // The tooltip for a device comes from the navigation manager; an empty slot has
                // none.
                if (_deviceInSlot != null)
                    return _navigationManager.GetTooltip(_deviceInSlot);
                return null;
            }
        }

        #region IDragable impl
        public DragDropEffects DragSupport
        {
            get
            {
                // Drag requests go to the device only if it is draggable; empty slots and plain
                // devices report no drag support.
                if (_deviceInSlot != null && _deviceInSlot is IDragable draggable)
                    return draggable.DragSupport;
                return DragDropEffects.None;

            }
        }

        public Type DragType
        {
            get
            {
                if (_deviceInSlot != null && _deviceInSlot is IDragable draggable)
                    return draggable.DragType;
                return null;

            }
        }

        public object GetDragObject(DragDropEffects effects)
        {
            if (_deviceInSlot != null && _deviceInSlot is IDragable draggable)
                return draggable.GetDragObject(effects);
            return null;
        }

        public object GetDragObjectPreview(DragDropEffects effects)
        {
            if (_deviceInSlot != null && _deviceInSlot is IDragable draggable)
                return draggable.GetDragObjectPreview(effects);
            return null;
        }

        #endregion

        #region IDropable impl

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {

            // An occupied slot whose device accepts drops lets that device decide. An occupied
            // slot with a device that does not accept drops falls through to the checks below,
            // which then fail because the slot is not empty.
            if (_deviceInSlot != null && _deviceInSlot is IDropable droppable)
                return droppable.AcceptsDrop(dropObjPreview, dropType, effects);

            else if (effects == DragDropEffects.Copy || effects == DragDropEffects.Move)
            {
                // The preview must be a rack-mounted device as wide as the slot: a width-2 device
                // fits a width-2 slot but not a width-1 slot.
                bool hasValidWidth = dropObjPreview != null && dropObjPreview is IRackMountedDevice rackDevice ? rackDevice.Width == Width : false;

                // Only virtual racks take dropped devices.
                bool isVirtual = Parent.Key.IsVirtual;

                bool isSupportedType = typeof(IRackMountedDevice).IsAssignableFrom(dropType);

                bool emptySlot = DeviceInSlot == null;

                return hasValidWidth && isVirtual && isSupportedType && emptySlot;
            }
            // Effects other than Copy or Move, such as Link, are refused.
            return false;
        }

        public void Drop(object dropObj)
        {
            if (_deviceInSlot != null && _deviceInSlot is IDropable droppable)
                droppable.Drop(dropObj);
            else
            {
                // Objects that are not rack-mounted are ignored when dropped on a free slot.
                if (dropObj is IRackMountedDevice rackDevice)
                {
                    // The position is set before AddDevice so the parent rack receives the device
                    // with its final rack and slot numbers.
                    rackDevice.SlotNo = (byte)SlotId;
                    rackDevice.RackNo = Parent.RackId;
                    rackDevice.PositionQuality = PositionQualityEnum.UserDefined;
                    Parent.AddDevice(rackDevice);
                }
            }
        }

        #endregion
        #region IClipboardTarget impl
        public bool AcceptsObject(object obj)
        {
            // Applies the same width, virtual-rack and empty-slot rules as AcceptsDrop. It needs
            // no type argument because the object itself must be rack-mounted.
            bool hasValidWidth = obj != null && obj is IRackMountedDevice rackDevice ? rackDevice.Width == Width : false;

            bool isVirtual = Parent.Key.IsVirtual;

            bool emptySlot = DeviceInSlot == null;

            return hasValidWidth && isVirtual && emptySlot;
        }

        public void Paste(object obj)
        {
            IRackMountedDevice device = obj as IRackMountedDevice;
            if(AcceptsObject(obj) && device != null)
            {
                // The clone, not the pasted object, gets the new position and is added, so this
                // method leaves the source device unchanged.
                device = device.CreateVirtualClone() as IRackMountedDevice;
                device.SlotNo = (byte)SlotId;
                device.RackNo = Parent.RackId;
                device.PositionQuality = PositionQualityEnum.UserDefined;
                Parent.AddDevice(device);
            }

        }

        #endregion
    }
}
