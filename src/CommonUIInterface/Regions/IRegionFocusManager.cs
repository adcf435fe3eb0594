/*
 * Change-notifying source of the Prism region that currently has focus.
 */
using Prism.Regions;
using System.ComponentModel;

namespace CommonUIInterface.Regions
{
    public interface IRegionFocusManager : INotifyPropertyChanged
    {
        IRegion FocusedRegion { get; }
    }
}
