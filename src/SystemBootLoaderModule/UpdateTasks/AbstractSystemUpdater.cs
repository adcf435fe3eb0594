/*
 * Builds the ordered task lists that a system update runs: config save and load tasks, a
 * wait-for-user step, and firmware or bootloader update tasks for monitor, relay and com cards. It
 * also checks a package's version against a device's installed version. Ordering is expressed only
 * through each task's blocking list. The "Single" and chained builders make each device's task
 * wait for the previous device's last task, while the others give every device the caller's
 * blocking tasks. The builders share instance state: ExecuteTask and NeedsConfigAction read
 * CompatibilityCollection, and the Create* methods read the firmwarePackages field rather than a
 * parameter, so both fields must hold values before any builder runs.
 */
using AtgCommonModule.FirmwarePackage;
using AtgCommonModule.Helper;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterfaces.I18n;
using CommonUIInterface.Parameter;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using SystemBootLoaderModule.Logging;
using SystemBootLoaderModule.UpdateWizzard;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Base updater that implements the task factory on top of abstract per-device hooks (slot and
    /// rack lookup, authentication, compatibility and the multi or single task builders) and raises
    /// a change notification through BindableBase for IsSystemUpOrDowngrade.
    /// </summary>
    public abstract class AbstractSystemUpdater : BindableBase, IUpdater
    {
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Receives the user-facing version verdicts written by CheckVersion, separate from the
        /// diagnostic Log above.
        /// </summary>
        protected static readonly ILog UpdateLogger = SystemUpdateLogger.UpdateLogger;

        /// <summary>
        /// Resolved once per instance at construction. When DeveloperModeActive is set,
        /// CheckVersion accepts a device below the package minimum as OK instead of Fatal, and
        /// accepts a downgrade as OK_Extended instead of Unknown.
        /// </summary>
        private readonly IDeveloperModeManager _developerModeManager = ServiceLocator.Current.GetInstance<IDeveloperModeManager>();
        /// <summary>
        /// Source of every localized label and message used in the log text; entries are read with
        /// the indexer and cast with "as string", so an entry that is not a string prints as empty
        /// in the formatted output.
        /// </summary>
        protected I18NResourceDictionary i18nString;

        protected IBootLoaderManager _bootLoaderManager;
        /// <summary>
        /// Looked up by exact device DisplayName in ExecuteTask and NeedsConfigAction. This class
        /// never assigns it, so it must be set before any task builder runs. The first set with a
        /// matching DeviceName wins, so devices with duplicate display names share one set.
        /// </summary>
        protected ObservableCollection<CompatibilitySet> CompatibilityCollection;
        /// <summary>
        /// Used by every Create* method and by their CheckUpdateParts calls in place of a
        /// parameter; a null or empty value makes CheckUpdateParts return NONE for each device.
        /// </summary>
        protected IEnumerable<IFirmwarePackage> firmwarePackages;
        private bool _isSystemUpOrDowngrade;
        /// <summary>
        /// Copied into each update task's initializer when the task is built, so changing it later
        /// does not affect tasks already created.
        /// </summary>
        public bool IsSystemUpOrDowngrade
        {
            get => _isSystemUpOrDowngrade;
            set
            {
                _isSystemUpOrDowngrade = value;
                RaisePropertyChanged(nameof(IsSystemUpOrDowngrade));
            }
        }

        /// <summary>
        /// CheckVersion calls this only for application versions, after CurrentDeviceVersion is
        /// stored on cro; setting cro.CheckResult to Fatal here stops CheckVersion before any
        /// version comparison.
        /// </summary>
        protected abstract void CheckSystemUpOrDowngrade(IDevice device, CheckResultObject cro);

        protected AbstractSystemUpdater()
        {
            // Selects the shared dictionary from which every i18n key in this class is read.
            i18nString = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };
            _bootLoaderManager = ServiceLocator.Current.GetInstance<IBootLoaderManager>();
        }


        /// <summary>
        /// The default does nothing, so calling it on an updater that does not override it has no
        /// effect.
        /// </summary>
        public virtual void SetMaintenanceMode<T>(T baseDevice, bool _IsMaintenanceMode) where T : IDevice
        {}

        public abstract AuthenticationAttemptResult CheckAuthentication<T>(T baseDevice, ICredentials credentials = null) where T : IDevice;

        protected abstract IEnumerable<UpdateTask> GetUpdateTasksMulti<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> _compatibilityCollection) where T : IDevice;
        protected abstract IEnumerable<UpdateTask> GetUpdateTasksSingle<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> _compatibilityCollection) where T : IDevice;

        /// <summary>
        /// Chooses the builder from the MultiCardUpdate flag: when it is enabled,
        /// GetUpdateTasksMulti runs, otherwise GetUpdateTasksSingle; both receive the arguments
        /// unchanged.
        /// </summary>
        public virtual IEnumerable<UpdateTask> GetUpdateTasks<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage, ObservableCollection<CompatibilitySet> _compatibilityCollection) where T : IDevice
        {
            if (ParameterParser.FlagEnabled("MultiCardUpdate"))
            {
                return GetUpdateTasksMulti<T>(baseDevice, firmwarePackage, _compatibilityCollection);
            }
            else
            {
                return GetUpdateTasksSingle<T>(baseDevice, firmwarePackage, _compatibilityCollection);
            }        
        }


        public abstract bool CanUpdate(IDevice device);

        public abstract IEnumerable<CompatibilitySet> CheckCompatibility<T>(T baseDevice, IEnumerable<IFirmwarePackage> firmwarePackage) where T : IDevice;

        public abstract byte GetRackNumber(IDevice device);

        public abstract byte GetSlotNumber(IDevice device);


        /// <summary>
        /// Chains save-config work device by device. The first accepted device waits on
        /// blockingTasks, and each later one waits only on the last task produced for the previous
        /// accepted device, which is that device's own task after its sub-devices. Example: devices
        /// A and B in allowed slots give A's sub-device tasks, A's task, then B's chain starting
        /// blocked by A's task. A null device list gives an empty result.
        /// </summary>
        public IEnumerable<UpdateTask> GetSaveConfigTasksSingle(IEnumerable<IDevice> baseDevices, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null)
        {
            var tasks = new List<UpdateTask>();

            if (baseDevices == null)
                return tasks;

            int counter = 0;
            UpdateTask lastTask = null;

            foreach (var item in baseDevices)
            {
                if (CanAddDevice(item, slotNos))
                {
                    var blocking = blockingTasks;
                    // counter counts only accepted devices, so a skipped slot does not break the
                    // chain. lastTask is non-null here because GetConfigTasksWithSubDeviceTasks
                    // always ends its list with the device's own task.
                    if (counter != 0) blocking = new List<UpdateTask> { lastTask };

                    var execute = ExecuteTask(item);
                    var needsConfigAction = NeedsConfigAction(item);

                    IEnumerable<AbstractConfigTask> tempTasks = GetConfigTasksWithSubDeviceTasks(item, firmwarePackage, blocking, execute, needsConfigAction, GetSaveConfigTask);


                    tasks.AddRange(tempTasks);
                    lastTask = tempTasks.LastOrDefault();
                    counter++;
                }
            }

            return tasks;
        }

        /// <summary>
        /// Unchained save variant: every accepted device's task chain is blocked only by the
        /// caller's blockingTasks, so devices may proceed side by side, while the sub-device tasks
        /// within one device stay chained.
        /// </summary>
        public IEnumerable<UpdateTask> GetSaveConfigTasks(IEnumerable<IDevice> baseDevices, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null)
        {
            var tasks = new List<UpdateTask>();
            if (baseDevices == null) return tasks;

            foreach (var item in baseDevices)
            {
                if (CanAddDevice(item, slotNos))
                {
                    tasks.AddRange(
                        GetConfigTasksWithSubDeviceTasks(item, firmwarePackage, blockingTasks,
                            ExecuteTask(item), NeedsConfigAction(item), GetSaveConfigTask));
                }

            }
            return tasks;
        }

        /// <summary>
        /// Returns exactly one WaitForUserTask with no device, blocked by blockingTasks; the device
        /// and slot arguments play no part, so the list is never empty, even for null devices.
        /// </summary>
        public IEnumerable<UpdateTask> GetWaitAfterSaveConfigTasks(IEnumerable<IDevice> baseDevices, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null)
        {
            WaitForUserTask task = new WaitForUserTask(null, firmwarePackage, blockingTasks);
            var tasks = new List<UpdateTask>();
            tasks.Add(task);
            return tasks;
        }

        /// <summary>
        /// Same chaining as GetSaveConfigTasksSingle, but it builds load-config tasks; ignore set
        /// to true returns an empty list just as null devices do.
        /// </summary>
        public IEnumerable<UpdateTask> GetLoadConfigTasksSingle(IEnumerable<IDevice> baseDevices, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null, bool ignore = false)
        {
            var tasks = new List<UpdateTask>();

            if (baseDevices == null | ignore)
                return tasks;

            int counter = 0;
            UpdateTask lastTask = null;

            foreach (var item in baseDevices)
            {
                if (CanAddDevice(item, slotNos))
                {
                    var blocking = blockingTasks;
                    if (counter != 0) blocking = new List<UpdateTask> { lastTask };

                    var execute = ExecuteTask(item);
                    var needsConfigAction = NeedsConfigAction(item);

                    IEnumerable<AbstractConfigTask> tempTasks = GetConfigTasksWithSubDeviceTasks(item, firmwarePackage, blocking, execute, needsConfigAction, GetLoadConfigTask);
                    tasks.AddRange(tempTasks);
                    lastTask = tempTasks.LastOrDefault();
                    counter++;
                }
            }

            return tasks;
        }

        /// <summary>
        /// Unchained load variant: like GetSaveConfigTasks, each accepted device's chain is blocked
        /// only by the caller's tasks; ignore or null devices return an empty list.
        /// </summary>
        public IEnumerable<UpdateTask> GetLoadConfigTasks(IEnumerable<IDevice> baseDevices, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null, bool ignore = false)
        {
            var tasks = new List<UpdateTask>();
            if (baseDevices == null | ignore) return tasks;

            foreach (var item in baseDevices)
            {
                if (CanAddDevice(item, slotNos))
                {
                    tasks.AddRange(
                        GetConfigTasksWithSubDeviceTasks(item, firmwarePackage, blockingTasks,
                            ExecuteTask(item), NeedsConfigAction(item), GetLoadConfigTask));
                }

            }

            return tasks;
        }

        /// <summary>
        /// Passed as the factory delegate so that the shared recursive builder produces
        /// SaveConfigsTask items.
        /// </summary>
        private AbstractConfigTask GetSaveConfigTask(IDevice item, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks) => new SaveConfigsTask(item, firmwarePackage, blockingTasks);
        private AbstractConfigTask GetLoadConfigTask(IDevice item, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks) 
        {
            var task = new LoadConfigTask(item, firmwarePackage, blockingTasks);
            // Sub-device load tasks are created through this same factory, so every load task in a
            // chain, parent or sub-device, carries this SleepAfterwards value.
            task.SleepAfterwards = 7000;
            return task;
        } 

        /// <summary>
        /// Recursive builder. For a device with configurable sub-devices, it first builds each
        /// sub-device's tasks, chained one after another with the first blocked by blockingTasks,
        /// then appends the device's own task blocked by the last sub-device task. Example: device
        /// D with sub-devices S1 and S2 gives [S1 (blocked by the caller), S2 (blocked by S1), D
        /// (blocked by S2)]. A plain device yields one task blocked by blockingTasks. The last
        /// element is the device's own task, which the callers use for chaining.
        /// </summary>
        private IEnumerable<AbstractConfigTask> GetConfigTasksWithSubDeviceTasks(IDevice item, IEnumerable<IFirmwarePackage> firmwarePackage, IEnumerable<UpdateTask> blockingTasks, bool executeTask, bool needsConfigAction, Func<IDevice, IEnumerable<IFirmwarePackage>, IEnumerable<UpdateTask>, AbstractConfigTask> getAbstractConfigTask)
        {
            var tasks = new List<AbstractConfigTask>();
            if (item is IDeviceWithConfigurableSubDevices itemWithComCards)
            {
                // This static key is overwritten for each device with configurable sub-devices, in
                // visiting order (a parent before its sub-devices), so after a build it holds the
                // last such device reached.
                AbstractConfigTask.LatestUpdatedComCardsDeviceKey = item.Key;
                Log.Debug("Stored key of ComCard for restoring of services: " + AbstractConfigTask.LatestUpdatedComCardsDeviceKey);

                int counter = 0;
                UpdateTask lastTask = null;

                var subDevices = itemWithComCards.GetConfigurableSubDevices();
                // A null sub-device list is handled like an empty one: the device gets only its
                // own task.
                if (subDevices != null)
                {

                    foreach (var subItem in subDevices)
                    {
                        var blocking = blockingTasks;
                        if (counter != 0) blocking = new List<UpdateTask> { lastTask };

                        var configTasks = GetConfigTasksWithSubDeviceTasks(subItem, firmwarePackage, blocking, executeTask, needsConfigAction, getAbstractConfigTask);
                        tasks.AddRange(configTasks);
                        lastTask = configTasks.LastOrDefault();
                        counter++;
                    }

                    // The parent's blocking list is redirected only when sub-device tasks were
                    // produced. At this point tasks holds sub-device tasks alone, and with an
                    // empty sub-device list the parent keeps the caller's blockingTasks.
                    if (tasks.Any()) blockingTasks = new List<UpdateTask> { lastTask };
                }
            }


            // The delegate decides the concrete task type. executeTask and needsConfigAction were
            // computed for the top-level device and are passed down unchanged, so sub-device tasks
            // inherit the parent's flags rather than their own compatibility entries.
            var task = getAbstractConfigTask(item, firmwarePackage, blockingTasks);
            task.ExecuteTask = executeTask;
            task.NeedsConfigAction = needsConfigAction;

            tasks.Add(task);
            return tasks;
        }

        /// <summary>
        /// A null slot list admits every device; otherwise the device's slot from the abstract
        /// GetSlotNumber must appear in the list. Example: slotNos {2, 3} admits a device in slot 3
        /// and skips one in slot 5.
        /// </summary>
        private bool CanAddDevice(IDevice dev, IEnumerable<int> slotNos)
        {
            var slot = GetSlotNumber(dev);
            return slotNos == null || (slotNos != null && slotNos.Contains(slot));
        }

        /// <summary>
        /// True only when a compatibility set with exactly this DisplayName exists and has
        /// UpdateDevice set; a device with no entry still gets tasks, but with ExecuteTask false.
        /// </summary>
        protected bool ExecuteTask(IDevice device)
        {
            var compSet = CompatibilityCollection.FirstOrDefault(c => c.DeviceName.Equals(device.DisplayName));
            return compSet != null && compSet.UpdateDevice;
        }
        /// <summary>
        /// Same lookup as ExecuteTask, returning the matched set's NeedsConfigAction flag, or false
        /// when no set matches.
        /// </summary>
        private bool NeedsConfigAction(IDevice device)
        {
            var compSet = CompatibilityCollection.FirstOrDefault(c => c.DeviceName.Equals(device.DisplayName));
            return compSet != null && compSet.NeedsConfigAction;
        }

        /// <summary>
        /// Creates one task per accepted device, all blocked by the same blockingTasks, so they are
        /// not ordered against each other. cardType picks the class: MonitorCard and RelayCard both
        /// create UpdateMonitorTask, with RelayCard also setting TaskType. The two wait types
        /// create online-wait tasks without the up/downgrade flag, and any other type, TempProcCard
        /// for example, adds nothing.
        /// </summary>
        protected IEnumerable<UpdateTask> CreateUpdateMonitorTasks(IEnumerable<IDevice> devices, TaskTypeEnum cardType,
            UpdatePartsEnum updateParts, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null)
        {
            // The parameter counts enumerate the sequences, but only when debug logging is
            // enabled.
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(devices?.Count(): {1}, cardType: {2}, updateParts: {3}, blockingTasks?.Count(): {4}, slotNos?.Count(): {5})"
                    , MethodBase.GetCurrentMethod().Name
                    , devices?.Count()
                    , cardType
                    , updateParts
                    , blockingTasks?.Count()
                    , slotNos?.Count());

            var tasks = new List<UpdateTask>();
            if (devices == null)
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("<{0}(devices == null: {1})"
                    , MethodBase.GetCurrentMethod().Name
                    , (devices == null));
                return tasks;
            }

            foreach (var dev in devices)
            {
                if (!CanAddDevice(dev, slotNos))
                    continue;
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("updateParts before check: {0}", updateParts);
                // The requested parts are narrowed per device to what the packages and that
                // device's boot loader support; the caller's updateParts value is reused unchanged
                // for the next device.
                var newUpdateParts = CheckUpdateParts(dev, firmwarePackages, updateParts);
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("newUpdateParts after check: {0}", newUpdateParts);
                switch (cardType)
                {
                    case TaskTypeEnum.ComCardPro:
                        tasks.Add(new UpdateComCardProTask(dev, firmwarePackages, blockingTasks)
                        {
                            UpdateParts = newUpdateParts, ExecuteTask = ExecuteTask(dev), IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                        });
                        break;
                    case TaskTypeEnum.ComCard:
                        tasks.Add(new UpdateComCardTask(dev, firmwarePackages, blockingTasks)
                        {
                            UpdateParts = newUpdateParts, ExecuteTask = ExecuteTask(dev), IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                        });
                        break;
                    case TaskTypeEnum.MonitorCard:
                        tasks.Add(new UpdateMonitorTask(dev, firmwarePackages, blockingTasks)
                        {
                            UpdateParts = newUpdateParts, ExecuteTask = ExecuteTask(dev), IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                        });
                        break;
                    case TaskTypeEnum.RelayCard:
                        tasks.Add(new UpdateMonitorTask(dev, firmwarePackages, blockingTasks)
                        {
                            UpdateParts = newUpdateParts, ExecuteTask = ExecuteTask(dev), IsSystemUpOrDowngrade = IsSystemUpOrDowngrade, TaskType = TaskTypeEnum.RelayCard
                        });
                        break;
                    case TaskTypeEnum.WaitForEvent:
                        tasks.Add(new WaitForComCardOnlineTask(dev, firmwarePackages, blockingTasks)
                        {
                            UpdateParts = newUpdateParts, ExecuteTask = ExecuteTask(dev)
                        });
                        break;
                    case TaskTypeEnum.WaitForEventPro:
                        tasks.Add(new WaitForComCardProOnlineTask(dev, firmwarePackages, blockingTasks)
                        {
                            UpdateParts = newUpdateParts, ExecuteTask = ExecuteTask(dev)
                        });
                        break;
                    default:
                        break;
                }
            }
            if (Log.IsDebugEnabled)
                Log.DebugFormat("<{0}(tasks.Count: {1})", MethodBase.GetCurrentMethod().Name, tasks.Count);

            return tasks;
        }

        /// <summary>
        /// Serialized variant for MonitorCard, RelayCard and TempProcCard: each accepted device
        /// gets an UpdateMonitorTask blocked by the previous device's task. Any other card type is
        /// handed unchanged to CreateUpdateMonitorTasks, whose tasks all share the caller's
        /// blocking list. Null devices give an empty list.
        /// </summary>
        protected IEnumerable<UpdateTask> CreateSingleUpdateMonitorTasks(IEnumerable<IDevice> devices, TaskTypeEnum cardType,
            UpdatePartsEnum updateParts, IEnumerable<UpdateTask> blockingTasks = null,
            IEnumerable<int> slotNos = null)
        {
            var tasks = new List<UpdateTask>();

            if (devices == null)
                return tasks;

            if(cardType != TaskTypeEnum.MonitorCard && cardType != TaskTypeEnum.RelayCard &&
                cardType != TaskTypeEnum.TempProcCard)
            {
                return CreateUpdateMonitorTasks(devices, cardType, updateParts, blockingTasks, slotNos);
            }

            UpdateTask lastTask = null;
            int counter = 0;

            foreach (var dev in devices)
            {
                if (!CanAddDevice(dev, slotNos))
                    continue;

                var newUpdateParts = CheckUpdateParts(dev, firmwarePackages, updateParts);

                UpdateTask task = null;

                // The first accepted device waits on the caller's tasks, and each later one waits
                // only on the previous accepted device's task. Example: slots 1, 2 and 3 give
                // task1 blocked by blockingTasks, task2 by task1, and task3 by task2.
                if (counter == 0)
                {
                    task = new UpdateMonitorTask(dev, firmwarePackages, blockingTasks)
                    {
                        UpdateParts = newUpdateParts,
                        ExecuteTask = ExecuteTask(dev),
                        IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                    };
                }
                else
                {
                    var blocking = new List<UpdateTask> { lastTask };
                    task = new UpdateMonitorTask(dev, firmwarePackages, blocking)
                    {
                        UpdateParts = newUpdateParts,
                        ExecuteTask = ExecuteTask(dev),
                        IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                    };
                }


                counter += 1;
                lastTask = task;
                tasks.Add(task);

            }

            return tasks;
        }

        /// <summary>
        /// Builds chained DependingUpdateMonitorTask items, one per accepted device, each paired
        /// with the entry in dependingTasks whose dev equals the device. The match is cast with
        /// "as", so no match, or a match that is not an UpdateMonitorTask, passes null. The
        /// chaining follows the same first-or-previous rule as CreateSingleUpdateMonitorTasks.
        /// </summary>
        protected IEnumerable<UpdateTask> CreateDependingUpdateMonitorTasks(IEnumerable<IDevice> devices, IEnumerable<UpdateTask> dependingTasks,
            TaskTypeEnum cardType,  UpdatePartsEnum updateParts, IEnumerable<UpdateTask> blockingTasks = null,
            IEnumerable<int> slotNos = null)
        {
            var tasks = new List<UpdateTask>();

            if (devices == null)
                return tasks;


            DependingUpdateMonitorTask lastTask = null;
            int counter = 0;
           
            foreach (var dev in devices)
            {
                if (!CanAddDevice(dev, slotNos))
                    continue;

                var newUpdateParts = CheckUpdateParts(dev, firmwarePackages, updateParts);

                //There is only a dependend Task for the monitor cards (unitl now)
                DependingUpdateMonitorTask task = null;
                if (counter == 0)
                {
                    task = new DependingUpdateMonitorTask(dependingTasks
                        .FirstOrDefault((t) => t.dev.Equals(dev)) as UpdateMonitorTask, dev, firmwarePackages, blockingTasks)
                    {
                        UpdateParts = newUpdateParts,
                        ExecuteTask = ExecuteTask(dev),
                        IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                    };
                }
                else
                {
                    var blocking = new List<UpdateTask> { lastTask };
                    task = new DependingUpdateMonitorTask(dependingTasks
                        .FirstOrDefault((t) => t.dev.Equals(dev)) as UpdateMonitorTask, dev, firmwarePackages, blocking)
                    {
                        UpdateParts = newUpdateParts,
                        ExecuteTask = ExecuteTask(dev),
                        IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                    };
                }


                counter += 1;
                lastTask = task;
                tasks.Add(task);
                
            }

            return tasks;
        }

        /// <summary>
        /// Chains com-card updates so that each accepted device waits on the previous one's task.
        /// The device type picks the class: a type equal to GarnoTor.TelterenComCardDeviceType gets
        /// UpdateComCardProTask, and any other type gets UpdateComCardTask.
        /// </summary>
        protected IEnumerable<UpdateTask> CreateSingleUpdateComCardTasks(IEnumerable<IDevice> devices, UpdatePartsEnum updateParts, IEnumerable<UpdateTask> blockingTasks = null, IEnumerable<int> slotNos = null)
        {
            var tasks = new List<UpdateTask>();

            if (devices == null) return tasks;

            UpdateTask lastTask = null;
            int counter = 0;
            foreach (var dev in devices)
            {
                if (!CanAddDevice(dev, slotNos)) continue;

                var newUpdateParts = CheckUpdateParts(dev, firmwarePackages, updateParts);

                var blocking = blockingTasks;
                if (counter != 0) blocking = new List<UpdateTask> { lastTask };

                if(new GarnoTor.TelterenComCardDeviceType().DeviceTypeEqual(dev.DeviceType))
                {
                    tasks.Add(new UpdateComCardProTask(dev, firmwarePackages, blocking)
                    {
                        UpdateParts = newUpdateParts,
                        ExecuteTask = ExecuteTask(dev),
                        IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                    });
                }
                else
                {
                    tasks.Add(new UpdateComCardTask(dev, firmwarePackages, blocking)
                    {
                        UpdateParts = newUpdateParts,
                        ExecuteTask = ExecuteTask(dev),
                        IsSystemUpOrDowngrade = IsSystemUpOrDowngrade
                    });
                }
                counter += 1;
                // Exactly one task is added per accepted device, so the last list entry is this
                // device's task.
                lastTask = tasks.LastOrDefault();
            }

            return tasks;
        }

        public void Update(IDevice device, IEnumerable<IFirmwarePackage> firmwarePackage)
        {
        }

        /// <summary>
        /// Narrows the requested parts to what the packages can deliver for this device. It creates
        /// a boot loader for the device on each call, and a part counts only if some package has
        /// TargetPart "Firmware" or "Bootloader" and the boot loader accepts its image. A null or
        /// empty package list, a missing boot loader, a NONE request or an unlisted enum value all
        /// give NONE.
        /// </summary>
        public UpdatePartsEnum CheckUpdateParts(IDevice device, IEnumerable<IFirmwarePackage> firmwarePackage, UpdatePartsEnum updateParts)
        {

            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(device: {1}, firmwarePackage?.Count(): {2}, updateParts: {3})",
                    MethodBase.GetCurrentMethod().Name, device, firmwarePackage?.Count(), updateParts);
            if (firmwarePackage == null || !firmwarePackage.Any())
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("<{0}(firmwarePackage == null: {1} || firmwarePackage.Count() == 0: {2}; return NONE)",
                        MethodBase.GetCurrentMethod().Name, firmwarePackage == null, firmwarePackage != null ? firmwarePackage.Count() == 0 : false);
                return UpdatePartsEnum.NONE;
            }

            var bootLoader = _bootLoaderManager.CreateBootLoader(device);
            if (bootLoader == null)
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("<{0}(bootLoader == null: {1})", MethodBase.GetCurrentMethod().Name, bootLoader == null);
                return UpdatePartsEnum.NONE;
            }
            IFirmwarePackage fWPackage = null;
            IFirmwarePackage btPackage = null;
            switch (updateParts)
            {
                case UpdatePartsEnum.NONE:
                    {
                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("<{0}(return NONE)", MethodBase.GetCurrentMethod().Name);
                        return UpdatePartsEnum.NONE;
                    }
                case UpdatePartsEnum.FIRMWARE:
                    {
                        // The first package that matches both the target part and the boot
                        // loader's image check is taken; later matches are not considered.
                        fWPackage = firmwarePackage.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));
                        var ret = fWPackage == null ? UpdatePartsEnum.NONE : UpdatePartsEnum.FIRMWARE;
                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("<{0}(return {1})", MethodBase.GetCurrentMethod().Name, ret);
                        return ret;
                    }
                case UpdatePartsEnum.BOOTLOADER:
                    {
                        btPackage = firmwarePackage.FirstOrDefault(x => x.ContentDescription.TargetPart == "Bootloader" && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));
                        var ret = btPackage == null ? UpdatePartsEnum.NONE : UpdatePartsEnum.BOOTLOADER;
                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("<{0}(return {1})", MethodBase.GetCurrentMethod().Name, ret);
                        return ret;
                    }
                case UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER:
                    {
                        fWPackage = firmwarePackage.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));
                        btPackage = firmwarePackage.FirstOrDefault(x => x.ContentDescription.TargetPart == "Bootloader" && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));

                        // Example: a FIRMWARE_AND_BOOTLOADER request with only an accepted
                        // firmware package gives FIRMWARE, with only a bootloader package gives
                        // BOOTLOADER, with both gives FIRMWARE_AND_BOOTLOADER, and with neither
                        // gives NONE.
                        var ret = btPackage == null && fWPackage != null ? UpdatePartsEnum.FIRMWARE :
                            btPackage != null && fWPackage == null ? UpdatePartsEnum.BOOTLOADER :
                            btPackage != null && fWPackage != null ? UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER : UpdatePartsEnum.NONE;
                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("<{0}(return {1})", MethodBase.GetCurrentMethod().Name, ret);
                        return ret;
                    }
                default:
                    {
                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("<{0}(return NONE (default))", MethodBase.GetCurrentMethod().Name);
                        return UpdatePartsEnum.NONE;
                    }
            }
        }

        /// <summary>
        /// Compares a package's version with the device's installed application or bootloader
        /// version and returns a verdict object holding the result, install direction, message key
        /// and NeedsConfigAction. The steps run in order: parse the package versions, record beta
        /// states, let the subclass veto a system up- or downgrade (application only), then compare
        /// against the package version and its minimum.
        /// </summary>
        protected CheckResultObject CheckVersion(IContentDescription packageContentDescription, UnifiedInfoBlockVersionData versions, IDevice device, bool IsBootLoader = false)
        {
            var versionToCheck = IsBootLoader ? versions.BootloaderVersion : versions.ApplicationVersion;

            var cro = new CheckResultObject();

            // If parsing MinVersion or Version throws, the check ends as UnknownIgnorable with
            // msgVersionsImproper; CurrentDeviceVersion and VersionCompare are then left unset.
            try
            {
                cro.PackageMinVersion = VersionHelper.ParseVersion(packageContentDescription.MinVersion);
                var packageVersion = VersionHelper.ParseVersion(packageContentDescription.Version);
                cro.PackageVersion = packageVersion;
                cro.InstallPackageIsBeta = packageVersion.IsBetaVersion;
                if (cro.InstallPackageIsBeta)
                    UpdateLogger.WarnFormat("{0} ({1})", i18nString[@"msgFirmwareIsBeta"] as string, cro.PackageVersion);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);

                cro.CheckResult = CheckResultEnum.UnknownIgnorable;
                cro.MsgKey = @"msgVersionsImproper";
                cro.NeedsConfigAction = false;
                return cro;
            }

            cro.CurrentDeviceVersion = versionToCheck;

            // An installed beta version is only logged and flagged on cro; it does not change the
            // verdict.
            if (versionToCheck.IsBetaVersion)
            {
                UpdateLogger.WarnFormat("'{0}': The installed {1} version is a beta version ({2})!", device.DisplayName, IsBootLoader ? "bootloader" : "firmware", versionToCheck);
                cro.CurrentDevicePackageIsBeta = true;
            }

            if (!IsBootLoader)
            {
                CheckSystemUpOrDowngrade(device, cro);
                // A Fatal result from the subclass returns at once, so VersionCompare and
                // InstallDirection stay unset.
                if (cro.CheckResult is CheckResultEnum.Fatal)
                    return cro;
            }
            // A positive value means the package is newer than the device; a positive minimum
            // comparison means the device is below the package minimum. Example: device 1.0 with
            // package 2.0, minimum 1.5, makes both positive (too old), while device 1.6 makes only
            // the first positive (normal upgrade).
            var versionCompareTo = cro.PackageVersion.CompareTo(cro.CurrentDeviceVersion);
            var minimumVersionCompareTo = cro.PackageMinVersion.CompareTo(cro.CurrentDeviceVersion);

            cro.VersionCompare = versionCompareTo;
            if (versionCompareTo > 0)
            {
                // Below the minimum: Fatal with the matching TooOld key unless developer mode is
                // active, in which case it is logged at info level and accepted as OK with
                // NeedsConfigAction true; InstallDirection is not set on this path.
                if (minimumVersionCompareTo > 0)
                {
                    if (!_developerModeManager.DeveloperModeActive)
                    {
                        UpdateLogger.ErrorFormat("'{0}': {1} {2} v{3} < {4} {2} v{5} --> {6}",
                            device.DisplayName,
                            i18nString["lblCurrentFW"] as string,
                            i18nString[IsBootLoader ? "lblBootloader" : "lblFirmware"] as string,
                            cro.CurrentDeviceVersion,
                            i18nString["lblMinimum"] as string,
                            cro.PackageMinVersion,
                            i18nString[IsBootLoader ? "msgBootloaderIsTooOld" : "msgFirmwareIsTooOld"] as string);
                        cro.CheckResult = CheckResultEnum.Fatal;
                        cro.MsgKey = IsBootLoader ? "msgBootloaderIsTooOld" : "msgFirmwareIsTooOld";
                        cro.NeedsConfigAction = false;

                        return cro;
                    }

                    UpdateLogger.InfoFormat("'{0}': {1} {2} v{3} < {4} {2} v{5} --> {6}",
                        device.DisplayName,
                        i18nString["lblCurrentFW"] as string,
                        i18nString[IsBootLoader ? "lblBootloader" : "lblFirmware"] as string,
                        cro.CurrentDeviceVersion,
                        i18nString["lblMinimum"] as string,
                        cro.PackageMinVersion,
                        i18nString[IsBootLoader ? "msgBootloaderIsTooOld" : "msgFirmwareIsTooOld"] as string);
                    cro.CheckResult = CheckResultEnum.OK;
                    cro.MsgKey = @"lblOK";
                    cro.NeedsConfigAction = true;
                    return cro;
                }

                UpdateLogger.InfoFormat("'{0}': {1} {2} v{3} < {4} {2} v{5} --> {6}",
                    device.DisplayName,
                    i18nString["lblCurrentFW"] as string,
                    i18nString[IsBootLoader ? "lblBootloader" : "lblFirmware"] as string,
                    cro.CurrentDeviceVersion,
                    i18nString["lblUpdate"] as string,
                    cro.PackageVersion,
                    i18nString["lblUpdatePossible"] as string);
                // Normal upgrade: OK with direction UP and a config action. A beta package only
                // swaps the message key to msgFirmwareIsBeta; the result stays OK.
                cro.InstallDirection = InstallationDirection.UP;
                cro.CheckResult = CheckResultEnum.OK;
                cro.MsgKey = @"lblOK";
                cro.NeedsConfigAction = true;
                if (cro.InstallPackageIsBeta)
                    cro.MsgKey = @"msgFirmwareIsBeta";
                return cro;
            }

            // Equal versions give OK_Extended with direction EQUAL; Msg joins the two localized
            // texts with a space.
            if (versionCompareTo == 0)
            {
                UpdateLogger.InfoFormat("'{0}': {1} {2} v{3} = {4} {2} v{5} --> {6}",
                    device.DisplayName,
                    i18nString["lblCurrentFW"] as string,
                    i18nString[IsBootLoader ? "lblBootloader" : "lblFirmware"] as string,
                    cro.CurrentDeviceVersion,
                    i18nString["lblUpdate"] as string,
                    cro.PackageVersion,
                    i18nString["msgFirmwareVersionsAreEqual"] as string);
                cro.InstallDirection = InstallationDirection.EQUAL;
                cro.CheckResult = CheckResultEnum.OK_Extended;
                cro.MsgKey = @"msgFirmwareVersionsAreEqual";
                cro.Msg = $"{i18nString["msgFirmwareVersionsAreEqual"] as string} {i18nString["msgNoFirmwareUpdateRequired"] as string}";
                cro.NeedsConfigAction = true;
                return cro;
            }

            // Downgrade: in developer mode it becomes OK_Extended with
            // msgResetCardConfigAfterDowngrade, otherwise Unknown with msgFirmwareIsNewer; either
            // way the direction is DOWN and NeedsConfigAction is false.
            if (versionCompareTo < 0)
            {
                if (_developerModeManager.DeveloperModeActive)
                {
                    UpdateLogger.InfoFormat("'{0}': {1} {2} v{3} > {4} {2} v{5} --> {6} ({7})",
                        device.DisplayName,
                        i18nString["lblCurrentFW"] as string,
                        i18nString[IsBootLoader ? "lblBootloader" : "lblFirmware"] as string,
                        cro.CurrentDeviceVersion,
                        i18nString["lblUpdate"] as string,
                        cro.PackageVersion,
                        i18nString["lblUpdatePossible"] as string,
                        i18nString["msgFirmwareIsNewer"] as string);
                    cro.CheckResult = CheckResultEnum.OK_Extended;
                    cro.MsgKey = @"msgResetCardConfigAfterDowngrade";
                }
                else
                {
                    UpdateLogger.ErrorFormat("'{0}': {1} {2} v{3} > {4} {2} v{5} --> {6}",
                        device.DisplayName,
                        i18nString["lblCurrentFW"] as string,
                        i18nString[IsBootLoader ? "lblBootloader" : "lblFirmware"] as string,
                        cro.CurrentDeviceVersion,
                        i18nString["lblUpdate"] as string,
                        cro.PackageVersion,
                        i18nString["msgFirmwareIsNewer"] as string);
                    cro.CheckResult = CheckResultEnum.Unknown;
                    cro.MsgKey = @"msgFirmwareIsNewer";
                }
                cro.InstallDirection = InstallationDirection.DOWN;
                cro.NeedsConfigAction = false;
                return cro;
            }
            return cro;
        }

    }
}
