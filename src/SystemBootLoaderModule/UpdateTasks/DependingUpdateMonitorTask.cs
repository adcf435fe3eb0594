/*
 * Wraps an update monitor task so that the progress it reports is merged with the state of a
 * parent monitor task. The second constructor copies device, firmware packages, block tasks,
 * update parts, execute flag and up/downgrade flag from an existing monitor task. The
 * ReportProgress override turns a clash between the parent's result and this task's result into an
 * error that carries both messages.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using System.Collections.Generic;
using System.Windows;

namespace SystemBootLoaderModule.UpdateTasks
{
    public class DependingUpdateMonitorTask : UpdateMonitorTask
    {
        /// <summary>
        /// Parent whose State and Msg are read on every progress report; when it is null, reports
        /// go to the base class unchanged.
        /// </summary>
        public UpdateMonitorTask ParentMonitorTask { get; private set; }

        public DependingUpdateMonitorTask(UpdateMonitorTask _parent, IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
            : base(_dev, _firmwarePackages, _blockTasks)
        {
            ParentMonitorTask = _parent;
        }

        public DependingUpdateMonitorTask(UpdateMonitorTask _parent, UpdateMonitorTask baseUpdateTask)
            : this(_parent, baseUpdateTask.dev, baseUpdateTask.firmwarePackages, baseUpdateTask.BlockTasks)
        {
            // The chained constructor sets only device, packages and block tasks, so these three
            // settings are copied here afterwards.
            UpdateParts = baseUpdateTask.UpdateParts;
            ExecuteTask = baseUpdateTask.ExecuteTask;
            IsSystemUpOrDowngrade = baseUpdateTask.IsSystemUpOrDowngrade;
        }

        protected override void ReportProgress(UpdateTaskState state, string msg, double percent)
        {
            if (ParentMonitorTask != null)
            {
                // The combined text is built from the parent's message and this report's message
                // on every call, but it is only used when the result becomes DoneError.
                string s = string.Format(i18nString["msgPartlyFailed_X_Y"] as string, ParentMonitorTask.Msg, msg);

                if (ParentMonitorTask.State != state)
                {
                    // Differing states escalate only when one side is DoneOK and the other is
                    // DoneError or Ignore. For example, parent DoneOK with child Ignore gives
                    // DoneError, while parent Running with child DoneOK passes DoneOK through.
                    if ((ParentMonitorTask.State == UpdateTaskState.DoneOK && state == UpdateTaskState.DoneError) ||
                        (ParentMonitorTask.State == UpdateTaskState.DoneOK && state == UpdateTaskState.Ignore) ||
                        (state == UpdateTaskState.DoneOK && (ParentMonitorTask.State == UpdateTaskState.DoneError || ParentMonitorTask.State == UpdateTaskState.Ignore)))
                    {
                        base.ReportProgress(UpdateTaskState.DoneError, s, percent);
                    }
                    else
                    {
                        base.ReportProgress(state, msg, percent);
                    }
                }
                else
                {
                    // With equal states this holds only when both are DoneError; the report keeps
                    // DoneError but carries the combined message.
                    if (ParentMonitorTask.State == UpdateTaskState.DoneError || state == UpdateTaskState.DoneError)
                    {
                        base.ReportProgress(UpdateTaskState.DoneError, s, percent);
                    }
                    else
                    {
                        base.ReportProgress(state, msg, percent);
                    }
                }
            }
            else
            {
                base.ReportProgress(state, msg, percent);
            }
        }
    }
}
