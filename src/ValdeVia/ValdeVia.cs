/*
 * Prism module of the Dixon com card whose i18n and navigation managers arrive through MEF
 * imports. On initialization it registers the shared dictionary under the module key, reads the
 * card brush from the global resources and gives it to the navigation manager as the icon of each
 * DixonComCardDevice.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;

namespace ValdeVia
{
    /// <summary>
    /// Module of the Dixon com card: exported as IModule for Prism and under its own type for
    /// direct imports.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(ValdeVia))]
    public class ValdeVia : IModule
    {
        public const string ModuleKey = "ValdeVia";

        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager _navigationManager;

        private readonly GlobalResourceDictionary _grd = new GlobalResourceDictionary();
        private Brush _brush_card;

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Same key as TranslationConstant.SharedDictionarieGlobalKey.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
            // Resolved once; a missing resource, or one that is not a Brush, leaves null.
            _brush_card = _grd["brush_card"] as Brush;
            // The handler ignores the device, so every such device shares this one brush.
            _navigationManager.AddGetIconHandle<DixonComCardDevice>(x => _brush_card);
        }
    }
}
