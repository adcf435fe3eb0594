/*
 * Holds two boot-loader implementations for IWendySystem devices and one factory.
 * SystemFirmwareDowngradeImpl drives a downgrade: UpdateSystem stops IP devices not connected over
 * FTDI, reads an info block with up to three tries, and turns it into version data. It then keeps
 * the firmware packages that are older than the device and compatible with its hardware revision,
 * sorts them and opens a downgrade wizard on them. SystemBootLoaderFactory hands out
 * SystemBootLoaderImpl, whose UpdateSystem opens the update wizard at CheckPreconditionStep. The
 * erase and upload members of both implementations do no device work; they return fixed values or
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using DravaRia.AtgCommunication;
using AtgCommonModule.FirmwarePackage;
using AtgCommonModule.Helper;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using log4net.Repository.Hierarchy;
using SystemBootLoaderModule.DowngradeWizzard;
using SystemBootLoaderModule.UpdateWizzard;
using WendyBaseInterface;
using WendyBaseInterface.WendySystem;

namespace SystemBootLoaderModule
{
    /// <summary>
    /// Serves both as downgrade boot loader and as system boot loader, so one instance answers
    /// CanUpdateSystem and runs the downgrade flow through UpdateSystem.
    /// </summary>
    public class SystemFirmwareDowngradeImpl : IDowngradeBootloader, ISystemBootLoader
    {
        /// <summary>
        /// Attempt limit for GetInfoBlock: with 3, a device that keeps failing is read three times
        /// with two one-second pauses in between, blocking the caller for at least two seconds.
        /// </summary>
        private const int MaxInfoBlockAttempts = 3;

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        /// <summary>
        /// Uses the same module id as the shared dictionary that
        /// SystemBootLoaderModule.OnInitialized adds, so keys such as lblInfo and lblError are
        /// looked up there.
        /// </summary>
        private readonly I18NResourceDictionary _i18nStrings = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

        /// <summary>
        /// Lazy, so the message and wizard providers are resolved from the service locator only on
        /// first use, not when the instance is built.
        /// </summary>
        private readonly Lazy<IMsgProvider> _msgProvider =
            new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

        private readonly Lazy<IWizardProvider> _wizardProvider =
            new Lazy<IWizardProvider>(() => ServiceLocator.Current.GetInstance<IWizardProvider>());

        /// <summary>
        /// Resolved eagerly in the field initializer, unlike the two Lazy fields, so
        /// ServiceLocator.Current must already be set when an instance is created.
        /// </summary>
        private readonly IBootLoaderManager _bootLoaderManager = ServiceLocator.Current.GetInstance<IBootLoaderManager>();

        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns true exactly when the device implements IWendySystem; dev.DisplayName is read
        /// before that check, but only when debug logging is on.
        /// </summary>
        public bool CanUpdateSystem(IDevice dev)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(dev.DisplayName: {1})", MethodInfo.GetCurrentMethod().Name, dev.DisplayName);
            }

            if ((dev as IWendySystem) == null)
            {
                return false; // not responsible
            }

            bool returning = true;
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0} (returns: {1})", MethodInfo.GetCurrentMethod().Name, returning);
            }
            return returning;
        }

        public void UpdateSystem(IDevice device, IEnumerable<IDevice> preSelect = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(device.DisplayName: {1})", MethodInfo.GetCurrentMethod().Name, device.DisplayName);
            }

            // Devices that do not implement IIpConnectable pass this check; only IP-connectable
            // devices without an FTDI connection get the info message and end the call.
            var ipConnectable = device as IIpConnectable;
            if (ipConnectable != null && !ipConnectable.IsConnectedViaFtdi())
            {
                // a downgrade is only possible over the USB connection
                _msgProvider.Value.ShowModalMsg(
                    _i18nStrings["lblInfo"] as string,
                    _i18nStrings["lblComCardDowngradeOnlyUsingUSB"] as string,
                    ButtonSetEnum.Ok,
                    ErrorLevelEnum.Info,
                    null);
                return;
            }

            var wendyDevice = device as WendyBaseDevice;
            UnifiedInfoBlockVersionData versionData;
            // Any exception from reading the info block or building the version data becomes the
            // same error message; details of the last failed read are logged inside GetInfoBlock.
            try
            {
                versionData = new UnifiedInfoBlockVersionData(GetInfoBlock(wendyDevice));
            }
            catch
            {
                ShowMsgFailedToGetInfoBlock();
                return;
            }

            // A null list means the file path lookup or the package enumeration failed, an empty
            // one means no older compatible package exists; both end with the same message naming
            // the device version.
            List<IFirmwarePackage> packages = GetFirmwarePackages(wendyDevice, versionData.ApplicationVersion, versionData.HardwareRevision);
            if (packages == null || !packages.Any())
            {
                ShowMsgDowngradeNotAvailable(versionData.ApplicationVersion);
                return;
            }

            // Sorts in ascending order of the parsed package versions, so the wizard step receives
            // the list in that order.
            packages.Sort(CompareVersionNumbers);

            // The wizard's bool result is ignored; the flow continues inside the downgrade
            // SelectFirmwareStep, which gets the device and the sorted packages.
            _wizardProvider.Value.ShowWizard<bool>(
                new DowngradeWizzard.SelectFirmwareStep(device, packages),
                _i18nStrings["lblDowngradeFirmware"] as string,
                grd["ico_update_firmware"] as ImageSource,
                null);

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
        }

        private void ShowMsgFailedToGetInfoBlock()
        {
            // The message text is passed as the raw dictionary value, without the as string cast
            // used for the title.
            _msgProvider.Value.ShowModalMsg(
                _i18nStrings["lblError"] as string,
                _i18nStrings["msgDowngradePreparingFailed"],
                ButtonSetEnum.Ok,
                ErrorLevelEnum.Error,
                null);
        }

        private void ShowMsgDowngradeNotAvailable(AbstractVersion deviceFwVersion)
        {
            // The localized text is a format string whose first placeholder receives the device's
            // application version.
            string message = string.Format(_i18nStrings["lblDowngradeNotAvailable"] as string, deviceFwVersion);
            _msgProvider.Value.ShowModalMsg(
                _i18nStrings["lblInfo"] as string,
                message,
                ButtonSetEnum.Ok,
                ErrorLevelEnum.Info,
                null);
        }

        /// <summary>
        /// Comparison for List.Sort: both version strings are parsed again on every comparison, and
        /// the result is the sign of the parsed versions' CompareTo.
        /// </summary>
        private static int CompareVersionNumbers(IFirmwarePackage pack1, IFirmwarePackage pack2)
        {
            var version1 = VersionHelper.ParseVersion(pack1.ContentDescription.Version);
            var version2 = VersionHelper.ParseVersion(pack2.ContentDescription.Version);
            return version1.CompareTo(version2);
        }

        /// <summary>
        /// Returns null without any device I/O unless the device is Online or OnlineInBootloader;
        /// otherwise returns the first block read that does not throw.
        /// </summary>
        private static AbstractBlock GetInfoBlock(WendyBaseDevice wendyBaseDevice)
        {
            if (wendyBaseDevice.OnlineState != OnlineStateEnum.Online
                && wendyBaseDevice.OnlineState != OnlineStateEnum.OnlineInBootloader)
            {
                return null;
            }

            // Trace: the first failed read makes errorCount 1, so it sleeps and retries; the
            // second makes 2, sleep again; the third makes 3, the exception is logged and the loop
            // ends.
            int errorCount = 0;
            while (errorCount < MaxInfoBlockAttempts)
            {
                try
                {
                    return wendyBaseDevice.EnhancedDataExechange.GetBlock(20, 1);
                }
                catch (Exception ex)
                {
                    errorCount++;
                    if (errorCount >= MaxInfoBlockAttempts)
                    {
                        // Only the last exception is logged at error level; earlier failures leave
                        // only a debug line.
                        Log.Error(ex, ex);
                    }
                    else
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("Sleep a second and try again to get Info of WendyDevice '{0}'; errorCnt: {1}",
                                wendyBaseDevice.DisplayName, errorCount);
                        }
                        Thread.Sleep(1000);
                    }
                }
            }
            // Reached only after MaxInfoBlockAttempts failed reads.
            return null;
        }

        /// <summary>
        /// Builds the downgrade candidates; returns null when the device type yields no file path
        /// or when anything throws, otherwise a possibly empty list.
        /// </summary>
        private List<IFirmwarePackage> GetFirmwarePackages(WendyBaseDevice device, AbstractVersion deviceFWVersion, string hardwareRevision)
        {
            try
            {
                string filePath = GetFilePathByDeviceType(device);
                // Both the empty string and the null returned by GetFilePathByDeviceType end the
                // search here.
                if (string.IsNullOrEmpty(filePath))
                {
                    return null;
                }

                var result = new List<IFirmwarePackage>();
                // The boot-loader manager enumerates the packages for that path, with the
                // executing assembly passed along with it.
                foreach (IFirmwarePackage package in _bootLoaderManager.GetFirmwarePackage(filePath, Assembly.GetExecutingAssembly()))
                {
                    // A package must pass both tests: older than the device version and compatible
                    // with its hardware revision.
                    if (CheckVersion(package.ContentDescription, deviceFWVersion)
                        && VersionHelper.IsFwpCompatibleToDevice(package.ContentDescription, hardwareRevision))
                    {
                        result.Add(package);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Strictly less than: with the device at 2.0, a 2.0 package compares as 0 and is excluded,
        /// while a 1.5 package compares negative and is kept.
        /// </summary>
        private static bool CheckVersion(IContentDescription packageContentDescription, AbstractVersion deviceVersion)
        {
            // only older packages are valid for a downgrade
            return VersionHelper.ParseVersion(packageContentDescription.Version).CompareTo(deviceVersion) < 0;
        }

        /// <summary>
        /// Maps the device type to a path: a null device or a type that is not
        /// IDowngradeableDeviceType gives an empty string; otherwise it takes the display name of
        /// the BaseDeviceTypeEnum attribute whose EnumValue equals the base type, or null if none
        /// matches.
        /// </summary>
        private static string GetFilePathByDeviceType(WendyBaseDevice wendyBaseDevice)
        {
            var downgradeableDevType = wendyBaseDevice?.DeviceType as IDowngradeableDeviceType;
            if (downgradeableDevType == null)
            {
                return "";
            }

            return typeof(BaseDeviceTypeEnum)
                .GetAttributeValues<EnumItemDisplayNameAttribute, EnumItemDisplayNameAttribute>(x => x)
                .Find(x => x.EnumValue.Equals(downgradeableDevType.BaseType))
                ?.DisplayName;
        }

        /// <summary>
        /// Erase and upload members of this class do no device work and return fixed results.
        /// </summary>
        public bool CanEraseEeprom()
        {
            return false;
        }

        public bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription)
        {
            return false;
        }

        public bool CanUploadImage(byte[] image, IContentDescription contentDescription)
        {
            return true;
        }

        public void EraseEeprom(Action<int, string> stateCallback)
        {
        }

        public bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHw)
        {
            return false;
        }

        public bool UploadBootloaderImageAndImage(Action<int, string> stateCallback, byte[] bootloaderImage, byte[] image,
            string targetHW)
        {
            return false;
        }

        public bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHW)
        {
            return false;
        }
    }

    /// <summary>
    /// Claims IWendySystem devices for the normal update path and never offers a downgrade boot
    /// loader.
    /// </summary>
    [Export(typeof(IBootLoaderFactory))]
    public class SystemBootLoaderFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            if ((dev as IWendySystem) == null)
                return false;
            return true;
        }

        public IBootLoader CreateBootLoader(IDevice dev)
        {
            return new SystemBootLoaderImpl();
        }

        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            return false;
        }
    }

    /// <summary>
    /// Update path for IWendySystem devices: its only real work is opening the update wizard; erase
    /// and upload members refuse or throw.
    /// </summary>
    public class SystemBootLoaderImpl : ISystemBootLoader
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public bool CanUpdateSystem(IDevice dev)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(dev.DisplayName: {1})", MethodInfo.GetCurrentMethod().Name, dev.DisplayName);
            }

            if ((dev as IWendySystem) == null)
            {
                return false; // not responsible
            }

            bool returning = true;
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0} (returns: {1})", MethodInfo.GetCurrentMethod().Name, returning);
            }
            return returning;
        }

        public void UpdateSystem(IDevice device, IEnumerable<IDevice> preSelect = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(device.DisplayName: {1})", MethodInfo.GetCurrentMethod().Name, device.DisplayName);
            }

            // The dictionary is built on each call, using the same shared module id as the
            // downgrade class.
            I18NResourceDictionary _i18nStrings = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

            // The wizard provider is resolved on each call; the wizard starts at
            // CheckPreconditionStep, which passes preSelect on to its next page, and its bool
            // result is ignored.
            ServiceLocator.Current.GetInstance<IWizardProvider>()
            .ShowWizard<bool>(
                new CheckPreconditionStep(device, preSelect),
                _i18nStrings["lblUpdateFirmware"] as string,
                grd["ico_update_firmware"] as ImageSource,
                null);

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
        }

        public bool CanEraseEeprom()
        {
            return false;
        }

        public bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription)
        {
            return false;
        }

        public bool CanUploadImage(byte[] image, IContentDescription contentDescription)
        {
            return false;
        }

        public void EraseEeprom(Action<int, string> stateCallback)
        {
        }

        /// <summary>
        /// The three upload methods throw NotSupportedException, while CanEraseEeprom and the Can
        /// upload checks return false.
        /// </summary>
        public bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHw)
        {
            throw new NotSupportedException();
        }

        public bool UploadBootloaderImageAndImage(Action<int, string> stateCallback, byte[] bootloaderImage, byte[] image,
            string targetHW)
        {
            throw new NotSupportedException();
        }

        public bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHW)
        {
            throw new NotSupportedException();
        }
    }
}
