/*
 * Prism module, exported through MEF. On initialization it registers this module's shared
 * translation dictionary and an icon handler that returns the global card brush for Dixon5 monitor
 * devices.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using CommonUIInterface.GlobalResources;
using Prism.Ioc;
using Prism.Modularity;
namespace Dixon5MonitorModule
{
    [Export(typeof(IModule))]
    [Export(typeof(Dixon5MonitorModule))]
    public class Dixon5MonitorModule : IModule
    {
        public const string ModuleKey = "Dixon5MonitorModule";
        Brush _brush_card;


        #region Import
        [Import]
        private Ii18nManager _i18nManager;
        #endregion Import

        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        #region Import
        [Import]
        private INavigationManager _navigationManager;
        #endregion Import


        #region IModule Members

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        /// <summary>
        /// Depends on the imported i18n and navigation managers being set before Prism calls this;
        /// RegisterTypes registers nothing.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(Dixon5MonitorModule.ModuleKey, "SharedDictionaries_Gobal");

            // The as cast leaves the field null if the resource is not a Brush. The handler reads
            // this field each time it runs.
            _brush_card = grd["brush_card"] as Brush;

            // regist  device icon
            _navigationManager.AddGetIconHandle<Dixon5MonitorDevice>((x) => { return _brush_card; });

        }
        #endregion
    }
}
