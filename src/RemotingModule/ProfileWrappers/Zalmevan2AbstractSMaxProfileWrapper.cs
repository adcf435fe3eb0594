/*
 * Exposes an AbstractSMaxProfile as a flat set of dotted, string-keyed parameters, each registered
 * with a getter and a setter lambda, and for selections a function that lists the allowed strings.
 * InitParameter fills the set section by section: analog inputs, digital inputs, both digital
 * outputs, measurement, analog outputs, basic settings and run-up/run-down. The digital-input
 * section extends the base registration, dropping the single bypass entry for two per-channel ones
 * plus an operating-mode selection and five event-trigger flags. The operating-mode selection
 * stores several boolean input flags as one string such as "DIn 1 & DIn 4" and parses it back by
 * substring matching. Each digital output gets its circuit mode and threshold settings through
 * ReplaceParam, plus four added operation modes of three thresholds and a name each.
 */
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule;

namespace RemotingModule.ProfileWrappers
{
    public class Zalmevan2AbstractSMaxProfileWrapper : AbstractSMaxProfileWrapper<AbstractSMaxProfile>
    {
        public Zalmevan2AbstractSMaxProfileWrapper(AbstractSMaxProfile profile) : base(profile) { }
        protected override void InitDigitalInputParameters()
        {
            // The base registration runs first so that the RemoveParam call below acts on the
            // entries it has already registered.
            base.InitDigitalInputParameters();
            RemoveParam("Digital Inputs.Bypass");
            // Each bypass channel is its own selection, bound to that channel's ExternBlockingFct
            // property, and both channels offer the same option list.
            AddSelectionParam("Digital Inputs.Bypass 01"
              , p => GetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh1)
              , (p, v) => SetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh1, v)
              , p => MonitorFunctionList());

