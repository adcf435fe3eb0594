/*
 * Change-notifying window title that is read-only, with a settable project path.
 */
using System.ComponentModel;

namespace CommonUIInterface.UiTitle
{
    public interface IUiTitle : INotifyPropertyChanged
    {
        string Title { get; }
        string ProjectPath { get; set; }
    }
}
