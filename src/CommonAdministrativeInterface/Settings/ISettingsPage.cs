using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace CommonAdministrativeInterface.Settings
{
    public interface ISettingsPage : INotifyPropertyChanged
    {
        FrameworkElement View { get; }
        string Name { get; }
        BitmapImage Icon { get; }

        /// <summary>
        /// Called when the settings dialog confirms. RejectChanges undoes pending edits.
        /// </summary>
        void AcceptChanges();
        void RejectChanges();

        /// <summary>
        /// The order of the page. Low number means higher priority.
        /// </summary>
        int Order { get; }

        /// <summary>
        /// Identifier for opening this page directly.
        /// </summary>
        string ConfigPageID { get; }
    }
}
