using System.IO;
using CommonAdministrativeInterface.Settings;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ModuleInfoModule;

namespace DeviceUtility.Tests.Ribbon
{
    /// <summary>
    /// The module-info entry of the application menu below its view. (The ribbon manager, its
    /// tabs, groups and menu items hold System.Windows.Visibility fields, so none of them can be
    /// created where PresentationCore is absent.)
    /// </summary>
    [TestClass]
    public class ModuleInfoTests
    {
        /// <summary>
        /// Each credits button of the view writes its embedded text to credits.txt in the program's
        /// temporary folder (opening it in an editor only works on Windows and is logged here).
        /// </summary>
        [TestMethod]
        public void ShowCredits_WritesTheEmbeddedCreditsToTheTemporaryFolder()
        {
            var tempFolder = AppContainer.Create().Resolve<IAppFolder>().TemporaryFolder;
            var creditsFile = Path.Combine(tempFolder, "credits.txt");
            var viewModel = new NewModuleInfoViewModel();
            try
            {
                foreach (var name in new[] { NewModuleInfoViewModel.MachineStudioCreditsPath, NewModuleInfoViewModel.A6500CPCreditsPath })
                {
                    string expected;
                    using (var stream = typeof(NewModuleInfoViewModel).Assembly.GetManifestResourceStream("ModuleInfoModule.Resources." + name))
                    {
                        Assert.IsNotNull(stream, name + " is not embedded");
                        expected = new StreamReader(stream).ReadToEnd();
                    }

                    viewModel.ShowCreditsCmd.Execute(name);

                    Assert.AreEqual(expected, File.ReadAllText(creditsFile));
                }
            }
            finally
            {
                if (Directory.Exists(tempFolder))
                    Directory.Delete(tempFolder, true);
            }
        }
    }
}
