using CommonUIInterfaces.I18n;
using CommonUIInterface.Navigation;
using Prism.Ioc;
using Prism.Modularity;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonUIInterface.GlobalResources;


namespace Dixon2MonitorModule
{
    /// <summary>
    /// Exported by both IModule and its own type, so it can be discovered as a module and imported
    /// directly.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(Dixon2MonitorModule))]
    public class Dixon2MonitorModule : IModule
    {
        /// <summary>
        /// Key under which the shared texts are registered with the i18n manager.
        /// </summary>
        public const string ModuleKey = "Dixon2MonitorModule";
        GlobalResourceDictionary grd = new GlobalResourceDictionary();

        Brush _brush_card;
        [Import]
        private Ii18nManager _i18nManager;
        [Import]
        private INavigationManager _navigationManager;

        #region IModule Members

        /// <summary>
        /// Is called when the module is initialized from prism
        /// add the shared dictionaries to the i18n dictionary
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Relies on the MEF imports being filled before Prism calls this method; if either is
            // missing, this line or the icon registration below throws.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
            // The Dixon monitor device (namespace FenbeRio) reads its ribbon and simulation
            // texts under the module id "FenbeRio".
            _i18nManager.AddSharedDictionary("FenbeRio", "SharedDictionaries_Gobal");
            // Becomes null if the resource is missing or is not a Brush, and the icon handler then
            // returns null.
            _brush_card = grd["brush_card"] as Brush;
            // Registered for Dixon2MonitorDevice; whether HW8 devices get this icon as a subclass
            // depends on how the navigation manager resolves types.
            _navigationManager.AddGetIconHandle<Dixon2MonitorDevice>(x => _brush_card);
        }
        /// <summary>
        /// Is called when the type is initialized
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }

        #endregion
    }
}
