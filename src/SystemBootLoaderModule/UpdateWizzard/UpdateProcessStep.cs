/*
 * Runs a device's system update as a wizard page and exposes its progress for binding. The
 * constructor picks an updater, builds the tasks, turns on maintenance mode and checks
 * authentication. Only on success does it register handlers, start a watchdog thread and queue
 * every task on the thread pool with one shared cancellation token. Each StillActive event pulses
 * the watchdog and recomputes Percent and CurrentAction. The TaskDone event that finds all tasks
 * finished leaves maintenance mode and sets FinishIsActice, whose setter derives the overall
 * result. If no pulse arrives for a minute, the watchdog cancels the token and forces the same
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Threading;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Parameter;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Commands;
using Prism.Events;
using SystemBootLoaderModule.Logging;
using SystemBootLoaderModule.UpdateTasks;

namespace SystemBootLoaderModule.UpdateWizzard
{
    using TaskTypeEnum = global::SystemBootLoaderModule.UpdateTasks.TaskTypeEnum;

    public class UpdateProcessStep : AbstractWizardPage, IWizardPageWithResult<bool>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static readonly ILog UpdateLogger = SystemUpdateLogger.UpdateLogger;
        private readonly I18NResourceDictionary i18nString = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };
        private IDevice device;
        private IEnumerable<IFirmwarePackage> firmwarePackages;
        private readonly IBusyIndicator _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

        /// <summary>
        /// Monitor object for the watchdog thread. It is created in InitTimeoutThread, and
        /// UpdateTasksActive locks on it, so it must exist before any task raises StillActive.
        /// </summary>
        private object TimeoutLockObject;
        private Thread timeoutThread;
        /// <summary>
        /// Every queued task gets this token as its work-item state. It is cancelled when the
        /// watchdog exits, or when a task fails with an UpdateTaskException whose CancelUpdate is
        /// set.
        /// </summary>
        private CancellationTokenSource cts;
        private ObservableCollection<CompatibilitySet> CompatibilityCollection;
        private IUpdater sysUpdater;

        /// <summary>
        /// Throws when no updater matches the device or when no tasks come back. Maintenance mode
        /// is switched on before authentication and off again if authentication is aborted or
        /// fails.
        /// </summary>
        public UpdateProcessStep(string moduleId, string HeadlineId, IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages, ObservableCollection<CompatibilitySet> _compatibilityCollection) : base(moduleId, HeadlineId)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            sysUpdater = null;
            device = _dev;
            firmwarePackages = _firmwarePackages;
            CompatibilityCollection = _compatibilityCollection;
            HasNext = false;
            BackIsActive = false;
            CancelIsActive = false;
            cts = new CancellationTokenSource();

            OpenLogCmd = new DelegateCommand(OpenLog, () => { return true; });

            var factory = new AbstractSystemUpdaterFactory();
            sysUpdater = factory.GetSystemUpdater(device);

            if (sysUpdater == null)
            {
                throw new Exception(string.Format("No system updater found for '{0}'!", device.DisplayName));
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("call to AbstractConfigTask.InitConfigurationFiles()");
            }
            AbstractConfigTask.InitConfigurationFiles();

            IEnumerable<UpdateTask> taskList = null;
            // Any exception from building the tasks is only logged. The list then stays null and
            // falls into the check below, so the constructor throws the "no tasks" exception
            // instead.
            try
            {
                taskList = sysUpdater.GetUpdateTasks(device, firmwarePackages, CompatibilityCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }

            if (taskList == null || taskList.Count() == 0)
            {
                throw new Exception(string.Format("No Update tasks created for device '{0}'!", device));
            }

            sysUpdater.SetMaintenanceMode(device, true);

            var authenticationAttemptResult = sysUpdater.CheckAuthentication(device, null);
            if (authenticationAttemptResult == AuthenticationAttemptResult.Aborted)
            {
                Log.InfoFormat("Update was aborted by user");
            }
            else
            {
                // Reached on Success or Failed. On failure the tasks are still listed and grouped
                // so the view shows them, but with ExecuteTask false; on Aborted nothing is
                // listed.
                foreach (var task in taskList)
                {
                    if (authenticationAttemptResult != AuthenticationAttemptResult.Success)
                    {
                        task.ExecuteTask = false;
                    }

                    this.UpdateTasks.Add(task);
                    SetUpdateInfos(task, sysUpdater);
                }

                if (authenticationAttemptResult == AuthenticationAttemptResult.Success)
                {
                    // Handlers are registered and the watchdog started before any task is queued,
                    // so no early event is missed and the lock object that UpdateTasksActive locks
                    // on already exists.
                    RegisterTasksDone(this.UpdateTasks);
                    InitTimeoutThread();

                    foreach (UpdateTask task in this.UpdateTasks)
                    {
                        // The token is handed to DoWork as the work-item state. Task events are
                        // therefore raised on pool threads, not on the UI thread.
                        ThreadPool.QueueUserWorkItem((o) => { task.DoWork(o); }, cts.Token);
                    }
                }
            }

            // Handles both Aborted and Failed: the page shows the authentication error as a
            // DoneError result and enables Back and Cancel so the user can leave.
            if (authenticationAttemptResult != AuthenticationAttemptResult.Success)
            {
                Log.Warn(i18nString["msgAuthenticationFailed"] as string);
                sysUpdater.SetMaintenanceMode(device, false);
                OverallResult = UpdateTaskState.DoneError;
                OverallResultInfo = i18nString["msgAuthenticationFailed"] as string;
                this.CancelIsActive = true;
                this.BackIsActive = true;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        private void SetUpdateInfos(UpdateTask task, IUpdater updater)
        {
            // Tasks of type Unknown get no row in UpdateInfo, though they stay in UpdateTasks and
            // still count toward progress.
            if (task.TaskType == TaskTypeEnum.Unknown)
            {
                return;
            }

            // There is one UpdateInfoSet per device key, and a new one takes its Ignore flag from
            // this first task only. RackAndSlot pads the slot to two digits, so rack 1, slot 3
            // gives "R1 S03".
            var upDateInfo = UpdateInfo.FirstOrDefault(i => i.DeviceKey.Equals(task.dev.Key));
            if (upDateInfo == null)
            {
                upDateInfo = new UpdateInfoSet(task.dev.Key)
                {
                    DeviceName = task.dev.DisplayName,
                    RackAndSlot = string.Format("R{0} S{1:D2}", updater.GetRackNumber(task.dev), updater.GetSlotNumber(task.dev))
                };
                upDateInfo.Ignore = !task.ExecuteTask;
                UpdateInfo.Add(upDateInfo);
            }

            upDateInfo.AddUpdateTask(task);
        }

        /// <summary>
        /// Returns null, so no page follows this one.
        /// </summary>
        public override IWizardPage NextPage()
        {
            return null;
        }

        protected override object CreateContent()
        {
            return new UpdateProcessStepView() { DataContext = this };
        }

        private void RegisterTasksDone(IEnumerable<UpdateTask> monitorTasks)
        {
            if (monitorTasks == null)
            {
                return;
            }

            foreach (var t in monitorTasks)
            {
                // The page listens alongside each UpdateInfoSet, and both sets of handlers run on
                // the thread that raises the event.
                WeakEventManager<UpdateTask, UpdateEventArgs>.AddHandler(t, "TaskDone", MonitorTaskDone);
                WeakEventManager<UpdateTask, UpdateEventArgs>.AddHandler(t, "StillActive", UpdateTasksActive);
            }
        }

        private void InitTimeoutThread()
        {
            this.TimeoutLockObject = new object();

            // Monitor.Wait returns true when pulsed and false once 60000 ms pass without a pulse.
            // For example, with a task reporting every 10 s, each pulse restarts the wait, and
            // after 60 s of silence the loop ends with signaled false. A pulse that arrives with
            // FinishIsActice already true also ends the loop.
            this.timeoutThread = new Thread(() =>
            {
                lock (this.TimeoutLockObject)
                {
                    int timeout = 60000; // 1min
                    bool signaled;
                    while (signaled = Monitor.Wait(this.TimeoutLockObject, timeout))
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("still running, finishIsActive: {0}", this.FinishIsActice);
                        }

                        if (this.FinishIsActice)
                        {
                            break;
                        }
                        // else still waiting for timeout
                    }

                    // timeout elapsed
                    if (!signaled)
                    {
                        Log.Fatal("Timeout occured, cancel all pending tasks now!");
                    }

                    // Reached after both a normal finish and a timeout, so the shared token is
                    // cancelled either way.
                    cts.Cancel();
                }

                // force finishIsActive!
                if (!this.FinishIsActice)
                {
                    // After a timeout FinishIsActice is still false, so the watchdog performs the
                    // same wrap-up as MonitorTaskDone, on this thread.
                    sysUpdater.SetMaintenanceMode(device, false);
                    this.Percent = 100.0;
                    this.FinishIsActice = true;
                }
            });

            this.timeoutThread.Start();
        }

        private void MonitorTaskDone(object sender, UpdateEventArgs e)
        {
            // A task counts as finished in any state other than Unknown, Running or Pending, so
            // DoneError and Ignore also end it. Only the TaskDone event that finds no unfinished
            // task does the wrap-up.
            var someTaskNotDone = this.UpdateTasks.Any(t => t.State == UpdateTaskState.Unknown || t.State == UpdateTaskState.Running || t.State == UpdateTaskState.Pending);
            if (!someTaskNotDone)
            {
                sysUpdater.SetMaintenanceMode(device, false);
                this.Percent = 100.0;
                this.FinishIsActice = true;

                try
                {
                    // FinishIsActice is set first, so this null-sender call only pulses the
                    // watchdog. The watchdog then sees the flag, leaves its loop and cancels the
                    // token, and its thread gets one second to end before Abort.
                    this.UpdateTasksActive(null, null);
                    if (!this.timeoutThread.Join(1000))
                    {
                        this.timeoutThread.Abort();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            // An UpdateTaskException with CancelUpdate set cancels the shared token so that tasks
            // not yet done can stop; other exceptions are only logged.
            if (e != null)
            {
                UpdateTaskException updateException = e.UpdateException as UpdateTaskException;
                if (updateException != null)
                {
                    Log.Error(updateException, updateException);

                    if (updateException.CancelUpdate)
                    {
                        Log.Fatal("Task failed, cancel all pending tasks now...");
                        cts.Cancel();
                    }
                }
                else if (e.UpdateException != null)
                {
                    Log.Error(e.UpdateException, e.UpdateException);
                }

                Log.Info(e.ToString());
            }
        }

        private void UpdateTasksActive(object sender, UpdateEventArgs e)
        {
            // The pulse comes before the sender check, so even the null-sender call from
            // MonitorTaskDone restarts or ends the watchdog's wait.
            lock (this.TimeoutLockObject)
            {
                Monitor.PulseAll(this.TimeoutLockObject);
            }

            var t = sender as UpdateTask;
            if (t == null)
            {
                return;
            }

            // Events without args, or in state Unknown, Ignore or Disabled, reset the watchdog but
            // leave progress and CurrentAction untouched.
            if (e == null || e.State == UpdateTaskState.Unknown || e.State == UpdateTaskState.Ignore || e.State == UpdateTaskState.Disabled)
            {
                return;
            }

            switch (t.TaskType)
            {
                case TaskTypeEnum.ComCard:
                case TaskTypeEnum.MonitorCard:
                case TaskTypeEnum.TempProcCard:
                case TaskTypeEnum.RelayCard:
                case TaskTypeEnum.ComCardPro:
                    CurrentAction = i18nString["msgUpdatingFirmware"] as string;
                    break;
                case TaskTypeEnum.WaitForEvent:
                    CurrentAction = i18nString["msgWaitingForOnlineState"] as string;
                    break;
                case TaskTypeEnum.SaveConfig:
                    CurrentAction = i18nString["msgBackupConfigurations"] as string;
                    break;
                case TaskTypeEnum.LoadConfig:
                    CurrentAction = i18nString["msgReloadConfigurations"] as string;
                    break;
                case TaskTypeEnum.Unknown:
                    CurrentAction = string.IsNullOrEmpty(t.Msg) ? "" : t.Msg;
                    break;
            }

            // Share of executing tasks in a final state (DoneOK, DoneError or Ignore): with 4
            // executing tasks and 1 DoneOK this is 25.0. Tasks with ExecuteTask false count in
            // neither part.
            double overallPercent = this.UpdateTasks.Count(u => u.ExecuteTask && (u.State == UpdateTaskState.DoneOK || u.State == UpdateTaskState.DoneError || u.State == UpdateTaskState.Ignore)) / (double)this.UpdateTasks.Count(u => u.ExecuteTask) * 100.0;

            // With the MultiCardUpdate flag, Percent moves only when a task completes. In both
            // branches Percent only rises and never goes above 100.
            if (ParameterParser.FlagEnabled("MultiCardUpdate"))
            {
                // The op states: "Eigentlich mag er keine Fortschrittsbalken.
                // Wenn über den Fortschrittsbalken die einzelnen Module angezeigt werden, wäre es in Ordnung, wenn man nicht sehen würde,
                // wie lange es noch dauert, bis das Update abgeschlossen ist,
                // sondern nur wenn ein Modul fertig ist, der Fortschrittsbalken ein kleines Stück vorwärts geht."
                Percent = (overallPercent <= 100.0 && overallPercent > Percent) ? overallPercent : Percent;
            }
            else
            {
                // inc uses integer division, so 3 executing tasks give 33. With one task done
                // (33.33) and the sender at 50 percent, the bar shows 33.33 + 33 × 0.5 = 49.83.
                // Once the sender reports 100 or more, only the completed share counts.
                int inc = 100 / this.UpdateTasks.Count(u => u.ExecuteTask);
                var percentPartial = t.Percent / 100.0;
                var percentPartialIncrement = percentPartial < 1 ? overallPercent + inc * percentPartial : overallPercent;
                Percent = (percentPartialIncrement <= 100.0 && percentPartialIncrement > Percent) ? percentPartialIncrement : Percent;

                // Appends the sender's message for work tasks; wait tasks and Unknown keep the
                // plain action text.
                if (t.TaskType != TaskTypeEnum.Unknown && t.TaskType != TaskTypeEnum.WaitForEvent && t.TaskType != TaskTypeEnum.WaitForEventPro)
                {
                    CurrentAction = string.Format("{0}: {1}", CurrentAction, t.Msg);
                }
            }

            UpdateLogger.InfoFormat("Task: {0}, overall progress: {1}", t.ToString(), Percent);
        }

        private ObservableCollection<UpdateTask> _updateTasks = new ObservableCollection<UpdateTask>();

        public ObservableCollection<UpdateTask> UpdateTasks
        {
            get { return _updateTasks; }
            set
            {
                _updateTasks = value;
                RaisePropertyChanged("UpdateTasks");
            }
        }

        private double _percent;
        public double Percent
        {
            get { return _percent; }
            set
            {
                _percent = value;
                RaisePropertyChanged("Percent");
            }
        }

        private string _currentAction;
        public string CurrentAction
        {
            get { return _currentAction; }
            set
            {
                _currentAction = value;
                RaisePropertyChanged("CurrentAction");
            }
        }

        private ObservableCollection<UpdateInfoSet> _updateInfo;
        public ObservableCollection<UpdateInfoSet> UpdateInfo
        {
            // The collection is created on first read, so SetUpdateInfos can search and add
            // without a null check.
            get
            {
                if (_updateInfo == null)
                {
                    _updateInfo = new ObservableCollection<UpdateInfoSet>();
                }

                return _updateInfo;
            }
            set
            {
                _updateInfo = value;
                RaisePropertyChanged("UpdateInfo");
            }
        }

        /// <summary>
        /// Always returns true as the page's result.
        /// </summary>
        public bool Finish()
        {
            return true;
        }

        private bool _finishIsActive;
        public bool FinishIsActice
        {
            get { return _finishIsActive; }
            // Setting true derives the overall result. If any task is in DoneError, the result is
            // DoneError with the failure text and Cancel is enabled; otherwise it is DoneOK.
            // CurrentAction is then cleared. Setting false only raises the change. The setter may
            // run on the watchdog thread or on a task thread.
            protected set
            {
                _finishIsActive = value;
                RaisePropertyChanged("FinishIsActice");

                if (_finishIsActive)
                {
                    if (this.UpdateTasks.Any(t => t.State == UpdateTaskState.DoneError))
                    {
                        this.OverallResult = UpdateTaskState.DoneError;
                        this.OverallResultInfo = i18nString["lblUpdateFirmwareFailed"] as string;
                        this.CancelIsActive = true;
                    }
                    else
                    {
                        this.OverallResult = UpdateTaskState.DoneOK;
                        this.OverallResultInfo = string.Format(i18nString["lblUpdateFirmwareSucceeded_X"] as string, new object[0]);
                    }

                    this.CurrentAction = "";
                }
            }
        }

        private UpdateTaskState _overallResult;
        public UpdateTaskState OverallResult
        {
            get { return _overallResult; }
            set
            {
                _overallResult = value;
                RaisePropertyChanged("OverallResult");
            }
        }

        private string _overallResultInfo;
        public string OverallResultInfo
        {
            get { return _overallResultInfo; }
            set
            {
                _overallResultInfo = value;
                RaisePropertyChanged("OverallResultInfo");
            }
        }

        private DelegateCommand _openLogCmd;
        public DelegateCommand OpenLogCmd
        {
            get { return _openLogCmd; }
            set
            {
                _openLogCmd = value;
                RaisePropertyChanged("OpenLogCmd");
            }
        }
        /// <summary>
        /// Opens the update log file in Notepad as a separate process.
        /// </summary>
        private void OpenLog()
        {
            Process.Start("notepad.exe", SystemUpdateLogger.LOG_FILENAME);
        }
    }
}
