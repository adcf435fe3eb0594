/*
 * Wizard page that keeps a fixed list of firmware packages and, on Next, writes the selected one
 * to the device through a bootloader that the service locator's manager creates. While the image
 * is written, progress callbacks update Msg and Percent, which the view binds through its
 * DataContext. The write's boolean result goes to the finished page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Wizard;
using log4net;
using SystemBootLoaderModule.Logging;

namespace SystemBootLoaderModule.DowngradeWizzard
{
    /// <summary>
    /// First page of the downgrade wizard: the older packages that fit the card, oldest first, the
    /// newest of them chosen. Next writes the chosen firmware through the card's bootloader and
    /// shows whether it was written.
    /// </summary>
    public class SelectFirmwareStep : AbstractWizardPage
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static readonly ILog UpdateLogger = SystemUpdateLogger.UpdateLogger;

        private readonly IDevice device;
        /// <summary>
        /// Both services are resolved from ServiceLocator.Current when the page is constructed, so
        /// the locator must be set up before the page is built.
        /// </summary>
        private readonly IBootLoaderManager _bootLoaderManager = ServiceLocator.Current.GetInstance<IBootLoaderManager>();
        private readonly IBusyIndicator _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

        private IFirmwarePackage _selectedPackage;
        private string _msg;
        private double _percent;

        public SelectFirmwareStep(IDevice _dev, IEnumerable<IFirmwarePackage> firmwarePackages) : base(nameof(SystemBootLoaderModule), "lblSelectFirmwarePackage")
        {
            device = _dev;
            // ToList copies the packages once, so FirmwarePackages stays the same even if the
            // caller's sequence would give different items when enumerated again.
            FirmwarePackages = firmwarePackages.ToList();
            HasNext = true;
            BackIsActive = false;
            // This goes through the setter so NextIsActive is also set: an empty list gives null
            // and leaves Next disabled.
            SelectedPackage = FirmwarePackages.LastOrDefault();
        }

        public IEnumerable<IFirmwarePackage> FirmwarePackages { get; }

        public IFirmwarePackage SelectedPackage
        {
            get { return _selectedPackage; }
            set
            {
                _selectedPackage = value;
                RaisePropertyChanged(nameof(SelectedPackage));
                NextIsActive = _selectedPackage != null;
            }
        }

        public string Msg
        {
            get { return _msg; }
            private set
            {
                _msg = value;
                RaisePropertyChanged(nameof(Msg));
            }
        }

        public double Percent
        {
            get { return _percent; }
            private set
            {
                _percent = value;
                RaisePropertyChanged(nameof(Percent));
            }
        }

        public override IWizardPage NextPage()
        {
            // The selection is copied into a local, so the write uses the package chosen at the
            // click even if SelectedPackage changes while it runs.
            var package = SelectedPackage;
            return new DowngradeFinishedStep(_busyIndicator.DoBusyAction(() => Downgrade(package)));
        }

        protected override object CreateContent()
        {
            return new SelectFirmwareStepView { DataContext = this };
        }

        /// <summary>
        /// Writes the package's firmware to the card; false when the card's bootloader does not
        /// take it or the writing fails.
        /// </summary>
        private bool Downgrade(IFirmwarePackage package)
        {
            var bootLoader = _bootLoaderManager.CreateBootLoader(device);
            // A null bootloader, or one that refuses the image, ends the downgrade with false
            // before anything is written.
            if (bootLoader == null || !bootLoader.CanUploadImage(package.Image, package.ContentDescription))
            {
                UpdateLogger.ErrorFormat("'{0}': firmware v{1} cannot be written to this card", device.DisplayName, package.ContentDescription.Version);
                return false;
            }

            UpdateLogger.InfoFormat("'{0}': downgrade to firmware v{1}", device.DisplayName, package.ContentDescription.Version);
            bool result;
            try
            {
                // Each progress report sets Percent and Msg, raising PropertyChanged so the view
                // follows the write. The target device comes from the package's content
                // description.
                result = bootLoader.UploadImage((i, s) =>
                {
                    Percent = i;
                    Msg = s;
                }, package.Image, package.ContentDescription.TargetDevice);
            }
            catch (Exception ex)
            {
                // An exception is logged to the class logger and turned into false, so the failure
                // is logged below and reaches the finished page instead of escaping the wizard.
                Log.Error(ex, ex);
                result = false;
            }

            if (result)
                UpdateLogger.InfoFormat("'{0}': downgrade to firmware v{1} done", device.DisplayName, package.ContentDescription.Version);
            else
                UpdateLogger.ErrorFormat("'{0}': downgrade to firmware v{1} failed", device.DisplayName, package.ContentDescription.Version);
            return result;
        }
    }
}
