/*
 * Change-notifying tree node with a read-only mark flag and a settable expanded state.
 */
using System.ComponentModel;

namespace CommonUIInterface.Navigation
{
    public interface INavigationNode : INotifyPropertyChanged
    {
        bool IsMarked { get; }
        bool IsExpanded { get; set; }
    }
}
