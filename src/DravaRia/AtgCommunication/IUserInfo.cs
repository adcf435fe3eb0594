/*
 * User information for a connection, with change notification. UpdateRights takes a 64-bit rights
 * bitmask, and HasRightTo queries one UserRights value.
 */
using CommonDeviceInterface.Device;
using System.ComponentModel;

namespace DravaRia.AtgCommunication
{
  public interface IUserInfo : INotifyPropertyChanged
  {
    string LoginName { get; }
    string FirstName { get; }
    string LastName { get; }
    string DisplayName { get; }
    byte UserRole { get; }
    string DisplayNameAndRole { get; }

    bool HasRightTo(UserRights rightToCheck);
    void UpdateRights(ulong rightBitmask);
  }
}
