namespace SpeedyConverterModule.Profile
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using BsonParser;
    using SpeedyBaseInterface.Linearization;
    using CommonAdministrativeInterface.Reporting;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using CommonDeviceInterface.Device;
    using CommonDeviceInterface.Profile;
    using CommonServiceLocator;
    using CommonUIInterface.BusyIndicator;
    using CommonUIInterface.Extensions;
    using CommonUIInterface.Parameter;
    using CommonUIInterfaces.UiMessages;
    using CommonUIInterface.AppHandling;
    using GenericUIModule.Views;
    using log4net;
    using Prism.Commands;
    using Prism.Events;
    using SpeedyBaseInterface.Configuration;
    using global::SpeedyConverterModule.Profile.CalibrationMethods;
    using CommonDeviceInterface;
    using UiTaskHandler = CommonUIInterface.UiTaskHandler;

    [I18NAttribute("SpeedyConverterModule")]
    public class MultipointCalibrationViewModel : AbstractLinearizationViewModel
    {
        public static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static readonly ILog LogRaw = LogManager.GetLogger("MultipointRawData");

        private static readonly string PATH_TO_CALUGLSENSGAIN = "Settings.UI.CalUglSensGain";

        private static readonly string PATH_TO_CALUGLSENSOFFSET = "Settings.UI.CalUglSensOffset";

        private static readonly string PATH_TO_CALUGLCABLEGAIN = "Settings.UI.CalUglCableGain";

        private static readonly string PATH_TO_CALFSENSCABLEOFFSET = "Settings.UI.CalFSensCableOffset";

        private static readonly string PATH_TO_CALFSENSOFFSET = "Settings.UI.CalFSensOffset";

        private static readonly string PREFIX_CONFIGRESTORE = "Settings.ConfigRestore";

        private const float ADJUSTMENT_LOWER_LIMIT = -19.0f;

        private const float ADJUSTMENT_UPPER_LIMIT = -17.0f;

        /// <summary>
        /// The target output in volts. Gain adjustments aim for the middle of the -19 to -17 band.
        /// </summary>
        public const float ADJUSTMENT_TARGET = -18.0f; //Gain value adjustment will aim for this

        /// <summary>
        /// The half-width of the accepted temperature window around DesiredTemperature.
        /// </summary>
        private const float ADJUSTMENT_FSENS_DIFF = 5.0f;

        /// <summary>
        /// The upper limit for one stability wait, in milliseconds.
        /// </summary>
        private const int ADJUSTMENT_MAX_WAITTIME = 30000; //ms


        private readonly ResourceDictionary strings;

        private readonly IBusyIndicator _busyIndicator;

        private bool _hasChanges;

        private AbstractMultiPointCalibrationMethod _calibrationMethod;

        private SpeedyDevice SpeedyDevice;

        TimeSpan oldTs = new TimeSpan(DateTime.Now.Ticks);

        public GradientList Gradients { get; set; } = new GradientList();
        List<MinMaxValues> allMinMaxValues = new List<MinMaxValues>();

        public MultipointCalibrationViewModel(int channelNumber, ChannelEnum measureChannel, int maxNumberOfPoints)
            : base(channelNumber, measureChannel, maxNumberOfPoints)
        {
            base.ModuleKey = "SpeedyConverterModule";

            InitChangeDetector();
            strings = _i18nManager.GetResourceDictionary(ModuleKey);

            _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
            _msgProvider = ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>();

            // Tracks developer mode for the whole lifetime of this view model.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
        }

        private void OnDeveloperModeChanged(bool active)
        {
            DevModeActive = active;
        }

        public bool DevModeActive { get; private set; }

        protected void InitChangeDetector()
        {
            // Only the Points collection counts towards unsaved changes here.
            var cDetector = new ChangeDetector<MultipointCalibrationViewModel>(this) { SetHasChanges = (x) => HasChanges = x };
            cDetector.Add(x => x.Points);
            cDetector.SetOriginals();
        }

        public override bool HasChanges
        {
            // Changes in this view or in the base class both count.
            get => _hasChanges || base.HasChanges;
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        public override void InitPoints()
        {
            // Runs synchronously on the UI thread because Points is bound to the view. Without a
            // calibration method the base defaults are used. A null default list leaves Points
            // empty.
            UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
            {
                if (CalibrationMethod == null)
                {
                    base.InitPoints();
                    return;
                }

                Points.Clear();

                var defaultPoints = CalibrationMethod.GetDefaultPoints();
                if (defaultPoints != null)
                {
                    foreach (var point in defaultPoints)
                        Points.Add(point);
                }
            }, false);
        }

        public AbstractMultiPointCalibrationMethod CalibrationMethod
        {
            get
            {
                return _calibrationMethod;
            }
            set
            {
                _calibrationMethod = value;

                // Setting a method replaces the points with that method's defaults. Setting null
                // keeps the current points.
                if (_calibrationMethod != null)
                {
                    InitPoints();
                }
            }
        }

        public override AbstractConfigProfile Profile
        {
            get => base.Profile;
            set
            {
                base.Profile = value;

                if (value != null)
                {
                    SetSpeedy();
                }
            }
        }

        public AbstractSpeedyConfigProfile SpeedyProfile => base.Profile as AbstractSpeedyConfigProfile;

        private void SetSpeedy()
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);

            // Unregister from the old device before replacing it, so a previous device no longer
            // updates this view model.
            UnregisterSpeedyPropertyChanges();
            SpeedyDevice = Profile.EditorDeviceContext as SpeedyDevice;

            RegisterSpeedyPropertyChanges();
            InitUglValues();

            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }

        private void RegisterSpeedyPropertyChanges()
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);

            if (SpeedyDevice != null)
            {
                PropertyChangedEventManager.AddHandler(SpeedyDevice, SpeedyDevice_PropertyChanged, "");
            }

            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }

        private void UnregisterSpeedyPropertyChanges()
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
            
            if (SpeedyDevice != null)
            {
                PropertyChangedEventManager.RemoveHandler(SpeedyDevice, SpeedyDevice_PropertyChanged, "");
            }

            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
        }

        private void SpeedyDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the calibration properties refresh the displayed gain and offset values.
            if ("CalUglCalcGain".Equals(e.PropertyName) ||
                "CalUglCalcOffset".Equals(e.PropertyName) ||
                "CalUglSensGain".Equals(e.PropertyName) ||
                "CalUglSensOffset".Equals(e.PropertyName) ||
                "CalFSensOffset".Equals(e.PropertyName) ||
                "CalUglCableGain".Equals(e.PropertyName) ||
                "CalFSensCableOffset".Equals(e.PropertyName))
            {
                InitUglValues();
            }
        }

        private void InitUglValues()
        {
            if (SpeedyDevice != null &&
                SpeedyDevice.BsonConfigRoot != null)
            {
                float calUglCalcGain = 1.0f;
                float calUglCalcOffset = 0.0f;

                // Only CalState 1, 2 and 4 fold the calculated gain and offset into the displayed
                // values. Any other state shows the raw sensor values. A sensor gain of 1.02 and a
                // calculated gain of 0.98 display as 0.9996.
                if (SpeedyDevice.CalState == 2 || SpeedyDevice.CalState == 1 ||
                    SpeedyDevice.CalState == 4)
                {
                    calUglCalcGain = SpeedyDevice.CalUglCalcGain;
                    calUglCalcOffset = SpeedyDevice.CalUglCalcOffset;
                }

                CalUglSensGain = SpeedyDevice.CalUglSensGain * calUglCalcGain;
                CalUglSensOffset = SpeedyDevice.CalUglSensOffset + calUglCalcOffset;
                CalFSensOffset = SpeedyDevice.CalFSensOffset;
                CalUglCableGain = SpeedyDevice.CalUglCableGain;
                CalFSensCableOffset = SpeedyDevice.CalFSensCableOffset;
            }
        }

        public int MaxNumberOfPoints => _maxNumberOfPoints;

        /// <summary>
        /// Voltage can be applied only while the device is measuring, no adjustment is showing
        /// progress, and the point is line 1 or line 1 has already converged. A null point has no
        /// LineNumber and fails the check.
        /// </summary>
        protected override bool CanApplyVoltage(LinearizationPoint point)
        {
            if (SpeedyDevice != null)
            {
                bool onlineCheck = (SpeedyDevice.OnlineState == OnlineStateEnum.MeasureLine ||
                    SpeedyDevice.OnlineState == OnlineStateEnum.TakeMeasure);

                bool pPointCheck = (point?.LineNumber == 1 || (point?.LineNumber > 1 && Point1Measured));

                bool progressCheck = (!ShowProgress);

                return onlineCheck && pPointCheck && progressCheck;
            }

            return false;
        }

        protected override void ApplyVoltage(LinearizationPoint point)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);

            try
            {
                // Stop reacting to device property changes while the adjustment is being set up.
                // This keeps InitUglValues from overwriting the displayed values mid-change.
                UnregisterSpeedyPropertyChanges();
                Mouse.OverrideCursor = Cursors.Wait;
                /**
                 * Auto adjust UglSensGain with line #1.
                 */

                if (SpeedyDevice != null)
                {
                    // A configuration with errors is never sent. The user is warned and nothing is
                    // queued.
                    if (Profile.CheckLevel == CheckLevel.Error)
                    {
                        Mouse.OverrideCursor = null;

                        string outputString2 = PropertyHelper.GetLocalizedString("msgPleaseCorrectErrors", ModuleKey);
                        var res = UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
                                    _msgProvider.ShowModalMsg(PropertyHelper.GetLocalizedString("lblErrorsInConfiguration", ModuleKey),
                                    outputString2, ButtonSetEnum.Ok, ErrorLevelEnum.Warning), false);

                        if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);

                        return;
                    }
                   
                    float currentVoltage = GetCurrentVoltage();

                    UiTaskHandler.UiTaskHandler.DoInGUIASync(() =>
                    {
                        ShowProgress = true;
                        ResultOK = false;
                    });

                    // Line 1 runs the full gain adjustment, then the temperature offset adjustment
                    // if needed. Other lines just record the settled output voltage.
                    if (point.LineNumber == (int)LinePointEnum.LineOne)
                    {
                        // Cleared before the run, so later lines stay locked if anything fails.
                        Point1Measured = false;

                        AdjustmentResult result = new AdjustmentResult(currentVoltage, VoltageResult.UNDEFINED, point);

                        // The min/max history belongs to a single run.
                        allMinMaxValues.Clear();

                        Func<ITaskInfo, AdjustmentResult> func = (t) =>
                        {
                            try
                            {
                                result.CurrentVoltageValue = AutoAdjustVoltage();

                                // The temperature offset step reads DesiredTemperature, so a
                                // calibration method must be present first. It falls back to the
                                // profile's multipoint method.
                                if (NeedsTempComp)
                                {
                                    if (CalibrationMethod == null)
                                    {
                                        _calibrationMethod = SpeedyProfile.CalibrationViewModel.MultipointCalibrationMethod;
                                    }

                                    // now adjust fSensOffset for tempComp
                                    result.CurrentVoltageValue = AutoAdjustCalFSensOffset();
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure is reported through the result rather than an
                                // exception, so the callback sees FAILED and restores the voltage
                                // that was measured before the run.
                                result.Result = VoltageResult.FAILED;
                                result.CurrentVoltageValue = currentVoltage;

                                Log.Error(ex, ex);
                            }

                            ShowProgress = false;

                            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);

                            return result;
                        };

                        _busyIndicator.QueueBusyTask(func, AutoAdjustVoltageCallback, "Adjust Voltage", false);
                    }
                    else
                    {
                        point.Voltage = currentVoltage;

                        try
                        {
                            float resultFloat = float.NaN;

                            Func<ITaskInfo, float> setVoltageTask = (t) =>
                            {
                                resultFloat = WaitForStableVoltage(point.Voltage, AdjustmentType.UNDEFINED);
                                ShowProgress = false;
                                ResultOK = true;

                                return resultFloat;
                            };

                            _busyIndicator.QueueBusyTask(setVoltageTask, (e, resultValue) =>
                            {
                                Mouse.OverrideCursor = null;

                                point.Voltage = resultValue;

                                SetProgress(AdjustmentType.UNDEFINED, AdjustmentStep.FINISHED, 100, string.Format(strings["lblAdjustGainFinished_X"] as string, resultValue));
                                // Keeps the finished message visible for 2 s.
                                System.Threading.Thread.Sleep(2000);
                            }, "Adjust Voltage", false);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }

            }
            finally
            {
                RegisterSpeedyPropertyChanges();

                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Progress is the type base plus the step base plus the increment. GAIN adds 50, and
        /// FSENSOFFSET and UNDEFINED add 0. The steps add 5, 10, 15, 20 or 50. GAIN +
        /// SENDANDRECEIVE + 1 gives 66. FINISHED with an increment of 100 gives 150, which Progress
        /// clamps to 100.
        /// </summary>
        private void SetProgress(AdjustmentType type, AdjustmentStep step, int increment, string msg)
        {
            int progTypeMul = 0;
            int progStepMul = 0;

            switch (type)
            {
                case AdjustmentType.GAIN:
                    progTypeMul = 50;
                    break;
                case AdjustmentType.FSENSOFFSET:
                    progTypeMul = 0;
                    break;
                case AdjustmentType.UNDEFINED:
                default:
                    progTypeMul = 0;
                    break;
            }

            switch (step)
            {
                case AdjustmentStep.INIT:
                    progStepMul = 5;
                    break;

                case AdjustmentStep.ADJUST:
                    progStepMul = 10;
                    break;

                case AdjustmentStep.SENDANDRECEIVE:
                    progStepMul = 15;
                    break;

                case AdjustmentStep.WAIT:
                    progStepMul = 20;
                    break;

                case AdjustmentStep.FINISHED:
                    progStepMul = 50;
                    break;
            }

            Progress = progTypeMul + progStepMul + increment;
            ProgressMsg = msg;
        }

        private int _progress = 0;
        public int Progress
        {
            get => _progress;
            set
            {
                // Progress only moves forward, so a smaller value is ignored. Zero always resets
                // it. Values over 100 are stored as 100.
                if (value == 0 || value > _progress)
                {
                    _progress = value > 100 ? 100 : value;
                    RaisePropertyChanged(nameof(Progress));
                }
            }
        }

        private string _progressMsg;
        public string ProgressMsg
        {
            get => _progressMsg;
            set
            {
                _progressMsg = value;
                RaisePropertyChanged(nameof(ProgressMsg));
            }
        }

        private bool _showProgress = false;
        public bool ShowProgress
        {
            get => _showProgress;
            set
            {
                // Turning progress on from off restarts the bar at 0. Otherwise the forward-only
                // rule would keep the last run's value.
                if (value && !_showProgress)
                {
                    Progress = 0;
                }
                _showProgress = value;
                RaisePropertyChanged(nameof(ShowProgress));
            }
        }

        private float AutoAdjustCalFSensOffset()
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);

            int retries = 10;
            int retry = retries;

            if (SpeedyDevice != null)
            {

                AbstractSpeedyConfig config = SpeedyDevice.RunningConfig;

                float currentTSens = GetCurrentTSens();

                if (Log.IsDebugEnabled) Log.DebugFormat("currentTSens: {0}, start loop...", currentTSens);

                // Let the output settle once before the first TSens decision. The result is
                // returned if TSens is already inside the window.
                float voltage = WaitForStableVoltage(0.0f, AdjustmentType.FSENSOFFSET);
               
                // The loop runs while TSens lies outside DesiredTemperature ± 5. A desired value
                // of 20 accepts 15 to 25. It makes at most 10 offset corrections.
                while ((currentTSens < (CalibrationMethod.DesiredTemperature - ADJUSTMENT_FSENS_DIFF) ||
                    currentTSens > (CalibrationMethod.DesiredTemperature + ADJUSTMENT_FSENS_DIFF)) && retry > 0)
                {
                    retry--;

                    SetProgress(AdjustmentType.FSENSOFFSET, AdjustmentStep.ADJUST, 1, strings["lblAdjustTemperature"] as string);

                    AdjustCalFSensOffset(config);
                    float outString = config.BSon.GetElementValue<float>(PATH_TO_CALFSENSOFFSET);

                    SetProgress(AdjustmentType.FSENSOFFSET, AdjustmentStep.SENDANDRECEIVE, 1, strings["lblSendAndReceive"] as string);

                    if (Log.IsDebugEnabled) Log.DebugFormat("send a new config with FSensOffset: {0}", outString);
                    SendAndReceiveConfig(config);

                    outString = config.BSon.GetElementValue<float>(PATH_TO_CALFSENSOFFSET);
                    this.CalFSensOffset = SpeedyDevice.CalFSensOffset;

                    if (Log.IsDebugEnabled) Log.DebugFormat("received a config with CalFSensOffset: {0}, from SpeedyDevice:  CalFSensOffset: {1}", outString, CalFSensOffset);

                    voltage = GetCurrentVoltage();

                    try
                    {
                        SetProgress(AdjustmentType.FSENSOFFSET, AdjustmentStep.WAIT, 1, string.Format(strings["lblAdjusting_X"] as string, voltage));
                        voltage = WaitForStableVoltage(voltage, AdjustmentType.FSENSOFFSET);
                    }
                    catch (Exception ex)
                    {
                        Point1Measured = false;
                        throw ex;
                    }

                    currentTSens = GetCurrentTSens();

                    if (Log.IsDebugEnabled) Log.DebugFormat("new currentTSens: {0}, lower limit: {2}, upper limit: {3}, left retries: {1}, ",
                        currentTSens, retry, (CalibrationMethod.DesiredTemperature - ADJUSTMENT_FSENS_DIFF), (CalibrationMethod.DesiredTemperature + ADJUSTMENT_FSENS_DIFF));
                }

                // Retries are used up. The call still fails only if the last reading is outside
                // the window, so a success on the tenth try is kept.
                if (retry <= 0)
                {
                    //throw exception if cooled box temperature is very different from cooling device temperature
                    //works both ways (heating and cooling)

                    if (currentTSens < (CalibrationMethod.DesiredTemperature - ADJUSTMENT_FSENS_DIFF) || currentTSens > (CalibrationMethod.DesiredTemperature + ADJUSTMENT_FSENS_DIFF))
                    {
                        SetProgress(AdjustmentType.FSENSOFFSET, AdjustmentStep.FINISHED, 0, string.Format(strings["lblAdjustTemperatureFailed_X"] as string, retries - retry));
                        // Hold the failure message on screen for 10 s before throwing. This runs
                        // on the busy task, not on the UI thread.
                        System.Threading.Thread.Sleep(10000);

                        if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);

                        throw new Exception(string.Format(strings["lblAdjustTemperatureFailed_X"] as string, retries - retry));
                    }
                }

                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}: OK! (retries left: {1})", MethodBase.GetCurrentMethod().Name, retry);

                return voltage;
            }

            // Reached only when there is no device, and it reports the failure with zero retries
            // used.
            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);

            throw new Exception(string.Format(strings["lblAdjustTemperatureFailed_X"] as string, retries - retry));
        }



        /// <summary>
        /// Blocks the calling thread, so it must not run on the UI thread. Without temperature
        /// compensation it simply waits 1 s. With it, it samples until the readings are steady or
        /// 30 s have passed. A timeout is only logged, and the current reading is returned either
        /// way.
        /// </summary>
        private float WaitForStableVoltage(float currentVoltage, AdjustmentType adjType)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(currentVoltage: {1})", MethodBase.GetCurrentMethod().Name, currentVoltage);

            AutoResetEvent resetEvent = new AutoResetEvent(false);

            if (NeedsTempComp)
            {
                // The gradient history is per wait, so a previous run's samples cannot satisfy the
                // stability check.
                Gradients.Clear();

                WaitForVoltageObject waitObject = new WaitForVoltageObject
                {
                    StopTimerResetEvent = resetEvent,
                    AdjustmentType = adjType
                };

                // The time origin for the sample timestamps that SaveVoltage stores in Gradients.
                oldTs = new TimeSpan(DateTime.Now.Ticks);
                Timer stopTimer = null;

                //wait for a constant voltage
                stopTimer = new Timer(SaveVoltage, waitObject, 500, 750);

                try
                {
                    if (resetEvent.WaitOne(ADJUSTMENT_MAX_WAITTIME))
                    {
                        if (Log.IsDebugEnabled) Log.Debug("OK: got a smoothened voltage value!");
                    }
                    else
                    {
                        if (Log.IsDebugEnabled) Log.Debug("FAILED: wait for smoothened voltage value timed out!");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    try
                    {
                        stopTimer.Dispose();
                        resetEvent.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex);
                    }
                }
            }
            else
            {
                resetEvent.WaitOne(1000, false);
            }

            currentVoltage = GetCurrentVoltage();
            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(currentVoltage: {1})", MethodBase.GetCurrentMethod().Name, currentVoltage);

            return currentVoltage;
        }

        /// <summary>
        /// Timer callback on a pool thread. Samples are inserted at index 0, newest first, each
        /// with its elapsed milliseconds since oldTs. The wait is released once
        /// GetLastDiffYBelowLimit(3, 0.010) holds for the gradient list.
        /// </summary>
        private void SaveVoltage(object state)
        {
            float voltage = GetCurrentVoltage();
            float tsens = GetCurrentTSens();

            WaitForVoltageObject waitObject = (WaitForVoltageObject)state;

            SetProgress(waitObject.AdjustmentType, AdjustmentStep.WAIT, 1, string.Format(strings["lblAdjusting_X"] as string, voltage));

            var newTs = new TimeSpan(DateTime.Now.Ticks);

            Gradients.Insert(0, new GradientValues((float)(newTs.TotalMilliseconds - oldTs.TotalMilliseconds), voltage));

            if (Gradients.GetLastDiffYBelowLimit(3, 0.010f))
            {
                try
                {
                    // The event may already be disposed if the wait has timed out. The exception
                    // is logged, not rethrown, so that the timer thread survives.
                    waitObject.StopTimerResetEvent.Set();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }

        private float AutoAdjustVoltage()
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);

            /**
             * 1. DAC output before amp
             * 2. uglCal_target: convert 18000 mV to ADC value (uint bit)
             * 3. Create two points for each side of uglCal_target within adv_lin.
             *    If not possible use point min or point max, which is most outside uglCal_target
             * 4. Input value of both points: such as input=-7mm and input=-35mm
             */

            var uOutOffset = ((AbstractDac)SpeedyProfile.GetBaseDacValues()).UOutOffset;
            if (Log.IsDebugEnabled) Log.DebugFormat("uOutOffset={0}", uOutOffset);

            // The constants are used as given. The result is the calibration output target, about
            // 18000 mV, corrected by the DAC's output offset.
            var uglCalOut = (47185.918f - uOutOffset) * 0.38146973f; //~18000 mV
            if (Log.IsDebugEnabled) Log.DebugFormat("uglCalOut={0}", uglCalOut);

            LinearizationInputEntry linInput = SpeedyProfile.GetLinearizationInput();
            LinearizationOutputEntry linOutput = SpeedyProfile.GetLinearizationOutput();
            OuputSensitivitySelect outputType = SpeedyProfile.MeasurementViewModel.OutputType;

            // The result must hold two points, one on each side of the target where possible,
            // because ElementAt(0) and ElementAt(1) are read below. A null result or a missing
            // device aborts before any config is touched.
            var twoPoints = AbstractSpeedyConfigProfile.GetLinPointsAroundTargetVoltage(linInput, linOutput, outputType, (float)uglCalOut);
            if (twoPoints == null || SpeedyDevice == null)
                throw new Exception("Failed to initialize AutoAdjustVoltage.");

            SetProgress(AdjustmentType.GAIN, AdjustmentStep.ADJUST, 1, strings["lblAdjustGain"] as string);
            ushort uOut0 = twoPoints.ElementAt(0).Output;
            ushort uIn0 = twoPoints.ElementAt(0).Input;
            ushort uOut1 = twoPoints.ElementAt(1).Output;
            ushort uIn1 = twoPoints.ElementAt(1).Input;

            if (Log.IsDebugEnabled) Log.Debug($"uOut0={uOut0}  uIn0={uIn0}  uOut1={uOut1}  uIn1={uIn1}");

            // Linear interpolation of the input value at the target output between the two
            // linearization points. For example, points (in 200, out 1000) and (in 400, out 2000)
            // give 200 + (1500 - 1000) * 200 / 1000 = 300 for a target of 1500. Two points with
            // equal outputs would divide by zero.
            var uIn_target = uIn0 + ((uglCalOut - uOut0) * (uIn1 - uIn0) / (uOut1 - uOut0));
            // The interpolated input is scaled by the given factor into the same units as the
            // device's UglCal.
            var newUglCalValue = uIn_target * 2.62144f;

            if (Log.IsDebugEnabled) Log.DebugFormat("uglCal_In_Target={0}", newUglCalValue);

            
            var deltaGain_Target = 0.001f;

            if (Log.IsDebugEnabled) Log.DebugFormat("deltaGain_Target={0}", deltaGain_Target);

            // All gain changes are made on the running config after the calibration settings have
            // been copied in. SelectedCalibration is set to 1 on every send path in this class.
            var config = (AbstractSpeedyConfig) SpeedyDevice.RunningConfig;
            SpeedyDevice.CopyCalibrationSettings(config, SpeedyProfile.GetBaseDacValues());
            config.BSon.SetElement(PREFIX_CONFIGRESTORE + ".SelectedCalibration", 1);

            var calUglCalcGain = GetCurrentCalUglCalcGain();
            var getUglSensGain = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLSENSGAIN, 1.0f);

            // Choosing the starting gain: if both gains are 1.0 it starts at 1.0. If only the
            // sensor gain is still 1.0, it starts from the calculated gain. Otherwise it keeps the
            // sensor gain already in the config.
            var sensGain_Prev = calUglCalcGain == 1.0f && getUglSensGain == 1.0f ? 1.0f :
                                getUglSensGain == 1.0f && calUglCalcGain != 1.0f ? calUglCalcGain :
                                /*    else   */     getUglSensGain;

            if (Log.IsDebugEnabled) Log.DebugFormat("sensGain_Prev={0}", sensGain_Prev);
            //if the gain value is out of range try with the 1.0f gain value
            if (sensGain_Prev > 1.25 || sensGain_Prev < 0.75 || float.IsNaN(sensGain_Prev))
            {
                sensGain_Prev = 1.0f;
                if (Log.IsDebugEnabled) Log.Debug("Gain was not in range (0.75 to 1.25). Resetting gain to 1.0");

                config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, sensGain_Prev);
                if (Log.IsDebugEnabled) Log.Debug("Before sending configuration");

                SendAndReceiveConfig(config);//1st

                if (Log.IsDebugEnabled) Log.Debug("After sending configuration. Waiting for stable voltage");

                WaitForStableVoltage(GetCurrentVoltage(), AdjustmentType.GAIN);
            }

            int uglCal_Current = SpeedyDevice.UglCal;

            int uglCal_Prev = uglCal_Current; 

            if (Log.IsDebugEnabled) Log.Debug($"uglCal_Current=uglCal_Prev={uglCal_Current}");

            int maxTries = 20;
            int retries = maxTries; 

            // The loop runs until UglCal lies within ±UglCalDelta of the interpolated target, with
            // at most 20 tries. Each try costs a send, a fixed 2 s wait and a stability wait.
            while ((uglCal_Current > (newUglCalValue + UglCalDelta) ||
                    uglCal_Current < (newUglCalValue - UglCalDelta)) && retries > 0)
            {
                retries--;

                if (Log.IsDebugEnabled) Log.DebugFormat("\n\nTry number {0}", maxTries - retries);
                if (Log.IsDebugEnabled) Log.DebugFormat("uglCal_Prev={0}", uglCal_Prev);
                if (Log.IsDebugEnabled) Log.DebugFormat("sensGain_Prev={0}", sensGain_Prev);

                // On the first try this adds the fixed probe step of 0.001. Afterwards it adds the
                // secant step computed at the end of the previous try.
                float sensGain_New = sensGain_Prev + deltaGain_Target;

                // The same 0.75 to 1.25 band as the start check. Leaving it here aborts the whole
                // adjustment and clears Point1Measured, instead of resetting.
                if (sensGain_New > 1.25 || sensGain_New < 0.75 || float.IsNaN(sensGain_New))
                {
                    Point1Measured = false;
                    throw new Exception("Something went wrong during Multipoint calibration. Gain went out of range");
                }

                if (Log.IsDebugEnabled) Log.DebugFormat("gain_New={0}", sensGain_New);
                config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, sensGain_New);

                if (Log.IsDebugEnabled)
                {
                    var calUglSensGain = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLSENSGAIN, 1.0f);
                    var calUglSensOffset = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLSENSOFFSET, 0.0f);
                    var calUglCableGain = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLCABLEGAIN, 1.0f);
                    var calFSensCableOffset = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALFSENSCABLEOFFSET, 0.0f);

                    Log.DebugFormat("Send a new config with CalUglSensGain: {0}, CalUglSensOffset: {1}, CableGain: {2}, CalFSensCableOffset: {3}",
                        calUglSensGain, calUglSensOffset, calUglCableGain, calFSensCableOffset);

                    if (Log.IsDebugEnabled) Log.DebugFormat("send a new config with CalUglSensGain: {0}, CalUglSensOffset: {1}, CableGain: {2}, CalFSensCableOffset: {3}",
                        calUglSensGain, calUglSensOffset, calUglCableGain, calFSensCableOffset);
                }

                SetProgress(AdjustmentType.GAIN, AdjustmentStep.SENDANDRECEIVE, 1, strings["lblSendAndReceive"] as string);

                if (Log.IsDebugEnabled) Log.Debug("Before sending configuration");

                SendAndReceiveConfig(config);
                if (Log.IsDebugEnabled) Log.Debug("After sending configuration. Waiting for stable voltage");

                SetProgress(AdjustmentType.GAIN, AdjustmentStep.ADJUST, 1, strings["lblAdjustGain"] as string);
                WaitForStableVoltage(GetCurrentVoltage(), AdjustmentType.GAIN);

                if (Log.IsDebugEnabled)
                {
                    float calUglSensGain = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLSENSGAIN, 1.0f);
                    float calUglSensOffset = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLSENSOFFSET, 0.0f);
                    float calUglCableGain = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLCABLEGAIN, 1.0f);
                    float calFSensCableOffset = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALFSENSCABLEOFFSET, 0.0f);

                    Log.DebugFormat("Received a config with CalUglSensGain: {0}, CalUglSensOffset: {1}, CableGain: {2}, CalFSensCableOffset: {3}, " +
                        "from SpeedyDevice:  CalUglSensGain: {4}, CalUglSensOffset: {5}, CableGain: {6}, CalFSensCableOffset: {7}",
                        calUglSensGain, calUglSensOffset, calUglCableGain, calFSensCableOffset,
                        CalUglSensGain, CalUglSensOffset, CalUglCableGain, CalFSensCableOffset);

                    if (Log.IsDebugEnabled) Log.DebugFormat("After sending config received a config with CalUglSensGain: {0}, CalUglSensOffset: {1}, " +
                            "CableGain: {2}, CalFSensCableOffset: {3}, from SpeedyDevice:  CalUglSensGain: {4}, CalUglSensOffset: {5}, " +
                            "CableGain: {6}, CalFSensCableOffset: {7}",
                            calUglSensGain, calUglSensOffset, calUglCableGain, calFSensCableOffset,
                            CalUglSensGain, CalUglSensOffset, CalUglCableGain, CalFSensCableOffset);
                }

                CalUglSensGain = SpeedyDevice.CalUglSensGain; //to show it in Advanced settings window, in case the user is watching
                CalUglSensOffset = SpeedyDevice.CalUglSensOffset; //to show it in Advanced settings window, in case the user is watching
                CalUglCableGain = SpeedyDevice.CalUglCableGain; //to show it in Advanced settings window, in case the user is watching
                CalFSensCableOffset = SpeedyDevice.CalFSensCableOffset; //to show it in Advanced settings window, in case the user is watching

                uglCal_Current = SpeedyDevice.UglCal;
                if (Log.IsDebugEnabled) Log.DebugFormat("uglCal_Current={0}", uglCal_Current);

                // This is the divisor of the secant step below. An unchanged UglCal would divide
                // by zero, so it aborts instead of producing an infinite or NaN gain.
                float deltaUgl = uglCal_Current - uglCal_Prev;
                if (deltaUgl == 0)
                    throw new Exception("deltaUgl is 0.");
                if (Log.IsDebugEnabled) Log.DebugFormat("deltaUgl={0}", deltaUgl);

                float deltaUgl_Target = (float)(newUglCalValue - uglCal_Current);
                if (Log.IsDebugEnabled) Log.DebugFormat("deltaUgl_Target={0}", deltaUgl_Target);

                float deltaSensGain = sensGain_New - sensGain_Prev;
                if (Log.IsDebugEnabled) Log.DebugFormat("deltaSensGain={0}", deltaSensGain);

                // Secant step: scale the last gain change by the ratio of the UglCal distance
                // still to go to the UglCal change that step produced. If the gain moved from
                // 1.000 to 1.001 and UglCal rose by 20, with 100 still to go, the next step is
                // 0.001 * (100 / 20) = 0.005. An overshoot gives a negative ratio, so the step
                // reverses.
                deltaGain_Target = deltaSensGain * (deltaUgl_Target / deltaUgl);
                if (Log.IsDebugEnabled) Log.DebugFormat("deltaGain_Target={0}", deltaGain_Target);

                // Both "previous" values advance together. The next secant step then relates the
                // gain just sent to the UglCal it produced.
                uglCal_Prev = SpeedyDevice.UglCal;
                sensGain_Prev = sensGain_New;
            }

            // The loop ran out of tries without reaching the tolerance. Point1Measured is cleared
            // so that the later points stay blocked in CanApplyVoltage.
            if (retries <= 0)
            {
                Point1Measured = false;
                throw new Exception(string.Format(strings["lblAdjustGainFailed_X"] as string, maxTries - retries));
            }
  
            // The value passed in is only logged, as 18000 mV. The returned voltage is a fresh
            // reading taken after the wait.
            float newVoltage = WaitForStableVoltage(-ADJUSTMENT_TARGET * 1000 /* to mV */, AdjustmentType.GAIN);
            // Only a gain that converged unlocks the points after line 1.
            Point1Measured = true;

            if (Log.IsDebugEnabled) Log.Debug($"Found correct gain value {sensGain_Prev}. Used UglCal {uglCal_Current} and target UglCal was {newUglCalValue}");

            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");

            return newVoltage;
        }


        public int UglCalDelta
        {
            get
            {
                if (ParameterParser.FlagEnabled("UglCalDelta"))
                    return ParameterParser.GetParam<int>("UglCalDelta");
                else
                    return 30;
            }
        }

        /// <summary>
        /// Sends the config, then waits a fixed 2 s before reading the device config back.
        /// </summary>
        private void SendAndReceiveConfig(AbstractSpeedyConfig config)
        {
            if (Log.IsDebugEnabled) Log.Debug($">{MethodBase.GetCurrentMethod().Name}");

            SpeedyDevice.SendConfigFromWizzard(config);
            System.Threading.Thread.Sleep(2000); 
            config = SpeedyDevice.RecvConfig() as AbstractSpeedyConfig;

            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
        }

        public bool NeedsTempComp => SpeedyProfile.IsSensorWithTemperaturCompensation();

        /// <summary>
        /// Runs after the busy task. A thrown exception, a FAILED result and success all end by
        /// writing the result voltage into point 1. After a failure that is the voltage measured
        /// before the adjustment.
        /// </summary>
        private void AutoAdjustVoltageCallback(Exception e, AdjustmentResult res)
        {
            Mouse.OverrideCursor = null;

            if (e != null)
            {
                ResultOK = false;
                _msgProvider.ShowMsg(strings["msgAdjustmentFailed"] as string, ErrorLevelEnum.Error);

                Log.Error(e, e);
            }
            else if (res.Result == VoltageResult.FAILED)
            {
                ResultOK = false;
                _msgProvider.ShowMsg(strings["msgAdjustmentFailed"] as string, ErrorLevelEnum.Error);
            }
            else
            {
                ResultOK = true;

                SetProgress(AdjustmentType.UNDEFINED, AdjustmentStep.FINISHED, 100, string.Format(strings["lblAdjustGainFinished_X"] as string, res.CurrentVoltageValue));
                System.Threading.Thread.Sleep(2000);
            }
            res.Point1.Voltage = res.CurrentVoltageValue;
        }

        private bool _ResultOK = false;

        public bool ResultOK
        {
            get => _ResultOK;
            set
            {
                _ResultOK = value;
                RaisePropertyChanged(nameof(ResultOK));
            }
        }

        private void AdjustCalFSensOffset(AbstractSpeedyConfig config)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);

            float currentTSens = GetCurrentTSens();
            float desiredTemperature = CalibrationMethod.DesiredTemperature;
            int currentUglCal = GetCurrentUglCal();
            float currentFSensCal = GetCurrentFSensCal();

            TemperatureCompensationSensor tempComp = SpeedyProfile.GetTemperaturCompensationSensor();

            // Required FSens: DesiredTemperature times a fourth-order polynomial in UglCal (the m
            // coefficients), plus a second fourth-order polynomial (the n coefficients). UglCal is
            // read fresh, so this must run after the gain adjustment has settled.
            double requiredFSens = (desiredTemperature * ((tempComp.A0m * System.Math.Pow(currentUglCal, 4)) +
                                                      (tempComp.A1m * System.Math.Pow(currentUglCal, 3)) +
                                                      (tempComp.A2m * System.Math.Pow(currentUglCal, 2)) +
                                                      (tempComp.A3m * currentUglCal) + (tempComp.A4m)) +
                                          ((tempComp.A0n * System.Math.Pow(currentUglCal, 4)) +
                                                      (tempComp.A1n * System.Math.Pow(currentUglCal, 3)) +
                                                      (tempComp.A2n * System.Math.Pow(currentUglCal, 2)) +
                                                      (tempComp.A3n * currentUglCal) + (tempComp.A4n)));

            // The offset is corrected by the gap between the required and current FSens, added to
            // the offset already in the config. If FSens is 10 below the requirement and the
            // offset is 2, the new offset is 12.
            double requiredDelta = requiredFSens - currentFSensCal;

            float getFSensOffset = config.BSon.GetElementValue<float>(PATH_TO_CALFSENSOFFSET);
            requiredDelta += getFSensOffset;

            config.BSon.SetElement(PATH_TO_CALFSENSOFFSET, (float)requiredDelta);
            config.BSon.SetElement(PREFIX_CONFIGRESTORE + ".SelectedCalibration", 1);

            if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(TSensDesired: {1}, currentTSens: {2}, UglCal: {3}, currentFSensCal: {4}, FSensDesired: {5} --> CalFSensOffset: {6})",
                MethodBase.GetCurrentMethod().Name, desiredTemperature, currentTSens, currentUglCal, currentFSensCal, requiredFSens, requiredDelta);
        }

        private void AdjustUglSettings(AbstractSpeedyConfig config, float currentVoltage, float previousVoltage)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(currentVoltage: {1}, previousVoltage: {2})", MethodBase.GetCurrentMethod().Name, currentVoltage, previousVoltage);

            // Requires at least one entry in allMinMaxValues. Last() throws on an empty list.
            MinMaxValues lastMinMax = allMinMaxValues.Last();
            if (Log.IsDebugEnabled) Log.DebugFormat("vorher: MinMax count: {0}, lastMin: {1}, lastMax: {2}", allMinMaxValues.Count, allMinMaxValues.Last().Min, allMinMaxValues.Last().Max);

            float getGain = config.BSon.GetElementValueOrFallback<float>(PATH_TO_CALUGLSENSGAIN, 1.0f);

            // Positive when the voltage fell since the last step. Only changes of less than 0.25
            // in magnitude add the 0.05 slope shift.
            float voltageDelta = previousVoltage - currentVoltage;
            float voltageAbsoluteDelta = Math.Abs(voltageDelta);

            double sensGainFactor = 1.0f;
            double slopeFactor = 0.0f;

            if (voltageAbsoluteDelta > 0 && voltageAbsoluteDelta < 0.25)
            {
                slopeFactor = 0.05;
            }

            // Below -19 the range shrinks towards its lower half: the new maximum is the midpoint
            // of the last range, and the new gain is the centre of the new range. Above -17 the
            // lower bound is raised to the midpoint instead. Between the limits the gain is left
            // unchanged.
            if (currentVoltage < ADJUSTMENT_LOWER_LIMIT)
            {
                double newMin = (lastMinMax.Min) * sensGainFactor - slopeFactor;
                double newMax = (lastMinMax.Max + lastMinMax.Min) / 2;

                double newValue = ((newMax + newMin) / 2);

                if (Log.IsDebugEnabled) Log.DebugFormat("#{10:00}: currentVoltage: {0:00.000} < -19 V, previousVoltage: {6:00.000}, diff: {7:00.000}, absDiff: {8:00.000}, shift: +{9:0.00} lastMax: {1:0.00000}, lastMin: {2:0.00000}, newMax: {3:0.00000}, newMin: {4:0.00000} --> newGain: {5:0.00000}",
                    currentVoltage, lastMinMax.Max, lastMinMax.Min, newMax, newMin, newValue, previousVoltage, voltageDelta, voltageAbsoluteDelta, slopeFactor, allMinMaxValues.Count);

                if (LogRaw.IsDebugEnabled) LogRaw.DebugFormat("{0:00}\t{1:0.00000}\t{2:00.00000}\t{3:0.00000}\t{4:0.00000}\t{5:0.00}\t{6}",
                    allMinMaxValues.Count, getGain, currentVoltage, newMin, newMax, slopeFactor, "<");

                allMinMaxValues.Add(new MinMaxValues(newMin, newMax));
                
                config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, (float)newValue);
            }
            else if (currentVoltage > ADJUSTMENT_UPPER_LIMIT)
            {
                double newMin = (lastMinMax.Max + lastMinMax.Min) / 2;
                double newMax = lastMinMax.Max / sensGainFactor + slopeFactor;

                double newValue = ((newMax + newMin) / 2);

                if (Log.IsDebugEnabled) Log.DebugFormat("#{10:00}: currentVoltage: {0:00.000} > -17 V, previousVoltage: {6:00.000}, diff: {7:00.000}, absDiff: {8:00.000}, shift: -{9:0.00} lastMax: {1:0.00000}, lastMin: {2:0.00000}, newMax: {3:0.00000}, newMin: {4:0.00000} --> newGain: {5:0.00000}",
                    currentVoltage, lastMinMax.Max, lastMinMax.Min, newMax, newMin, newValue, previousVoltage, voltageDelta, voltageAbsoluteDelta, slopeFactor, allMinMaxValues.Count);

                if (LogRaw.IsDebugEnabled) LogRaw.DebugFormat("{0:00}\t{1:0.00000}\t{2:00.00000}\t{3:0.00000}\t{4:0.00000}\t{5:0.00}\t{6}",
                    allMinMaxValues.Count, getGain, currentVoltage, newMin, newMax, slopeFactor, ">");

                allMinMaxValues.Add(new MinMaxValues(newMin, newMax));
                
                config.BSon.SetElement(PATH_TO_CALUGLSENSGAIN, (float)newValue);
            }

            if (Log.IsDebugEnabled) Log.DebugFormat("MinMax count: {0}, lastMin: {1}, lastMax: {2}", allMinMaxValues.Count, allMinMaxValues.Last().Min, allMinMaxValues.Last().Max);

            config.BSon.SetElement(PREFIX_CONFIGRESTORE + ".SelectedCalibration", 1);

            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>
            {
                new I18nProfileConfigGroup(ModuleKey, ResKeyLinearizationName, x => new LinearizationViewSwappedAxes { DataContext = x }, this, null, GetReportItems)
                {
                    UiOrder = 100
                }
            };
        }
        public override String ResKeyLinearizationName
        {
            get
            {
                return "lblMultiPointCalibration";
            }
        }

        protected override void CurrentVoltageDc_Tick(object sender, EventArgs e)
        {
            try
            {
                if (SpeedyDevice != null)
                {
                    float value = GetCurrentVoltage();

                    // The value is written only when the reading changes by more than 0.001, but
                    // the command state is re-evaluated on every tick, because the device's online
                    // state may have changed.
                    if (FloatHelper.CompareAlmostEqual((float)CurrentVoltageValue, value, 0.001f))
                    {
                        ((DelegateCommandBase)ApplyVoltageCmd).RaiseCanExecuteChanged();
                    }
                    else
                    {
                        CurrentVoltageValue = value;
                        RaisePropertyChanged(nameof(CurrentVoltageValue));
                        ((DelegateCommandBase)ApplyVoltageCmd).RaiseCanExecuteChanged();
                    }
                }
            }
            catch
            {
                CurrentVoltageValue = double.NaN;
            }
        }

        private float GetCurrentVoltage()
        {
            BsonDocument bsonRoot = SpeedyDevice?.BsonRoot;

            if (bsonRoot != null)
            {
                // A missing element reads as 0 rather than throwing. Only a missing root throws.
                return bsonRoot.GetElementValueOrFallback<float>("Debug.RawUoutDac", 0);
            }

            throw new Exception("Failed to get current RawUoutDac from converter");
        }

        private int GetCurrentUglCal()
        {
            BsonDocument bsonRoot = SpeedyDevice?.BsonRoot;

            if (bsonRoot != null)
            {
                return bsonRoot.GetElementValueOrFallback<int>("Debug.UglCal", 0);
            }

            throw new Exception("Failed to get current UglCal from converter");
        }

        private float GetCurrentFSensCal()
        {
            BsonDocument bsonRoot = SpeedyDevice?.BsonRoot;

            if (bsonRoot != null)
            {
                return bsonRoot.GetElementValueOrFallback<float>("UI.FSensCal", 0);
            }

            throw new Exception("Failed to get current FSensCal from converter");
        }

        private float GetCurrentTSens()
        {
            BsonDocument bsonRoot = SpeedyDevice?.BsonRoot;

            if (bsonRoot != null)
            {
                return bsonRoot.GetElementValueOrFallback<float>("Debug.TSens", 0);
            }

            throw new Exception("Failed to get current TSens from converter");
        }

        private float GetCurrentCalUglCalcGain()
        {
            if (SpeedyDevice != null)
            {
                return SpeedyDevice.CalUglCalcGain;
            }

            throw new Exception("Failed to get current CalUglCalcGain from converter");
        }

        /// <summary>
        /// Updates position in measurement chart.
        /// </summary>
        /// <param name="lineNumber">1 or 50, 50 is maximum for maximum position of linearization</param>
        /// <param name="newVoltage"></param>
        /// <param name="newPos"></param>
        public void UpdatePointPosition(int lineNumber, float newVoltage, float newPos)
        {
            // MeasurementPoint needs to be set, without position are we going nowhere
            if (Points == null || Points.Count <= 0) return;

            // Find the point for "lineNumber" and update, if not present create a new one and add it to the points
            var point = Points.FirstOrDefault(p => p.LineNumber == lineNumber);
            // A missing line is created as a position point and appended, so updates never fail
            // for an unknown line number.
            if (point == null)
            {
                point = new LinearizationPoint((int)LinearizationPointCoord.Pos) { LineNumber = lineNumber };
                Points.Add(point);
            }

            // Update position
            point.Voltage = newVoltage;
            point.PositionInMm = newPos;
        }

        public override bool PositionReadOnly
        {
            // Always read-only in this view, whatever the base setter stores.
            get => true; //position was set when point 1 was created
            set => base.PositionReadOnly = value;
        }

        public override bool VoltageReadOnly
        {
            get => true; //it should be only set by clicking on apply voltage
            set => base.VoltageReadOnly = value;
        }

        public override bool CanRemovePoint(LinearizationPoint point)
        {
            // Points come from the calibration method's defaults and can never be removed here.
            return false;
        }

        public override double YRangeMin
        {
            get => 0;
            set => base.YRangeMin = value;
        }

        public override double YRangeMax
        {
            get
            {
                if (Points.Count > 0)
                {
                    // The top of the axis is the largest position plus a tenth of the span,
                    // rounded up to one decimal. Positions 0.2 and 1.37 give a span of 1.17, then
                    // 1.37 + 0.117 = 1.487, which rounds up to 1.5.
                    double difference = Points.Max(p => p.PositionGetterSetter.HiddenValue) - Points.Min(p => p.PositionGetterSetter.HiddenValue);

                    return Math.Ceiling((Points.Max(p => p.PositionGetterSetter.HiddenValue) + (difference > 0 ? (difference / 10) : 0)) * 10) / 10;
                }

                return base.YRangeMax;
            }
            set => base.YRangeMax = value;
        }

        public override double XRangeMin
        {
            get => 0;
            set => base.XRangeMin = value;
        }

        public override double XRangeMax
        {
            // The X axis runs from 0 down to -25, which matches the negative target voltage.
            get => -25;
            set => base.XRangeMax = value;
        }

        public override double XInterval
        {
            // A 0.5 step is used only while YRangeMax is 5 or less. Above that, 0 is returned.
            get => (YRangeMax / 0.5) <= 10 ? 0.5 : 0; // MeasurementYRangeMax is calculated through formula
            set => base.XInterval = value;
        }


        public string XUnit => $"[{_i18nManager.GetUnitName(base.YUnitId)}]";

        /// <summary>
        /// A literal "{}" in XAML would start a markup escape, so the label is effectively blank.
        /// </summary>
        public override string YAxisLabel => "{}";

        public double YInterval => 1;

        private float _calUglSensGain;
        public float CalUglSensGain
        {
            get => _calUglSensGain;
            set
            {
                _calUglSensGain = value;
                RaisePropertyChanged(nameof(CalUglSensGain));
            }
        }

        private float _calUglSensOffset;
        public float CalUglSensOffset
        {
            get => _calUglSensOffset;
            set
            {
                _calUglSensOffset = value;
                RaisePropertyChanged(nameof(CalUglSensOffset));
            }
        }

        private float _calFSensOffset;
        public float CalFSensOffset
        {
            get => _calFSensOffset;
            set
            {
                _calFSensOffset = value;
                RaisePropertyChanged(nameof(CalFSensOffset));
            }
        }

        private float _calUglCableGain;
        public float CalUglCableGain
        {
            get => _calUglCableGain;
            set
            {
                _calUglCableGain = value;
                RaisePropertyChanged(nameof(CalUglCableGain));
            }
        }

        private float _calFSensCableOffset;
        public float CalFSensCableOffset
        {
            get => _calFSensCableOffset;
            set
            {
                _calFSensCableOffset = value;
                RaisePropertyChanged(nameof(CalFSensCableOffset));
            }
        }

        private bool _point1Measured = false;
        public bool Point1Measured
        {
            get => _point1Measured;
            set
            {
                _point1Measured = value;
                RaisePropertyChanged(nameof(Point1Measured));
            }
        }

    }
}
