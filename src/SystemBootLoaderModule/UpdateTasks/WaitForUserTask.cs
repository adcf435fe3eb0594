using System;
using System.Linq;
using System.Threading;
using CommonDeviceInterface.BootLoader;
using CommonUIInterface.Parameter;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using CommonServiceLocator;
using System.Windows;
using log4net;
using System.Reflection;
using System.Collections.Generic;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// If any blocker ended in DoneError, asks the user whether to continue. Cancel ends the
    /// update; otherwise the task reports success.
    /// </summary>
    public class WaitForUserTask : UpdateTask
    {
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        object ProgressLockObject;
        private IMsgProvider _msgProvider;
        Thread progressThread;

        public WaitForUserTask(CommonDeviceInterfaces.Device.IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
            : base(_dev, _firmwarePackages, _blockTasks)
        {
            Name = "Wait for user...";
            TaskType = TaskTypeEnum.Unknown;
        }

        public override void Update(CancellationToken ct)
        {
            if (ParameterParser.FlagEnabled("DummyUpload"))
            {
                ReportProgress(UpdateTaskState.DoneOK, i18nString[@"lblConfigurationBackupSuccessful"] as string, 100);
                return;
            }

            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, Name, UpdateParts);

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Task was unblocked and started: '{0}'", Name);

            // BlockTasks must be non-null here. Ignored blockers read Ignore rather than
            // DoneError, so they never trigger the question.
            if (BlockTasks.Any(t => t.State == UpdateTaskState.DoneError))
            {
                // Must run before the lock below, because it creates ProgressLockObject. It also
                // keeps the waiting message updating while the dialog is open.
                InitProgressThread();

                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
                var result = ResultEnum.OK;
                // The modal box must run on the UI dispatcher. Invoke blocks this worker until the
                // user answers.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        result = _msgProvider.ShowModalMsg(i18nString[@"lblUpdateFirmware"] as string,
                            (i18nString[@"msgConfigurationsFailed"] as string),
                            ButtonSetEnum.OkCancel, ErrorLevelEnum.Error, new ButtonStrings(
                                btnCancel:"lblExitUpdateBtn"));
                    }));

                try
                {
                    lock (ProgressLockObject)
                    {
                        Monitor.PulseAll(ProgressLockObject);
                    }

                    if (!progressThread.Join(500))
                        progressThread.Abort();

                }
                catch (Exception e)
                {
                    Log.Error(e, e);
                }

                // OK continues with DoneOK. The cancel button, labelled as exiting the update,
                // throws an INFO-severity exception.
                if (result == ResultEnum.OK)
                    ReportProgress(UpdateTaskState.DoneOK, i18nString[@"lblContinueAnyway"] as string, 100);
                else
                {
                    if (Log.IsDebugEnabled)
                        Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                    throw new UpdateTaskException(new Exception(i18nString[@"lblUserHasCancelled"] as string), this, TaskExceptionSeverity.INFO, true);
                }
            }
            else
            {
                ReportProgress(UpdateTaskState.DoneOK, i18nString[@"lblConfigurationBackupSuccessful"] as string, 100);
            }

            if (Log.IsDebugEnabled)
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void InitProgressThread()
        {
            // A fresh lock object is created on each call and shared with the thread created
            // below.
            ProgressLockObject = new object();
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

                    // Runs after the pulse, outside the lock, within the 500 ms that Update waits
                    // on Join.
                    ReportProgress(UpdateTaskState.Running, this.i18nString[@"lblUserHasDecided"] as string, 50);
                });

            this.progressThread.Start();
        }
    }
}
