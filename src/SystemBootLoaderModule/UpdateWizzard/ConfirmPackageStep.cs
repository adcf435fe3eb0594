/*
 * Wizard page that shows the compatibility sets of the chosen firmware packages. On Next it first
 * checks whether the user may change the device firmware; if not, it shows the locked-state
 * message and stays on this page. Otherwise it builds an UpdateProcessStep from the same device,
 * packages and compatibility info inside the busy indicator and returns it as the next page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.UiMessages;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Mvvm;
using System.Reflection;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using log4net;

namespace SystemBootLoaderModule.UpdateWizzard
{
    public class ConfirmPackageStep : AbstractWizardPage
    {
        private readonly IDevice device;
        private readonly IEnumerable<IFirmwarePackage> FirmwarePackages;
        private ObservableCollection<CompatibilitySet> _compatibilityInfo;
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private readonly I18NResourceDictionary i18nString = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };
        private readonly IBusyIndicator _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

        /// <summary>
        /// The module and headline ids go to the base page; Back and Next start enabled, so the
        /// user can leave in either direction right away.
        /// </summary>
        public ConfirmPackageStep(string moduleId, string HeadlineId, IDevice _dev,
            IEnumerable<IFirmwarePackage> _firmwarePackages,
            ObservableCollection<CompatibilitySet> _compatibilityCollection) :
            base(moduleId, HeadlineId)
        {
            HasNext = true;
            BackIsActive = true;
            NextIsActive = true;
            device = _dev;
            FirmwarePackages = _firmwarePackages;
            CompatibilityInfo = _compatibilityCollection;
        }

        public override IWizardPage NextPage()
        {
            // Returning this instead of a new page keeps the wizard on the confirmation page.
            if(!device.IsUserAllowedToChangeFirmware())
            {
                Log.Debug("Could not go to next page, system program state is locked.");
                CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();

                return this;
            }

            // UpdateProcessStep is built inside DoBusyAction, and its result is returned as the
            // next page, with the headline already resolved to text.
            return _busyIndicator.DoBusyAction(()=> new UpdateProcessStep("SystemBootLoaderModule",
                i18nString["lblUpdatingFirmware"] as string, device, FirmwarePackages,
                CompatibilityInfo));
        }

        protected override object CreateContent()
        {
            return new ConfirmPackageView {DataContext = this};
        }

        /// <summary>
        /// The getter creates an empty collection when none is set, so the view gets an empty list
        /// rather than null even if the constructor received null; the setter is private.
        /// </summary>
        public ObservableCollection<CompatibilitySet> CompatibilityInfo
        {
            get
            {
                if(_compatibilityInfo == null)
                {
                    _compatibilityInfo = new ObservableCollection<CompatibilitySet>();
                }
                return _compatibilityInfo;
            }
            private set
            {
                _compatibilityInfo = value;
                RaisePropertyChanged(nameof(CompatibilityInfo));
            }
        }
    }
}
