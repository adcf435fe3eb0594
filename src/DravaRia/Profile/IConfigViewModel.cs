/*
 * Bindable view model over configuration groups that loads its values from a container and writes
 * them back, with HasChanges reporting pending edits.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DravaRia.Profile
{
  public interface IConfigViewModel : INotifyPropertyChanged
  {
    bool HasChanges { get; }
    IEnumerable<ProfileConfigGroup> ConfigGroups { get; }

    void ReadFromContainer(AtgContainer container);
    void WriteToContainer(AtgContainer container);
  }
}
