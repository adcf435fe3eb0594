/*
 * View model that lists the physical devices of the current project. The constructor loads the
 * model through the same override used on project changes, and deleting is allowed only for
 * devices that are not online.
 */
using NavigationModule.AbstractDeviceList;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using System.Windows;
using CommonUIInterfaces.I18n;

namespace NavigationModule.PhysicalDeviceList
{
    public class PhysikalDeviceListViewModel : AbstractDeviceListViewModel
    {
        #region Constructors

        public PhysikalDeviceListViewModel()
            : base()
        {
            // Called here so the list holds the current project's devices right after
            // construction, not only after a project change.
            OnCurrentProjectChanged();
            I18nManager.RegisterPropertyUpdate<PhysikalDeviceListViewModel>( this, "NavigationModule", "lblPhysical", x => x.Headline1 );
        }

        #endregion

        #region AbstractDeviceListViewModel Members

        protected override void OnCurrentProjectChanged()
        {
            Model = CurrentProject.PhysicalDevices;
        }

        protected override bool CanDeleteItem()
        {
            // A device whose OnlineState is Offline or NotKnown can be deleted; any other state,
            // or no selection, blocks it.
            return SelectedDevice != null && (SelectedDevice.OnlineState == OnlineStateEnum.Offline ||
                                    SelectedDevice.OnlineState == OnlineStateEnum.NotKnown);
        }
        #endregion
    }
}
