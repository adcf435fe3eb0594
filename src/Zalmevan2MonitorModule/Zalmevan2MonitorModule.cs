/*
 * Prism module, exported through MEF, that adds no container registrations and on initialization
 * merges a shared resource dictionary and registers an icon handler for Zalmevan2MonitorDevice.
 * OnInitialized dereferences both imported managers, so they must be filled before it runs.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;

namespace Zalmevan2MonitorModule
{
    [Export(typeof(IModule))]
    [Export(typeof(Zalmevan2MonitorModule))]
    public class Zalmevan2MonitorModule : IModule
    {
        /// <summary>
        /// Passed as the key under which the shared dictionary is added.
        /// </summary>
        public const string ModuleKey = "Zalmevan2MonitorModule";

        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager _navigationManager;

        private Brush _brush_card;

        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // ビューは使わないのでRegisterTypesを使う物はありません。
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // モジュール用リソースのマージ
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            #region Brush

            // Looked up once; if the entry is missing or not a Brush, "as" yields null and the
            // icon handler returns null.
            _brush_card = grd["brush_card"] as Brush;

            #endregion

            // The handler is registered for Zalmevan2MonitorDevice; whether HW8 devices also get
            // the icon depends on how the manager matches subclasses.
            _navigationManager.AddGetIconHandle<Zalmevan2MonitorDevice>(x => _brush_card);
        }
    }
}