            AddSelectionParam("Digital Inputs.Bypass 02"
              , p => GetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh2)
              , (p, v) => SetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh2, v)
              , p => MonitorFunctionList());

            // The cast throws InvalidCastException if DigitalInPins is not a
            // Zalmevan2DigitalInViewModel.
            AddSelectionParam("Digital Inputs.OperatingMode"
              , p => GetOperatingModeState(((Zalmevan2DigitalInViewModel)p.DigitalInPins).OperationModeFct)
              , (p, v) => SetOperatingModeState(((Zalmevan2DigitalInViewModel)p.DigitalInPins).OperationModeFct, v)
              , p => OperatingModeList((Zalmevan2DigitalInViewModel)p.DigitalInPins));

            // The five event-trigger entries map one to one onto the UseDin1 to UseDin5 flags as
            // plain booleans.
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 1"
                   , p => p.DigitalInPins.EventTrigger.UseDin1
                   , (p, v) => p.DigitalInPins.EventTrigger.UseDin1 = v);

            AddParam<bool>("Digital Inputs.EventTrigger.DIn 2"
                   , p => p.DigitalInPins.EventTrigger.UseDin2
                   , (p, v) => p.DigitalInPins.EventTrigger.UseDin2 = v);

            AddParam<bool>("Digital Inputs.EventTrigger.DIn 3"
                   , p => p.DigitalInPins.EventTrigger.UseDin3
                   , (p, v) => p.DigitalInPins.EventTrigger.UseDin3 = v);

            AddParam<bool>("Digital Inputs.EventTrigger.DIn 4"
                   , p => p.DigitalInPins.EventTrigger.UseDin4
                   , (p, v) => p.DigitalInPins.EventTrigger.UseDin4 = v);

            AddParam<bool>("Digital Inputs.EventTrigger.DIn 5"
                   , p => p.DigitalInPins.EventTrigger.UseDin5
                   , (p, v) => p.DigitalInPins.EventTrigger.UseDin5 = v);
        }

        /// <summary>
        /// Builds the display string by appending one spaced token per set flag and then turning
        /// the double spaces between adjacent tokens into " &amp; ". With UseDin1 and UseDin3 set,
        /// s is "DIn 1  DIn 3 ", which becomes "DIn 1 &amp; DIn 3 " and is trimmed to "DIn 1 &amp;
        /// DIn 3". With only UseDin2 set, " DIn 2 " trims to "DIn 2". With no flag set the result
        /// is the empty string.
        /// </summary>
        protected string GetOperatingModeState(Zalmevan2OperationModeFunctionProperty mfp)
        {
            string s = "";
            if (mfp.UseDin1) s += "DIn 1 ";
            if (mfp.UseDin2) s += " DIn 2 ";
            if (mfp.UseDin3) s += " DIn 3 ";
            if (mfp.UseDin4) s += " DIn 4 ";
            if (mfp.UseDin5) s += " DIn 5 ";
            // UseOff overrides any input flags, so the result is "Unused" even if some UseDin
            // flags are also true.
            if (mfp.UseOff) s = "Unused";
            return s.Replace("  ", " & ").Trim();
        }

        /// <summary>
        /// All six flags are cleared first, so the value fully replaces the previous state and is
        /// not merged with it. "DIn 2 &amp; DIn 5" sets exactly UseDin2 and UseDin5. "Unused" sets
        /// only UseOff. A string that matches nothing leaves every flag false. A null value throws
        /// on the first Contains call.
        /// </summary>
        protected void SetOperatingModeState(Zalmevan2OperationModeFunctionProperty mfp, string value)
        {
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseOff = false;
            if (value.Contains("DIn 1")) mfp.UseDin1 = true;
            if (value.Contains("DIn 2")) mfp.UseDin2 = true;
            if (value.Contains("DIn 3")) mfp.UseDin3 = true;
            if (value.Contains("DIn 4")) mfp.UseDin4 = true;
            if (value.Contains("DIn 5")) mfp.UseDin5 = true;
            if (value == "Unused") mfp.UseOff = true;
        }

        /// <summary>
        /// Produces "Unused", then for each input i from 1 to 5 the entry "DIn i" followed by its
        /// pairs with every higher input. The order is "Unused", "DIn 1", "DIn 1 &amp; DIn 2"
        /// through "DIn 1 &amp; DIn 5", then "DIn 2", "DIn 2 &amp; DIn 3" and so on. That gives 1 +
        /// 5 + 10 = 16 entries. Each pair uses the same " &amp; " spelling that
        /// GetOperatingModeState produces.
        /// </summary>
        protected string[] OperatingModeList(Zalmevan2DigitalInViewModel vm)
        {
            List<string> states = new List<string>();
            states.Add("Unused");
            for (int i = 1; i < 6; i++)
            {
                states.Add("DIn " + i);
                for (int j = i + 1; j < 6; j++)
                {
                    states.Add("DIn " + i + " & DIn " + j);
                }
            }
            return states.ToArray();
        }
        /// <summary>
        /// Returns the stored mode when OperatingModes has an element at idx. Otherwise it
        /// constructs a new OperatingMode from idx and mtvm on every call. Nothing here adds that
        /// new object to OperatingModes. For example, with two stored modes, idx 0 and 1 return
        /// stored entries and idx 2 and 3 build new ones.
        /// </summary>
        private IOperatingMode GetOperationModeSettings(MultiThresholdDigitalOutputSubpartViewModel mtvm, byte idx)
        {
            return mtvm.OperatingModes.Count > idx ? mtvm.OperatingModes[idx] : new OperatingMode(idx,mtvm);
        }

        /// <summary>
        /// Every lambda here captures mtvm and ignores p, so these parameters stay bound to the
        /// view model instance passed in at registration time, not to whatever the profile argument
        /// holds later.
        /// </summary>
        private void InitMultiThresholdVM(MultiThresholdDigitalOutputSubpartViewModel mtvm, string prefix)
        {
            ReplaceParam<bool>(prefix + ".LimitSuppressionEnabled"
                  , p => mtvm.LimitSuppressionEnabled
                  , (p, v) => mtvm.LimitSuppressionEnabled = v);

            ReplaceParam<float>(prefix + ".Delay"
                  , p => mtvm.DelayTime
                  , (p, v) => mtvm.DelayTime = v);

            ReplaceParam<float>(prefix + ".AlertAlarmThreshold"
                  , p => mtvm.AlertAlarmThreshold
                  , (p, v) => mtvm.AlertAlarmThreshold = v);

            ReplaceParam<float>(prefix + ".DangerAlarmThreshold"
                  , p => mtvm.DangerAlarmThreshold
                  , (p, v) => mtvm.DangerAlarmThreshold = v);

            ReplaceParam<float>(prefix + ".Hysteresis"
                  , p => mtvm.Hysteresis
                  , (p, v) => mtvm.Hysteresis = v);

            ReplaceParam<float>(prefix + ".MultiplierValue"
                  , p => mtvm.MultiplierValue
                  , (p, v) => mtvm.MultiplierValue = v);

            ReplaceParam<bool>(prefix + ".EnableLatching"
                  , p => mtvm.EnableLatching
                  , (p, v) => mtvm.EnableLatching = v);

            ReplaceParam<bool>(prefix + ".FunctionEnabled"
                  , p => mtvm.FunctionEnabled
                  , (p, v) => mtvm.FunctionEnabled = v);

            // "Operation Mode N" maps to index N - 1, covering indexes 0 to 3. Every get and set
            // resolves the mode again through GetOperationModeSettings rather than holding on to
            // the object.
            AddParam<float>(prefix + ".Operation Mode 1.AlertAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm,0).AlertAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 1.DangerAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 1.Hysteresis"
                  , p => GetOperationModeSettings(mtvm, 0).Hysteresis
                  , (p, v) => GetOperationModeSettings(mtvm, 0).Hysteresis = v);

            AddParam<string>(prefix + ".Operation Mode 1.Name"
                  , p => GetOperationModeSettings(mtvm, 0).OperationModeName
                  , (p, v) => GetOperationModeSettings(mtvm, 0).OperationModeName = v);

            AddParam<float>(prefix + ".Operation Mode 2.AlertAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 2.DangerAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 2.Hysteresis"
                  , p => GetOperationModeSettings(mtvm, 1).Hysteresis
                  , (p, v) => GetOperationModeSettings(mtvm, 1).Hysteresis = v);

            AddParam<string>(prefix + ".Operation Mode 2.Name"
                  , p => GetOperationModeSettings(mtvm, 1).OperationModeName
                  , (p, v) => GetOperationModeSettings(mtvm, 1).OperationModeName = v);

            AddParam<float>(prefix + ".Operation Mode 3.AlertAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 3.DangerAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 3.Hysteresis"
                  , p => GetOperationModeSettings(mtvm, 2).Hysteresis
                  , (p, v) => GetOperationModeSettings(mtvm, 2).Hysteresis = v);

            AddParam<string>(prefix + ".Operation Mode 3.Name"
                  , p => GetOperationModeSettings(mtvm, 2).OperationModeName
                  , (p, v) => GetOperationModeSettings(mtvm, 2).OperationModeName = v);

            AddParam<float>(prefix + ".Operation Mode 4.AlertAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 4.DangerAlarmThreshold"
                  , p => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold
                  , (p, v) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold = v);

            AddParam<float>(prefix + ".Operation Mode 4.Hysteresis"
                  , p => GetOperationModeSettings(mtvm, 3).Hysteresis
                  , (p, v) => GetOperationModeSettings(mtvm, 3).Hysteresis = v);

            AddParam<string>(prefix + ".Operation Mode 4.Name"
                  , p => GetOperationModeSettings(mtvm, 3).OperationModeName
                  , (p, v) => GetOperationModeSettings(mtvm, 3).OperationModeName = v);

        }

        /// <summary>
        /// Keys are built from the prefix, such as "Digital Output 01.SelectedCircuitMode". Setting
        /// a name that no AvailableCircuitMode entry has makes First throw
        /// InvalidOperationException, and the selected mode stays unchanged.
        /// </summary>
        protected void InitDigitalOutput(Zalmevan2DigitalOutputViewModel dvm, string prefix)
        {
            ReplaceSelectionParam(prefix + ".SelectedCircuitMode"
                  , p => dvm.SelectedCircuitMode.Name
                  , (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v)
                  , p => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());
            
            // getMultiThresholdViewModel is called once, here; its result is what
            // InitMultiThresholdVM captures for all later reads and writes. The same prefix puts
            // its keys alongside the circuit mode, such as "Digital Output 02.Delay".
            InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), prefix);

        }

        /// <summary>
        /// Throws InvalidCastException if either digital output is not a
        /// Zalmevan2DigitalOutputViewModel.
        /// </summary>
        private void InitDigitalOutputsParameters()
        {
            // The two prefixes keep both outputs' keys distinct while they share the same
            // suffixes.
            InitDigitalOutput((Zalmevan2DigitalOutputViewModel)wrappedProfile.DigitalOut1, "Digital Output 01");
            InitDigitalOutput((Zalmevan2DigitalOutputViewModel)wrappedProfile.DigitalOut2, "Digital Output 02");
        }

        private void InitMeasurementParameters()
        {
            // Unlike the output parameters, these lambdas reach the view model through p on every
            // access. Setting a display name that matches no entry makes First throw
            // InvalidOperationException.
            AddSelectionParam("Measurement.SelectedEvaluation"
              , p => p.MeasurementViewModel.SelectedEvaluation.DisplayName
              , (p, v) => p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x => x.DisplayName == v)
              , p => p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray());

            AddSelectionParam("Measurement.SelectedKeySource"
              , p => p.MeasurementViewModel.SelectedKeySource.DisplayName
              , (p, v) => p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v)
              , p => p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray());

            AddParam<string>("Measurement.PointId"
                  , p => p.MeasurementViewModel.PointId
                  , (p, v) => p.MeasurementViewModel.PointId = v);

            AddParam<double>("Measurement.MeasuringRange"
                  , p => p.MeasurementViewModel.MeasuringRange
                  , (p, v) => p.MeasurementViewModel.MeasuringRange = v);

            AddParam<double>("Measurement.NominalSpeed"
                  , p => p.MeasurementViewModel.NominalSpeed
                  , (p, v) => p.MeasurementViewModel.NominalSpeed = v);

            AddParam<double>("Measurement.SubSpeed"
                  , p => p.MeasurementViewModel.Subspeed
                  , (p, v) => p.MeasurementViewModel.Subspeed = v);

            AddParam<double>("Measurement.OverSpeed"
                  , p => p.MeasurementViewModel.OverSpeed
                  , (p, v) => p.MeasurementViewModel.OverSpeed = v);

            AddParam<double>("Measurement.SpeedTolerance"
                  , p => p.MeasurementViewModel.SpeedTolerance
                  , (p, v) => p.MeasurementViewModel.SpeedTolerance = v);

            // The rotations-per-cycle values are exposed as short, so values must fit in -32768 to
            // 32767.
            AddParam<short>("Measurement.RotationsPerCycleStationary"
                  , p => p.MeasurementViewModel.RotationsPerCycleStationary
                  , (p, v) => p.MeasurementViewModel.RotationsPerCycleStationary = v);

            AddParam<short>("Measurement.RotationsPerCycleInstationary"
                  , p => p.MeasurementViewModel.RotationsPerCycleInstationary
                  , (p, v) => p.MeasurementViewModel.RotationsPerCycleInstationary = v);

            AddParam<double>("Measurement.UpperCutoffFrequency"
                  , p => p.MeasurementViewModel.UpperCutoffFrequency
                  , (p, v) => p.MeasurementViewModel.UpperCutoffFrequency = v);

            AddParam<double>("Measurement.LowerCutoffFrequency"
                  , p => p.MeasurementViewModel.LowerCutoffFrequency
                  , (p, v) => p.MeasurementViewModel.LowerCutoffFrequency = v);
        }

        private void InitRunUpRunDownParameters()
        {
            // RunUpDown is read once at this point, and that object is what the shared
            // run-up/run-down registration receives.
            InitRunUpRunDownVM(wrappedProfile.MeasurementViewModel.RunUpDown, "Run-up/run-down");
        }


        /// <summary>
        /// Each Init method registers its own group of keys, and they run in the order written.
        /// </summary>
        protected override void InitParameter()
        {
            InitAnalogInputParameters();
            InitDigitalInputParameters();
            InitDigitalOutputsParameters();
            InitMeasurementParameters();
            InitAnalogOutputParameters();
            InitBasicParameters();
            InitRunUpRunDownParameters();
        }

        /// <summary>
        /// Works on the profile passed in, not on wrappedProfile. Only the two current outputs and
        /// the measurement view model receive custom settings here.
        /// </summary>
        protected override void SetDefaults(AbstractSMaxProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }

    }
}
