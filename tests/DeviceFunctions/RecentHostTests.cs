using System;
using System.IO;
using System.Linq;
using CommonAdministrativeInterface.Settings;
using CommonUIInterface.Parameter;
using DeviceFunctionsModule.ViewModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.DeviceFunctions
{
    /// <summary>
    /// The recent host addresses as RecentHostAddrGroup keeps them: under "RecentHostIp" of SettingsModule's
    /// settings manager as the App container resolves it; each new container stands for a new start
    /// of the program, its user folder set by -settings_path. The group itself (icons, i18n) is WPF;
    /// its removal is the same three calls on the settings manager.
    /// </summary>
    [TestClass]
    public class RecentHostTests
    {
        private const string Key = "RecentHostIp";
        private string _dir;

        [TestInitialize]
        public void Init()
        {
            _dir = Path.Combine(Path.GetTempPath(), "du-hosts-" + Guid.NewGuid().ToString("N"));
            ParameterParser.Parse(new[] { "-settings_path", _dir });
        }

        [TestCleanup]
        public void Cleanup()
        {
            ParameterParser.Parse(new string[0]);
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        private static ISettingsManager NewStart()
        {
            return AppContainer.Create().Resolve<ISettingsManager>();
        }

        /// <summary>
        /// As RecentHostAddrGroup.Add (a connected host) and Remove (an entry's remove command) do
        /// it: read, change, save. A host connected again is kept once, first. Nothing saved, or a
        /// damaged file, reads as the default (no host). The group and the connect
        /// (ConnectHostRibbonBtn) are WPF.
        /// </summary>
        [TestMethod]
        public void RecentHosts_AreKeptAcrossARestart_ARemovedOneIsGone()
        {
            Assert.AreEqual(0, NewStart().GetSettings<RecentHostIpSettings>(Key).RecentHostIps.Count());
            foreach (var url in new[] { "atg://127.0.0.2:4838/", "atg://127.0.0.1/", "atg://127.0.0.2:4838/" })
            {
                var started = NewStart();
                var kept = started.GetSettings<RecentHostIpSettings>(Key);
                kept.AddToList(new Uri(url));
                started.SaveSettings(Key, kept);
            }

            var settings = NewStart();
            var recent = settings.GetSettings<RecentHostIpSettings>(Key);
            CollectionAssert.AreEqual(new[] { new Uri("atg://127.0.0.2:4838/"), new Uri("atg://127.0.0.1/") }, recent.RecentHostIps.ToList());
            recent.RemoveFromList(recent.RecentHostIps.First()); // the entry's Url, as the group hands it on
            settings.SaveSettings(Key, recent);

            CollectionAssert.AreEqual(new[] { new Uri("atg://127.0.0.1/") }, NewStart().GetSettings<RecentHostIpSettings>(Key).RecentHostIps.ToList());

            // kept under the folder given by -settings_path; damaged, it reads as no host
            File.WriteAllText(Directory.EnumerateFiles(_dir, "*" + Key, SearchOption.AllDirectories).Single(), "no xml");
            Assert.AreEqual(0, NewStart().GetSettings<RecentHostIpSettings>(Key).RecentHostIps.Count());
        }
    }
}
