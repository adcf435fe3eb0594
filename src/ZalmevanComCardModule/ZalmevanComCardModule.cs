/*
 * A Prism module exported through MEF. RegisterTypes does nothing. OnInitialized adds a shared
 * dictionary under ModuleKey, loads the card brush from the global resources, and registers it as
 * the icon for ZalmevanComCardDevice. The imported managers must be filled before OnInitialized
 * runs, because it dereferences them.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using ZalmevanComCardModule;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;

namespace ZalmevanComCardModule 
{

    [Export(typeof(IModule))]
    [Export(typeof(ZalmevanComCardModule))]
    public class ZalmevanComCardModule 
        : IModule
    {
        /// <summary>
        /// This is the key under which the shared dictionary is added.
        /// </summary>
        public const string ModuleKey = "ZalmevanComCardModule";

        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager _navigationManager;

        readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private Brush _brush_card;


        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
            // The "as" cast leaves the brush null if the resource is absent or not a Brush. The
            // icon handler would then return null.
            _brush_card = grd["brush_card"] as Brush;

            // The handler reads the field on each call, so every ZalmevanComCardDevice shares the
            // brush loaded above.
            _navigationManager.AddGetIconHandle<ZalmevanComCardDevice>(x => _brush_card);
        }
    }
}
