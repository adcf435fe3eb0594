/*
 * Prism module, exported through MEF, that registers this module's shared i18n dictionary when it
 * is initialized. It also looks up the card brush in the global resource dictionary and supplies
 * it as the navigation icon for WendyTempProcDevice.
 */
using Prism.Modularity;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using CommonUIInterface.GlobalResources;

namespace LanviVia
{
    [Export(typeof(IModule)), Export(typeof(LanviVia))]
    public class LanviVia : IModule
    {
        public const string ModuleKey = "LanviVia";
        /// <summary>
        /// MEF fills both imports before OnInitialized runs. Until then they stay null, and
        /// OnInitialized would fail on them.
        /// </summary>
        [Import]
        private Ii18nManager _i18nManager = null;


        [Import]
        private INavigationManager _navigationManager = null;

        private GlobalResourceDictionary _grd = new GlobalResourceDictionary();

        public void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
        }

        private Brush _brush_card;


        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
            // The brush is looked up once. If the resource is missing or is not a Brush, the icon
            // handler returns null.
            _brush_card = _grd["brush_card"] as Brush;
            _navigationManager.AddGetIconHandle<WendyTempProcDevice>(x=> {
                return _brush_card;
            });
        }
        
        

    }
}
