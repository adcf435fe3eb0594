/*
 * Prism module exported through MEF that, once initialized, registers a shared translation
 * dictionary under its module key and creates a single ComCard FTDI detector.
 */
using System.ComponentModel.Composition;
using Prism.Ioc;
using Prism.Modularity;
using CommonUIInterfaces.I18n;
using AtgCommonModule.FTDIDetector.ComCard;

namespace AtgCommonModule;

[Export(typeof(AtgCommonModuleImpl))]
[Export(typeof(IModule))]
public class AtgCommonModuleImpl : IModule
{

    #region MEF
    [Import]
    private Ii18nManager _i18nManager = null!;
    private ComCardFTDIDetector? FTDIDetector;
    #endregion

    public const string ModuleKey = "AtgCommonModule";

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {

    }

    /// <summary>
    /// Runs after MEF has filled the imported i18n manager; the detector is created here because
    /// its constructor resolves services from the service locator.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
        _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        FTDIDetector = new();
    }
}
