/*
 * Prism module for the Speedy converter, exported through MEF both as itself and as IModule. MEF
 * fills the imported services before OnInitialized runs. That method registers the module's shared
 * translation dictionary and an icon handler for SpeedyDevice entries in navigation. No types are
 * registered with the container.
 */
using System.ComponentModel.Composition;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterface.GlobalResources;
using System.Windows.Media;
using log4net;
using System.Reflection;
using CommonUIInterface.Navigation;
using SpeedyConverterModule.Profile;
using Prism.Regions;
using System.Threading;

namespace SpeedyConverterModule
{
    [Export(typeof(SpeedyConverterModule))]
    [Export(typeof(IModule))]
    public class SpeedyConverterModule : BindableBase, IModule
    {
        /// <summary>
        /// Also used as the settings key in SpeedyComControl.ConSettings and as the dictionary key
        /// here.
        /// </summary>
        public const string ModuleKey = "SpeedyConverterModule";
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly GlobalResourceDictionary _grd = new GlobalResourceDictionary();

        /// <summary>
        /// These private fields are set by MEF import, not by a constructor, so they are null until
        /// composition finishes.
        /// </summary>
        [Import]
        private Ii18nManager i18nManager;
        [Import]
        private INavigationManager _navigationManager;
        [Import]
        private IDatabase _componentDatabase;
        [Import]
        private IEventAggregator _ea;

        private Brush _brush_speedy;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            // Looked up once and cast with as, so a missing or non-brush resource gives every
            // device a null icon brush.
            _brush_speedy = _grd["brush_speedy"] as Brush;
            // The handler ignores its device argument and returns the same cached brush for every
            // SpeedyDevice.
            _navigationManager.AddGetIconHandle<SpeedyDevice>(x => _brush_speedy);
        }

        private void StartTest()
        {
            // Runs InterpolationTest.RunTests on a separate named thread so the caller is not
            // blocked.
            var test = new Thread(InterpolationTest.RunTests);
            test.Name = "InterpolationTestThread";
            test.Start();
        }

        /// <summary>
        /// Called by the framework to register types with the container
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
