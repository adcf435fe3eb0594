using System.IO;

namespace CommonAdministrativeInterface.Settings
{
    public interface IAppFolder
    {
        /// <summary>
        /// Plug-in folders are keyed by plug-in name.
        /// </summary>
        string PluginsDataFolder { get; }
        string GetPluginDataFolder(string pluginName);
        /// <summary>
        /// A plugin accessable temp folder that will be deleted on app start/exit.
        /// </summary>
        string GetTempPluginDataFolder(string pluginName);
        string GlobalDataFolder { get; }
        string HelpFolder { get; }
        string LogsFolder { get; }
        string TemporaryFolder { get; }
        string GetPluginGlobalDataFolder(string pluginName);
        /// <summary>
        /// Folder of the running assembly, not the data folders.
        /// </summary>
        DirectoryInfo GetExecutingDirectory();
    }
}
