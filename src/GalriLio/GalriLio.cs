/*
 * Prism module exported through MEF both as IModule and as its own concrete type, with its fields
 * filled by MEF imports rather than by the Prism container. RegisterTypes adds nothing to the
 * container. OnInitialized registers the shared dictionary under ModuleKey, the same key that the
 * profile and view-model classes carry in their I18N attributes.
 */
using System.ComponentModel.Composition;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace GalriLio
{
  /// <summary>
  /// Class GalriLio
  /// </summary>
  [Export(typeof(IModule))]
  [Export(typeof(GalriLio))]
  public class GalriLio : IModule
  {
    #region Member

    [Import] private Ii18nManager _i18nManager;
    [Import] private INavigationManager navigationManager;

    #endregion Member

    #region Member Constants
    /// <summary>
    /// Module Key
    /// </summary>
    public const string ModuleKey = "GalriLio";
    #endregion

    #region Public Member

    /// <summary>
    /// Register Types of containerRegistry
    /// </summary>
    /// <param name="containerRegistry"></param>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {     
    }

    /// <summary>
    /// OnInitialized
    /// </summary>
    /// <param name="containerProvider">IContainerProvider</param>
    public void OnInitialized(IContainerProvider containerProvider)
    {
      // This relies on MEF having already set _i18nManager; if that import is missing, the field
      // is null and this call throws.
      _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
    }

    #endregion Public Member
  }
}
