using AtgCommonModule.Helper;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SystemBootLoaderModule.UpdateWizzard;
using WendyBaseInterface;
using WendyBaseInterface.WendySystem;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Updates the cards of a rack system (IWendySystem): the configurations are saved, the
    /// measurement, temperature and relay cards are updated, then the com cards, the active one
    /// last; after the com card is back and the user has logged in again, the configurations are
    /// loaded again and those of downgraded cards are reset.
    /// </summary>
    [Export(typeof(AbstractSystemUpdater))]
    public class SystemUpdaterWendySystem : AbstractSystemUpdater
    {
        public override bool CanUpdate(IDevice device)
        {
            return device is IWendySystem;
        }

        public override byte GetRackNumber(IDevice device)
        {
            return (device as WendyBaseDevice)?.RackNo ?? 0;
        }

        public override byte GetSlotNumber(IDevice device)
        {
            return (device as WendyBaseDevice)?.SlotNo ?? 0;
        }

        /// <summary>
        /// The system program stops its services while the system is in maintenance mode.
        /// </summary>
        public override void SetMaintenanceMode<T>(T baseDevice, bool _IsMaintenanceMode)
        {
            if (baseDevice is IWendySystem system)
            {
                system.IsMaintenanceMode = _IsMaintenanceMode;
            }
        }

        public override AuthenticationAttemptResult CheckAuthentication<T>(T baseDevice, ICredentials credentials = null)
        {
            var system = baseDevice as IAuthentication;
            return system?.DoAuthentication(credentials) ?? AuthenticationAttemptResult.NotAuthenticated;
        }

        /// <summary>
        /// A package of another major version than the card's firmware moves the system to another
        /// generation: then every card must take it, and a card that fails stops the update.
        /// </summary>
        protected override void CheckSystemUpOrDowngrade(IDevice device, CheckResultObject cro)
        {
            if (cro.PackageVersion != null && cro.CurrentDeviceVersion != null
                && cro.PackageVersion.Major != cro.CurrentDeviceVersion.Major)
            {
                UpdateLogger.InfoFormat("'{0}': firmware v{1} --> v{2}: the system changes its major version", device.DisplayName, cro.CurrentDeviceVersion, cro.PackageVersion);
                IsSystemUpOrDowngrade = true;
            }
        }

        /// <summary>
        /// One row per card of the system: its versions, the versions of the package that its
        /// bootloader takes, and the result of the version check (firmware first, else bootloader).
        /// </summary>
        public override IEnumerable<CompatibilitySet> CheckCompatibility<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage)
        {
            var result = new List<CompatibilitySet>();
            if (!(baseDevice is IWendySystem system))
            {
                return result;
            }

            foreach (var dev in system.GetAllDevice().OfType<WendyBaseDevice>())
            {
                var compatibilitySet = new CompatibilitySet
                {
                    DeviceName = dev.DisplayName,
                    Device = new WeakReference<WendyBaseDevice>(dev),
                    RackAndSlot = string.Format("R{0} S{1:D2}", GetRackNumber(dev), GetSlotNumber(dev))
                };

                var versions = GetVersions(dev);
                if (versions != null)
                {
                    compatibilitySet.FWCurrent = versions.ApplicationVersion.ToString();
                    compatibilitySet.BLCurrent = versions.BootloaderVersion.ToString();
                }

                var bootLoader = firmwarePackage == null ? null : _bootLoaderManager.CreateBootLoader(dev);
                var fwPackage = bootLoader == null ? null : firmwarePackage.FirstOrDefault(x => x.ContentDescription.TargetPart == ContentDescriptionsConst.TP_FIRMWARE && bootLoader.CanUploadImage(x.Image, x.ContentDescription));
                var blPackage = bootLoader == null ? null : firmwarePackage.FirstOrDefault(x => x.ContentDescription.TargetPart == ContentDescriptionsConst.TP_BOOTLOADER && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));
                compatibilitySet.FWUpdate = fwPackage?.ContentDescription.Version;
                compatibilitySet.BLUpdate = blPackage?.ContentDescription.Version;

                var cro = new CheckResultObject();
                if (versions == null)
                {
                    cro.MsgKey = "lblErrorLoadingVersion";
                }
                else if (fwPackage != null)
                {
                    cro = CheckVersion(fwPackage.ContentDescription, versions, dev);
                }
                else if (blPackage != null)
                {
                    cro = CheckVersion(blPackage.ContentDescription, versions, dev, true);
                }
                else if (firmwarePackage != null)
                {
                    cro.MsgKey = "msgNoMatchingFirmwareFound";
                }

                compatibilitySet.CheckResultObject = cro;
                compatibilitySet.CheckResult = cro.CheckResult;
                compatibilitySet.CheckResultInfo = cro.Msg ?? i18nString[cro.MsgKey] as string;
                compatibilitySet.NeedsConfigAction = cro.NeedsConfigAction;
                result.Add(compatibilitySet);
            }

            return result;
        }

        protected override IEnumerable<UpdateTask> GetUpdateTasksSingle<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> _compatibilityCollection)
        {
            return CreateUpdateTasks(baseDevice, firmwarePackage, _compatibilityCollection, true);
        }

        protected override IEnumerable<UpdateTask> GetUpdateTasksMulti<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> _compatibilityCollection)
        {
            return CreateUpdateTasks(baseDevice, firmwarePackage, _compatibilityCollection, false);
        }

        /// <summary>
        /// The tasks in the order they run; one card after the other, or (multi-card update) the
        /// cards of one kind side by side. The com cards are always updated one after the other.
        /// </summary>
        private IEnumerable<UpdateTask> CreateUpdateTasks(IDevice baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> compatibilityCollection, bool oneByOne)
        {
            firmwarePackages = firmwarePackage;
            CompatibilityCollection = compatibilityCollection;
            // the configurations are saved into the module's data folder, where they stay after
            // the update for a restore by hand
            AbstractConfigTask.ConfigFolder = ServiceLocator.Current.GetInstance<IAppFolder>().GetPluginDataFolder(SystemBootLoaderModule.ModuleKey);

            var tasks = new List<UpdateTask>();
            if (!(baseDevice is IWendySystem system))
            {
                return tasks;
            }

            var cards = system.GetAllDevice().OfType<WendyBaseDevice>().ToList();
            var measurementCards = cards.Where(c => GetBaseType(c) == BaseDeviceTypeEnum.DEVICETYPE_UM || GetBaseType(c) == BaseDeviceTypeEnum.DEVICETYPE_TP).ToList();
            var relayCards = cards.Where(c => GetBaseType(c) == BaseDeviceTypeEnum.DEVICETYPE_RC).ToList();
            // the active com card carries the link to the system: it comes last
            var comCards = system.GetComCardsWithActiveState().OrderBy(c => c.Item2).Select(c => c.Item1).ToList();
            var comCardsPro = comCards.Where(c => GetBaseType(c) == BaseDeviceTypeEnum.DEVICETYPE_CP).ToList();

            // save the configurations; the user decides when one could not be saved
            var saveTasks = (oneByOne ? GetSaveConfigTasksSingle(cards, firmwarePackage) : GetSaveConfigTasks(cards, firmwarePackage)).ToList();
            tasks.AddRange(saveTasks);
            tasks.AddRange(GetWaitAfterSaveConfigTasks(cards, firmwarePackage, oneByOne ? Last(saveTasks) : saveTasks));

            // the measurement and temperature cards take firmware and bootloader together; the
            // relay cards their bootloader first, then their firmware
            var afterSave = Last(tasks);
            var cardTasks = (oneByOne
                ? CreateSingleUpdateMonitorTasks(measurementCards, TaskTypeEnum.MonitorCard, UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER, afterSave)
                : CreateUpdateMonitorTasks(measurementCards, TaskTypeEnum.MonitorCard, UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER, afterSave)).ToList();
            tasks.AddRange(cardTasks);
            var relayBlocking = oneByOne ? Last(tasks) : afterSave;
            var relayBootloaderTasks = (oneByOne
                ? CreateSingleUpdateMonitorTasks(relayCards, TaskTypeEnum.RelayCard, UpdatePartsEnum.BOOTLOADER, relayBlocking)
                : CreateUpdateMonitorTasks(relayCards, TaskTypeEnum.RelayCard, UpdatePartsEnum.BOOTLOADER, relayBlocking)).ToList();
            tasks.AddRange(relayBootloaderTasks);
            tasks.AddRange(CreateDependingUpdateMonitorTasks(relayCards, relayBootloaderTasks, TaskTypeEnum.RelayCard, UpdatePartsEnum.FIRMWARE,
                relayBootloaderTasks.Any() ? (oneByOne ? Last(relayBootloaderTasks) : relayBootloaderTasks) : relayBlocking));

            // the com cards after all other cards, then the wait until they are back and the user
            // has logged in again
            var comCardBlocking = oneByOne || !cardTasks.Any() ? Last(tasks) : cardTasks.Concat(Last(tasks)).Distinct().ToList();
            var comCardTasks = CreateSingleUpdateComCardTasks(comCards, UpdatePartsEnum.FIRMWARE, comCardBlocking).ToList();
            tasks.AddRange(comCardTasks);
            if (comCards.Any())
            {
                var waitTasks = CreateUpdateMonitorTasks(comCards.Except(comCardsPro), TaskTypeEnum.WaitForEvent, UpdatePartsEnum.NONE, Last(tasks))
                    .Concat(CreateUpdateMonitorTasks(comCardsPro, TaskTypeEnum.WaitForEventPro, UpdatePartsEnum.NONE, Last(tasks))).ToList();
                tasks.AddRange(waitTasks);
                tasks.Add(new WaitForLoginTask(comCards.Last(), firmwarePackage, waitTasks));
                var loginTask = Last(tasks);
                tasks.AddRange(comCardsPro.Select(c => new CheckComCardProUpdateTask(c, firmwarePackage, loginTask) { ExecuteTask = ExecuteTask(c) }));
            }

            // load the configurations again; a downgraded card keeps none of them: it is reset
            var loadTasks = (oneByOne ? GetLoadConfigTasksSingle(cards, firmwarePackage, Last(tasks)) : GetLoadConfigTasks(cards, firmwarePackage, Last(tasks))).ToList();
            tasks.AddRange(loadTasks);
            var resetBlocking = loadTasks.Any() ? (oneByOne ? Last(loadTasks) : loadTasks) : Last(tasks);
            tasks.AddRange(cards.Where(IsDowngraded).Select(c => new ResetConfigTask(c, firmwarePackage, resetBlocking) { ExecuteTask = ExecuteTask(c) }));

            return tasks;
        }

        private bool IsDowngraded(IDevice device)
        {
            var compSet = CompatibilityCollection.FirstOrDefault(c => c.DeviceName.Equals(device.DisplayName));
            return compSet?.CheckResultObject?.InstallDirection == InstallationDirection.DOWN;
        }

        private static List<UpdateTask> Last(IEnumerable<UpdateTask> tasks)
        {
            var last = tasks.LastOrDefault();
            return last == null ? null : new List<UpdateTask> { last };
        }

        private static BaseDeviceTypeEnum GetBaseType(IDevice device)
        {
            return (device.DeviceType as IDowngradeableDeviceType)?.BaseType ?? BaseDeviceTypeEnum.NO_CARD_DEVICETYPE;
        }

        /// <summary>
        /// The versions in the card's info block (20/1); null when the card does not answer.
        /// </summary>
        private static UnifiedInfoBlockVersionData GetVersions(WendyBaseDevice device)
        {
            try
            {
                return new UnifiedInfoBlockVersionData(device.EnhancedDataExechange.GetBlock(20, 1));
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to get the versions of '{device.DisplayName}'", ex);
                return null;
            }
        }
    }
}
