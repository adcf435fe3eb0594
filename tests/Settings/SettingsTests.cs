using System;
using System.IO;
using System.Linq;
using CommonAdministrativeInterface.Settings;
using CommonUIInterface.I18n;
using CommonUIInterface.Parameter;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SettingsModule;

namespace DeviceUtility.Tests.Settings
{
    /// <summary>
    /// SettingsModule's settings manager, app folder and file cache as the App container resolves them; each
    /// new container stands for a new start of the program, its user folder set by -settings_path.
    /// </summary>
    [TestClass]
    public class SettingsTests
    {
        private string _dir;

        [TestInitialize]
        public void Init()
        {
            _dir = Path.Combine(Path.GetTempPath(), "du-settings-" + Guid.NewGuid().ToString("N"));
            ParameterParser.Parse(new[] { "-settings_path", _dir });
        }

        /// <summary>
        /// Removes the test's own global setting only: the global folder is machine-wide and also
        /// holds the program's data (a -clean start would delete it).
        /// </summary>
        [TestCleanup]
        public void Cleanup()
        {
            var globalSettingsFolder = new AppFolder().GetPluginGlobalDataFolder("settings");
            if (globalSettingsFolder != null)
                File.Delete(globalSettingsFolder + @"\SettingsTests"); // joined as the settings manager joins it
            ParameterParser.Parse(new string[0]);
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        private static IContainer NewStart()
        {
            return AppContainer.Create();
        }

        [TestMethod]
        public void GlobalAndUserSettings_AreKeptApart()
        {
            var settings = NewStart().Resolve<ISettingsManager>();
            settings.SaveSettings("SettingsTests", new I18nSettings { SelectedUnit = "user" });
            settings.SaveGlobalSettings("SettingsTests", new I18nSettings { SelectedUnit = "global" });

            var next = NewStart().Resolve<ISettingsManager>();
            Assert.AreEqual("user", next.GetSettings<I18nSettings>("SettingsTests").SelectedUnit);
            Assert.AreEqual("global", next.GetGlobalSettings<I18nSettings>("SettingsTests").SelectedUnit);
        }

        [TestMethod]
        public void FileCache_ReturnsWhatWasWritten_UntilTheNextStartClearsIt()
        {
            var cache = NewStart().Resolve<IFileCache>();
            using (var w = cache.GetOutputCache("http://host/image.png"))
                w.Write(new byte[] { 1, 2, 3 }, 0, 3);

            using (var r = cache.GetInputCache("http://host/image.png"))
            {
                var buffer = new byte[8];
                Assert.AreEqual(3, r.Read(buffer, 0, buffer.Length));
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, buffer.Take(3).ToArray());
            }
            Assert.IsNull(cache.GetInputCache("http://host/other.png"));

            Assert.IsNull(NewStart().Resolve<IFileCache>().GetInputCache("http://host/image.png"));
        }
    }
}
