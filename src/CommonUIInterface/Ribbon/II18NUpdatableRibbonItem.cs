/*
 * Change-notifying ribbon item that can be given a new string id.
 */
using System.ComponentModel;

namespace CommonUIInterface.Ribbon
{
    public interface II18NUpdatableRibbonItem : INotifyPropertyChanged
    {
        void UpdateStringId(string stringId);
    }
}
