/*
 * Restores a device's configuration from a file on the PC. It looks up the file path in
 * ConfigurationFiles under the device's config file key, which is the key SaveConfigsTask adds
 * entries under, and waits for the device to come online. It then reads the config through
 * _projectManager, converts it with IConfigProfileManager when the device does not accept it as
 * read, and sends it to the device. Progress moves in fixed steps throughout. Failures surface as
 * UpdateTaskException, mostly with WARN severity, and where the config cannot be restored the
 * exception also carries a hint to restore it manually from the file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;

using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;

using CommonDeviceInterfaces.Device;

using CommonServiceLocator;

using CommonUIInterface.Parameter;

using log4net;

using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SystemBootLoaderModule.UpdateTasks;

/// <summary>
/// this task loads the config from the PC and writes it to the device. 
/// </summary>
public class LoadConfigTask : AbstractConfigTask
{
    private readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Builds the display name from a localized template and marks the task as LoadConfig; the
    /// debug output only logs how many configuration file entries are known.
    /// </summary>
    public LoadConfigTask(IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages,
                          IEnumerable<UpdateTask> _blockTasks = null)
        : base(_dev, _firmwarePackages, _blockTasks)
    {
        if (Log.IsDebugEnabled)
        {
            Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
        }

        Name = string.Format((string)i18nString["lblLoadConfig_X"], dev.DisplayName);

        TaskType = TaskTypeEnum.LoadConfig;

        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("ConfigurationFiles contains {0} entries", ConfigurationFiles.Count);
        }

        if (Log.IsDebugEnabled)
        {
            Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
    }

    public override void Update(CancellationToken ct)
    {
        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2})", MethodBase.GetCurrentMethod().Name, Name, UpdateParts);
        }

        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("Task was unblocked and started: '{0}'", Name);
        }

        // When no config action is needed, the task reports Disabled and returns without reading
        // the file or touching the device.
        if (!NeedsConfigAction)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}; (should do nothing!)", MethodBase.GetCurrentMethod().Name);
            }

            ReportProgress(UpdateTaskState.Disabled, i18nString["lbDisabled"] as string);

            return;
        }

        var progress = 0;
        var progressStep = 5;
        var waitingStep = 15;
        const int endStep = 100;
        // Integer division gives step = 100 / (5 + 15) = 5, so each waiting poll and each later
        // stage moves the bar by 5 percent.
        var step = endStep / (progressStep + waitingStep);
        var configFilePath = "";
        try
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("try getting filePath of {0}; configurationFiles contains {1} entries",
                    dev.Key, ConfigurationFiles.Count);

                foreach (var key in ConfigurationFiles.Keys)
                {
                    string path = "";
                    ConfigurationFiles.TryGetValue(key, out path);
                    Log.DebugFormat("ConfigurationFiles: key: {0} --> path: {1}", key, path);
                }
            }

            // A missing entry means no saved config is known for this device; this is raised as a
            // warning, not an error.
            if (!ConfigurationFiles.TryGetValue(GetDeviceConfigFileKey(), out configFilePath))
            {
                throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblNoConfigFileFor_X"], dev.DisplayName)), this, TaskExceptionSeverity.WARN);
            }

            //do more tries to get the device online:
            var _try = 0;
            // Polls every 2 seconds and re-fetches dev through GetDevice on each round.
            // IllegalSysProgState counts as reachable. The 16th failed poll throws, which is after
            // about 30 seconds.
            while (dev.OnlineState != OnlineStateEnum.Online &&
                   dev.OnlineState != OnlineStateEnum.IllegalSysProgState)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("current device: {0}, Key: {1}, OnlineState: {2}", dev.DisplayName, dev.Key, dev.OnlineState);
                }
                _try++;
                if (_try > waitingStep)
                {
                    throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblCard_X_IsNotOnline"], dev.DisplayName)), this, TaskExceptionSeverity.WARN);
                }

                progress += step;
                ReportProgress(UpdateTaskState.Running, i18nString["lblWaitingForCard"] as string, progress);

                Thread.Sleep(2000);
                dev = GetDevice(dev);
            }

            //setting progress to gain 10% of progress bar:
            if (_try < waitingStep)
            {
                // ReSharper disable once UselessBinaryOperation
                progress += (waitingStep - _try) * step;
            }

            // The polls plus the top-up above always total 15 * 5 = 75 whatever number of polls
            // ran, for example 3 polls give 15 + 12 * 5 = 75, and this step brings the bar to 80.
            progress += step;
            ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblReadingConfigOf_X_from_Y"], dev.DisplayName, configFilePath), progress);

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("load config of '{0}' from here: {1}", dev.DisplayName, configFilePath);
            }

            // cfg may come back null; a null read is not rejected until after the accept and
            // transfer check below.
            var cfg = _projectManager.ReadConfigFromFile(configFilePath);

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("(1) after reading file: config is null: {0}, config?.GetType: {1}", cfg == null, cfg?.GetType().FullName);
            }

            // ReSharper disable once ConvertTypeCheckToNullCheck
            if (!(dev is IConfigurableDevice confDev))
            {
                Log.Error("confDev is null!");

                throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblErrorConfigNotRestorable_X"], dev.DisplayName)), this, TaskExceptionSeverity.WARN);
            }

            dev = confDev;

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("confDev.DeviceType: {0}", confDev.GetType().FullName);
            }

            // If the device does not accept the config as read, IConfigProfileManager.Transfer
            // converts it for dev. Any exception from the transfer is logged and turned into a
            // null config, so it ends in the manual-restore warning below rather than propagating.
            if (!confDev.AcceptsConfig(cfg))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("try to transfer config of '{0}' to newer version. config is null: {1}", Name, cfg == null);
                }

                progress += step;
                ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblTransferConfigTo_X"], dev.DisplayName), progress);

                var manager = ServiceLocator.Current.GetInstance<IConfigProfileManager>();
                try
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("(2) before transfer: config is null: {0}", cfg == null);
                    }

                    // ReSharper disable once PossibleNullReferenceException
                    cfg = manager.Transfer(cfg, dev);

                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("(3) after transfer: config is null: {0}", cfg == null);
                    }
                }
                // ReSharper disable once CatchAllClause
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                    cfg = null;
                }
            }
            else
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("no need to transfer config of '{0}'. config is null: {1}", Name, cfg == null);
                }

                // Adds the same step as the transfer branch, so both paths reach 85 here.
                progress += step;
            }


            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("(4) after transfer: config is null: {0}", cfg == null);
            }

            // Reached when reading or transferring produced nothing usable; the exception includes
            // a localized hint naming configFilePath so the user can restore the file by hand.
            if (cfg == null)
            {
                throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblErrorConfigNotRestorable_X"], dev.DisplayName)), this, TaskExceptionSeverity.WARN, false, string.Format((string)i18nString["msgRestorConfigurationOf_X_Manually_Y"], dev.DisplayName, configFilePath));
            }

            // The bar reaches 90 at this point, and 95 after sending.
            progress += step;
            ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblSendingConfigTo_X"], dev.DisplayName), progress);

            _try = 0;
            // This second wait polls every 100 ms, up to 15 times (about 1.5 seconds). It does not
            // re-fetch dev and reports progress unchanged.
            while (dev.OnlineState != OnlineStateEnum.Online &&
                   dev.OnlineState != OnlineStateEnum.IllegalSysProgState)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("check online state once again: device: {0}, Key: {1}, OnlineState: {2}", dev.DisplayName, dev.Key, dev.OnlineState);
                }

                _try++;
                if (_try > waitingStep)
                {
                    throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblCard_X_IsNotOnline"], dev.DisplayName)), this, TaskExceptionSeverity.WARN);
                }

                ReportProgress(UpdateTaskState.Running, i18nString["lblWaitingForCard"] as string, progress); //Progress muss aktualisiert werden!
                Thread.Sleep(100);
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("(5) before sending config: device.OnlineState: {0}; config is null: {1}; try to send config.Type '{2}' to confDev.Type '{3}'...", dev.OnlineState, cfg == null, cfg.GetType().FullName, confDev.GetType().FullName);
            }

            // If a failed send has InvalidSysProgStateDataExchangeException as its inner cause, it
            // becomes an ERROR asking the user to unlock the key switch. Other data exchange
            // failures become the manual-restore warning. Exceptions of any other type reach the
            // outer catch unchanged.
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                confDev.SendConfig(cfg);
            }
            catch (EnhancedDataExchangeException ex)
            {
                Log.Error("Error while sending configuration", ex);
                if (ex.InnerException is InvalidSysProgStateDataExchangeException)
                {
                    throw new UpdateTaskException(new DravaRia.AtgCommunication.InvalidSysProgStateException((string)i18nString["lblUpdateFailedKeySwitchLocked"]),
                        this, TaskExceptionSeverity.ERROR, true,
                        (string)i18nString["lblUnlockKeySwitch"]);
                }

                throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblErrorConfigNotRestorable_X"], dev.DisplayName)), this, TaskExceptionSeverity.WARN, false, string.Format((string)i18nString["msgRestorConfigurationOf_X_Manually_Y"], dev.DisplayName, configFilePath));
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("(6) after sending config: device.OnlineState: {0}; config is null: {1}; Finished!", dev.OnlineState, cfg == null);
            }

            // With the Cfg1by1 flag set, the task waits 8 seconds, then polls up to 60 times at
            // 500 ms (about 30 seconds) for the device to return online. Unlike the earlier waits,
            // running out of polls here only ends the loop, and the task still finishes
            // successfully.
            if (ParameterParser.FlagEnabled("Cfg1by1"))
            {
                // ReSharper disable once MagicNumber
                Thread.Sleep(8 * 1000);
                _try = 0;
                waitingStep = 60;
                while (dev.OnlineState != OnlineStateEnum.Online &&
                       dev.OnlineState != OnlineStateEnum.IllegalSysProgState)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("check online state after sending config: device: {0}, Key: {1}, OnlineState: {2}", dev.DisplayName, dev.Key, dev.OnlineState);
                    }

                    _try++;
                    if (_try > waitingStep)
                    {
                        break;
                    }

                    ReportProgress(UpdateTaskState.Running, i18nString["lblWaitingForCard"] as string, progress); //Progress muss aktualisiert werden!
                    Thread.Sleep(500);
                }
            }

            progress += step;
            ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblFinishedSendingConfigurationTo_X"], dev.DisplayName), progress);
        }
        // ReSharper disable once BaseThrowIsNotLastStatementInCatchBlock
        catch (Exception ex)
        {
            // Each failure is logged and rethrown as is, so callers still receive the
            // UpdateTaskException with its severity and hint.
            Log.Error(ex, ex);
            throw;
        }
        finally
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        // Reached only when the try block completed without throwing.
        ReportProgress(UpdateTaskState.DoneOK, i18nString["lblSavedConfig"] as string);
    }
}
