/*
 * Change-notifying switch for whether optional parameters are shown; it is settable and can be
 * observed.
 */
using System.ComponentModel;

namespace CommonUIInterface.GlobalApplicationSettings
{
    public interface IOptionalParameterManager : INotifyPropertyChanged
    {
        bool ShowOptionalParameter { get; set; }
    }
}
