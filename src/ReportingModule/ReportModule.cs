/*
 * Registers the reporting module with Prism through MEF exports and, once the module is
 * initialized, adds the shared global string dictionary under the module's key.
 */
using System.ComponentModel.Composition;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using CommonDeviceInterface;
using DevExpress.Xpf.Core;
using CommonUIInterfaces.I18n;
using CommonDeviceInterface.Service;
using CommonAdministrativeInterface;
using CommonAdministrativeInterface.Reporting;

namespace ReportingModule
{
  [Export(typeof(IModule))]
  [Export(typeof(ReportModule))]
  public class ReportModule : BindableBase, IModule
  {
    #region Data

    public const string ModuleKey = "ReportingModule";
    #endregion //Data

    #region Imports

    /// <summary>
    /// Filled by MEF composition, and OnInitialized uses it without a check, so the import must be
    /// satisfied before initialization.
    /// </summary>
    [Import]
    Ii18nManager i18nManager = null;

    #endregion //Imports

    #region IModule Members

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
      i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
    }

    #endregion //IModule Members
  }
}
