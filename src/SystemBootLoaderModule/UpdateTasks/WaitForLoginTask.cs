using System;
using System.Threading;
using CommonDeviceInterface.BootLoader;
using CommonUIInterface.Parameter;
using System.Windows;
using log4net;
using System.Reflection;
using WendyBaseInterface.WendySystem;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Waits while the parent system of dev is Connecting and shows a waiting message meanwhile. It
    /// succeeds only if the system ends Online or Setup.
    /// </summary>
    public class WaitForLoginTask : UpdateTask
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        Thread progressThread;
        readonly object ProgressLockObject = new object();

        public WaitForLoginTask(IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
            : base(_dev, _firmwarePackages, _blockTasks)
        {
            Name = "Wait for authentication by user...";
            TaskType = TaskTypeEnum.Unknown;
        }

        public override void Update(CancellationToken ct)
        {
            // With the DummyUpload flag set, no wait happens and success is reported at once.
            if (ParameterParser.FlagEnabled("DummyUpload"))
            {
                ReportProgress(UpdateTaskState.DoneOK, i18nString[@"lblLoginSucessful"] as string, 100);
                return;
            }

            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, Name, UpdateParts);

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Task was unblocked and started: '{0}'", Name);

            InitProgressThread();

            var sys = (dev as WendyBaseDevice).GetParentSystem();

            // Cancellation only ends this wait. The state check below still decides the outcome.
            while (sys.OnlineState == OnlineStateEnum.Connecting && !ct.IsCancellationRequested) // Just in case we are catching it early
            {
                Thread.Sleep(1500);
            }
            
            try
            {
                // Monitor.PulseAll needs the lock held. The pulse wakes the progress thread's
                // Monitor.Wait so it leaves its loop.
                lock (ProgressLockObject)
                {
                    Monitor.PulseAll(ProgressLockObject);
                }

                if (!progressThread.Join(500))
                    progressThread.Abort();

            }
            catch (System.Exception e)
            {
                Log.Error(e, e);
            }

            if (sys.OnlineState == OnlineStateEnum.Online || sys.OnlineState == OnlineStateEnum.Setup)
            {
                ReportProgress(UpdateTaskState.DoneOK, (this.i18nString[@"lblUserAuthorizatedSucessfully"] as string), 100);
            }
            else
            {
                Log.ErrorFormat("System was not Online after authorization. OnlineState: {0}", sys.OnlineState);
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("<{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);

                // A system that is not Online or Setup after the wait is reported as the user
                // cancelling.
                throw new UpdateTaskException(new System.Exception(this.i18nString[@"lblUserHasCancelled"] as string), this, TaskExceptionSeverity.INFO, true);
            }

            if (Log.IsDebugEnabled)
                Log.DebugFormat("<{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The thread reports 0, then 25 every 250 ms until pulsed. It holds the lock except while
        /// inside Monitor.Wait, so a pulse from Update lands only while it waits.
        /// </summary>
        private void InitProgressThread()
        {
            var maxWaitTimeinMs = 250;
            
            this.progressThread = new Thread(
                delegate ()
                {
                    lock (ProgressLockObject)
                    {
                        ReportProgress(UpdateTaskState.Running, this.i18nString[@"lblWaitingForUser"] as string, 0);

                        while (!Monitor.Wait(ProgressLockObject, maxWaitTimeinMs))
                        {
                            ReportProgress(UpdateTaskState.Running, this.i18nString[@"lblWaitingForUser"] as string, 25);
                        }
                    }
                });

            this.progressThread.Start();
        }
    }
}
