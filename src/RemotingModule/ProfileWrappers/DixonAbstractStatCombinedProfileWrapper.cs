/*
 * Exposes the settings of a stat-combined profile as remote parameters. Each parameter is a dotted
 * text key with a getter, a setter and, for choices, a function that lists the allowed values.
 * InitParameter runs the registration groups in a fixed order, and some keys depend on profile
 * state at that moment: a DO row's OutputType picks between Bypass and circuit-mode keys, and gap
 * keys need active gap voltage. Lambdas that read through p follow the profile they are given.
 * Others capture a view model or row at registration and keep acting on that object. Helpers
 * translate between text and the model for monitor-function flags, analysis orders and
 * "voltage;position" linearization points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.Linearization;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Several Init methods are protected virtual, so a derived wrapper can replace one
    /// registration group, such as the inputs or the alarm limits, while InitParameter still calls
    /// the groups in the same order.
    /// </summary>
    public class DixonAbstractStatCombinedProfileWrapper : AbstractProfileWrapper<AbstractStatCombinedProfile, CommonDeviceInterfaces.ComponentsDatabase.SensorComponent>
    {
        /// <summary>
        /// The constructor keeps no state of its own and only passes the profile on to the base
        /// constructor.
        /// </summary>
        public DixonAbstractStatCombinedProfileWrapper(AbstractStatCombinedProfile profile) : base(profile)
        {

        }

        /// <summary>
        /// Both inputs get the same keys under "Input 1." and "Input 2.", except that only Input 1
        /// also gets a BypassAffectsCok key.
        /// </summary>
        protected virtual void InitAnalogInputParameters()
        {
            // The type argument must match the property type, so ConnectionType is registered with
            // the enum type itself rather than as text.
            AddParam<ConnectionTypeEnum>("Input 1.ConnectionType", p => p.Input1.ConnectionType, (p, v) => p.Input1.ConnectionType = v);
            // Reads return SelectedConverter.Name. Writes pass the name to GetConverter and store
            // the object it returns. ConverterList supplies the allowed names and is shared by
            // both inputs.
            AddSelectionParam("Input 1.Converter", p => p.Input1.SelectedConverter.Name, (p, v) => p.Input1.SelectedConverter = GetConverter(v), p => ConverterList());
            // The pattern is the same as for the converter: GetExProtection resolves the written
            // name, and ExProtectionList gives the choices.
            AddSelectionParam("Input 1.ExProtection", p => p.Input1.SelectedExProtection.Name,
              (p, v) => p.Input1.SelectedExProtection = GetExProtection(v), p => ExProtectionList());
            // MountingAngle is a double that is read and written directly, with no list of allowed
            // values.
            AddParam<double>("Input 1.MountingAngle", p => p.Input1.MountingAngle, (p, v) => p.Input1.MountingAngle = v);
            // PointId is free text, unlike the selection keys around it, so any string is passed
            // straight to the input.
            AddParam<string>("Input 1.PointId", p => p.Input1.PointId, (p, v) => p.Input1.PointId = v);
            // The sensor is resolved and listed through the input's SensorFilter, so the allowed
            // names depend on the current filter.
            AddSelectionParam("Input 1.Sensor", p => p.Input1.SelectedSensor.Name, (p, v) => p.Input1.SelectedSensor = GetSensor(v, p.Input1.SensorFilter), p => SensorList(p.Input1.SensorFilter));
            // The getter reads LoadResistor, while the setter assigns SelectedLoadResistor from
            // GetLoadResistor, so the value read back comes from a different property than the one
            // written.
            AddSelectionParam("Input 1.LoadResistor", p => p.Input1.LoadResistor, (p, v) => p.Input1.SelectedLoadResistor = GetLoadResistor(v), p => LoadResistorList());
            // This is a plain boolean toggle on the input's SensorSupplyBoost property.
            AddParam<bool>("Input 1.SensorSupplyBoost", p => p.Input1.SensorSupplyBoost, (p, v) => p.Input1.SensorSupplyBoost = v);
            // The flag sits on the nested BypassAffectsCokViewModel of Input 1, so that nested
            // object must exist when the key is read or written.
            AddParam<bool>("Input 1.BypassAffectsCok", p => p.Input1.BypassAffectsCokViewModel.BypassAffectsCok, (p, v) => p.Input1.BypassAffectsCokViewModel.BypassAffectsCok = v);
            // The key is named UseCustomSetting, but the property it drives is
            // EnableCustomSettings.
            AddParam<bool>("Input 1.UseCustomSetting", p => p.Input1.EnableCustomSettings, (p, v) => p.Input1.EnableCustomSettings = v);
            // The three AC-DC range values are registered as float, while the AC and DC ranges
            // below use double, each matching its property type.
            AddParam<float>("Input 1.AC-DC range minimum", p => p.Input1.AcDcMin, (p, v) => p.Input1.AcDcMin = v);
            AddParam<float>("Input 1.AC-DC range maximum", p => p.Input1.AcDcMax, (p, v) => p.Input1.AcDcMax = v);
            AddParam<float>("Input 1.AC-DC range hysteresis", p => p.Input1.AcDcHysteresis, (p, v) => p.Input1.AcDcHysteresis = v);
            // The AC minimum and maximum are separate keys written independently, and this wrapper
            // enforces no ordering between them.
            AddParam<double>("Input 1.AC range minimum", p => p.Input1.AcMin, (p, v) => p.Input1.AcMin = v);
            AddParam<double>("Input 1.AC range maximum", p => p.Input1.AcMax, (p, v) => p.Input1.AcMax = v);
            // The DC range limits follow the same independent minimum and maximum pattern as the
            // AC range.
            AddParam<double>("Input 1.DC range minimum", p => p.Input1.DcMin, (p, v) => p.Input1.DcMin = v);
            AddParam<double>("Input 1.DC range maximum", p => p.Input1.DcMax, (p, v) => p.Input1.DcMax = v);

            // The Input 2 block repeats Input 1 key for key, except BypassAffectsCok, and acts on
            // p.Input2 instead.
            AddParam<ConnectionTypeEnum>("Input 2.ConnectionType", p => p.Input2.ConnectionType, (p, v) => p.Input2.ConnectionType = v);
            // Input 2 draws its converter choices from the same ConverterList as Input 1.
            AddSelectionParam("Input 2.Converter", p => p.Input2.SelectedConverter.Name, (p, v) => p.Input2.SelectedConverter = GetConverter(v), p => ConverterList());
            AddSelectionParam("Input 2.ExProtection", p => p.Input2.SelectedExProtection.Name, 
              (p, v) => p.Input2.SelectedExProtection = GetExProtection(v), p => ExProtectionList());
            AddParam<double>("Input 2.MountingAngle", p => p.Input2.MountingAngle, (p, v) => p.Input2.MountingAngle = v);
            AddParam<string>("Input 2.PointId", p => p.Input2.PointId, (p, v) => p.Input2.PointId = v);
            // The sensor filter is read from Input2 itself, so the two inputs can offer different
            // sensor lists at the same time.
            AddSelectionParam("Input 2.Sensor", p => p.Input2.SelectedSensor.Name, (p, v) => p.Input2.SelectedSensor = GetSensor(v, p.Input2.SensorFilter), p => SensorList(p.Input2.SensorFilter));
            // A null load resistor is reported as "" for input 2 only. Input 1 returns the raw
            // value.
            AddSelectionParam("Input 2.LoadResistor", p => p.Input2.LoadResistor ?? "", (p, v) => p.Input2.SelectedLoadResistor = GetLoadResistor(v), p => LoadResistorList());
            // The supply-boost toggle for Input 2 writes straight to p.Input2.SensorSupplyBoost.
            AddParam<bool>("Input 2.SensorSupplyBoost", p => p.Input2.SensorSupplyBoost, (p, v) => p.Input2.SensorSupplyBoost = v);
            AddParam<bool>("Input 2.UseCustomSetting", p => p.Input2.EnableCustomSettings, (p, v) => p.Input2.EnableCustomSettings = v);
            AddParam<float>("Input 2.AC-DC range minimum", p => p.Input2.AcDcMin, (p, v) => p.Input2.AcDcMin = v);
            AddParam<float>("Input 2.AC-DC range maximum", p => p.Input2.AcDcMax, (p, v) => p.Input2.AcDcMax = v);
            AddParam<float>("Input 2.AC-DC range hysteresis", p => p.Input2.AcDcHysteresis, (p, v) => p.Input2.AcDcHysteresis = v);
            AddParam<double>("Input 2.AC range minimum", p => p.Input2.AcMin, (p, v) => p.Input2.AcMin = v);
            AddParam<double>("Input 2.AC range maximum", p => p.Input2.AcMax, (p, v) => p.Input2.AcMax = v);
            AddParam<double>("Input 2.DC range minimum", p => p.Input2.DcMin, (p, v) => p.Input2.DcMin = v);
            AddParam<double>("Input 2.DC range maximum", p => p.Input2.DcMax, (p, v) => p.Input2.DcMax = v);

        }

        /// <summary>
        /// Both current outputs get identical keys under "Current output 1." and "Current output
        /// 2.". The choice lists are lambdas over the view model, so they reflect AvailableSources
        /// and AvailableCurrentRanges when they are called, not when they are registered.
        /// </summary>
        private void InitAnalogOutputParameters()
        {
            // The setter uses First, so a display name that is not in AvailableSources throws
            // instead of being ignored.
            AddSelectionParam("Current output 1.SelectedEvaluation", p => p.CurrentOut1.SelectedSource.DisplayName,
              (p, v) => p.CurrentOut1.SelectedSource = p.CurrentOut1.AvailableSources.First(x => x.DisplayName == v),
              p => p.CurrentOut1.AvailableSources.Select(x => x.DisplayName).ToArray());
            // Current ranges are matched by Name. As with the evaluation source, a name with no
            // match makes First throw.
            AddSelectionParam("Current output 1.SelectedCurrentRange", p => p.CurrentOut1.SelectedCurrentRange.Name,
              (p, v) => p.CurrentOut1.SelectedCurrentRange = p.CurrentOut1.AvailableCurrentRanges.First(x => x.Name == v),
              p => p.CurrentOut1.AvailableCurrentRanges.Select(x => x.Name).ToArray());

            // The break-point group is one enable flag plus two scale and value pairs, each read
            // and written directly on CurrentOut1.
            AddParam<bool>("Current output 1.BreakPointEnabled", p => p.CurrentOut1.BreakPointEnabled, (p, v) => p.CurrentOut1.BreakPointEnabled = v);
            AddParam<double>("Current output 1.BreakPointScale1", p => p.CurrentOut1.BreakPointScale1, (p, v) => p.CurrentOut1.BreakPointScale1 = v);
            AddParam<double>("Current output 1.BreakPointScale2", p => p.CurrentOut1.BreakPointScale2, (p, v) => p.CurrentOut1.BreakPointScale2 = v);
            AddParam<double>("Current output 1.BreakPointValue1", p => p.CurrentOut1.BreakPointValue1, (p, v) => p.CurrentOut1.BreakPointValue1 = v);
            AddParam<double>("Current output 1.BreakPointValue2", p => p.CurrentOut1.BreakPointValue2, (p, v) => p.CurrentOut1.BreakPointValue2 = v);
            // CurrentDelay and the input-range values are floats, while the break-point values
            // above are doubles. The type argument has to follow each property.
            AddParam<float>("Current output 1.CurrentDelay", p => p.CurrentOut1.CurrentDelay, (p, v) => p.CurrentOut1.CurrentDelay = v);
            // InputRangeMax and InputRangeMin are separate keys, and no ordering between them is
            // enforced here.
            AddParam<float>("Current output 1.InputRangeMax", p => p.CurrentOut1.InputRangeMax, (p, v) => p.CurrentOut1.InputRangeMax = v);
            AddParam<float>("Current output 1.InputRangeMin", p => p.CurrentOut1.InputRangeMin, (p, v) => p.CurrentOut1.InputRangeMin = v);
            // SuppressionEnabled is a plain boolean toggle on the first current output.
            AddParam<bool>("Current output 1.SuppressionEnabled", p => p.CurrentOut1.SuppressionEnabled, (p, v) => p.CurrentOut1.SuppressionEnabled = v);
            // Output 2 reads its own AvailableSources, so its list of evaluation names can differ
            // from output 1's.
            AddSelectionParam("Current output 2.SelectedEvaluation", p => p.CurrentOut2.SelectedSource.DisplayName,
              (p, v) => p.CurrentOut2.SelectedSource = p.CurrentOut2.AvailableSources.First(x => x.DisplayName == v),
              p => p.CurrentOut2.AvailableSources.Select(x => x.DisplayName).ToArray());
            // Current ranges for output 2 come from CurrentOut2.AvailableCurrentRanges and are
            // matched by Name, as for output 1.
            AddSelectionParam("Current output 2.SelectedCurrentRange", p => p.CurrentOut2.SelectedCurrentRange.Name,
              (p, v) => p.CurrentOut2.SelectedCurrentRange = p.CurrentOut2.AvailableCurrentRanges.First(x => x.Name == v),
              p => p.CurrentOut2.AvailableCurrentRanges.Select(x => x.Name).ToArray());
            // Output 2's break-point, delay, range and suppression keys mirror output 1's, one for
            // one.
            AddParam<bool>("Current output 2.BreakPointEnabled", p => p.CurrentOut2.BreakPointEnabled, (p, v) => p.CurrentOut2.BreakPointEnabled = v);
            AddParam<double>("Current output 2.BreakPointScale1", p => p.CurrentOut2.BreakPointScale1, (p, v) => p.CurrentOut2.BreakPointScale1 = v);
            AddParam<double>("Current output 2.BreakPointScale2", p => p.CurrentOut2.BreakPointScale2, (p, v) => p.CurrentOut2.BreakPointScale2 = v);
            AddParam<double>("Current output 2.BreakPointValue1", p => p.CurrentOut2.BreakPointValue1, (p, v) => p.CurrentOut2.BreakPointValue1 = v);
            AddParam<double>("Current output 2.BreakPointValue2", p => p.CurrentOut2.BreakPointValue2, (p, v) => p.CurrentOut2.BreakPointValue2 = v);
            AddParam<float>("Current output 2.CurrentDelay", p => p.CurrentOut2.CurrentDelay, (p, v) => p.CurrentOut2.CurrentDelay = v);
            AddParam<float>("Current output 2.InputRangeMax", p => p.CurrentOut2.InputRangeMax, (p, v) => p.CurrentOut2.InputRangeMax = v);
            AddParam<float>("Current output 2.InputRangeMin", p => p.CurrentOut2.InputRangeMin, (p, v) => p.CurrentOut2.InputRangeMin = v);
            AddParam<bool>("Current output 2.SuppressionEnabled", p => p.CurrentOut2.SuppressionEnabled, (p, v) => p.CurrentOut2.SuppressionEnabled = v);
        }


        /// <summary>
        /// The basic keys are text fields on BasicSetting. Two setters, LastChange and User, also
        /// copy the written value into a wrapper property.
        /// </summary>
        private void InitBasicParameters()
        {
            // Block, CardName, Machine and Plant pass strings straight through without any checks.
            AddParam<string>("Basic.Block", p => p.BasicSetting.Block, (p, v) => p.BasicSetting.Block = v);
            AddParam<string>("Basic.CardName", p => p.BasicSetting.CardName, (p, v) => p.BasicSetting.CardName = v);
            // A write also updates ConfigLastChanged, keeping it equal to the profile value.
            AddParam<string>("Basic.LastChange", p => p.BasicSetting.LastChange, 
                (p, v) => p.BasicSetting.LastChange = ConfigLastChanged = v);
            // Machine is a plain string written as given, including an empty string.
            AddParam<string>("Basic.Machine", p => p.BasicSetting.Machine, (p, v) => p.BasicSetting.Machine = v);
            AddParam<string>("Basic.Plant", p => p.BasicSetting.Plant, (p, v) => p.BasicSetting.Plant = v);
            // A write also updates ConfigUser in the same assignment.
            AddParam<string>("Basic.User", p => p.BasicSetting.User, 
                (p, v) => p.BasicSetting.User = ConfigUser = v);
        }

        /// <summary>
        /// InitParameter passes wrappedProfile.DigitalInPins as dvm. The monitor-function keys read
        /// p.DigitalInPins, while the event-trigger keys use dvm, so an override could pass a
        /// different view model that affects only the triggers.
        /// </summary>
        protected virtual void InitDigitalInputParameters(AbstractDigitalInViewModel dvm)
        {
            // Bypass is the only digital input that can also be driven by Modbus. Identify and the
            // latch resets use the list without it.
            AddSelectionParam("Digital Inputs.Bypass", p => GetMonitorFunctionState(p.DigitalInPins.ExternBlocking),
              (p, v) => SetMonitorFunctionState(p.DigitalInPins.ExternBlocking, v), p => MonitorFunctionListInclusivModbus());
            // Identify offers the six names without Modbus, the same list used by both latch
            // resets.
            AddSelectionParam("Digital Inputs.Identify", p => GetMonitorFunctionState(p.DigitalInPins.Identify),
              (p, v) => SetMonitorFunctionState(p.DigitalInPins.Identify, v), p => MonitorFunctionList());
            // The latch-reset keys for outputs 01 and 02 map to ResetLatchCh1 and ResetLatchCh2.
            AddSelectionParam("Digital Inputs.Reset latch out 01", p => GetMonitorFunctionState(p.DigitalInPins.ResetLatchCh1),
              (p, v) => SetMonitorFunctionState(p.DigitalInPins.ResetLatchCh1, v), p => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 02", p => GetMonitorFunctionState(p.DigitalInPins.ResetLatchCh2),
              (p, v) => SetMonitorFunctionState(p.DigitalInPins.ResetLatchCh2, v), p => MonitorFunctionList());
            // Key functions can only be mapped to DIn 1 or DIn 2, or be left "Unused".
            AddSelectionParam("Digital Inputs.Key1", p => GetMonitorFunctionState(p.DigitalInPins.Key1Fct),
              (p, v) => SetMonitorFunctionState(p.DigitalInPins.Key1Fct, v), p => MonitorKeyFunctionList());
            // Key2 uses the same three-name list as Key1.
            AddSelectionParam("Digital Inputs.Key2", p => GetMonitorFunctionState(p.DigitalInPins.Key2Fct),
              (p, v) => SetMonitorFunctionState(p.DigitalInPins.Key2Fct, v), p => MonitorKeyFunctionList());
            // These read and write dvm, captured at registration, not the profile passed to the
            // lambda.
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 1", p => dvm.EventTrigger.UseDin1, (p, v) => dvm.EventTrigger.UseDin1 = v);
            // Each DIn from 1 to 5 has its own boolean, so unlike a monitor function, several
            // event triggers can be on at the same time.
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 2", p => dvm.EventTrigger.UseDin2, (p, v) => dvm.EventTrigger.UseDin2 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 3", p => dvm.EventTrigger.UseDin3, (p, v) => dvm.EventTrigger.UseDin3 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 4", p => dvm.EventTrigger.UseDin4, (p, v) => dvm.EventTrigger.UseDin4 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 5", p => dvm.EventTrigger.UseDin5, (p, v) => dvm.EventTrigger.UseDin5 = v);
        }

        /// <summary>
        /// DO 1 and DO 2 each supply a multi-threshold part and a gap-voltage part, and both parts
        /// are registered under the same "Alarm limit 0n" prefix.
        /// </summary>
        protected virtual void InitAlarmLimitsParameters()
        {
            // hasOpModes is false here, so no operation-mode parameters are registered for these
            // two limits. Overrides can pass true.
            InitMultiThresholdVM(wrappedProfile.DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", false);
            // DO 2's multi-threshold part becomes "Alarm limit 02", again without operation-mode
            // keys.
            InitMultiThresholdVM(wrappedProfile.DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", false);
            // The gap keys all start with "Gap", such as GapHysteresis, so they do not clash with
            // the multi-threshold keys that share the prefix.
            InitGapLimits(wrappedProfile.DigitalOut1.getGapVoltageViewModel(), "Alarm limit 01");
            InitGapLimits(wrappedProfile.DigitalOut2.getGapVoltageViewModel(), "Alarm limit 02");
        }

        /// <summary>
        /// Like InitMultiThresholdVM, these lambdas ignore p and act on the gvvm given at
        /// registration.
        /// </summary>
        private void InitGapLimits(GapVoltageDigitalOutputSubpartViewModel gvvm, string prefix)
        {
            // GapLimitSuppressionEnabled and GapMonitoringEnabled map to LimitSuppressionEnabled
            // and FunctionEnabled of the gap view model.
            AddParam<bool>(prefix + ".GapLimitSuppressionEnabled", p => gvvm.LimitSuppressionEnabled, (p, v) => gvvm.LimitSuppressionEnabled = v);
            AddParam<bool>(prefix + ".GapMonitoringEnabled", p => gvvm.FunctionEnabled, (p, v) => gvvm.FunctionEnabled = v);
            // The four gap thresholds are floats. The lower and upper alert and danger limits are
            // written independently, with no ordering enforced here.
            AddParam<float>(prefix + ".GapLowerAlertLimit", p => gvvm.LowerAlertGapVoltageTreshold, (p, v) => gvvm.LowerAlertGapVoltageTreshold = v);
            AddParam<float>(prefix + ".GapLowerDangerLimit", p => gvvm.LowerDangerGapVoltageTreshold, (p, v) => gvvm.LowerDangerGapVoltageTreshold = v);
            AddParam<float>(prefix + ".GapUpperAlertLimit", p => gvvm.UpperAlertGapVoltageTreshold, (p, v) => gvvm.UpperAlertGapVoltageTreshold = v);
            AddParam<float>(prefix + ".GapUpperDangerLimit", p => gvvm.UpperDangerGapVoltageTreshold, (p, v) => gvvm.UpperDangerGapVoltageTreshold = v);
            // GapHysteresis drives the gap view model's own Hysteresis, not the multi-threshold
            // Hysteresis.
            AddParam<float>(prefix + ".GapHysteresis", p => gvvm.Hysteresis, (p, v) => gvvm.Hysteresis = v);
        }

        /// <summary>
        /// When the view model has fewer modes than idx+1, a new OperatingMode built for that index
        /// is returned, so reads and writes never index past the list.
        /// </summary>
        private IOperatingMode GetOperationModeSettings(MultiThresholdDigitalOutputSubpartViewModel mtvm, byte idx)
        {
            // For example, with two stored modes, idx 0 and 1 return the stored entries, while idx
            // 3 falls through to the next line.
            if (mtvm.OperatingModes.Count > idx)
            {
                return mtvm.OperatingModes[idx];
            }
            // The fallback is an OperatingMode built from idx and mtvm. This method itself does
            // not add it to OperatingModes.
            return new OperatingMode(idx, mtvm);
        }

        /// <summary>
        /// The lambdas capture mtvm itself rather than reading through p, so each parameter stays
        /// bound to the view model passed in at registration.
        /// </summary>
        protected void InitMultiThresholdVM(MultiThresholdDigitalOutputSubpartViewModel mtvm, string prefix, bool hasOpModes)
        {
            // LimitSuppressionEnabled is a boolean on the captured multi-threshold view model.
            AddParam<bool>(prefix + ".LimitSuppressionEnabled", p => mtvm.LimitSuppressionEnabled, (p, v) => mtvm.LimitSuppressionEnabled = v);
            // Alert and danger delays are separate float keys, AlertDelay and DangerDelay, mapped
            // to AlertDelayTime and DangerDelayTime.
            AddParam<float>(prefix + ".AlertDelay", p => mtvm.AlertDelayTime, (p, v) => mtvm.AlertDelayTime = v);
            AddParam<float>(prefix + ".DangerDelay", p => mtvm.DangerDelayTime, (p, v) => mtvm.DangerDelayTime = v);
            // This Hysteresis key belongs to the multi-threshold part. Each operation mode below
            // has its own Hysteresis key.
            AddParam<float>(prefix + ".Hysteresis", p => mtvm.Hysteresis, (p, v) => mtvm.Hysteresis = v);
            AddParam<float>(prefix + ".MultiplierValue", p => mtvm.MultiplierValue, (p, v) => mtvm.MultiplierValue = v);
            // EnableLatching and FunctionEnabled are plain boolean toggles on mtvm.
            AddParam<bool>(prefix + ".EnableLatching", p => mtvm.EnableLatching, (p, v) => mtvm.EnableLatching = v);
            AddParam<bool>(prefix + ".FunctionEnabled", p => mtvm.FunctionEnabled, (p, v) => mtvm.FunctionEnabled = v);
            // Positive and negative alert and danger thresholds are four independent float keys,
            // and their ordering is not checked here.
            AddParam<float>(prefix + ".PosAlertAlarmThreshold", p => mtvm.PosAlertAlarmThreshold, (p, v) => mtvm.PosAlertAlarmThreshold = v);
            AddParam<float>(prefix + ".PosDangerAlarmThreshold", p => mtvm.PosDangerAlarmThreshold, (p, v) => mtvm.PosDangerAlarmThreshold = v);
            AddParam<float>(prefix + ".NegAlertAlarmThreshold", p => mtvm.NegAlertAlarmThreshold, (p, v) => mtvm.NegAlertAlarmThreshold = v);
            AddParam<float>(prefix + ".NegDangerAlarmThreshold", p => mtvm.NegDangerAlarmThreshold, (p, v) => mtvm.NegDangerAlarmThreshold = v);
            // The four operation-mode blocks use 0-based indices 0 to 3 for the names "Operation
            // Mode 1" to "Operation Mode 4".
            if (hasOpModes)
            {
                // UseOperationModes maps to OperationModesEnabled. The per-mode keys below are
                // registered whether or not it is on.
                AddParam<bool>(prefix + ".UseOperationModes", p => mtvm.OperationModesEnabled, (p, v) => mtvm.OperationModesEnabled = v);
                // Each mode key calls GetOperationModeSettings again on every read and write, so
                // it picks up modes that have been added to mtvm since registration.
                AddParam<float>(prefix + ".Operation Mode 1.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 1.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 1.Hysteresis", p => GetOperationModeSettings(mtvm, 0).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 0).Hysteresis = v);
                AddParam<float>(prefix + ".Operation Mode 2.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 2.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 2.Hysteresis", p => GetOperationModeSettings(mtvm, 1).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 1).Hysteresis = v);
                AddParam<float>(prefix + ".Operation Mode 3.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 3.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 3.Hysteresis", p => GetOperationModeSettings(mtvm, 2).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 2).Hysteresis = v);
                AddParam<float>(prefix + ".Operation Mode 4.AlertAlarmThreshold", p => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 4.DangerAlarmThreshold", p => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 4.Hysteresis", p => GetOperationModeSettings(mtvm, 3).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 3).Hysteresis = v);
            }
        }

        /// <summary>
        /// Channel 1 is registered before channel 2 against the same DigitalOutputMapping, and
        /// GetSourceObject keeps their keys apart.
        /// </summary>
        protected virtual void InitBothGapDigitalOutputs()
        {
            // For channel 1, the gap source checked is Channel1Parts of the measurement view
            // model. Channel 2 uses Channel2Parts.
            InitGapDigitalOutputs(wrappedProfile?.MeasurementViewModel.Channel1Parts, wrappedProfile.DigitalOutputMapping, ChannelEnum.Channel1);
            InitGapDigitalOutputs(wrappedProfile?.MeasurementViewModel.Channel2Parts, wrappedProfile.DigitalOutputMapping, ChannelEnum.Channel2);
        }

        /// <summary>
        /// Produces names such as "CH 1 - Gap voltage". Unknown channels are labelled like
        /// COMBINED.
        /// </summary>
        protected string GetSourceObject(ChannelEnum ch, string subPart)
        {
            // The result starts empty, but every branch of the switch, including default,
            // overwrites it before use.
            string result = "";
            switch (ch)
            {
                case ChannelEnum.Channel1:
                    result = "CH 1";
                    break;

                case ChannelEnum.Channel2:
                    result = "CH 2";
                    break;

                // The combined channel and the default case produce the same "CH 1&2" label.
                case ChannelEnum.ChannelComb:
                    result = "CH 1&2";
                    break;

                default:
                    result = "CH 1&2";
                    break;
            }
            // For example, Channel2 with "Gap voltage" gives "CH 2 - Gap voltage".
            return result = result + " - " + subPart;
        }
        /// <summary>
        /// This finds the row's gap-voltage source for the channel. When there is none, it reads as
        /// false.
        /// </summary>
        public bool GetGapAffectDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
            // A source counts only if both its channel number and its gap-voltage subpart type
            // match. When several match, the first one in the list is used.
            PossiblyImpactingDataSourceObject source = dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && x.AlarmSubpart is GapVoltageDigitalOutputSubpartViewModel);
            if (source == null)
            {
                return false;
            }
            // The result is the stored ShouldAffectDo of that single source. Any other matching
            // sources are ignored.
            return source.ShouldAffectDo;
        }

        /// <summary>
        /// When the row has no gap-voltage source for the channel, the write is silently ignored.
        /// </summary>
        public void SetGapAffectDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel, bool state)
        {
            // The lookup is the same as in GetGapAffectDoSource, so a read and a write on one key
            // always address the same source object.
            PossiblyImpactingDataSourceObject source = dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && x.AlarmSubpart is GapVoltageDigitalOutputSubpartViewModel);
            if (source != null)
            {
                source.ShouldAffectDo = state;
            }
        }

        /// <summary>
        /// Parameters are only registered if GapVoltageActive is true when InitParameter runs.
        /// Turning it on later adds no names.
        /// </summary>
        protected void InitGapDigitalOutputs(IGapVoltageSource emvm, DigitalOutputMappingViewModel dom, ChannelEnum ch)
        {
            // GapVoltageActive is checked once per channel, so one channel can have gap keys while
            // the other has none.
            if (emvm.GapVoltageActive)
            {
                // The loop covers DO 1 to 6, but only DO 1, 2, 4 and 5 get a gap-voltage entry. DO
                // 3 and 6 fall into the default case.
                for (byte idx = 1; idx < 7; idx++)
                {
                    // For example, idx 4 on channel 2 gives the key "Digital Output DO 4.CH 2 -
                    // Gap voltage".
                    string outName = "Digital Output DO " + idx; 
                    switch (idx)
                    {
                        case 1:
                            // The channel enum is cast to byte and matched against ChannelNumber,
                            // so the CH1 and CH2 values must equal the channel numbers used in the
                            // mapping rows.
                            AddParam<bool>(outName + "." + GetSourceObject(ch, "Gap voltage"),
                              p => GetGapAffectDoSource(GetDO_Row(dom, 1), (byte)ch),
                              (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 1), (byte)ch, v));
                            break;

                        // The row number in each lambda is a literal, not idx, so each lambda
                        // keeps its own row no matter how the loop variable is captured.
                        case 2:
                            AddParam<bool>(outName + "." + GetSourceObject(ch, "Gap voltage"),
                              p => GetGapAffectDoSource(GetDO_Row(dom, 2), (byte)ch),
                              (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 2), (byte)ch, v));
                            break;

                        // DO 4 follows the same pattern, with row 4 written into both lambdas.
                        case 4:
                            AddParam<bool>(outName + "." + GetSourceObject(ch, "Gap voltage"),
                              p => GetGapAffectDoSource(GetDO_Row(dom, 4), (byte)ch),
                              (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 4), (byte)ch, v));
                            break;

                        // DO 5 is the last output that receives a gap-voltage key.
                        case 5:
                            AddParam<bool>(outName + "." + GetSourceObject(ch, "Gap voltage"),
                              p => GetGapAffectDoSource(GetDO_Row(dom, 5), (byte)ch),
                              (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 5), (byte)ch, v));
                            break;

                        // DO 3 and DO 6 reach this branch and register nothing.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Measurement entries are registered before the gap entries, and the description and mode
        /// entries after them.
        /// </summary>
        private void InitDigitalOutputsParameters()
        {
            // All three steps receive the same DigitalOutputMapping. Keys are added for
            // measurement first, then gap voltage, then description and mode.
            InitCombinedMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping);
            InitBothGapDigitalOutputs();
            InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
        }

        /// <summary>
        /// Only rows 1 to 6 exist. Any other number throws.
        /// </summary>
        private DigitalOutputMappingRow GetDO_Row(DigitalOutputMappingViewModel dom, byte row)
        {
            // The six rows are fixed properties, Do1Row to Do6Row, not an indexed list, so this
            // switch is the only mapping from number to row.
            switch (row)
            {
                case 1:
                    return dom.Do1Row;

                case 2:
                    return dom.Do2Row;

                case 3:
                    return dom.Do3Row;

                case 4:
                    return dom.Do4Row;

                case 5:
                    return dom.Do5Row;

                case 6:
                    return dom.Do6Row;

                default:
                    // For example, row 7 throws a plain Exception with the message "Unknown DO 7".
                    throw new Exception("Unknown DO " + row);
            }
        }

        /// <summary>
        /// This assumes the first entry of a bypass row is its bypass source. An empty list throws.
        /// </summary>
        public PossiblyImpactingDataSourceObject GetBypassDoSource(DigitalOutputMappingRow dmr)
        {
            // This runs on every read and write of a Bypass key, so it always uses whatever entry
            // is first in the list at that moment.
            return dmr.PossiblyImpactingDataSourceObjects[0];
        }
        /// <summary>
        /// When there is no measurement source for the channel, it reads as false.
        /// </summary>
        public bool ShouldMeasurementAffectDo(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
            // The lookup is delegated to GetMeasurementDoSource, and a row without a
            // multi-threshold source for the channel reads as false.
            PossiblyImpactingDataSourceObject source = GetMeasurementDoSource(dmr, MeasureChannel);
            if (source == null)
            {
                return false;
            }
            return source.ShouldAffectDo;
        }

        /// <summary>
        /// When there is no matching source, the write does nothing.
        /// </summary>
        public void SetMeasurementAffectDo(DigitalOutputMappingRow dmr, byte MeasureChannel, bool state)
        {
            // The write uses the same lookup as the read, so it touches only the first
            // multi-threshold source on the channel.
            PossiblyImpactingDataSourceObject source = GetMeasurementDoSource(dmr, MeasureChannel);
            if (source != null)
            {
                source.ShouldAffectDo = state;
            }
        }

        /// <summary>
        /// This matches only multi-threshold alarm subparts, so gap-voltage sources on the same
        /// channel are never returned here.
        /// </summary>
        public PossiblyImpactingDataSourceObject GetMeasurementDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
            // When several multi-threshold sources share a channel number, only the first in the
            // list is ever read or written.
            return dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && x.AlarmSubpart is MultiThresholdDigitalOutputSubpartViewModel);
        }

        /// <summary>
        /// dmr is declared inside the loop, so each lambda captures its own row rather than the
        /// last one.
        /// </summary>
        protected void InitCombinedMeasurementDigitalOutputs(DigitalOutputMappingViewModel dom)
        {
            // The loop covers rows 1 to 6 inclusive, all of which GetDO_Row accepts.
            for (byte idx = 1; idx <= 6; idx++)
            {
                // OutputType is read here, at registration, so a row that changes type later keeps
                // the keys chosen now.
                DigitalOutputMappingRow dmr = GetDO_Row(dom, idx);
                // Bypass-input rows get no measurement entries. InitDigitalOutputMapping gives
                // them a Bypass flag instead.
                if (dmr.OutputType != DigitalOutputType.COK)
                {
                    // Channels 1 and 2 are addressed as bytes 1 and 2. The "&&" in the name is
                    // part of the registered key.
                    string outName = "Digital Output DO " + idx + ".CH 1&&2 - SelectedMeasurement (1)";
                    // For example, DO 3 gets "Digital Output DO 3.CH 1&&2 - SelectedMeasurement
                    // (1)" for channel 1. The bool type is inferred from the lambdas.
                    AddParam(outName, p => ShouldMeasurementAffectDo(dmr, 1), (p, v) => SetMeasurementAffectDo(dmr, 1, v));
                    outName = "Digital Output DO " + idx + ".CH 1&&2 - SelectedMeasurement (2)";
                    // Suffix (2) addresses channel number 2 on the same row.
                    AddParam(outName, p => ShouldMeasurementAffectDo(dmr, 2), (p, v) => SetMeasurementAffectDo(dmr, 2, v));
                }
            }
        }

        /// <summary>
        /// Every one of the six rows gets a Description key, plus either a Bypass key or a
        /// SelectedCircuitMode key.
        /// </summary>
        protected void InitDigitalOutputMapping(DigitalOutputMappingViewModel dom)
        {
            for (byte idx = 1; idx < 7; idx++)
            {
                // As in InitCombinedMeasurementDigitalOutputs, dmr is a local of each pass, so
                // each key stays bound to its own row.
                DigitalOutputMappingRow dmr = GetDO_Row(dom, idx);
                string paramPrefix = "Digital Output DO " + idx;
                // Description maps to the row's OutputUserDefinedWidgetLabel and accepts any text.
                AddParam<string>(paramPrefix + ".Description", p => dmr.OutputUserDefinedWidgetLabel,
                  (p, v) => dmr.OutputUserDefinedWidgetLabel = v);
                // A row exposes either the Bypass flag or a circuit mode, never both. The choice
                // is made from OutputType at registration.
                if (dmr.OutputType == DigitalOutputType.COK)
                {
                    // Bypass reads and writes ShouldAffectDo on the row's first source, found
                    // through GetBypassDoSource on each access.
                    AddParam(paramPrefix + ".Bypass", p => GetBypassDoSource(dmr).ShouldAffectDo,
                      (p, v) => GetBypassDoSource(dmr).ShouldAffectDo = v);
                }
                else
                {
                    // First throws when the written name is not one of AvailableCircuitModes.
                    AddSelectionParam(paramPrefix + ".SelectedCircuitMode", p => dmr.SelectedCircuitMode.Name,
                      (p, v) => dmr.SelectedCircuitMode = dmr.AvailableCircuitModes.First(x => x.Name == v),
                      p => dmr.AvailableCircuitModes.Select(x => x.Name).ToArray());
                }
            }
        }

        /// <summary>
        /// Each of the two tables has 32 fixed slots. Point_01 to Point_32 map to indices 0 to 31,
        /// and every slot uses GetLinearizationPoint and SetLinearizationPoint.
        /// </summary>
        private void InitLinearizationParameters()
        {
            // With three stored points, writing Point_04 (idx 3) appends a point, while writing
            // Point_05 (idx 4) throws at the Insert.
            AddParam<string>("Linearization 1.Point_01", p => GetLinearizationPoint(p.Linearization1, 0),
              (p, v) => SetLinearizationPoint(p.Linearization1, 0, v));
            AddParam<string>("Linearization 1.Point_02", p => GetLinearizationPoint(p.Linearization1, 1),
              (p, v) => SetLinearizationPoint(p.Linearization1, 1, v));
            AddParam<string>("Linearization 1.Point_03", p => GetLinearizationPoint(p.Linearization1, 2),
              (p, v) => SetLinearizationPoint(p.Linearization1, 2, v));
            AddParam<string>("Linearization 1.Point_04", p => GetLinearizationPoint(p.Linearization1, 3),
              (p, v) => SetLinearizationPoint(p.Linearization1, 3, v));
            AddParam<string>("Linearization 1.Point_05", p => GetLinearizationPoint(p.Linearization1, 4),
              (p, v) => SetLinearizationPoint(p.Linearization1, 4, v));
            AddParam<string>("Linearization 1.Point_06", p => GetLinearizationPoint(p.Linearization1, 5),
              (p, v) => SetLinearizationPoint(p.Linearization1, 5, v));
            AddParam<string>("Linearization 1.Point_07", p => GetLinearizationPoint(p.Linearization1, 6),
              (p, v) => SetLinearizationPoint(p.Linearization1, 6, v));
            AddParam<string>("Linearization 1.Point_08", p => GetLinearizationPoint(p.Linearization1, 7),
              (p, v) => SetLinearizationPoint(p.Linearization1, 7, v));
            AddParam<string>("Linearization 1.Point_09", p => GetLinearizationPoint(p.Linearization1, 8),
              (p, v) => SetLinearizationPoint(p.Linearization1, 8, v));
            AddParam<string>("Linearization 1.Point_10", p => GetLinearizationPoint(p.Linearization1, 9),
              (p, v) => SetLinearizationPoint(p.Linearization1, 9, v));
            AddParam<string>("Linearization 1.Point_11", p => GetLinearizationPoint(p.Linearization1, 10),
              (p, v) => SetLinearizationPoint(p.Linearization1, 10, v));
            AddParam<string>("Linearization 1.Point_12", p => GetLinearizationPoint(p.Linearization1, 11),
              (p, v) => SetLinearizationPoint(p.Linearization1, 11, v));
            AddParam<string>("Linearization 1.Point_13", p => GetLinearizationPoint(p.Linearization1, 12),
              (p, v) => SetLinearizationPoint(p.Linearization1, 12, v));
            AddParam<string>("Linearization 1.Point_14", p => GetLinearizationPoint(p.Linearization1, 13),
              (p, v) => SetLinearizationPoint(p.Linearization1, 13, v));
            AddParam<string>("Linearization 1.Point_15", p => GetLinearizationPoint(p.Linearization1, 14),
              (p, v) => SetLinearizationPoint(p.Linearization1, 14, v));
            AddParam<string>("Linearization 1.Point_16", p => GetLinearizationPoint(p.Linearization1, 15),
              (p, v) => SetLinearizationPoint(p.Linearization1, 15, v));
            AddParam<string>("Linearization 1.Point_17", p => GetLinearizationPoint(p.Linearization1, 16),
              (p, v) => SetLinearizationPoint(p.Linearization1, 16, v));
            AddParam<string>("Linearization 1.Point_18", p => GetLinearizationPoint(p.Linearization1, 17),
              (p, v) => SetLinearizationPoint(p.Linearization1, 17, v));
            AddParam<string>("Linearization 1.Point_19", p => GetLinearizationPoint(p.Linearization1, 18),
              (p, v) => SetLinearizationPoint(p.Linearization1, 18, v));
            AddParam<string>("Linearization 1.Point_20", p => GetLinearizationPoint(p.Linearization1, 19),
              (p, v) => SetLinearizationPoint(p.Linearization1, 19, v));
            AddParam<string>("Linearization 1.Point_21", p => GetLinearizationPoint(p.Linearization1, 20),
              (p, v) => SetLinearizationPoint(p.Linearization1, 20, v));
            AddParam<string>("Linearization 1.Point_22", p => GetLinearizationPoint(p.Linearization1, 21),
              (p, v) => SetLinearizationPoint(p.Linearization1, 21, v));
            AddParam<string>("Linearization 1.Point_23", p => GetLinearizationPoint(p.Linearization1, 22),
              (p, v) => SetLinearizationPoint(p.Linearization1, 22, v));
            AddParam<string>("Linearization 1.Point_24", p => GetLinearizationPoint(p.Linearization1, 23),
              (p, v) => SetLinearizationPoint(p.Linearization1, 23, v));
            AddParam<string>("Linearization 1.Point_25", p => GetLinearizationPoint(p.Linearization1, 24),
              (p, v) => SetLinearizationPoint(p.Linearization1, 24, v));
            AddParam<string>("Linearization 1.Point_26", p => GetLinearizationPoint(p.Linearization1, 25),
              (p, v) => SetLinearizationPoint(p.Linearization1, 25, v));
            AddParam<string>("Linearization 1.Point_27", p => GetLinearizationPoint(p.Linearization1, 26),
              (p, v) => SetLinearizationPoint(p.Linearization1, 26, v));
            AddParam<string>("Linearization 1.Point_28", p => GetLinearizationPoint(p.Linearization1, 27),
              (p, v) => SetLinearizationPoint(p.Linearization1, 27, v));
            AddParam<string>("Linearization 1.Point_29", p => GetLinearizationPoint(p.Linearization1, 28),
              (p, v) => SetLinearizationPoint(p.Linearization1, 28, v));
            AddParam<string>("Linearization 1.Point_30", p => GetLinearizationPoint(p.Linearization1, 29),
              (p, v) => SetLinearizationPoint(p.Linearization1, 29, v));
            AddParam<string>("Linearization 1.Point_31", p => GetLinearizationPoint(p.Linearization1, 30),
              (p, v) => SetLinearizationPoint(p.Linearization1, 30, v));
            AddParam<string>("Linearization 1.Point_32", p => GetLinearizationPoint(p.Linearization1, 31),
              (p, v) => SetLinearizationPoint(p.Linearization1, 31, v));


            // Linearization 2 repeats the 32 slots over p.Linearization2.
            AddParam<string>("Linearization 2.Point_01", p => GetLinearizationPoint(p.Linearization2, 0),
              (p, v) => SetLinearizationPoint(p.Linearization2, 0, v));
            AddParam<string>("Linearization 2.Point_02", p => GetLinearizationPoint(p.Linearization2, 1),
              (p, v) => SetLinearizationPoint(p.Linearization2, 1, v));
            AddParam<string>("Linearization 2.Point_03", p => GetLinearizationPoint(p.Linearization2, 2),
              (p, v) => SetLinearizationPoint(p.Linearization2, 2, v));
            AddParam<string>("Linearization 2.Point_04", p => GetLinearizationPoint(p.Linearization2, 3),
              (p, v) => SetLinearizationPoint(p.Linearization2, 3, v));
            AddParam<string>("Linearization 2.Point_05", p => GetLinearizationPoint(p.Linearization2, 4),
              (p, v) => SetLinearizationPoint(p.Linearization2, 4, v));
            AddParam<string>("Linearization 2.Point_06", p => GetLinearizationPoint(p.Linearization2, 5),
              (p, v) => SetLinearizationPoint(p.Linearization2, 5, v));
            AddParam<string>("Linearization 2.Point_07", p => GetLinearizationPoint(p.Linearization2, 6),
              (p, v) => SetLinearizationPoint(p.Linearization2, 6, v));
            AddParam<string>("Linearization 2.Point_08", p => GetLinearizationPoint(p.Linearization2, 7),
              (p, v) => SetLinearizationPoint(p.Linearization2, 7, v));
            AddParam<string>("Linearization 2.Point_09", p => GetLinearizationPoint(p.Linearization2, 8),
              (p, v) => SetLinearizationPoint(p.Linearization2, 8, v));
            AddParam<string>("Linearization 2.Point_10", p => GetLinearizationPoint(p.Linearization2, 9),
              (p, v) => SetLinearizationPoint(p.Linearization2, 9, v));
            AddParam<string>("Linearization 2.Point_11", p => GetLinearizationPoint(p.Linearization2, 10),
              (p, v) => SetLinearizationPoint(p.Linearization2, 10, v));
            AddParam<string>("Linearization 2.Point_12", p => GetLinearizationPoint(p.Linearization2, 11),
              (p, v) => SetLinearizationPoint(p.Linearization2, 11, v));
            AddParam<string>("Linearization 2.Point_13", p => GetLinearizationPoint(p.Linearization2, 12),
              (p, v) => SetLinearizationPoint(p.Linearization2, 12, v));
            AddParam<string>("Linearization 2.Point_14", p => GetLinearizationPoint(p.Linearization2, 13),
              (p, v) => SetLinearizationPoint(p.Linearization2, 13, v));
            AddParam<string>("Linearization 2.Point_15", p => GetLinearizationPoint(p.Linearization2, 14),
              (p, v) => SetLinearizationPoint(p.Linearization2, 14, v));
            AddParam<string>("Linearization 2.Point_16", p => GetLinearizationPoint(p.Linearization2, 15),
              (p, v) => SetLinearizationPoint(p.Linearization2, 15, v));
            AddParam<string>("Linearization 2.Point_17", p => GetLinearizationPoint(p.Linearization2, 16),
              (p, v) => SetLinearizationPoint(p.Linearization2, 16, v));
            AddParam<string>("Linearization 2.Point_18", p => GetLinearizationPoint(p.Linearization2, 17),
              (p, v) => SetLinearizationPoint(p.Linearization2, 17, v));
            AddParam<string>("Linearization 2.Point_19", p => GetLinearizationPoint(p.Linearization2, 18),
              (p, v) => SetLinearizationPoint(p.Linearization2, 18, v));
            AddParam<string>("Linearization 2.Point_20", p => GetLinearizationPoint(p.Linearization2, 19),
              (p, v) => SetLinearizationPoint(p.Linearization2, 19, v));
            AddParam<string>("Linearization 2.Point_21", p => GetLinearizationPoint(p.Linearization2, 20),
              (p, v) => SetLinearizationPoint(p.Linearization2, 20, v));
            AddParam<string>("Linearization 2.Point_22", p => GetLinearizationPoint(p.Linearization2, 21),
              (p, v) => SetLinearizationPoint(p.Linearization2, 21, v));
            AddParam<string>("Linearization 2.Point_23", p => GetLinearizationPoint(p.Linearization2, 22),
              (p, v) => SetLinearizationPoint(p.Linearization2, 22, v));
            AddParam<string>("Linearization 2.Point_24", p => GetLinearizationPoint(p.Linearization2, 23),
              (p, v) => SetLinearizationPoint(p.Linearization2, 23, v));
            AddParam<string>("Linearization 2.Point_25", p => GetLinearizationPoint(p.Linearization2, 24),
              (p, v) => SetLinearizationPoint(p.Linearization2, 24, v));
            AddParam<string>("Linearization 2.Point_26", p => GetLinearizationPoint(p.Linearization2, 25),
              (p, v) => SetLinearizationPoint(p.Linearization2, 25, v));
            AddParam<string>("Linearization 2.Point_27", p => GetLinearizationPoint(p.Linearization2, 26),
              (p, v) => SetLinearizationPoint(p.Linearization2, 26, v));
            AddParam<string>("Linearization 2.Point_28", p => GetLinearizationPoint(p.Linearization2, 27),
              (p, v) => SetLinearizationPoint(p.Linearization2, 27, v));
            AddParam<string>("Linearization 2.Point_29", p => GetLinearizationPoint(p.Linearization2, 28),
              (p, v) => SetLinearizationPoint(p.Linearization2, 28, v));
            AddParam<string>("Linearization 2.Point_30", p => GetLinearizationPoint(p.Linearization2, 29),
              (p, v) => SetLinearizationPoint(p.Linearization2, 29, v));
            AddParam<string>("Linearization 2.Point_31", p => GetLinearizationPoint(p.Linearization2, 30),
              (p, v) => SetLinearizationPoint(p.Linearization2, 30, v));
            AddParam<string>("Linearization 2.Point_32", p => GetLinearizationPoint(p.Linearization2, 31),
              (p, v) => SetLinearizationPoint(p.Linearization2, 31, v));
        }

        /// <summary>
        /// Every measurement key reads and writes p.MeasurementViewModel through the profile passed
        /// to the lambda.
        /// </summary>
        private void InitMeasurementParameters()
        {
            // The selection is matched by DisplayName. Duplicate names resolve to the first match,
            // and unknown names throw.
            AddSelectionParam("Measurement.SelectedEvaluation", p => p.MeasurementViewModel.SelectedEvaluation.DisplayName,
              (p, v) => p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x => x.DisplayName == v),
              p => p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            // Key sources are listed from KeySources and matched by DisplayName. An unknown name
            // makes First throw.
            AddSelectionParam("Measurement.SelectedKeySource", p => p.MeasurementViewModel.SelectedKeySource.DisplayName,
              (p, v) => p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v),
              p => p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray());
            // PointId is free text with no list of allowed values.
            AddParam<string>("Measurement.PointId", p => p.MeasurementViewModel.PointId, (p, v) => p.MeasurementViewModel.PointId = v);
            // Begin, End and Shift are doubles written independently, and no ordering between
            // Begin and End is enforced here.
            AddParam<double>("Measurement.Begin", p => p.MeasurementViewModel.MeasuringBegin, (p, v) => p.MeasurementViewModel.MeasuringBegin = v);
            AddParam<double>("Measurement.End", p => p.MeasurementViewModel.MeasuringEnd, (p, v) => p.MeasurementViewModel.MeasuringEnd = v);
            AddParam<double>("Measurement.Shift", p => p.MeasurementViewModel.MeasuringShift, (p, v) => p.MeasurementViewModel.MeasuringShift = v);
            AddParam<bool>("Measurement.ShiftAffectsMeasuringRange", p => p.MeasurementViewModel.ShiftAffectsMeasuringRange,
              (p, v) => p.MeasurementViewModel.ShiftAffectsMeasuringRange = v);
            // Invert maps to MeasuringInvert.
            AddParam<bool>("Measurement.Invert", p => p.MeasurementViewModel.MeasuringInvert, (p, v) => p.MeasurementViewModel.MeasuringInvert = v);
            // IntersectionAutoMode maps to AutoModeIntersectionPoint. The manual point is a
            // separate key that is registered whatever the mode is.
            AddParam<bool>("Measurement.IntersectionAutoMode", p => p.MeasurementViewModel.AutoModeIntersectionPoint,
              (p, v) => p.MeasurementViewModel.AutoModeIntersectionPoint = v);
            AddParam<double>("Measurement.IntersectionPoint", p => p.MeasurementViewModel.ManualIntersectionPoint,
              (p, v) => p.MeasurementViewModel.ManualIntersectionPoint = v);
            // RampAngle maps only to RampAngle1.
            AddParam<double>("Measurement.RampAngle", p => p.MeasurementViewModel.RampAngle1, (p, v) => p.MeasurementViewModel.RampAngle1 = v);
            // Nominal, sub, over speed and tolerance are four independent doubles, with no
            // relation between them enforced here.
            AddParam<double>("Measurement.NominalSpeed", p => p.MeasurementViewModel.NominalSpeed, (p, v) => p.MeasurementViewModel.NominalSpeed = v);
            AddParam<double>("Measurement.SubSpeed", p => p.MeasurementViewModel.SubSpeed, (p, v) => p.MeasurementViewModel.SubSpeed = v);
            AddParam<double>("Measurement.OverSpeed", p => p.MeasurementViewModel.OverSpeed, (p, v) => p.MeasurementViewModel.OverSpeed = v);
            AddParam<double>("Measurement.SpeedTolerance", p => p.MeasurementViewModel.SpeedTolerance, (p, v) => p.MeasurementViewModel.SpeedTolerance = v);
            // The upper and lower cutoff frequencies are separate keys, and nothing here checks
            // that lower stays below upper.
            AddParam<double>("Measurement.UpperCutoffFrequency", p => p.MeasurementViewModel.UpperCutoffFrequency,
              (p, v) => p.MeasurementViewModel.UpperCutoffFrequency = v);
            AddParam<double>("Measurement.LowerCutoffFrequency", p => p.MeasurementViewModel.LowerCutoffFrequency,
              (p, v) => p.MeasurementViewModel.LowerCutoffFrequency = v);
        }

        /// <summary>
        /// Parameter registration follows this order. Digital inputs use the DigitalInPins view
        /// model of the profile wrapped now.
        /// </summary>
        protected override void InitParameter()
        {
            // Steps later in the list read profile state as it stands at this point, such as
            // OutputType and GapVoltageActive, to decide which keys exist.
            InitAnalogInputParameters();
            InitLinearizationParameters();
            InitDigitalInputParameters(wrappedProfile.DigitalInPins);
            // The digital outputs need the DigitalOutputMapping rows and the channel parts of the
            // measurement view model.
            InitDigitalOutputsParameters();
            InitMeasurementParameters();
            // Alarm limits come after the outputs, using the view models returned by DigitalOut1
            // and DigitalOut2.
            InitAlarmLimitsParameters();
            InitAnalogOutputParameters();
            // Basic settings are registered last.
            InitBasicParameters();
        }



        /// <summary>
        /// Remote tools name orders as text. "1/2" stands for the order stored with Value -1, and
        /// any other name is parsed as a number and must match an order's Value exactly. First
        /// throws if nothing matches.
        /// </summary>
        private Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            // Equals is an exact, case-sensitive comparison, so only the text "1/2" takes this
            // branch.
            if (name.Equals("1/2"))
            {
                return analysis.Orders.First(x => x.Value == -1);
            }
            else
            {
                // "2" parses to 2 and matches an order whose Value is exactly 2. Text that
                // Convert.ToSingle cannot parse throws, using the current culture's number format.
                return analysis.Orders.First(x => x.Value == Convert.ToSingle(name));
            }
        }

        /// <summary>
        /// This is the inverse of GetOrder: the order stored as -1 is listed as "1/2", and every
        /// other order is listed by its numeric text. The list keeps the order of analysis.Orders.
        /// </summary>
        private string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            List<string> result = new List<string>();

            foreach (Order order in analysis.Orders)
            {
                // The cast truncates toward zero, so any Value above -2 and up to -1 is listed as
                // "1/2", while GetOrder matches only exactly -1.
                if ((int)order.Value == -1)
                {
                    result.Add("1/2");
                }
                else
                {
                    // ToString and Convert.ToSingle in GetOrder both use the current culture, so
                    // the decimal separator in the listed names follows that culture.
                    result.Add(order.Value.ToString());
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The checks run in a fixed priority. If several flags were set, the lowest DIn wins, then
        /// Modbus. Both UseOff and "no flag set" read back as "Unused".
        /// </summary>
        protected string GetMonitorFunctionState(DixonMonitorFunctionProperty mfp)
        {
            // For example, if UseDin2 and UseModbus are both true, this returns "DIn 2".
            if (mfp.UseDin1)
                return "DIn 1";
            else if (mfp.UseDin2)
                return "DIn 2";
            else if (mfp.UseDin3)
                return "DIn 3";
            else if (mfp.UseDin4)
                return "DIn 4";
            else if (mfp.UseDin5)
                return "DIn 5";
            else if (mfp.UseModbus)
                return "Modbus";
            else if (mfp.UseOff)
                return "Unused";
            else return "Unused";
        }

        /// <summary>
        /// All flags are cleared before one is set, so at most one source stays active. A value
        /// outside the listed names leaves every flag false, and GetMonitorFunctionState reports
        /// that state as "Unused".
        /// </summary>
        protected void SetMonitorFunctionState(DixonMonitorFunctionProperty mfp, string value)
        {
            // All seven flags are cleared first, including UseOff and UseModbus, even for keys
            // whose list does not offer Modbus.
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseModbus = false;
            mfp.UseOff = false;
            // For example, "DIn 3" leaves only UseDin3 true. Matching is exact, so "din 3" matches
            // no case.
            switch (value)
            {
                case "DIn 1":
                    mfp.UseDin1 = true;
                    break;

                case "DIn 2":
                    mfp.UseDin2 = true;
                    break;

                case "DIn 3":
                    mfp.UseDin3 = true;
                    break;

                case "DIn 4":
                    mfp.UseDin4 = true;
                    break;

                case "DIn 5":
                    mfp.UseDin5 = true;
                    break;

                case "Modbus":
                    mfp.UseModbus = true;
                    break;

                // "Unused" is the only case that sets UseOff. Reads treat UseOff and no flag
                // alike.
                case "Unused":
                    mfp.UseOff = true;
                    break;
            }
        }

        /// <summary>
        /// These texts must match the case labels in SetMonitorFunctionState exactly. This six-name
        /// list is used by Identify and both latch resets.
        /// </summary>
        protected string[] MonitorFunctionList()
        {
            return new string[]{"Unused", "DIn 1", "DIn 2", 
                                "DIn 3", "DIn 4", "DIn 5"};
        }

        /// <summary>
        /// The list adds "Modbus" at the end and is used only by the Bypass key.
        /// </summary>
        private string[] MonitorFunctionListInclusivModbus()
        {
            return new string[]{"Unused", "DIn 1", "DIn 2", 
                                "DIn 3", "DIn 4", "DIn 5", "Modbus"};
        }
 
        /// <summary>
        /// Key1 and Key2 can be "Unused", "DIn 1" or "DIn 2" only.
        /// </summary>
        private string[] MonitorKeyFunctionList()
        {
            return new string[]{"Unused", "DIn 1", "DIn 2"};
        }

        /// <summary>
        /// Slots beyond the current number of points read as "". All 32 names are always
        /// registered, whatever the table length.
        /// </summary>
        private string GetLinearizationPoint(LinearizationViewModel lin, byte idx)
        {
            // idx is compared with Points.Count on every read, so the empty slots move as points
            // are added or removed.
            if (idx < lin.Points.Count)
            {
                // The stored ValuePair text is returned as is. The setter builds points from
                // Voltage and PositionInMm instead.
                return lin.Points[idx].ValuePair;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The value must look like "voltage;position". For example, "2.5;1.0" gives Voltage 2.5,
        /// PositionInMm 1.0 and LineNumber idx+1. A value without ';' is ignored, so an empty
        /// string leaves the table unchanged.
        /// </summary>
        private void SetLinearizationPoint(LinearizationViewModel lin, byte idx, string value)
        {
            // A null value throws at Contains, because Contains is called on the string itself.
            if (value.Contains(";"))
            {
                // Both numbers are parsed before the table is changed, so a parse failure leaves
                // the existing points in place.
                LinearizationPoint p = new LinearizationPoint();
                // Convert.ToSingle parses with the current culture, so the decimal separator has
                // to match that culture. Text that is not a number throws before the table is
                // touched.
                p.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
                p.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
                // Any existing point at this slot is removed, so writing a point replaces it
                // instead of shifting the later points down by one.
                if (idx < lin.Points.Count)
                {
                    // The old point is removed through RemovePointCmd, not by changing Points
                    // directly.
                    lin.RemovePointCmd.Execute(lin.Points[idx]);
                }
                // LineNumber is 1-based, while idx is 0-based. Point_01 is idx 0 and becomes
                // LineNumber 1.
                p.LineNumber = (byte)(idx + 1);

                // List.Insert needs idx to be no greater than Points.Count. Points must therefore
                // be written in ascending order without gaps.
                lin.Points.Insert(idx, p);
                // DoLineNumbering runs only after the insert, so it sees the table with the new
                // point in place.
                lin.DoLineNumbering();
            }
        }

        /// <summary>
        /// The patterns are anchored regular expressions, so only a setting named exactly "Output"
        /// or "Measurement" is matched.
        /// </summary>
        protected override void SetDefaults(AbstractStatCombinedProfile profile)
        {
            // Both current outputs get the same "Output" pattern with true, and the measurement
            // view model gets "Measurement" with true.
            profile.CurrentOut1.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut2.SetCustomSettings(@"^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings(@"^Measurement$", true);
        }
    }
}
