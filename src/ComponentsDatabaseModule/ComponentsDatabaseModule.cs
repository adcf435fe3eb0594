/*
 * Prism module for the components database, exported both as IModule and as its own type, that
 * registers its shared localization dictionary on initialization.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using ComponentsDatabaseModule.View;
using ComponentsDatabaseModule.ViewModel;
using Prism.Ioc;
using Prism.Modularity;

namespace ComponentsDatabaseModule
{
  [Export(typeof(IModule))]
  [Export(typeof(ComponentsDatabaseModule))]
  public class ComponentsDatabaseModule : IModule
  {
    [Import]
    private Ii18nManager _i18nManager;

    [Import] private IDatabase database;

    public void OnInitialized(IContainerProvider containerProvider)
    {
      // Uses the same id, SharedDictionaries_Gobal, that ComponentSelectionService reads its
      // dialog title from.
      _i18nManager.AddSharedDictionary("ComponentsDatabaseModule", "SharedDictionaries_Gobal");
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
      
    }
  }
}
