using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using log4net;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;

namespace SystemBootLoaderModule.UpdateTasks
{
    internal partial class UpdateTaskSequence:UpdateTask
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ManualResetEvent AllInternalTasksDone = new ManualResetEvent(false);

        private readonly IEnumerable<UpdateTask> _internalTasks;

        private bool _cancelFollowingTasks;

        public UpdateTaskSequence(IDevice dev, IEnumerable<IFirmwarePackage> firmwarePackages, IEnumerable<UpdateTask> internalTasks, IEnumerable<UpdateTask> blockTasks = null)
            : base(dev, firmwarePackages, blockTasks)
        {
            _internalTasks = internalTasks;
            Name = "Update task sequence";
            if (_internalTasks.All(x => x.ExecuteTask == false))
            {
                ExecuteTask = false;
            }

            UpdateTask monitorTask = _internalTasks.FirstOrDefault();
            if (monitorTask != null)
            {
                // to render the cards in the right order in the box
                // this needs to be set before adding the task to the box
                TaskType = monitorTask.TaskType;
            }
        }

        public override void Update(CancellationToken ct)
        {
            foreach (var task in _internalTasks)
            {
                WeakEventManager<UpdateTask, UpdateEventArgs>.AddHandler(task, "TaskDone", Task_TaskDone);
                WeakEventManager<UpdateTask, EventArgs>.AddHandler(task, "StillActive", Task_StillActive);
                ThreadPool.QueueUserWorkItem(o => task.DoWork(o), ct);
            }

            while (AllInternalTasksDone.WaitOne(1000) == false)
            {
                Log.DebugFormat("Task is blocked: {0}", Name);
                if (ct.IsCancellationRequested)
                {
                    throw new UpdateTaskException(new Exception(string.Format("Task cancelled: {0}", this)), this, TaskExceptionSeverity.INFO);
                }
            }


            UpdateTask failedMonitorTask = _internalTasks.FirstOrDefault(x => x.State == UpdateTaskState.DoneError);
            if (failedMonitorTask != null)
            {
                ReportProgress(UpdateTaskState.DoneError, failedMonitorTask.Msg, 100);
                throw new UpdateTaskException(new Exception(failedMonitorTask.Msg), this, TaskExceptionSeverity.INFO, _cancelFollowingTasks);
            }
            ReportProgress(UpdateTaskState.DoneOK, "", 100);
        }

        private void Task_TaskDone(object sender, UpdateEventArgs e)
        {
            UpdateTaskException ex = e?.UpdateException as UpdateTaskException;
            if (ex != null && ex.CancelUpdate)
            {
                _cancelFollowingTasks = true;
            }
            if (_internalTasks.Any(t => t.State == UpdateTaskState.Pending ||
                                        t.State == UpdateTaskState.Running ||
                                        t.State == UpdateTaskState.Ready) == false)
            {
                if (Log.IsDebugEnabled) Log.DebugFormat("MonitorTaskDone: Setting UnblockNextTask for {0}", Name);
                AllInternalTasksDone.Set();
            }
        }

        /// <summary>
        /// An inner task's progress is the sequence's: the wizard sees only the sequence, so its
        /// row and its watchdog follow the inner tasks through it.
        /// </summary>
        private void Task_StillActive(object sender, EventArgs e)
        {
            if (e is UpdateEventArgs args)
            {
                ReportProgress(UpdateTaskState.Running, args.UpdateMessage, args.Percent);
            }
        }
    }
}
