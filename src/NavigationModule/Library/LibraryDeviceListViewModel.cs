/*
 * View model for the library device list. Its model is taken from ILibraryManager once, at
 * construction, and does not follow project changes. Dragged devices are added as they are, while
 * pasted devices are added as virtual clones.
 */
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Clipboard;
using CommonUIInterface.DragAndDrop;
using CommonUIInterfaces.I18n;
using NavigationModule.AbstractDeviceList;
using System;
using CommonProjectInterface.Library;
using System.Windows;
using CommonDeviceInterface.Device;

namespace NavigationModule.Library
{
    public class LibraryDeviceListViewModel : AbstractDeviceListViewModel, IDropable, IClipboardTarget
    {
        #region Constructors

        public LibraryDeviceListViewModel()
            : base()
        {
            I18nManager.RegisterPropertyUpdate<LibraryDeviceListViewModel>( this, "NavigationModule", "lblLibrary", x => x.Headline1 );
            // The model is set only here; the empty OnCurrentProjectChanged keeps it when the
            // current project changes.
            Model = ServiceLocator.Current.GetInstance<ILibraryManager>().LibraryDevices;
        }

        #endregion

        #region Methods

        protected override void OnCurrentProjectChanged()
        {
        }

        protected override bool CanDeleteItem()
        {
            return SelectedObject != null;
        }
        #endregion


        #region IDropable Members

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // Only the dragged type is checked; the preview object and the requested effects are
            // ignored.
            if (typeof(IDevice).IsAssignableFrom(dropType) == true) 
            {
                return true;
            }
            return false;
        }

        public void Drop(object dropObj)
        {
            IDevice device = dropObj as IDevice;
            // Non-device objects are ignored. The dropped instance itself is added, not a copy.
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
            if (device != null)
                Model.AddDevice(device.CreateVirtualClone());
        }

        #endregion
    }
}
