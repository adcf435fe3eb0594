/*
 * Stands in for an empty rack slot wherever a logged-in user is needed, reporting the parent
 * rack's current user.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using System.ComponentModel;

namespace WendyRackModule.Racks.BaseRack
{
    /// <summary>
    /// Bypass Device for receiving the CurrentUser and forwarding it to parent Rack.
    /// </summary>

    internal class EmptySlotDevice : ILoggedInUser
    {
        private readonly AbstractBaseRack _parentRack;
        public EmptySlotDevice(AbstractBaseRack parentRack)
        {
            _parentRack = parentRack;
        }
        #region ILoggedInUser impl

        public IUserInfo CurrentUser => _parentRack.CurrentUser;

        /// <summary>
        /// Subscriptions are ignored, so listeners never get change notifications from this object;
        /// CurrentUser is read from the parent on every access instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove { }
        }

        public void OnCurrentUserRightsChanged()
        {

        }
        #endregion
    }
}
