using CommonDeviceInterfaces.Device;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace CommonProjectInterface.Project
{
    /// <summary>
    /// Holds the current project, the recent project list and reads and writes device configs as
    /// XML files.
    /// </summary>
    public interface IProjectManager : INotifyPropertyChanged
    {
        IProject CurrentProject { get; }

        ObservableCollection<string> RecentProjects { get; }

        ICommand CreateNewCmd { get; }

        ICommand LoadCmd { get; }

        ICommand SaveCmd { get; }

        ICommand SaveAsCmd { get; }

        void Load(string path);

        void RemoveRecentProject(string filePath);

        void WriteConfigToFile(string filePath, IDeviceConfig config);

        void WriteConfigToFile(IDeviceConfig config);

        IDeviceConfig ReadConfigFromFile(string filePath);

        bool ReadConfigFromFile(out IDeviceConfig config, ref string path);
    }
}
