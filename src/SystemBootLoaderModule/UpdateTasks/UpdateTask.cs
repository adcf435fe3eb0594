using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using log4net;
using System.Collections.Generic;
using Prism.Mvvm;
using CommonUIInterfaces.I18n;
using CommonProjectInterface.Project;
using System.Windows;
using SystemBootLoaderModule.Logging;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Base for one step of an update run. DoWork waits until the blocking tasks let it through,
    /// runs Update on the calling thread, then raises TaskDone once in its finally block.
    /// </summary>
    public abstract class UpdateTask : BindableBase
    {
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static readonly ILog UpdateLogger = SystemUpdateLogger.UpdateLogger;

        protected IBootLoaderManager bootLoaderManager { get; private set; }
        public IDevice dev { get; protected set; }
        public IEnumerable<IFirmwarePackage> firmwarePackages { get; private set; }

        public IEnumerable<UpdateTask> BlockTasks { get; private set; }
        protected ManualResetEvent UnblockNextTask { get; private set; }

        protected CommonProjectInterface.Project.IProjectManager _projectManager;

        protected I18NResourceDictionary i18nString;

        private bool _isSystemUpOrDowngrade;
        public bool IsSystemUpOrDowngrade
        {
            get { return _isSystemUpOrDowngrade; }
            set { _isSystemUpOrDowngrade = value; }
        }

        private bool _executeTask = true;
        public bool ExecuteTask
        {
            get { return _executeTask; }
            set { _executeTask = value; }
        }

        public UpdatePartsEnum UpdateParts { get; set; }

        /// <summary>
        /// _dev may be null, and Name is then null. A null or empty _blockTasks means the task
        /// starts unblocked.
        /// </summary>
        public UpdateTask(IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(_dev.DisplayName: {1}, _firmwarePackages.Count(): {2}, _blockTasks == null: {3})",
                    System.Reflection.MethodBase.GetCurrentMethod().Name, _dev == null ? null : _dev.DisplayName, _firmwarePackages == null ? (int?)null : _firmwarePackages.Count(), _blockTasks == null);

            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
            i18nString = new I18NResourceDictionary() { ModuleId = @"SharedDictionaries_Gobal" };
            bootLoaderManager = ServiceLocator.Current.GetInstance<IBootLoaderManager>();
            dev = _dev;
            firmwarePackages = _firmwarePackages;

            Name = dev?.DisplayName;

            TaskType = TaskTypeEnum.Unknown;

            // Starts unset, so DoWork blocks until RegisterTasksDone or MonitorTaskDone sets it.
            // It is never reset, so once set the task stays unblocked.
            UnblockNextTask = new ManualResetEvent(initialState: false);

            this.BlockTasks = _blockTasks;

            // Must come after BlockTasks is assigned, because it reads it.
            RegisterTasksDone();

            if (Log.IsDebugEnabled)
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        protected void Test()
        {
            var rnd = new Random(DateTime.Now.Millisecond);
            for (int i = 0; i < 100; i++)
            {
                ReportProgress(UpdateTaskState.Running, string.Format("Test Running: {0}", i), i++);
                Thread.Sleep(rnd.Next(0, 100));
            }

            ReportProgress(UpdateTaskState.DoneOK, "Test Finished", 100);
        }

        /// <summary>
        /// With no blockers the gate opens at once. Otherwise this task listens to each blocker's
        /// TaskDone through the weak event manager, so the subscription does not keep this task
        /// alive.
        /// </summary>
        private void RegisterTasksDone()
        {
            if (BlockTasks == null || !BlockTasks.Any())
            {
                UnblockNextTask.Set();
            }
            else
            {
                foreach (var blockTask in BlockTasks)
                {
                    // The string must match the TaskDone event declared below, because the weak
                    // event manager looks the event up by name.
                    System.Windows.WeakEventManager<UpdateTask, UpdateEventArgs>.AddHandler(blockTask, @"TaskDone", MonitorTaskDone);
                }
            }
        }

        /// <summary>
        /// Runs on every blocker's TaskDone. The gate opens only when no blocker is DoneError,
        /// Running or Pending. Blockers in Waiting, DoneOK, Disabled or Ignore do not hold it
        /// closed.
        /// </summary>
        private void MonitorTaskDone(object sender, UpdateEventArgs e)
        {
            if (!BlockTasks.Any(t => t.State == UpdateTaskState.DoneError || t.State == UpdateTaskState.Running ||
                                     t.State == UpdateTaskState.Pending))
            {
                // If the finishing blocker carries a cancel-update exception, the gate stays
                // closed and DoWork waits until its cancellation token fires.
                if (e?.UpdateException is UpdateTaskException taskEx && taskEx.CancelUpdate)
                    return;

                if (Log.IsDebugEnabled)
                    Log.DebugFormat("MonitorTaskDone: Setting UnblockNextTask for {0}", this.Name);

                UnblockNextTask.Set();
            }
            // Check for running tasks
            else if (BlockTasks.Count(t => (t.State == UpdateTaskState.DoneError || t.State == UpdateTaskState.Running) && t.ExecuteTask) < 2)
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("set State of '{0}' from '{1}' to 'Pending'", Name, this.State);

                State = UpdateTaskState.Pending;
            }
            if (Log.IsDebugEnabled)
                Log.DebugFormat("MonitorTaskDone: BlockTasks: {0}, Waiting: {1}, Running: {2}, Pending: {3}, DoneOK: {4}, DoneError: {5}, ",
                    BlockTasks.Count(),
                    BlockTasks.Count(t => t.State == UpdateTaskState.Waiting),
                    BlockTasks.Count(t => t.State == UpdateTaskState.Running),
                    BlockTasks.Count(t => t.State == UpdateTaskState.Pending),
                    BlockTasks.Count(t => t.State == UpdateTaskState.DoneOK),
                    BlockTasks.Count(t => t.State == UpdateTaskState.DoneError));
        }

        private double _percent;
        public double Percent
        {
            get { return _percent; }
            private set
            {
                _percent = value;
                RaisePropertyChanged("Percent");
            }
        }

        private string _msg;
        public string Msg
        {
            get { return _msg; }
            private set
            {
                _msg = value;
                RaisePropertyChanged("Msg");
            }
        }


        private string _name;
        public string Name
        {
            get { return _name; }
            set 
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public override string ToString()
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat("Name: {0}, TaskType: {1}, State: {2}, Msg: {3}, Progress: {4}",
                    Name, TaskType, State, Msg, Percent);

            return string.Format("{0}, State: {1}, Progress: {2}", Name, State, Percent);
        }

        private UpdateTaskState _state;
        /// <summary>
        /// While ExecuteTask is false, reads return Ignore whatever is stored. The stored value is
        /// kept and shows again if ExecuteTask is set back to true.
        /// </summary>
        public UpdateTaskState State
        {
            get
            {
                if (!ExecuteTask)
                    return UpdateTaskState.Ignore;

                return _state;
            }
            private set
            {
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        private TaskTypeEnum _taskType;
        public TaskTypeEnum TaskType
        {
            get { return _taskType; }
            set
            {
                _taskType = value;
                RaisePropertyChanged("TaskType");
            }
        }

        /// <summary>
        /// Milliseconds passed to Thread.Sleep in DoWork. Zero or negative skips the sleep, and the
        /// same rule applies to SleepAfterwards.
        /// </summary>
        private int _sleepBefore;
        public int SleepBefore
        {
            get { return _sleepBefore; }
            set { _sleepBefore = value; }
        }

        private int _sleepAfterwards;
        public int SleepAfterwards
        {
            get { return _sleepAfterwards; }
            set { _sleepAfterwards = value; }
        }

        public event EventHandler TaskDone;
        /// <summary>
        /// e is null on success. message is the localized result text.
        /// </summary>
        protected void OnTaskDone(Exception e, string message)
        {
            TaskDone?.Invoke(this, new UpdateEventArgs(e) { UpdateMessage = message });
        }

        public event EventHandler StillActive;
        protected void OnStillActive(UpdateTaskState state, string msg, double percent)
        {
            StillActive?.Invoke(this, new UpdateEventArgs() { State = state, UpdateMessage = msg, Percent = percent });
        }

        /// <summary>
        /// Msg, Percent and State are set together on the UI thread, so bound views see them change
        /// as one. StillActive is raised afterwards on the caller's thread. percent is on a 0–100
        /// scale.
        /// </summary>
        protected virtual void ReportProgress(UpdateTaskState state, string msg, double percent = 100)
        {
            UiTaskHandler.DoInGUISync(() =>
                {
                    Msg = msg;
                    Percent = percent;
                    State = state;
                });

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Progress: msg: {0}, percent: {1}, state: {2}",
                    msg, percent, state);

            OnStillActive(state, msg, percent);
        }

        /// <summary>
        /// Thread entry point. o must be a boxed CancellationToken, and the cast runs before the
        /// try, so a wrong argument ends here without TaskDone.
        /// </summary>
        public void DoWork(object o)
        {
            UpdateTaskException updateTaskException = null;
            
            var cancel = (CancellationToken)o;

            string updateMessage = "";

            try
            {
                ReportProgress(UpdateTaskState.Waiting, this.i18nString[@"lblWaiting"] as string, 0);

                // Polls once a second so cancellation is seen while blocked. Cancellation surfaces
                // as an INFO-severity UpdateTaskException and still reaches TaskDone.
                while(!UnblockNextTask.WaitOne(1000)) // Unblock next "Task"
                {
                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("Task is blocked: {0}", Name);

                    if (cancel.IsCancellationRequested)
                        throw new UpdateTaskException(new Exception(string.Format("Task cancelled: {0}", this)), this, TaskExceptionSeverity.INFO);
                }

                // Cancellation may arrive just as the gate opens.
                if (cancel.IsCancellationRequested)
                    throw new UpdateTaskException(new Exception(string.Format("Task cancelled: {0}", this)), this, TaskExceptionSeverity.INFO);

                if (ExecuteTask)
                {
                    if (SleepBefore > 0)
                    {
                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("SleepBefore for {0} ms...", SleepBefore);

                        Thread.Sleep(SleepBefore);

                        if (Log.IsDebugEnabled)
                            Log.DebugFormat("...finished SleepBefore for {0} ms...", SleepBefore);
                    }

                    Update(cancel);

                    // Update may set Disabled through ReportProgress. Any other state it leaves is
                    // overwritten with DoneOK.
                    if (State == UpdateTaskState.Disabled)
                    {
                        ReportProgress(UpdateTaskState.Disabled, this.i18nString[@"lblDisabled"] as string, 100);
                        updateMessage = this.i18nString[@"lblDisabled"] as string;
                    }
                    else
                    {
                        ReportProgress(UpdateTaskState.DoneOK, this.i18nString[@"lblDone"] as string, 100);
                        updateMessage = string.Format(this.i18nString[@"lblTask_X_Finished"] as string, this.Name);
                    }
                }
                else
                {
                    // Update is not called, but TaskDone still fires below so dependent tasks are
                    // released.
                    ReportProgress(UpdateTaskState.Ignore, this.i18nString[@"lblDisabled"] as string, 100);
                    updateMessage = string.Format(this.i18nString[@"lblTask_X_ShouldntDoAnything"] as string, this.Name);
                }
            }
            catch (UpdateTaskException ex)
            {
                ReportProgress(UpdateTaskState.DoneError, ex.BaseException.Message, 100);
                updateTaskException = ex;
                UpdateLogger.Error(updateTaskException);
                Log.Error(updateTaskException, updateTaskException);
            }
            catch (System.Exception ex)
            {
                // Exceptions other than UpdateTaskException are wrapped at DEBUG severity, so
                // TaskDone always receives an UpdateTaskException.
                ReportProgress(UpdateTaskState.DoneError, ex.Message, 100);
                updateTaskException = new UpdateTaskException(ex, this, TaskExceptionSeverity.DEBUG);
                UpdateLogger.Error(updateTaskException, updateTaskException);
                Log.Error(ex, ex);
            }
            finally
            {
                // TaskDone fires after SleepAfterwards on every path, including error and
                // cancellation, because the gates of dependent tasks are opened from it.
                if (SleepAfterwards > 0)
                {
                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("SleepAfterwards for {0} ms...", SleepAfterwards);

                    Thread.Sleep(SleepAfterwards);

                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("...finished SleepAfterwards for {0} ms...", SleepAfterwards);
                }
                OnTaskDone(updateTaskException, updateMessage);
            }
        }

        public abstract void Update(CancellationToken ct);

        /// <summary>
        /// Returns the device to configure; dev must not be null. A device that is Online, Setup or
        /// Unknown is returned cast to IConfigurableDevice, which may give null. For any other
        /// state, a service is replaced by the same-type service in the system that holds the com
        /// card saved in AbstractConfigTask. Other devices are looked up by key in the current
        /// project.
        /// </summary>
        protected CommonDeviceInterfaces.Device.IConfigurableDevice GetDevice(CommonDeviceInterfaces.Device.IDevice dev)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(dev.DisplayName: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, dev.DisplayName);

            try
            {
                if (dev.OnlineState != OnlineStateEnum.Online && dev.OnlineState != OnlineStateEnum.Setup && dev.OnlineState != OnlineStateEnum.Unknown)
                {
                    if (dev is IWendyService)
                    {
                        Log.DebugFormat("Search for new version of this service:  dev.Key={0}  dev.DisplayName={1}  dev.OnlineState={2}",
                            dev.Key, dev.DisplayName, dev.OnlineState);

                        var ccDeviceKey = AbstractConfigTask.LatestUpdatedComCardsDeviceKey;
                        Log.Debug("Restored key of Com Card for restoring of service: " + ccDeviceKey?.ToString());

                        // Each failed lookup in this chain throws an ERROR-severity
                        // UpdateTaskException with a localized message naming dev.
                        var comCardWithPrevSavedKey = _projectManager.CurrentProject.GetAllDevices<IConfigurableDevice>(x => x.Key.Equals(ccDeviceKey)).FirstOrDefault();
                        if (comCardWithPrevSavedKey == null)
                        {
                            Log.ErrorFormat("Com Card not found by restored key: {0}", ccDeviceKey);
                            throw new UpdateTaskException(new Exception(string.Format(this.i18nString[@"lblCCRelatedToServiceNotFound"] as string, dev.DisplayName)), this, TaskExceptionSeverity.ERROR);
                        }

                        if (Log.IsDebugEnabled)
                            Log.Debug("Com Card found by restored key: "
                                + string.Format("comCardWithPrevSavedKey.Key={0}  ", comCardWithPrevSavedKey.Key)
                                + "comCardWithPrevSavedKey.DisplayName=" + comCardWithPrevSavedKey.DisplayName + "  "
                                + string.Format("comCardWithPrevSavedKey.OnlineState={0}", comCardWithPrevSavedKey.OnlineState));

                        var system = _projectManager.CurrentProject.GetAllDevices<IWendySystem>(x => true)
                            .FirstOrDefault(x => ((IDeviceContainer)x).GetAllDevice().OfType<IConfigurableDevice>().Contains(comCardWithPrevSavedKey));
                        if (system == null)
                        {
                            Log.ErrorFormat("System that contains this com card with Key={0} not found in Network tree", comCardWithPrevSavedKey.Key);
                            throw new UpdateTaskException(new Exception(string.Format(this.i18nString[@"lblSystemRelatedToServiceNotFound"] as string, dev.DisplayName)), this, TaskExceptionSeverity.ERROR);
                        }

                        var services = system.GetAllServices().OfType<IConfigurableDevice>();

                        if (Log.IsDebugEnabled)
                        {
                            foreach (var service in services)
                            {
                                Log.DebugFormat("Service within the system with this Com Card:  Key={0}  Display={1} OnlineState={2}",
                                    service.Key, service.DisplayName, service.OnlineState);
                            }
                        }

                        // Matches on device type, not the exact key. Only services whose key is a
                        // PseudoKey are considered.
                        var foundService = services.FirstOrDefault(x => x.Key is PseudoKey pseudoKey && pseudoKey.EqualsDeviceType(dev.Key));
                        if (foundService == null)
                        {
                            Log.ErrorFormat("Service with same type not found in system that contains Com Card with Key={0}", comCardWithPrevSavedKey.Key);
                            throw new UpdateTaskException(new Exception(string.Format(this.i18nString[@"lblServiceInNewSystemNotFound"] as string, dev.DisplayName)), this, TaskExceptionSeverity.ERROR);
                        }

                        Log.DebugFormat("Service found:  Key={0}  Display={1} OnlineState={2}",
                            foundService.Key, foundService.DisplayName, foundService.OnlineState);

                        return foundService;
                    }

                    // If no project device has this key, the cast of dev below is returned.
                    var disconnectedDevice = _projectManager.CurrentProject.GetAllDevices<IConfigurableDevice>(d => d.Key.Equals(dev.Key)).FirstOrDefault();
                    if (disconnectedDevice != null)
                        return disconnectedDevice;
                }

                return dev as IConfigurableDevice;
            }
            finally
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
