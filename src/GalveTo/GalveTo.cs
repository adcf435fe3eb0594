/*
 * Prism module, exported through MEF, that adds the module's shared dictionary during
 * initialization. It also gives the navigation manager the icon brush for DixonTempProcDevice. MEF
 * sets the imported managers, and they are used only in OnInitialized.
 */
using System.ComponentModel.Composition;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using System.Windows.Media;


namespace GalveTo
{
    [Export(typeof(IModule))]
    [Export(typeof(GalveTo))]
    public class GalveTo : IModule
    {
        public const string ModuleKey = "GalveTo";

        Brush _brush_card = null;

        GlobalResourceDictionary _grd = new GlobalResourceDictionary();

        #region Importe
        [Import]
        Ii18nManager _i18nManager = null;
        [Import]
        INavigationManager _navigationManager = null;
        #endregion


        /// <summary>
        /// Registers nothing with the container.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            // The brush is looked up only once. The handler returns this cached brush, which is
            // null if the resource is missing or is not a Brush.
            _brush_card = _grd["brush_card"] as Brush;
            _navigationManager.AddGetIconHandle<DixonTempProcDevice>((x) => _brush_card);
        }
    }
}
