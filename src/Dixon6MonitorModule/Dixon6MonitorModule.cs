/*
 * Registers the Dixon6 monitor module with Prism through MEF. On initialization, it adds the
 * shared translation dictionary under the module key and makes the icon handler for
 * Dixon6MonitorDevice return the global card brush.
 */
using System.ComponentModel.Composition;

using Prism.Ioc;
using Prism.Modularity;

using CommonUIInterfaces.I18n;
using CommonUIInterface.Navigation;
using CommonUIInterface.GlobalResources;

namespace Dixon6MonitorModule
{
    [Export(typeof(IModule))]
    [Export(typeof(Dixon6MonitorModule))]
    public class Dixon6MonitorModule : IModule
    {
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private System.Windows.Media.Brush _brush_card;

        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager _navigationManager;

        public const string ModuleKey = "Dixon6MonitorModule";
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The imported managers are used here, so initialization needs MEF imports to be
            // satisfied first.
            _i18nManager.AddSharedDictionary(Dixon6MonitorModule.ModuleKey, "SharedDictionaries_Gobal");            

            // The brush is looked up once and cached; if the resource is missing or is not a
            // Brush, the handler returns null.
            _brush_card = grd["brush_card"] as System.Windows.Media.Brush;
            _navigationManager.AddGetIconHandle<Dixon6MonitorDevice>(x =>
            {
                return _brush_card;
            });
        }
    }
}
