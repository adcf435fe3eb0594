/*
 * Runs a factory reset of one device as an update task. Update polls the device until it is Online
 * or InUpdate, replacing it on each cycle, and then requires it to be configurable. It then
 * deletes every named config stored for its key in the current project, resets the device and
 * reports progress at fixed steps. Device error code 26 becomes a task exception with an unlock
 * hint, and all other failures are logged and rethrown. DoneOK is reported only when the whole
 * sequence returns normally.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SystemBootLoaderModule.UpdateTasks
{
    public class ResetConfigTask : AbstractConfigTask
    {

        public ResetConfigTask(IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
            : base(_dev, _firmwarePackages, _blockTasks)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            // The display name comes from a localized template filled with the device's display
            // name.
            Name = string.Format(this.i18nString["lblResetConfig_X"] as string, this.dev.DisplayName);
            this.TaskType = TaskTypeEnum.ResetConfig;

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }


        public override void Update(CancellationToken ct)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2})", MethodBase.GetCurrentMethod().Name, Name, UpdateParts);

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Task was unblocked and started: '{0}'", Name);

            int percent = 0;

            int devWaitTime = 5;
            int devWaitCycleCount = 15;
            // Integer division gives 100 / (5 + 15) = 5 per step; devWaitTime only enlarges the
            // divisor and is never used as a wait.
            var devWaitPercentPart = 100 / (devWaitTime + devWaitCycleCount);

            try
            {
                int i = 0;

                // InUpdate is accepted as well as Online, so a device already in an update state
                // ends the wait at once.
                while ((dev.OnlineState != OnlineStateEnum.Online) && (dev.OnlineState != OnlineStateEnum.InUpdate))
                {
                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("current device: {0}, Key: {1}, OnlineState: {2}", dev.DisplayName, dev.Key, dev.OnlineState);

                    i++;
                    // The check runs before the sleep, so at most 15 waits of 2 seconds (about 30
                    // seconds) pass before the 16th cycle throws a WARN task exception.
                    if (i > devWaitCycleCount)
                        throw new UpdateTaskException(new Exception(string.Format(this.i18nString["lblCard_X_IsNotOnline"] as string, dev.DisplayName)), this, TaskExceptionSeverity.WARN, false);

                    percent += devWaitPercentPart;
                    ReportProgress(UpdateTaskState.Running, this.i18nString["lblWaitingForCard"] as string, percent);
                    Thread.Sleep(2000);

                    // The device is replaced with the result of GetDevice on each cycle, so the
                    // next loop check reads the OnlineState of the returned object.
                    dev = GetDevice(dev);
                }
                // This tops up the skipped wait steps so percent is 75 after the loop in every
                // case. A device online at once gives 0 + 15 * 5 = 75; after 4 cycles it is 20 +
                // 11 * 5 = 75. The next line makes it 80.
                if (i < devWaitCycleCount)
                    percent += (devWaitCycleCount - i) * devWaitPercentPart;

                percent += devWaitPercentPart;

                var confDev = dev as IConfigurableDevice;

                // ResetDeviceToFactoryDefault exists only on IConfigurableDevice, so any other
                // device stops the task with a WARN exception instead.
                if (confDev == null)
                {
                    Log.Error("confDev is null!");
                    throw new UpdateTaskException(new Exception(string.Format(this.i18nString["lblErrorConfigNotRestorable_X"] as string, dev.DisplayName)), this, TaskExceptionSeverity.WARN, false);
                }

                dev = confDev;


                // Hier auch draft configs löschen, weil sie auch bei einem downgrade nicht mehr passen!
                IProject project = this._projectManager.CurrentProject;
                // The configs are deleted before the device reset, so the project entries are
                // already gone if the reset then throws.
                foreach (var configName in project.GetConfigNames(confDev.Key))
                {
                    if (Log.IsDebugEnabled)
                        Log.Debug("(5) remove draft config \"" + configName + "\" from project because it will be incompatible after the downgrade!");

                    project.DeleteNamedConfig(confDev.Key, configName);
                }

                if (Log.IsDebugEnabled)
                    Log.DebugFormat("(6) before reset of config: device.OnlineState: {0}; try to reset config of confDev.Type '{1}'...", dev.OnlineState, confDev.GetType().FullName);

                confDev.ResetDeviceToFactoryDefault();

                if (Log.IsDebugEnabled)
                    Log.DebugFormat("(7) after reset of config: device.OnlineState: {0}; Finished!", dev.OnlineState);


                // Percent reaches 85 here; the jump to 100 comes only with the DoneOK report after
                // the try block.
                percent += devWaitPercentPart;
                ReportProgress(UpdateTaskState.Running, string.Format(this.i18nString["lblFinishedResettingConfigurationOf_X"] as string, dev.DisplayName), percent);
            }
            catch (EnhancedCommandErrorException ex)
            {
                Log.Error(ex, ex);
                // Code 26 is rethrown as an ERROR-severity task exception with an unlock hint; any
                // other device error code propagates unchanged.
                if (ex.ErrorCode == 26)
                {
                    throw new UpdateTaskException(new InvalidSysProgStateException(this.i18nString["lblUpdateFailedKeySwitchLocked"] as string), this, TaskExceptionSeverity.ERROR, true, this.i18nString["lblUnlockKeySwitch"] as string);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Every other failure, including the wait timeout and the non-configurable case,
                // is logged and rethrown as it is.
                Log.Error(ex, ex);
                throw;
            }
            finally
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            // This is skipped whenever an exception left the try block, so DoneOK is reported only
            // after the reset call has returned.
            ReportProgress(UpdateTaskState.DoneOK, this.i18nString["lblResetConfigFinished"] as string, 100);
        }
    }
}
