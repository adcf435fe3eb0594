/*
 * A Prism module exported through MEF that, once initialized, registers this module's shared
 * translation dictionary and makes the navigation manager show the card brush from the global
 * resources as the icon for Dixon3TempProcDevice items.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using CommonUIInterface.Navigation;

namespace QuariLix
{
    [Export(typeof(QuariLix))]
    [Export(typeof(IModule))]
    public class QuariLix : IModule
    {
        public const string ModuleKey = "QuariLix";

        GlobalResourceDictionary grd = new GlobalResourceDictionary();

        [Import] private Ii18nManager _i18nManager;

        [Import] private INavigationManager _navigationManager;

        private Brush _brush_card;

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }


        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            // The brush is looked up once here, and the icon handler returns this cached value,
            // which is null if the resource is not a Brush.
            _brush_card = grd["brush_card"] as Brush;
            _navigationManager.AddGetIconHandle<Dixon3TempProcDevice>((x) => _brush_card);
        }
    }
}
