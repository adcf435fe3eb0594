/*
 * View model that lists the workspace devices of the current project. The model is reloaded
 * whenever the current project changes. Dropped devices are added as they are and pasted devices
 * as virtual clones.
 */
using NavigationModule.AbstractDeviceList;
using System;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DragAndDrop;
using System.Windows;
using CommonUIInterface.Clipboard;
using CommonUIInterfaces.I18n;

namespace NavigationModule.WorkspaceDeviceList
{
    public class WorkspaceDeviceListViewModel : AbstractDeviceListViewModel, IDropable, IClipboardTarget
    {
        #region Constructors

        public WorkspaceDeviceListViewModel()
            : base()
        {
            // Loads the current project's workspace devices right away instead of waiting for a
            // project change.
            OnCurrentProjectChanged();
            I18nManager.RegisterPropertyUpdate<WorkspaceDeviceListViewModel>( this, "NavigationModule", "lblWorkspace", x => x.Headline1 );
        }

        #endregion

        #region Methods

        protected override void OnCurrentProjectChanged()
        {
            // Replacing Model moves the list to the new project's workspace devices.
            Model = CurrentProject.WorkspaceDevices;
        }

        protected override bool CanDeleteItem()
        {
            return SelectedObject != null;
        }
        #endregion


        #region IDropable Members

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // Decided by the dragged type alone; the preview and the effects do not affect the
            // answer.
            if (typeof(IDevice).IsAssignableFrom(dropType) == true) 
            {
                return true;
            }
            return false;
        }

        public void Drop(object dropObj)
        {
            IDevice device = dropObj as IDevice;
            // The dropped instance itself is added; any other object is ignored.
            if (device != null)
              Model.AddDevice(device);
        }

        #endregion

        #region IClipboardTarget Members

        public bool AcceptsObject(object obj)
        {
            return obj != null && obj is IDevice;
        }

        public void Paste(object obj)
        {
            IDevice device = obj as IDevice;
            // A virtual clone is added, so the workspace never shares the clipboard instance.
            if (device != null)
                Model.AddDevice(device.CreateVirtualClone());
        }

        #endregion
    }
}
