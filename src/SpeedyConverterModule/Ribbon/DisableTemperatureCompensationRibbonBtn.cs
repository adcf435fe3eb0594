/*
 * Adds a ribbon button that turns off sensor temperature compensation on an online configurable
 * device, and only when the "DisableSensorTempComp" parameter flag is set. The CalibratableDevice
 * setter stores the device, refreshes visibility and CanExecute, and listens weakly for
 * OnlineState changes to refresh CanExecute again. On click, the user confirms, then a busy task
 * reads a fresh configuration from the device and checks it again. It overwrites the TempCompSens
 * entries and the DeviceInfo change fields in the configuration's BSON and sends it back. Success
 * or failure is shown through the message provider on the GUI thread.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using BsonParser;
using CommonAdministrativeInterface.UserAuthorisation;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using CommonUIInterface.Parameter;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Commands;
using SpeedyConverterModule.Helper;

namespace SpeedyConverterModule.Ribbon;

[RibbonExport(typeof(RibbonItem), "RibbonPatchConfigGroup", 1)]
public class DisableTemperatureCompensationRibbonBtn : AbstractCalibratableDeviceRibbonBtn
{
    /// <summary>
    /// Kept in a field so the device handlers and the busy task can raise CanExecuteChanged.
    /// </summary>
    private readonly DelegateCommand cmd;

    private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

    private readonly I18NResourceDictionary i18nStrings = new I18NResourceDictionary()
    { ModuleId = "SpeedyConverterModule" };

    /// <summary>
    /// Lazy defers the ServiceLocator lookup until the first .Value access, so constructing the
    /// button does not resolve these services.
    /// </summary>
    private readonly Lazy<IBusyIndicator> _busyIndicator =
        new Lazy<IBusyIndicator>(() => ServiceLocator.Current.GetInstance<IBusyIndicator>());

    private readonly Lazy<IMsgProvider> _msgProvider =
        new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

    /// <summary>
    /// Only assigned while the flag is on, so with the flag off it stays null and the button stays
    /// collapsed and disabled.
    /// </summary>
    private ICalibratableDevice _calibratableDevice;

    [ImportingConstructor]
    public DisableTemperatureCompensationRibbonBtn() : base("SpeedyConverterModule",
        "lblDisableTemperatureCompensation")
    {
        // Hidden until a device is assigned.
        Visibility = Visibility.Collapsed;
        LargeImage = grd["ico_first_aid"] as ImageSource;

        cmd = new DelegateCommand(DisableTempCompValues, CanDisableTempCompValues);
        Command = cmd;
    }

    protected override ICalibratableDevice CalibratableDevice
    {
        get { return _calibratableDevice; }
        set
        {
            // With the flag off, the assignment is dropped entirely: no field change, no
            // subscription, no visibility update.
            if (!ParameterParser.FlagEnabled("DisableSensorTempComp"))
            {
                return;
            }

            // Detach from the old device first, or its OnlineState changes would keep refreshing
            // this button after it is replaced.
            if (_calibratableDevice != null)
            {
                // PropertyChangedEventManager is a weak event manager, so this subscription does
                // not keep the device's listener alive.
                PropertyChangedEventManager.RemoveHandler(_calibratableDevice, OnlineState_PropertyChanged,
                    "OnlineState");
            }

            _calibratableDevice = value;

            // Runs before the new subscription, so visibility and CanExecute reflect the new
            // device, including null.
            OnCalibratableDeviceChanged();

            if (_calibratableDevice != null)
            {
                PropertyChangedEventManager.AddHandler(_calibratableDevice, OnlineState_PropertyChanged,
                    "OnlineState");
            }
        }
    }

    private void OnlineState_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        cmd?.RaiseCanExecuteChanged();
    }

    protected override void OnCalibratableDeviceChanged()
    {
        Visibility = CalibratableDevice == null ? Visibility.Collapsed : Visibility.Visible;
        cmd?.RaiseCanExecuteChanged();
    }

    private bool CanDisableTempCompValues()
    {
        // True only for an IConfigurableDevice that is Online and whose RunningConfigGen is an
        // AbstractSpeedyConfig the helper flags; every other case, including a null device, gives
        // false.
        if (CalibratableDevice is IConfigurableDevice ez1000Device &&
            ez1000Device.OnlineState == OnlineStateEnum.Online)
        {
            if (ez1000Device.RunningConfigGen is AbstractSpeedyConfig ezConfig)
            {
                return SensorTempCompBugHelper.IsConfigWithAffectedSensorAndEnabledTempComp(ezConfig.BSon);
            }
        }

        return false;
    }

    private void DisableTempCompValues()
    {
        // Only Cancel aborts; any other result goes on to queue the change.
        if (_msgProvider.Value.ShowModalMsg(i18nStrings["lblConfirm"] as string,
                i18nStrings["lblConfirmDisableTempComp"],
                ButtonSetEnum.OkCancel, ErrorLevelEnum.Question,
                new ButtonStrings(btnOk: "lblProceed")) == ResultEnum.Cancel)
        {
            return;
        }

        // The error callback is empty, so AdjustRunningEzConfig reports its own failures to the
        // user.
        _busyIndicator.Value.QueueBusyTask(AdjustRunningEzConfig,
            (e, o) => { },
            i18nStrings["lblDisablingTempComp"]);
    }

    private object AdjustRunningEzConfig(ITaskInfo t)
    {
        // Read once so the same device is received from and sent to, even if CalibratableDevice
        // changes while the task runs.
        var device = CalibratableDevice;
        var ez1000Device = device as IConfigurableDevice;
        if (ez1000Device is null)
        {
            return null;
        }

        IDeviceConfig recvConfig;
        try
        {
            // Fetches the configuration from the device instead of using RunningConfigGen, so the
            // edit starts from what the device currently holds.
            recvConfig = ez1000Device.RecvConfig();
        }
        catch (Exception e)
        {
            Log.Error("Failed to receive configuration to disable temperature compensation values", e);
            // Message display is posted to the GUI thread through DoInGUIASync.
            UiTaskHandler.DoInGUIASync((() =>
            {
                _msgProvider.Value.ShowMsg(ez1000Device.DisplayName,
                    i18nStrings["lblDisablingTempCompFailed"] as string,
                    ErrorLevelEnum.Error);
            }));
            return null;
        }

        var speedyConfig = recvConfig as AbstractSpeedyConfig;
        // Checked again on the fresh configuration; if it no longer qualifies, nothing is sent and
        // no message is shown.
        if (speedyConfig is null ||
            !SensorTempCompBugHelper.IsConfigWithAffectedSensorAndEnabledTempComp(speedyConfig.BSon))
        {
            return null;
        }

        Log.Warn($"Received configuration from EZ 1000 before change:\n{speedyConfig.BSon.GetContentAsString()}");

        // Both edits change the same in-memory BSON, so one send carries them together.
        AdjustTempCompSens(speedyConfig);
        AdjustDeviceInfo(speedyConfig);

        try
        {
            device.SendConfig(speedyConfig, false);
            Log.Warn($"Configuration that has been sent after the change:\n{speedyConfig.BSon.GetContentAsString()}");
        }
        catch (Exception e)
        {
            Log.Error("Failed to send configuration with disabled temperature compensation values", e);
            UiTaskHandler.DoInGUIASync((() =>
            {
                _msgProvider.Value.ShowMsg(ez1000Device.DisplayName,
                    i18nStrings["lblDisablingTempCompFailed"] as string,
                    ErrorLevelEnum.Error);
            }));
            return null;
        }

        UiTaskHandler.DoInGUIASync((() =>
        {
            _msgProvider.Value.ShowMsg(ez1000Device.DisplayName,
                i18nStrings["lblDisablingTempCompSuccess"] as string,
                ErrorLevelEnum.Info, 20);
        }));
        // Re-evaluates CanExecute so the button can reflect the changed running configuration.
        cmd?.RaiseCanExecuteChanged();

        // The return value is unused by the queued task, so every path returns null.
        return null;
    }

    private static void AdjustTempCompSens(AbstractSpeedyConfig speedyConfig)
    {
        // Sets four keys per group, with the index running 0 to 3 because ++i increments before
        // formatting: AG.0 gets 1.0, and AG.1 to AG.3, AO.0 to AO.3 and AS.0 to AS.3 get 0.0,
        // eleven zeros in all.
        var prefix = "Settings.Debug.TempCompSens.AG.";
        var i = 0;
        speedyConfig.BSon.SetElement($"{prefix}{i}", 1.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);

        prefix = "Settings.Debug.TempCompSens.AO.";
        i = 0;
        speedyConfig.BSon.SetElement($"{prefix}{i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);

        prefix = "Settings.Debug.TempCompSens.AS.";
        i = 0;
        speedyConfig.BSon.SetElement($"{prefix}{i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
        speedyConfig.BSon.SetElement($"{prefix}{++i}", 0.0f);
    }

    private static void AdjustDeviceInfo(AbstractSpeedyConfig speedyConfig)
    {
        var prefix = "DeviceInfo";
        // Records who made the change, using the current user's NamesOnly value.
        var userName =
            ServiceLocator.Current.GetInstance<ICurrentUser>().NamesOnly;
        speedyConfig.BSon.SetElement($"{prefix}.UserLastChange",
            userName);
        // ToFileTimeUtc stores the change time as a long count of 100-nanosecond intervals, the
        // Windows file time format.
        speedyConfig.BSon.SetElement($"{prefix}.DateLastChange",
            DateTime.UtcNow.ToFileTimeUtc());

        var myAssemblyInfo =
            new CommonUIInterface.Properties.MyAssemblyInfo();
        // Stamps the configuration with the InformationalVersion from the CommonUIInterface
        // assembly info.
        speedyConfig.BSon.SetElement($"{prefix}.ConfigurationVersion",
            myAssemblyInfo.InformationalVersion);
    }

    private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()
        .DeclaringType);
}
