/*
 * Resolves and prepares the application's folders when the container builds this exported
 * IAppFolder. It uses a per-user folder under roaming application data, which the settings_path
 * parameter can replace, and a machine-wide folder under common application data. The constructor
 * wipes both folders when the clean flag is set, makes the per-user folder and its plugins
 * subfolder writable, and derives the help, log and temporary paths. The plugin getters create
 * subfolders on demand with the same create-then-probe check, and return null when a folder cannot
 * be created or written.
 */
using CommonAdministrativeInterface.Settings;
using CommonUIInterface.Parameter;
using CommonUIInterface.Properties;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;

namespace SettingsModule
{
    [Export(typeof(IAppFolder))]
    public class AppFolder : IAppFolder
    {
        public AppFolder()
        {
            var appFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            appFolder = Path.Combine(appFolder, @"Velledex\MachineStudio");
            var globalAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            globalAppFolder = Path.Combine(globalAppFolder, @"Velledex\AMS Machine Studio");

            // The override replaces only the per-user folder; the machine-wide folder keeps its
            // fixed location.
            if (ParameterParser.FlagEnabled("settings_path"))
                appFolder = ParameterParser.GetParam<string>("settings_path");
            try
            {
                // Clean deletes the per-user folder before it is recreated below, so the run
                // starts without user settings or plugin data.
                if (ParameterParser.FlagEnabled("clean"))
                {
                    if (Directory.Exists(appFolder))
                    {
                        Directory.Delete(appFolder, true);
                    }
                }
            }
            catch
            {
                // ignore any error during delete operation
            }

            // If the folder cannot be created or written, PluginsDataFolder stays null and
            // GetPluginDataFolder and GetTempPluginDataFolder return null.
            if (CheckDir(appFolder))
            {
                PluginsDataFolder = Path.Combine(appFolder, "plugins");
                CheckDir(PluginsDataFolder);
            }
            // A help folder that cannot be created leaves only HelpFolder null; any other failure
            // in this block leaves the remaining properties null.
            try
            {
                // For an executable in X\bin, curDir is X\bin and the help folder becomes X\help.
                DirectoryInfo curDir = Directory.GetParent(Assembly.GetEntryAssembly().Location);
                try { HelpFolder = curDir.Parent.CreateSubdirectory("help").FullName; } catch { }
                var assInf = new MyAssemblyInfo();
                // Logs are split by informational version, so version 2.1 gives
                // <global>\logs\v2.1; the folder is not created here.
                LogsFolder = globalAppFolder + @"\logs" + @"\v" + assInf.InformationalVersion;
                // A machine-level TEMP that is unset or points to a missing folder fails
                // Directory.Exists, so the current user's temp path is used.
                string temp = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
                if (!Directory.Exists(temp))
                {
                    temp = System.IO.Path.GetTempPath();
                }
                // The random last segment gives each instance its own temporary path, which is not
                // created here.
                TemporaryFolder = Path.Combine(temp, @"Velledex", @"AMS Machine Studio", Path.GetRandomFileName());
                GlobalDataFolder = globalAppFolder;
                // The global folder is deleted after its path is stored, so it stays absent until
                // GetPluginGlobalDataFolder recreates it.
                if (ParameterParser.FlagEnabled("clean"))
                {
                    if (Directory.Exists(GlobalDataFolder))
                        Directory.Delete(GlobalDataFolder, true);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Gives true only when the folder exists, creating it if needed, and a probe file can be
        /// written; null or empty names give false.
        /// </summary>
        private static bool CheckDir(string dirName)
        {
            if (!string.IsNullOrEmpty(dirName))
            {
                if (CheckDirExists(dirName))
                {
                    if (CheckDirReadWrite(dirName))
                        return true;
                }
                else
                {
                    if (CreateDir(dirName))
                    {
                        if (CheckDirReadWrite(dirName))
                            return true;
                    }
                }
            }

            return false;
        }

        private static bool CreateDir(string dirName)
        {

            try
            {
                Directory.CreateDirectory(dirName);
            }
            catch { }

            return Directory.Exists(dirName);
        }

        private static bool CheckDirExists(string dirName)
        {
            return Directory.Exists(dirName);
        }

        private static bool CheckDirReadWrite(string dirName)
        {
            if (!CheckDirExists(dirName))
                return false;

            if (HasAccessToWrite(dirName))
                return true;

            return false;
        }
        /// <summary>
        /// DeleteOnClose removes the Access.txt probe when the stream is disposed, so a passed
        /// check leaves no file behind.
        /// </summary>
        private static bool HasAccessToWrite(string path)
        {
            try
            {
                using (
                    File.Create(Path.Combine(path, "Access.txt"),
                    1,
                    FileOptions.DeleteOnClose))
                { }

                return true;
            }
            catch { return false; }
        }

        public string PluginsDataFolder { get; }

        public string GlobalDataFolder { get; }
        public string HelpFolder { get; }

        public string LogsFolder { get; }
        public string TemporaryFolder { get; }
        /// <summary>
        /// With PluginsDataFolder ...\plugins and the name settings, this gives
        /// ...\plugins\settings, created if missing.
        /// </summary>
        public string GetPluginDataFolder(string pluginName)
        {
            var dir = PluginsDataFolder == null ? null : Path.Combine(PluginsDataFolder, pluginName);

            return CheckDir(dir) ? dir : null;
        }
        
        /// <summary>
        /// The extra timestamp segment has one-second resolution, so calls within the same second
        /// share one folder.
        /// </summary>
        public string GetTempPluginDataFolder(string pluginName)
        {
            var dir = PluginsDataFolder == null ? null : Path.Combine(PluginsDataFolder, pluginName, string.Format("{0:yyyyMMdd_HHmmss}",DateTime.Now));

            return CheckDir(dir) ? dir : null;
        }
        /// <summary>
        /// Creating the subfolder also recreates GlobalDataFolder if the clean flag removed it.
        /// </summary>
        public string GetPluginGlobalDataFolder(string pluginName)
        {
            var dir = GlobalDataFolder == null ? null : Path.Combine(GlobalDataFolder, pluginName);
            return CheckDir(dir) ? dir : null;
        }

        public System.IO.DirectoryInfo GetExecutingDirectory()
        {
            Uri codBase = new Uri(Assembly.GetEntryAssembly().GetName().CodeBase);
            return new System.IO.FileInfo(codBase.LocalPath).Directory;
        }
    }
}
