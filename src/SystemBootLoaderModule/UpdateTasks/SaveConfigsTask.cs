/*
 * Saves a device's current configuration to a .mcfg file in ConfigFolder. It records the path in
 * ConfigurationFiles under the device's config file key, which is where LoadConfigTask looks it
 * up. It waits briefly for the device to be online, then tries RecvConfig up to three times. A
 * missing or unconfigured result is rejected with a warning; otherwise the file is written through
 * _projectManager. If an entry for the device already exists, nothing is read or written.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;

using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;

using CommonDeviceInterfaces.Device;

using log4net;

namespace SystemBootLoaderModule.UpdateTasks;

/// <summary>
/// this task reads the config from the device and saves it to a file on the PC. 
/// </summary>
public class SaveConfigsTask : AbstractConfigTask
{
    private readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public SaveConfigsTask(IDevice _dev, IEnumerable<IFirmwarePackage> _firmwarePackages,
                           IEnumerable<UpdateTask> _blockTasks = null)
        : base(_dev, _firmwarePackages, _blockTasks)
    {
        // The display name comes from the same localized template used later for the saving
        // progress message.
        Name = string.Format((string)i18nString["lblSaveConfig_X"], dev.DisplayName);

        TaskType = TaskTypeEnum.SaveConfig;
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

        if (!NeedsConfigAction)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}; (should do nothing!)", MethodBase.GetCurrentMethod().Name);
            }

            ReportProgress(UpdateTaskState.Disabled, i18nString["lbDisabled"] as string);

            return;
        }
        //return if config file already exists:
        if (ConfigurationFiles.ContainsKey(GetDeviceConfigFileKey()))
        {
            return;
        }

        var progress = 0;
        // step is 100 / 4 = 25. A first-try receive gives 25, saving starts at 50, and the bar is
        // at 75 after writing.
        var step = 100 / 4;
        try
        {
            IDeviceConfig cfg = null;
            var number_of_tries = 0;

            // Waits up to three one-second rounds for Online or IllegalSysProgState. If the device
            // is still offline after the third round, the loop ends and reading is attempted
            // anyway.
            while (number_of_tries < 3)
            {
                if (dev.OnlineState == OnlineStateEnum.Online ||
                    dev.OnlineState == OnlineStateEnum.IllegalSysProgState)
                {
                    break;
                }

                if (number_of_tries >= 3)
                {
                    throw new UpdateTaskException(new Exception(string.Format((string)i18nString["lblCard_X_IsNotOnline"], dev.DisplayName)), this, TaskExceptionSeverity.WARN);
                }

                number_of_tries++;
                // ReSharper disable once MagicNumber
                Thread.Sleep(1000);
            }

            number_of_tries = 0;

            // Makes up to three RecvConfig calls, sleeping one second after each null result. dev
            // must be an IConfigurableDevice here.
            while (cfg is null && number_of_tries < 3)
            {
                progress += step;
                ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblReceivingConfiguration"]), progress);

                // ReSharper disable once PossibleNullReferenceException
                cfg = (dev as IConfigurableDevice).RecvConfig();

                if (cfg is null)
                {
                    number_of_tries++;
                    // ReSharper disable once MagicNumber
                    Thread.Sleep(1000);
                }
            }

            if (cfg is null || cfg.IsUnconfigured)
            {
                string msg = string.Format((string)i18nString["lblNoConfigToSave_X"], dev.DisplayName);
                throw new UpdateTaskException(new Exception(msg), this, TaskExceptionSeverity.WARN);
            }

            progress += step;

            ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblSaveConfig_X"], dev.DisplayName), progress);

            // The path is ConfigFolder\ followed by the device name and key, with the .mcfg
            // extension. The entry is added before writing, so it stays registered even if
            // WriteConfigToFile throws.
            string configFilePath = $@"{ConfigFolder}\{GetDeviceName()}{GetDeviceKey()}.{"mcfg"}";
            ConfigurationFiles.Add(GetDeviceConfigFileKey(), configFilePath);
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("added {0} --> {1}; configurationFiles now contains {2} entries", dev.Key, configFilePath, ConfigurationFiles.Count);
            }

            _projectManager.WriteConfigToFile(configFilePath, cfg);

            progress += step;
            ReportProgress(UpdateTaskState.Running, string.Format((string)i18nString["lblSavedConfigOf_X_To_Y"], dev.DisplayName, ConfigFolder), progress);
        }
        // ReSharper disable once RedundantCatchClause
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        ReportProgress(UpdateTaskState.DoneOK, string.Format((string)i18nString["lblSavedConfig"]));
    }
}
