/*
 * String-keyed settings store with separate scoped and global get/save pairs; the new() constraint
 * lets implementations create a default T.
 */
using System.Windows.Input;

namespace CommonAdministrativeInterface.Settings
{
    public interface ISettingsManager
    {
        T GetSettings<T>(string key) where T : new();
        void SaveSettings<T>(string key, T settings) where T : new();

        T GetGlobalSettings<T>(string key) where T : new();
        void SaveGlobalSettings<T>(string key, T settings) where T : new();

        ICommand ShowSettingCommand { get; }
    }
}
