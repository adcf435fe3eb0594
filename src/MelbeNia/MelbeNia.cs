/*
 * Prism module, exported through MEF. On initialization it adds its shared dictionary to the i18n
 * manager and a tooltip handler to navigation. It registers no container types.
 */
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface;

namespace MelbeNia
{
  [Export(typeof(IModule))]
  [Export(typeof(MelbeNia))]
  public class MelbeNia : IModule
  {
    #region Private Fields

    [Import]
    private Ii18nManager _i18nManager = null;

    [Import]
    private INavigationManager navigationManager = null;

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// This constant is the key passed when the shared dictionary is added in OnInitialized.
    /// </summary>
    public const string ModuleKey = "MelbeNia";

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Both imported fields start as null, so calling this before MEF has satisfied them throws a
    /// NullReferenceException.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
      _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
      // Every GalvetoBaseDevice and subclass shows its own Tooltip property in navigation.
      navigationManager.AddGetTooltipHandle<WendyBaseDevice>((dev) => dev.Tooltip);
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }

    #endregion Public Methods
  }
}
