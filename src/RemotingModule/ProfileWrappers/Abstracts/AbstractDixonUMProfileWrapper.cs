/*
 * Maps the fields of a device configuration's view models onto named, dot-separated parameters
 * through the inherited AddParam, AddSelectionParam and RemoveParam calls. Each parameter gets a
 * getter and setter lambda that read and write the view model whenever they are invoked.
 * Subclasses call the Init methods with a prefix to build parameters for sensor inputs, current
 * outputs, multi-threshold alarms, run-up/run-down, basic card data, digital inputs and the
 * digital output mapping. Digital input functions are stored as boolean flags on property objects
 * and converted to and from display strings such as "DIn 1", "DIn 1 & DIn 3", "Modbus" or
 * "Unused". Digital output rows are addressed by number 1 to 6, and their impacting data sources
 * are found by channel number and alarm subpart type. Conditions such as alarm mode, availability
 * flags, gap voltage state or output type are checked once at registration, so they decide which
 * names exist.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using CommonProfileModule.Profile.RunUpDown;
using DixonBaseInterface.Common;
using WendyProfileModule;
using CommonDeviceInterface.Profile;

namespace RemotingModule.ProfileWrappers.Abstracts
{
    /// <summary>
    /// Generic over the profile type, which must derive from AbstractDixonConfigProfile, while the
    /// base wrapper is closed over SensorComponent. It holds no fields of its own: state lives in
    /// the view models passed to the Init methods and in base members such as ConfigUser and
    /// ConfigLastChanged.
    /// </summary>
    public abstract class AbstractDixonUMProfileWrapper<P> : AbstractProfileWrapper<P, SensorComponent> where P : AbstractDixonConfigProfile
    {
        public AbstractDixonUMProfileWrapper(P profile)
            : base(profile)
        {
        }

        /// <summary>
        /// Builds a display string from the five DIn flags and, unlike GetOperatingModeState, has
        /// no Modbus check. Every flag after the first is wrapped in spaces, so neighbouring
        /// entries meet with a double space that the final Replace turns into " &amp; ".
        /// </summary>
        protected string GetOperatingModeStates(OperationModeFunctionProperty mfp)
        {
            string ret = "";
            // um viele Abstände zu sparen hier leider zu fest codiert
            if (mfp.UseDin1) ret += "DIn 1 ";
            if (mfp.UseDin2) ret += " DIn 2 ";
            if (mfp.UseDin3) ret += " DIn 3 ";
            if (mfp.UseDin4) ret += " DIn 4 ";
            if (mfp.UseDin5) ret += " DIn 5 ";
            // UseOff overrides any DIn flags already collected and yields "Unused". With no flag
            // set the result is the empty string.
            if (mfp.UseOff) ret = "Unused";

            // Worked example: UseDin1 and UseDin3 give "DIn 1  DIn 3 ", Replace gives "DIn 1 & DIn
            // 3 ", and Trim gives "DIn 1 & DIn 3". UseDin2 alone gives " DIn 2 ", trimmed to "DIn
            // 2". Three flags give "DIn 1 & DIn 2 & DIn 3".
            return ret.Replace("  ", " & ").Trim();
        }

        /// <summary>
        /// Collects the DisplayName of every public static property of TimeWindowImplHelper whose
        /// declared type is exactly TimeWindow; properties declared with any other type, including
        /// a subclass of TimeWindow, are skipped. GetValue(null) reads the static value, and the
        /// array keeps the order that GetProperties returns.
        /// </summary>
        protected string[] GetTimeWindowList()
        {
            return typeof(TimeWindowImplHelper).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Where(f => f.PropertyType == typeof(TimeWindow)).Select(f => (TimeWindow)f.GetValue(null)).Select(x => x.DisplayName).ToArray();
        }

        /// <summary>
        /// Returns the operating mode at idx from the view model's list when the list is long
        /// enough. For a shorter list it constructs a new OperatingMode from idx and the view model
        /// on each call, so the separate getter and setter lambdas in InitMultiThresholdVM each
        /// receive their own object for a missing mode.
        /// </summary>
        private IOperatingMode GetOperationModeSettings(MultiThresholdDigitalOutputSubpartViewModel mtvm, byte idx)        {
            if (mtvm.OperatingModes.Count > idx)
            {
                return mtvm.OperatingModes[idx];
            }
            else
            {
                return new OperatingMode(idx, mtvm);
            }
        }

        /// <summary>
        /// Registers the alarm settings of one multi-threshold output under prefix. All lambdas
        /// close over mtvm, so each name stays bound to this view model instance. The threshold
        /// names depend on the source's alarm mode at the moment this runs; a later change of mode
        /// neither adds nor removes names.
        /// </summary>
        protected void InitMultiThresholdVM(MultiThresholdDigitalOutputSubpartViewModel mtvm, string prefix, bool hasOpModes)
        {
            AddParam<bool>(prefix + ".LimitSuppressionEnabled", (p) => mtvm.LimitSuppressionEnabled, (p, v) => mtvm.LimitSuppressionEnabled = v);
            AddParam<float>(prefix + ".AlertDelay", (p) => mtvm.AlertDelayTime, (p, v) => mtvm.AlertDelayTime = v);
            AddParam<float>(prefix + ".DangerDelay", (p) => mtvm.DangerDelayTime, (p, v) => mtvm.DangerDelayTime = v);
            AddParam<float>(prefix + ".Hysteresis", (p) => mtvm.Hysteresis, (p, v) => mtvm.Hysteresis = v);
            AddParam<float>(prefix + ".MultiplierValue", (p) => mtvm.MultiplierValue, (p, v) => mtvm.MultiplierValue = v);
            AddParam<bool>(prefix + ".EnableLatching", (p) => mtvm.EnableLatching, (p, v) => mtvm.EnableLatching = v);
            AddParam<bool>(prefix + ".FunctionEnabled", (p) => mtvm.FunctionEnabled, (p, v) => mtvm.FunctionEnabled = v);
            // Positive and Negative share one pair of names, AlertAlarmThreshold and
            // DangerAlarmThreshold. Their lambdas re-read the mode on each call and route to the
            // Pos or Neg fields; for example, in Negative mode writing 5 to AlertAlarmThreshold
            // stores NegAlertAlarmThreshold = 5. If the mode has since become anything else, the
            // getter returns 0 and the setter stores nothing.
            switch (mtvm.SelectedSource.CurrentAlarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                case NumericScalarSource.AlarmingMode.Negative:
                    AddParam<float>(prefix + ".AlertAlarmThreshold", (p) => mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive ? mtvm.PosAlertAlarmThreshold : (mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative ? mtvm.NegAlertAlarmThreshold : 0),
                                                                         (p, v) => { if (mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive) mtvm.PosAlertAlarmThreshold = v; else if (mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative) mtvm.NegAlertAlarmThreshold = v; });
                    AddParam<float>(prefix + ".DangerAlarmThreshold", (p) => mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive ? mtvm.PosDangerAlarmThreshold : (mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative ? mtvm.NegDangerAlarmThreshold : 0),
                                                                          (p, v) => { if (mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive) mtvm.PosDangerAlarmThreshold = v; else if (mtvm.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative) mtvm.NegDangerAlarmThreshold = v; });
                    break;
                // Dual mode exposes both sides separately, four names in all, each bound directly
                // to its field with no mode check.
                case NumericScalarSource.AlarmingMode.Dual:
                    AddParam<float>(prefix + ".PosAlertAlarmThreshold", (p) => mtvm.PosAlertAlarmThreshold, (p, v) => mtvm.PosAlertAlarmThreshold = v);
                    AddParam<float>(prefix + ".PosDangerAlarmThreshold", (p) => mtvm.PosDangerAlarmThreshold, (p, v) => mtvm.PosDangerAlarmThreshold = v);
                    AddParam<float>(prefix + ".NegAlertAlarmThreshold", (p) => mtvm.NegAlertAlarmThreshold, (p, v) => mtvm.NegAlertAlarmThreshold = v);
                    AddParam<float>(prefix + ".NegDangerAlarmThreshold", (p) => mtvm.NegDangerAlarmThreshold, (p, v) => mtvm.NegDangerAlarmThreshold = v);
                    break;
                // Any other alarm mode registers no threshold parameters at all.
                default:
                    break;
            }

            if (hasOpModes)
            {
                AddParam<bool>(prefix + ".UseOperationModes", (p) => mtvm.OperationModesEnabled, (p, v) => mtvm.OperationModesEnabled = v);
                // "Operation Mode n" in a name maps to index n-1 for GetOperationModeSettings, so
                // mode 1 reads index 0 and mode 4 reads index 3. The index is looked up again on
                // every get or set, so a mode added to OperatingModes after registration is picked
                // up.
                AddParam<float>(prefix + ".Operation Mode 1.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 1.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 1.Hysteresis", (p) => GetOperationModeSettings(mtvm, 0).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 0).Hysteresis = v);
                AddParam<float>(prefix + ".Operation Mode 2.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 2.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 2.Hysteresis", (p) => GetOperationModeSettings(mtvm, 1).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 1).Hysteresis = v);
                AddParam<float>(prefix + ".Operation Mode 3.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 3.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 3.Hysteresis", (p) => GetOperationModeSettings(mtvm, 2).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 2).Hysteresis = v);
                AddParam<float>(prefix + ".Operation Mode 4.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 4.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold = v);
                AddParam<float>(prefix + ".Operation Mode 4.Hysteresis", (p) => GetOperationModeSettings(mtvm, 3).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 3).Hysteresis = v);
            }
        }

        /// <summary>
        /// The names match the three AC-DC range entries that InitSensorInput registers, so calling
        /// this after InitSensorInput with the same prefix removes those entries while the separate
        /// AC and DC ranges stay.
        /// </summary>
        protected void RemoveAcDcSensorInputParams(string prefix)
        {
            RemoveParam(prefix + ".AC-DC range maximum");
            RemoveParam(prefix + ".AC-DC range minimum");
            RemoveParam(prefix + ".AC-DC range hysteresis");
        }

        /// <summary>
        /// Registers one sensor input's settings under prefix. Selection parameters pair a getter,
        /// a resolver from a display name, and a list of choices; for the sensor, both the resolver
        /// and the list receive svm.SensorFilter. The Converter getter uses ?. and reads null when
        /// no converter is selected.
        /// </summary>
        protected virtual void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            AddParam(prefix + ".ConnectionType", (p) => svm.ConnectionType, (p, v) => svm.ConnectionType = v);
            AddSelectionParam(prefix + ".Sensor", (p) => svm.SelectedSensor.Name, (p, v) => svm.SelectedSensor = GetSensor(v, svm.SensorFilter), (p) => SensorList(svm.SensorFilter));
            AddSelectionParam(prefix + ".Converter", (p) => svm.SelectedConverter?.Name, (p, v) => svm.SelectedConverter = GetConverter(v), (p) => ConverterList());
            AddSelectionParam(prefix + ".ExProtection", (p) => svm.SelectedExProtection.Name, (p, v) => svm.SelectedExProtection = GetExProtection(v), (p) => ExProtectionList());
            AddParam(prefix + ".MountingAngle", (p) => svm.MountingAngle, (p, v) => svm.MountingAngle = v);
            AddParam(prefix + ".PointId", (p) => svm.PointId, (p, v) => svm.PointId = v);
            AddSelectionParam(prefix + ".LoadResistor", (p) => svm.LoadResistor, (p, v) => svm.SelectedLoadResistor = GetLoadResistor(v), (p) => LoadResistorList());
            AddParam(prefix + ".SensorSupplyBoost", (p) => svm.SensorSupplyBoost, (p, v) => svm.SensorSupplyBoost = v);
            AddParam(prefix + ".UseCustomSetting", (p) => svm.EnableCustomSettings, (p, v) => svm.EnableCustomSettings = v);
            AddParam(prefix + ".AC-DC range minimum", (p) => svm.AcDcMin, (p, v) => svm.AcDcMin = v);
            AddParam(prefix + ".AC-DC range maximum", (p) => svm.AcDcMax, (p, v) => svm.AcDcMax = v);
            AddParam(prefix + ".AC-DC range hysteresis", (p) => svm.AcDcHysteresis, (p, v) => svm.AcDcHysteresis = v);
            AddParam(prefix + ".AC range minimum", (p) => svm.AcMin, (p, v) => svm.AcMin = v);
            AddParam(prefix + ".AC range maximum", (p) => svm.AcMax, (p, v) => svm.AcMax = v);
            AddParam(prefix + ".DC range minimum", (p) => svm.DcMin, (p, v) => svm.DcMin = v);
            AddParam(prefix + ".DC range maximum", (p) => svm.DcMax, (p, v) => svm.DcMax = v);
            // Each of the three bypass-affects-COK flags is registered only if its availability
            // flag is true at registration time; a later change of availability does not add the
            // name.
            if (svm.BypassAffectsCokViewModel.BypassAffectsCokAvailable)
            {
                AddParam(prefix + ".BypassAffectsCok", (p) => svm.BypassAffectsCokViewModel.BypassAffectsCok, (p, v) => svm.BypassAffectsCokViewModel.BypassAffectsCok = v);
            }
            if (svm.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable)
            {
                AddParam(prefix + ".BypassAffectsCok1And2", (p) => svm.BypassAffectsCokViewModel.Bypass1and2AffectsCok, (p, v) => svm.BypassAffectsCokViewModel.Bypass1and2AffectsCok = v);
            }
            if (svm.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable)
            {
                AddParam(prefix + ".BypassAffectsCok4And5", (p) => svm.BypassAffectsCokViewModel.Bypass4and5AffectsCok, (p, v) => svm.BypassAffectsCokViewModel.Bypass4and5AffectsCok = v);
            }
        }

        /// <summary>
        /// Secondary inputs expose only mounting angle and point id; none of the sensor, converter
        /// or range settings get a name here.
        /// </summary>
        protected virtual void InitSecondarySensorInput(SensorInputViewModel svm, string prefix)
        {
            AddParam(prefix + ".MountingAngle", (p) => svm.MountingAngle, (p, v) => svm.MountingAngle = v);
            AddParam(prefix + ".PointId", (p) => svm.PointId, (p, v) => svm.PointId = v);
        }

        /// <summary>
        /// Selection setters resolve a name with First, which throws InvalidOperationException when
        /// no entry has that name, so a value must come from the matching list getter. The
        /// evaluation source is exposed only when withEvaluation is true.
        /// </summary>
        protected virtual void InitCurrentOutput(AnalogOutputViewModel avm, string prefix, bool withEvaluation = false)
        {
            if (withEvaluation)
                AddSelectionParam(prefix + ".SelectedEvaluation", (p) => avm.SelectedSource.DisplayName, (p, v) => avm.SelectedSource = avm.AvailableSources.First(x => x.DisplayName == v), (p) => avm.AvailableSources.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedCurrentRange", (p) => avm.SelectedCurrentRange.Name, (p, v) => avm.SelectedCurrentRange = avm.AvailableCurrentRanges.First(x => x.Name == v), (p) => avm.AvailableCurrentRanges.Select(x => x.Name).ToArray());
            AddParam<bool>(prefix + ".BreakPointEnabled", (p) => avm.BreakPointEnabled, (p, v) => avm.BreakPointEnabled = v);
            AddParam<double>(prefix + ".BreakPointScale1", (p) => avm.BreakPointScale1, (p, v) => avm.BreakPointScale1 = v);
            AddParam<double>(prefix + ".BreakPointScale2", (p) => avm.BreakPointScale2, (p, v) => avm.BreakPointScale2 = v);
            AddParam<double>(prefix + ".BreakPointValue1", (p) => avm.BreakPointValue1, (p, v) => avm.BreakPointValue1 = v);
            AddParam<double>(prefix + ".BreakPointValue2", (p) => avm.BreakPointValue2, (p, v) => avm.BreakPointValue2 = v);
            AddParam<float>(prefix + ".CurrentDelay", (p) => avm.CurrentDelay, (p, v) => avm.CurrentDelay = v);
            AddParam<float>(prefix + ".InputRangeMax", (p) => avm.InputRangeMax, (p, v) => avm.InputRangeMax = v);
            AddParam<float>(prefix + ".InputRangeMin", (p) => avm.InputRangeMin, (p, v) => avm.InputRangeMin = v);
            AddParam<bool>(prefix + ".SuppressionEnabled", (p) => avm.SuppressionEnabled, (p, v) => avm.SuppressionEnabled = v);
        }

        /// <summary>
        /// Registers the card identification fields under Basic. The LastChange and User setters
        /// use chained assignment, so writing either one also stores the same value in the base
        /// member ConfigLastChanged or ConfigUser.
        /// </summary>
        protected virtual void InitBasic(DixonMonitorBasicViewModel bvm, bool hasOpModes)
        {
            AddParam<string>("Basic.Block", (p) => { return bvm.Block; }, (p, v) => bvm.Block = v);
            AddParam<string>("Basic.CardName", (p) => { return bvm.CardName; }, (p, v) => bvm.CardName = v);
            AddParam<string>("Basic.LastChange", (p) => { return bvm.LastChange; }, (p, v) => bvm.LastChange = ConfigLastChanged = v);
            AddParam<string>("Basic.Machine", (p) => { return bvm.Machine; }, (p, v) => bvm.Machine = v);
            AddParam<string>("Basic.Plant", (p) => { return bvm.Plant; }, (p, v) => bvm.Plant = v);
            AddParam<string>("Basic.User", (p) => { return bvm.User; }, (p, v) => bvm.User = ConfigUser = v);
            AddParam<string>("Basic.MSVersion4Cfg", (p) => { return bvm.MachineStudioVersion; }, (p, v) => bvm.MachineStudioVersion = v);
            if (hasOpModes)
            {
                // The count is an OpModesCountEnum value; all four name parameters are registered
                // regardless of the count chosen.
                AddParam<DixonMonitorBasicViewModel.OpModesCountEnum>("Basic.Operating Modes", (p) => { return bvm.OperatingModesAmount; }, (p, v) => bvm.OperatingModesAmount = v);
                AddParam<string>("Basic.Operation Mode 1.Name", (p) => { return bvm.OperationModeName_1; }, (p, v) => bvm.OperationModeName_1 = v);
                AddParam<string>("Basic.Operation Mode 2.Name", (p) => { return bvm.OperationModeName_2; }, (p, v) => bvm.OperationModeName_2 = v);
                AddParam<string>("Basic.Operation Mode 3.Name", (p) => { return bvm.OperationModeName_3; }, (p, v) => bvm.OperationModeName_3 = v);
                AddParam<string>("Basic.Operation Mode 4.Name", (p) => { return bvm.OperationModeName_4; }, (p, v) => bvm.OperationModeName_4 = v);
            }
        }

        /// <summary>
        /// Same Basic fields for the Wendy view model, including the ConfigLastChanged and
        /// ConfigUser updates, with no operating mode entries.
        /// </summary>
        protected virtual void InitBasic(WendyMonitorBasicViewModel bvm)
        {
            AddParam<string>("Basic.Block", (p) => { return bvm.Block; }, (p, v) => bvm.Block = v);
            AddParam<string>("Basic.CardName", (p) => { return bvm.CardName; }, (p, v) => bvm.CardName = v);
            AddParam<string>("Basic.LastChange", (p) => { return bvm.LastChange; }, (p, v) => bvm.LastChange = ConfigLastChanged = v);
            AddParam<string>("Basic.Machine", (p) => { return bvm.Machine; }, (p, v) => bvm.Machine = v);
            AddParam<string>("Basic.Plant", (p) => { return bvm.Plant; }, (p, v) => bvm.Plant = v);
            AddParam<string>("Basic.User", (p) => { return bvm.User; }, (p, v) => bvm.User = ConfigUser = v);
            AddParam<string>("Basic.MSVersion4Cfg", (p) => { return bvm.MachineStudioVersion; }, (p, v) => bvm.MachineStudioVersion = v);
        }

        /// <summary>
        /// Registers digital input functions. Bypass and Limit level multiplier offer Modbus in
        /// their choice list, the others do not, and Key1/Key2 offer only Unused, DIn 1 and DIn 2.
        /// Each of these is a single choice read and written through GetMonitorFunctionState and
        /// SetMonitorFunctionState.
        /// </summary>
        protected virtual void InitDigitalInput(AbstractDigitalInViewModel dvm, bool showOperationMode)
        {
           AddSelectionParam("Digital Inputs.Bypass",
                (p) => { return GetMonitorFunctionState(dvm.ExternBlocking); },
                (p, value) => { SetMonitorFunctionState(dvm.ExternBlocking, value); },
                (p) => { return MonitorFunctionListInclusivModbus(); });
            AddSelectionParam("Digital Inputs.Identify",
                (p) => { return GetMonitorFunctionState(dvm.Identify); },
                (p, value) => { SetMonitorFunctionState(dvm.Identify, value); },
                (p) => { return MonitorFunctionList(); });
            AddSelectionParam("Digital Inputs.Reset latch out 01",
                (p) => { return GetMonitorFunctionState(dvm.ResetLatchCh1); },
                (p, value) => { SetMonitorFunctionState(dvm.ResetLatchCh1, value); },
                (p) => { return MonitorFunctionList(); });
            AddSelectionParam("Digital Inputs.Reset latch out 02",
                (p) => { return GetMonitorFunctionState(dvm.ResetLatchCh2); },
                (p, value) => { SetMonitorFunctionState(dvm.ResetLatchCh2, value); },
                (p) => { return MonitorFunctionList(); });
            AddSelectionParam("Digital Inputs.Limit level multiplier",
                (p) => { return GetMonitorFunctionState(dvm.Gwm); },
                (p, value) => { SetMonitorFunctionState(dvm.Gwm, value); },
                (p) => { return MonitorFunctionListInclusivModbus(); });
            // Key1Fct and Key2Fct are cast to DixonMonitorFunctionProperty to select that
            // overload; the cast runs on each get and set, not at registration.
            AddSelectionParam("Digital Inputs.Key1",
                (p) => { return GetMonitorFunctionState((DixonMonitorFunctionProperty)dvm.Key1Fct); },
                (p, value) => { SetMonitorFunctionState((DixonMonitorFunctionProperty)dvm.Key1Fct, value); },
                (p) => { return MonitorKeyFunctionList(); });
            AddSelectionParam("Digital Inputs.Key2",
                (p) => { return GetMonitorFunctionState((DixonMonitorFunctionProperty)dvm.Key2Fct); },
                (p, value) => { SetMonitorFunctionState((DixonMonitorFunctionProperty)dvm.Key2Fct, value); },
                (p) => { return MonitorKeyFunctionList(); });

            if (showOperationMode)
            {
                // The cast throws InvalidCastException at call time if dvm is not a
                // DigitalInViewModel. Callers pass showOperationMode only for that type.
                AddSelectionParam("Digital Inputs.OperatingMode",
                    (p) => { return GetOperatingModeState(((DigitalInViewModel)dvm).OperationModeFct); },
                    (p, value) => { SetOperatingModeState(((DigitalInViewModel)dvm).OperationModeFct, value); },
                    (p) => { return OperatingModeList((DigitalInViewModel)dvm); });
            }

            // hier nun das Eventtrigger
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 1", (p) => dvm.EventTrigger.UseDin1, (p, v) => dvm.EventTrigger.UseDin1 = v);
            // Each input has its own boolean name here, so any combination of the five inputs can
            // be chosen as event trigger, unlike the single-choice functions above.
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 2", (p) => dvm.EventTrigger.UseDin2, (p, v) => dvm.EventTrigger.UseDin2 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 3", (p) => dvm.EventTrigger.UseDin3, (p, v) => dvm.EventTrigger.UseDin3 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 4", (p) => dvm.EventTrigger.UseDin4, (p, v) => dvm.EventTrigger.UseDin4 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 5", (p) => dvm.EventTrigger.UseDin5, (p, v) => dvm.EventTrigger.UseDin5 = v);
        }

        /// <summary>
        /// Key functions list only the first two inputs besides "Unused"; SetMonitorFunctionState
        /// itself still accepts any of its names if given one directly.
        /// </summary>
        protected string[] MonitorKeyFunctionList()
        {
            return new string[] { "Unused", "DIn 1", "DIn 2" };
        }

        /// <summary>
        /// Modbus takes precedence: when UseModbus is set the DIn flags are not examined. Otherwise
        /// the string is built as in GetOperatingModeStates, so one or two DIn flags give an entry
        /// of OperatingModeList, e.g. "DIn 2 &amp; DIn 5"; three or more give a string not in that
        /// list, and no flag gives the empty string.
        /// </summary>
        protected string GetOperatingModeState(OperationModeFunctionProperty mfp)
        {
            string ret = "";
            if (mfp.UseModbus)
                return "Modbus";
            // um viele Abstände zu sparen hier leider zu fest codiert
            if (mfp.UseDin1) ret += "DIn 1 ";
            if (mfp.UseDin2) ret += " DIn 2 ";
            if (mfp.UseDin3) ret += " DIn 3 ";
            if (mfp.UseDin4) ret += " DIn 4 ";
            if (mfp.UseDin5) ret += " DIn 5 ";
            if (mfp.UseOff) ret = "Unused";

            return ret.Replace("  ", " & ").Trim();
        }

        /// <summary>
        /// Clears all seven flags, then sets them by substring, the inverse of
        /// GetOperatingModeState: "DIn 1 &amp; DIn 3" sets UseDin1 and UseDin3, and "Modbus" sets
        /// UseModbus. "Unused" needs an exact match. A value matching none of the tests leaves
        /// every flag false.
        /// </summary>
        protected void SetOperatingModeState(OperationModeFunctionProperty mfp, string value)
        {
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseModbus = false;
            mfp.UseOff = false;

            if (value.Contains("DIn 1")) mfp.UseDin1 = true;
            if (value.Contains("DIn 2")) mfp.UseDin2 = true;
            if (value.Contains("DIn 3")) mfp.UseDin3 = true;
            if (value.Contains("DIn 4")) mfp.UseDin4 = true;
            if (value.Contains("DIn 5")) mfp.UseDin5 = true;
            if (value.Contains("Modbus")) mfp.UseModbus = true;
            if (value == "Unused") mfp.UseOff = true;
        }

        /// <summary>
        /// Lists every choice for the operating-mode selection: "Unused", then for each input i
        /// from 1 to 5 the single "DIn i" followed by each pair with a higher input, then "Modbus".
        /// That gives 1 + 5 + 10 + 1 = 17 entries, starting "Unused", "DIn 1", "DIn 1 &amp; DIn 2",
        /// …, "DIn 1 &amp; DIn 5", "DIn 2", "DIn 2 &amp; DIn 3".
        /// </summary>
        protected string[] OperatingModeList(DigitalInViewModel vm)
        {
            List<string> ret = new List<string>();
            ret.Add("Unused");
            for (int i = 1; i < 6; i++)
            {
                ret.Add("DIn " + i);
                // j starts at i + 1 so each pair appears once with the lower input first, the same
                // order in which GetOperatingModeState appends the flags, so a value read back
                // matches a list entry.
                for (int j = i + 1; j < 6; j++)
                {
                    ret.Add("DIn " + i + " & DIn " + j);
                }
            }
            ret.Add("Modbus");
            return ret.ToArray();
        }

        /// <summary>
        /// Returns the first set flag in the fixed order DIn 1 to DIn 5, then Modbus; if several
        /// flags are set only the earliest is reported. UseOff and no flag at all both read as
        /// "Unused".
        /// </summary>
        protected string GetMonitorFunctionState(DixonMonitorFunctionProperty mfp)
        {
            if (mfp.UseDin1) return "DIn 1"; else
                if (mfp.UseDin2) return "DIn 2"; else
                if (mfp.UseDin3) return "DIn 3"; else
                if (mfp.UseDin4) return "DIn 4"; else
                if (mfp.UseDin5) return "DIn 5"; else
                if (mfp.UseModbus) return "Modbus"; else
                if (mfp.UseOff) return "Unused"; else
                return "Unused";
        }

        /// <summary>
        /// Clears every flag first so at most one ends up set. The value must equal a list entry
        /// exactly; any other string leaves all flags false, which GetMonitorFunctionState then
        /// reports as "Unused".
        /// </summary>
        protected void SetMonitorFunctionState(DixonMonitorFunctionProperty mfp, string value)
        {
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseModbus = false;
            mfp.UseOff = false;
            switch (value)
            {
                case "DIn 1": mfp.UseDin1 = true; break;
                case "DIn 2": mfp.UseDin2 = true; break;
                case "DIn 3": mfp.UseDin3 = true; break;
                case "DIn 4": mfp.UseDin4 = true; break;
                case "DIn 5": mfp.UseDin5 = true; break;
                case "Modbus": mfp.UseModbus = true; break;
                case "Unused": mfp.UseOff = true; break;
                default: break;
            }
        }

        /// <summary>
        /// Same lookup for the Wendy property type, which has no Modbus flag.
        /// </summary>
        protected string GetMonitorFunctionState(WendyMonitorFunctionProperty mfp)
        {
            if (mfp.UseDin1) return "DIn 1"; else
                if (mfp.UseDin2) return "DIn 2"; else
                if (mfp.UseDin3) return "DIn 3"; else
                if (mfp.UseDin4) return "DIn 4"; else
                if (mfp.UseDin5) return "DIn 5"; else
                if (mfp.UseOff) return "Unused"; else
                return "Unused";
        }

        /// <summary>
        /// Only six flags to clear here; "Modbus" falls to the default case and leaves all flags
        /// false.
        /// </summary>
        protected void SetMonitorFunctionState(WendyMonitorFunctionProperty mfp, string value)
        {
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseOff = false;
            switch (value)
            {
                case "DIn 1": mfp.UseDin1 = true; break;
                case "DIn 2": mfp.UseDin2 = true; break;
                case "DIn 3": mfp.UseDin3 = true; break;
                case "DIn 4": mfp.UseDin4 = true; break;
                case "DIn 5": mfp.UseDin5 = true; break;
                case "Unused": mfp.UseOff = true; break;
                default: break;
            }
        }

        /// <summary>
        /// Choice list without Modbus, used for Identify and the two latch resets.
        /// </summary>
        protected string[] MonitorFunctionList()
        {
            return new string[] { "Unused", "DIn 1", "DIn 2", "DIn 3", "DIn 4", "DIn 5" };
        }

        /// <summary>
        /// Same list with Modbus appended, used for Bypass and Limit level multiplier.
        /// </summary>
        protected string[] MonitorFunctionListInclusivModbus()
        {
            return new string[] { "Unused", "DIn 1", "DIn 2", "DIn 3", "DIn 4", "DIn 5", "Modbus" };
        }

        protected void InitRunUpRunDownVM(RunUpDownViewModel rvm, string prefix)
        {
            // Registers the enable flag and the two speed limits of one run-up/run-down view model
            // under prefix; the limits are integers.
            AddParam<bool>(prefix + ".Enable", (p) => rvm.Enable, (p, v) => rvm.Enable = v);
            AddParam<int>(prefix + ".SpeedLimitMax", (p) => rvm.SpeedLimitMax, (p, v) => rvm.SpeedLimitMax = v);
            AddParam<int>(prefix + ".SpeedLimitMin", (p) => rvm.SpeedLimitMin, (p, v) => rvm.SpeedLimitMin = v);
        }

        /// <summary>
        /// Maps a 1-based output number to the matching row property; 0 or anything above 6 throws,
        /// so each loop calling it runs from 1 to 6.
        /// </summary>
        private DigitalOutputMappingRow GetDO_Row(DigitalOutputMappingViewModel dom, byte row)
        {
            switch (row)
            {
                case 1: return dom.Do1Row;
                case 2: return dom.Do2Row;
                case 3: return dom.Do3Row;
                case 4: return dom.Do4Row;
                case 5: return dom.Do5Row;
                case 6: return dom.Do6Row;
                default: throw new Exception("Unknown DO " + row);
            }
        }

        /// <summary>
        /// Takes the first impacting data source of the row without filtering by channel or
        /// subpart. The list must not be empty; InitDigitalOutputMapping registers the bypass
        /// parameter only when Count &gt; 0.
        /// </summary>
        public PossiblyImpactingDataSourceObject GetBypassDoSource(DigitalOutputMappingRow dmr)
        {
            return dmr.PossiblyImpactingDataSourceObjects[0];
        }

        /// <summary>
        /// Builds the channel part of a parameter name: Channel1 gives "CH 1", Channel2 "CH 2", and
        /// ChannelComb as well as any other value "CH 1&amp;2". For example, Channel2 with "Gap
        /// voltage" returns "CH 2 - Gap voltage".
        /// </summary>
        protected string GetSourceObject(ChannelEnum ch, string subPart)
        {
            string chan = "";
            switch (ch)
            {
                case ChannelEnum.Channel1: chan = "CH 1"; break;
                case ChannelEnum.Channel2: chan = "CH 2"; break;
                case ChannelEnum.ChannelComb: chan = "CH 1&2"; break;
                default: chan = "CH 1&2"; break;
            }
            return chan = chan + " - " + subPart;
        }

        /// <summary>
        /// Registers gap-voltage flags for outputs DO 1, 2, 4 and 5, and only when the source
        /// reports GapVoltageActive at registration; DO 3 and DO 6 fall to the default case and get
        /// none. Names look like "Digital Output DO 4.CH 1 - Gap voltage" for Channel1.
        /// </summary>
        protected void InitGapDigitalOutputs(IGapVoltageSource emvm, DigitalOutputMappingViewModel dom, ChannelEnum ch)
        {
            if (emvm.GapVoltageActive)
            {
                for (byte i = 1; i < 7; i++)
                {
                    var path = "Digital Output DO " + i;
                    switch (i)
                    {
                        case 1:
                            // The lambdas pass literal row numbers rather than i: a for-loop
                            // variable captured by a lambda is shared by all iterations and would
                            // read 7 once the loop ends, making GetDO_Row throw on every later get
                            // or set. (byte)ch is the channel number compared with each source's
                            // ChannelNumber.
                            AddParam<bool>(path + "." + GetSourceObject(ch, "Gap voltage"), (p) => GetGapAffectDoSource(GetDO_Row(dom, 1), (byte)ch), (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 1), (byte)ch, v));
                            break;
                        case 2:
                            AddParam<bool>(path + "." + GetSourceObject(ch, "Gap voltage"), (p) => GetGapAffectDoSource(GetDO_Row(dom, 2), (byte)ch), (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 2), (byte)ch, v));
                            break;
                        case 4:
                            AddParam<bool>(path + "." + GetSourceObject(ch, "Gap voltage"), (p) => GetGapAffectDoSource(GetDO_Row(dom, 4), (byte)ch), (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 4), (byte)ch, v));
                            break;
                        case 5:
                            AddParam<bool>(path + "." + GetSourceObject(ch, "Gap voltage"), (p) => GetGapAffectDoSource(GetDO_Row(dom, 5), (byte)ch), (p, v) => SetGapAffectDoSource(GetDO_Row(dom, 5), (byte)ch, v));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first impacting source on this channel whose alarm subpart is a gap-voltage
        /// subpart; a row without one reads false.
        /// </summary>
        public bool GetGapAffectDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
            PossiblyImpactingDataSourceObject selectedItem = dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && x.AlarmSubpart is GapVoltageDigitalOutputSubpartViewModel);

            if (selectedItem == null)
                return false;

            return selectedItem.ShouldAffectDo;
        }

        /// <summary>
        /// Same lookup as GetGapAffectDoSource; with no matching source the write is dropped
        /// without error.
        /// </summary>
        public void SetGapAffectDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel, bool state)
        {
            PossiblyImpactingDataSourceObject selectedItem = dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && x.AlarmSubpart is GapVoltageDigitalOutputSubpartViewModel);

            if (selectedItem != null)
                selectedItem.ShouldAffectDo = state;
        }

        /// <summary>
        /// Writes through GetMeasurementDoSource and ignores the value when the row has no
        /// multi-threshold source for the channel.
        /// </summary>
        public void SetMeasurementAffectDo(DigitalOutputMappingRow dmr, byte MeasureChannel, bool state)
        {
            PossiblyImpactingDataSourceObject selectedItem = GetMeasurementDoSource(dmr, MeasureChannel);
            if (selectedItem != null)
                selectedItem.ShouldAffectDo = state;
        }

        /// <summary>
        /// Reads false when the row has no multi-threshold source for the channel.
        /// </summary>
        public bool ShouldMeasurementAffectDo(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
            PossiblyImpactingDataSourceObject selectedItem = GetMeasurementDoSource(dmr, MeasureChannel);
            if (selectedItem != null)
                return selectedItem.ShouldAffectDo;
            return false;
        }

        /// <summary>
        /// Returns the first source on this channel whose subpart is a multi-threshold subpart, or
        /// null if there is none.
        /// </summary>
        public PossiblyImpactingDataSourceObject GetMeasurementDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
             return dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel  && x.AlarmSubpart is MultiThresholdDigitalOutputSubpartViewModel);
        }

        /// <summary>
        /// Analysis sources are found by exclusion: the first source on the channel whose subpart
        /// is neither multi-threshold nor gap voltage, which includes one whose subpart is null. No
        /// match reads false.
        /// </summary>
        public bool GetAnalysisAffectDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel)
        {
            PossiblyImpactingDataSourceObject selectedItem = dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && !(x.AlarmSubpart is MultiThresholdDigitalOutputSubpartViewModel) && !(x.AlarmSubpart is GapVoltageDigitalOutputSubpartViewModel));

            if (selectedItem == null)
                return false;

            return selectedItem.ShouldAffectDo;
        }

        /// <summary>
        /// Uses the same exclusion filter as GetAnalysisAffectDoSource; the write is dropped if
        /// nothing matches.
        /// </summary>
        public void SetAnalysisAffectDoSource(DigitalOutputMappingRow dmr, byte MeasureChannel, bool state)
        {
            PossiblyImpactingDataSourceObject selectedItem = dmr.PossiblyImpactingDataSourceObjects.FirstOrDefault(x => x.ChannelNumber == MeasureChannel && !(x.AlarmSubpart is MultiThresholdDigitalOutputSubpartViewModel) && !(x.AlarmSubpart is GapVoltageDigitalOutputSubpartViewModel));

            if (selectedItem != null)
                selectedItem.ShouldAffectDo = state;
        }

        /// <summary>
        /// Adds one analysis flag per non-COK output row for the given channel. dmr is declared
        /// inside the loop body, so each pair of lambdas captures its own row rather than a shared
        /// variable.
        /// </summary>
        protected void InitAnalysisDigitalOutputs(DigitalOutputMappingViewModel dom, ChannelEnum ch)
        {
            for (byte i = 1; i < 7; i++)
            {
                DigitalOutputMappingRow dmr = GetDO_Row(dom, i);
                if (dmr.OutputType != DigitalOutputType.COK)
                {
                    string path = "Digital Output DO " + i;
                    AddParam<bool>(path + "." + GetSourceObject(ch, "SelectedAnalysis"), (p) => GetAnalysisAffectDoSource(dmr, (byte)ch), (p, v) => SetAnalysisAffectDoSource(dmr, (byte)ch, v));
                }
            }
        }

        /// <summary>
        /// Registers the analysis flags twice, named "CH 1 - SelectedAnalysis" for Channel1 and "CH
        /// 2 - SelectedAnalysis" for Channel2; ChannelComb itself gets no entry here.
        /// </summary>
        protected void InitCombinedAnalysisDigitalOutputs(DigitalOutputMappingViewModel dom)
        {
            InitAnalysisDigitalOutputs(dom, ChannelEnum.Channel1);
            InitAnalysisDigitalOutputs(dom, ChannelEnum.Channel2);
        }

        /// <summary>
        /// Same scheme as InitAnalysisDigitalOutputs, but bound to the row's multi-threshold source
        /// through ShouldMeasurementAffectDo and SetMeasurementAffectDo, with "SelectedMeasurement"
        /// in the name.
        /// </summary>
        protected void InitMeasurementDigitalOutputs(DigitalOutputMappingViewModel dom, ChannelEnum ch)
        {
            for (byte i = 1; i < 7; i++)
            {
                DigitalOutputMappingRow dmr = GetDO_Row(dom, i);
                if (dmr.OutputType != DigitalOutputType.COK)
                {
                    string path = "Digital Output DO " + i;
                    AddParam<bool>(path + "." + GetSourceObject(ch, "SelectedMeasurement"), (p) => ShouldMeasurementAffectDo(dmr, (byte)ch), (p, v) => SetMeasurementAffectDo(dmr, (byte)ch, v));
                }
            }
        }

        /// <summary>
        /// Adds two measurement flags per non-COK row, one for Channel1 and one for Channel2. The
        /// names are built inline instead of through GetSourceObject: "CH 1&amp;&amp;2 -
        /// SelectedMeasurement (" followed by the channel's enum value as a byte and ")", so the
        /// two entries of one row differ only in that number.
        /// </summary>
        protected void InitCombinedMeasurementDigitalOutputs(DigitalOutputMappingViewModel dom)
        {
            for (byte i = 1; i <= 6; i++)
            {
                DigitalOutputMappingRow dmr = GetDO_Row(dom, i);
                if (dmr.OutputType != DigitalOutputType.COK)
                {
                    string path = "Digital Output DO " + i;
                    path = path + ".CH 1&&2 - SelectedMeasurement (" + (byte)(ChannelEnum.Channel1) + ")";
                    AddParam<bool>(path, (p) => ShouldMeasurementAffectDo(dmr, (byte)(ChannelEnum.Channel1)), (p, v) => SetMeasurementAffectDo(dmr, (byte)(ChannelEnum.Channel1), v));

                    path = "Digital Output DO " + i;
                    path = path + ".CH 1&&2 - SelectedMeasurement (" + (byte)(ChannelEnum.Channel2) + ")";
                    AddParam<bool>(path, (p) => ShouldMeasurementAffectDo(dmr, (byte)(ChannelEnum.Channel2)), (p, v) => SetMeasurementAffectDo(dmr, (byte)(ChannelEnum.Channel2), v));
                }
            }
        }

        /// <summary>
        /// Registers every row's Description, then branches on output type: COK rows get a Bypass
        /// flag bound to their first impacting source, and only if they have at least one; all
        /// other rows get a circuit mode selection. The type is checked once here, so a row whose
        /// type changes later keeps the names it got.
        /// </summary>
        protected void InitDigitalOutputMapping(DigitalOutputMappingViewModel dom)
        {
            for (byte i = 1; i < 7; i++)
            {
                DigitalOutputMappingRow dmr = GetDO_Row(dom, i);
                var path = "Digital Output DO " + i;
                AddParam<string>(path + ".Description", (p) => dmr.OutputUserDefinedWidgetLabel, (p, v) => dmr.OutputUserDefinedWidgetLabel = v);
                if (dmr.OutputType == DigitalOutputType.COK)
                {
                    if (dmr.PossiblyImpactingDataSourceObjects.Count > 0)
                        AddParam<bool>(path + ".Bypass", (p) => GetBypassDoSource(dmr).ShouldAffectDo, (p, v) => GetBypassDoSource(dmr).ShouldAffectDo = v);
                }
                else
                {
                    // The setter resolves the name with First over AvailableCircuitModes, which
                    // throws InvalidOperationException if no mode has that name.
                    AddSelectionParam(path + ".SelectedCircuitMode", (p) => dmr.SelectedCircuitMode.Name, (p, v) => dmr.SelectedCircuitMode = dmr.AvailableCircuitModes.First(x => x.Name == v), (p) => dmr.AvailableCircuitModes.Select(x => x.Name).ToArray());
                }
            }
        }
    }
}
