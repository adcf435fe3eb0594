using System.ComponentModel.Composition;
using CommonUIInterfaces.I18n;
using CommonUIInterface.Navigation;
using CommonUIInterface.GlobalResources;
using System.Windows.Media;
using Prism.Ioc;
using Prism.Modularity;
using System.Windows;

namespace JalbeVex
{
    /// <summary>
    /// Exported both as a Prism module and as its own type so other MEF parts can import this
    /// instance directly.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(JalbeVex))]
    public class JalbeVex : IModule
    {
        public const string ModuleKey = nameof(JalbeVex);

        /// <summary>
        /// Panel shape brush.
        /// </summary>
        private Brush _brush_card;

        #region MEF Properties
        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager _navigationManager;

        public INavigationManager NavigationManager
        {
            get { return _navigationManager; }
            set { _navigationManager = value; }
        }
        #endregion

        #region Register Types
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
        #endregion

        #region Initialize logic
        public void OnInitialized(IContainerProvider containerProvider)
        {
                    // Registers the shared dictionary under ModuleKey; this must run before any
                    // view of the module resolves its resources.
                    _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

                    // Field initializers run before OnInitialized, so globalResources exists here; a
                    // missing or non-Brush entry leaves the brush null.
                    _brush_card = globalResources["brush_card"] as Brush;

                    // The icon handler returns the field, so every relay card device shares the
                    // one brush read at initialization.
                    NavigationManager.AddGetIconHandle<WendyRelayCardDevice>(x => _brush_card);
                }
        #endregion

        GlobalResourceDictionary globalResources = new GlobalResourceDictionary();
    }
}
