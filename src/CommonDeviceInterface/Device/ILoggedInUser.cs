/*
 * Exposes the current user's info and reports property changes through INotifyPropertyChanged.
 */
using System.ComponentModel;
using DravaRia.AtgCommunication;

namespace CommonDeviceInterface.Device
{
    public interface ILoggedInUser : INotifyPropertyChanged
    {
        IUserInfo CurrentUser { get; }
        void OnCurrentUserRightsChanged();
    }
}
