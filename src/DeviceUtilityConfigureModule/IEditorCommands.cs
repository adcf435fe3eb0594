using System.ComponentModel;
using System.Windows.Input;

using CommonDeviceInterface.Profile;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// What the editor ribbon and backstage read from the shown editor: its profile, whether the
    /// history is shown, and its commands.
    /// </summary>
    public interface IEditorCommands : INotifyPropertyChanged
    {
        AbstractConfigProfile Profile { get; }

        bool ShowHistoryDrafts { get; }

        ICommand SendCmd { get; }

        ICommand CloseCmd { get; }

        ICommand ExportConfigCmd { get; }
    }
}
