/*
 * Contract for a view model that supplies profile configuration groups and builds a WPF view
 * element from a parameter.
 */
using System.Collections.Generic;
using System.Windows;
using CommonDeviceInterface.Profile;

namespace SpeedyConverterModule.Profile
{
    public interface ISpeedyViewModel
    {
        IEnumerable<ProfileConfigGroup> GetConfigGroups();

        FrameworkElement GetView(object param);
    }
}
