/*
 * Exposes a dual-channel Zalmevan2 monitor profile as a flat set of dot-separated named
 * parameters. Each parameter is a getter/setter pair, and a selection parameter also has a list of
 * allowed strings; all are registered through base-class helpers such as AddParam, ReplaceParam,
 * AddSelectionParam and RemoveParam. Each Init* override calls its base version first and then
 * adds, replaces or removes entries according to the runtime types of Input1 and Input2, using a
 * prefix ending in 1 or 2 for the channel. Most lambdas capture a channel's view model when they
 * are registered instead of reading it from their p argument, so those parameters stay bound to
 * the objects that existed when the Init method ran. The operating-mode helpers convert between
 * five DIn flags plus an off flag and strings such as "DIn 1 & DIn 3".
 */
using System.Collections.Generic;
using System.Linq;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Dual.NoFunction;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.Dual;
using CommonProfileModule.ProfileZalmevan2.Dual.DistStat;
using CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity;
using CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts;

using RemotingModule.ProfileWrappers.Abstracts;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule.Interfaces;

using WendyProfileModule.Common;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// The generic argument types wrappedProfile as Zalmevan2MonitorDualProfile, so Input1, Input2
    /// and DigitalIn are read from it directly without casting the profile.
    /// </summary>
    public class Zalmevan2DualChannelProfileWrapper : AbstractDualChannelProfileWrapper<Zalmevan2MonitorDualProfile>
    {
        /// <summary>
        /// Only hands the profile to the base class; the overrides below read it back through
        /// wrappedProfile.
        /// </summary>
        public Zalmevan2DualChannelProfileWrapper(Zalmevan2MonitorDualProfile profile) : base(profile)
        {
        }

        /// <summary>
        /// Adjusts the digital-input parameters: one bypass entry becomes two per-channel entries,
        /// an operating-mode selection is added for some channel types, and five event-trigger
        /// flags are added.
        /// </summary>
        protected override void InitDigitalInputParameters()
        {
            // The base call runs first so that the removal and additions below act on the
            // parameter set it has built.
            base.InitDigitalInputParameters();

            // The single bypass entry is replaced by one per channel, bound to
            // ExternBlockingFctCh1 and ExternBlockingFctCh2 through the shared monitor-function
            // helpers and option list.
            RemoveParam("Digital Inputs.Bypass");
            AddSelectionParam("Digital Inputs.Bypass 01", (p) => GetMonitorFunctionState(p.DigitalIn.ExternBlockingFctCh1), (p, v) => SetMonitorFunctionState(p.DigitalIn.ExternBlockingFctCh1, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Bypass 02", (p) => GetMonitorFunctionState(p.DigitalIn.ExternBlockingFctCh2), (p, v) => SetMonitorFunctionState(p.DigitalIn.ExternBlockingFctCh2, v), (p) => MonitorFunctionList());

            // The operating-mode parameter is registered when at least one input is neither a
            // NoFunction nor a DistStat part; if both inputs are of those types, it is left out.
            if (!(wrappedProfile.Input1 is NoFunctionSingleChannelPart || wrappedProfile.Input1 is DistStatSingleChannelPart)
                || !(wrappedProfile.Input2 is NoFunctionSingleChannelPart || wrappedProfile.Input2 is DistStatSingleChannelPart))
            {
                // The cast requires the profile's DigitalIn to be a Zalmevan2DigitalInViewModel.
                // Otherwise every access throws InvalidCastException.
                AddSelectionParam("Digital Inputs.OperatingMode", (p) => GetOperatingModeState(((Zalmevan2DigitalInViewModel)p.DigitalIn).OperationModeFct), (p, v) => SetOperatingModeState(((Zalmevan2DigitalInViewModel)p.DigitalIn).OperationModeFct, v), (p) => OperatingModeList((Zalmevan2DigitalInViewModel)p.DigitalIn));
            }
            // Unlike most entries in this class, the event-trigger flags are reached through
            // p.DigitalIn at each access rather than through a captured object.
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 1", (p) => p.DigitalIn.EventTrigger.UseDin1, (p, v) => p.DigitalIn.EventTrigger.UseDin1 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 2", (p) => p.DigitalIn.EventTrigger.UseDin2, (p, v) => p.DigitalIn.EventTrigger.UseDin2 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 3", (p) => p.DigitalIn.EventTrigger.UseDin3, (p, v) => p.DigitalIn.EventTrigger.UseDin3 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 4", (p) => p.DigitalIn.EventTrigger.UseDin4, (p, v) => p.DigitalIn.EventTrigger.UseDin4 = v);
            AddParam<bool>("Digital Inputs.EventTrigger.DIn 5", (p) => p.DigitalIn.EventTrigger.UseDin5, (p, v) => p.DigitalIn.EventTrigger.UseDin5 = v);            
        }

        
        /// <summary>
        /// Builds the display string for an operating-mode property from its flags, in the same
        /// "DIn i &amp; DIn j" format that OperatingModeList offers.
        /// </summary>
        protected string GetOperatingModeState(Zalmevan2OperationModeFunctionProperty mfp)
        {
            // With no flag set, the result stays empty and the method returns "".
            string str = "";
            if (mfp.UseDin1)
            {
                // The first entry has no leading space, while later entries have a space on each
                // side, so two neighbouring entries always meet at a double space.
                str += "DIn 1 ";
            }
            if (mfp.UseDin2)
            {
                str += " DIn 2 ";
            }
            if (mfp.UseDin3)
            {
                str += " DIn 3 ";
            }
            if (mfp.UseDin4)
            {
                str += " DIn 4 ";
            }
            if (mfp.UseDin5)
            {
                str += " DIn 5 ";
            }
            // UseOff wins over any DIn flags: the whole string is overwritten with "Unused".
            if (mfp.UseOff)
            {
                str = "Unused";
            }

            // Example: with UseDin1 and UseDin3 set, str is "DIn 1  DIn 3 ". Replacing the double
            // space gives "DIn 1 & DIn 3 ", and Trim gives "DIn 1 & DIn 3". With only UseDin2 set,
            // " DIn 2 " trims to "DIn 2".
            return str.Replace("  "," & ").Trim();
        }

        /// <summary>
        /// Writes a selection string back into the six flags; the string is the only source, so any
        /// flag it does not mention ends up false.
        /// </summary>
        protected void SetOperatingModeState(Zalmevan2OperationModeFunctionProperty mfp, string value)
        {
            // All flags are cleared before parsing so that a previous selection cannot remain set.
            // A null value throws NullReferenceException at the first Contains, after the flags
            // have already been cleared.
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseOff = false;
            // The check is a substring match, so "DIn 1 & DIn 3" sets both UseDin1 and UseDin3.
            // Any number of DIn tokens in one string is accepted.
            if (value.Contains("DIn 1"))
            {
                mfp.UseDin1 = true;                
            }
            if (value.Contains("DIn 2"))
            {
                mfp.UseDin2 = true;
            }
            if (value.Contains("DIn 3"))
            {
                mfp.UseDin3 = true;
            }
            if (value.Contains("DIn 4"))
            {
                mfp.UseDin4 = true;
            }
            if (value.Contains("DIn 5"))
            {
                mfp.UseDin5 = true;
            }
            // The check is exact equality. Since "Unused" contains no "DIn" token, this choice
            // sets only UseOff, and a string that matches nothing leaves all flags false.
            if (value=="Unused")
            {
                mfp.UseOff = true;
            }
        }

        /// <summary>
        /// Returns the 16 allowed operating-mode strings: "Unused", the five single inputs and the
        /// ten pairs of distinct inputs.
        /// </summary>
        protected string[] OperatingModeList(Zalmevan2DigitalInViewModel vm)
        {
            List<string> result = new List<string>();
            // "Unused" always comes first, ahead of every DIn combination.
            result.Add("Unused");
            //build combinations
            for (int i=1;i<6;i++)
            {
                // Each single input is followed by its pairs with higher-numbered inputs. For i =
                // 1 this gives "DIn 1", then "DIn 1 & DIn 2" through "DIn 1 & DIn 5". For i = 5
                // the inner loop is empty, so only "DIn 5" is added.
                result.Add("DIn "+i);
                for( int j=i+1; j<6;j++)
                    result.Add("DIn " + (i) + " & DIn " + (j));
            }            
            return result.ToArray();
        }


        /// <summary>
        /// Resolves operation mode idx from the view model's OperatingModes list, or builds an
        /// OperatingMode from idx and mtvm when the list is too short.
        /// </summary>
        private IOperatingMode GetOperationModeSettings(MultiThresholdDigitalOutputSubpartViewModel mtvm, byte idx)
        {
            // Example: if OperatingModes holds two entries, indices 0 and 1 return them, while
            // indices 2 and 3 construct a new OperatingMode on every call.
            if (mtvm.OperatingModes.Count>idx)
                return mtvm.OperatingModes[idx];
            return new OperatingMode(idx, mtvm);
        }

        /// <summary>
        /// This override only forwards to the base implementation and adds no parameters of its
        /// own.
        /// </summary>
        protected override void InitAnalysisDigitalOutput(AbstractAnalysisViewModel vma, DigitalOutputViewModel dvm, string prefix)
        {
            base.InitAnalysisDigitalOutput(vma, dvm, prefix);
        }

        /// <summary>
        /// Registers the multi-threshold output settings under prefix, plus four numbered operation
        /// modes, all bound to the captured mtvm.
        /// </summary>
        private void InitMultiThresholdVM(MultiThresholdDigitalOutputSubpartViewModel mtvm, string prefix)
        {            
            // The eight general settings use ReplaceParam, so their names under this prefix are
            // rebound to mtvm instead of being added a second time.
            ReplaceParam<bool>(prefix + ".LimitSuppressionEnabled", (p) => mtvm.LimitSuppressionEnabled, (p, v) => mtvm.LimitSuppressionEnabled = v);
            ReplaceParam<float>(prefix + ".Delay", (p) => mtvm.DelayTime, (p, v) => mtvm.DelayTime = v);
            ReplaceParam<float>(prefix + ".AlertAlarmThreshold", (p) => mtvm.AlertAlarmThreshold, (p, v) => mtvm.AlertAlarmThreshold = v);
            ReplaceParam<float>(prefix + ".DangerAlarmThreshold", (p) => mtvm.DangerAlarmThreshold, (p, v) => mtvm.DangerAlarmThreshold = v);
            ReplaceParam<float>(prefix + ".Hysteresis", (p) => mtvm.Hysteresis, (p, v) => mtvm.Hysteresis = v);
            ReplaceParam<float>(prefix + ".MultiplierValue", (p) => mtvm.MultiplierValue, (p, v) => mtvm.MultiplierValue = v);
            ReplaceParam<bool>(prefix + ".EnableLatching", (p) => mtvm.EnableLatching, (p, v) => mtvm.EnableLatching = v);
            ReplaceParam<bool>(prefix + ".FunctionEnabled", (p) => mtvm.FunctionEnabled, (p, v) => mtvm.FunctionEnabled = v);
            // Operation modes 1 to 4 map to indices 0 to 3. Each get and set goes through
            // GetOperationModeSettings again, so the lookup happens at access time, not at
            // registration.
            AddParam<float>(prefix + ".Operation Mode 1.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 1.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 1.Hysteresis", (p) => GetOperationModeSettings(mtvm, 0).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 0).Hysteresis = v);
            AddParam<string>(prefix + ".Operation Mode 1.Name", (p) => GetOperationModeSettings(mtvm, 0).OperationModeName, (p, v) => GetOperationModeSettings(mtvm, 0).OperationModeName = v);
            AddParam<float>(prefix + ".Operation Mode 2.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 2.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 2.Hysteresis", (p) => GetOperationModeSettings(mtvm, 1).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 1).Hysteresis = v);
            AddParam<string>(prefix + ".Operation Mode 2.Name", (p) => GetOperationModeSettings(mtvm, 1).OperationModeName, (p, v) => GetOperationModeSettings(mtvm, 1).OperationModeName = v);
            AddParam<float>(prefix + ".Operation Mode 3.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 3.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 3.Hysteresis", (p) => GetOperationModeSettings(mtvm, 2).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 2).Hysteresis = v);
            AddParam<string>(prefix + ".Operation Mode 3.Name", (p) => GetOperationModeSettings(mtvm, 2).OperationModeName, (p, v) => GetOperationModeSettings(mtvm, 2).OperationModeName = v);
            AddParam<float>(prefix + ".Operation Mode 4.AlertAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 4.DangerAlarmThreshold", (p) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold, (p, v) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold = v);
            AddParam<float>(prefix + ".Operation Mode 4.Hysteresis", (p) => GetOperationModeSettings(mtvm, 3).Hysteresis, (p, v) => GetOperationModeSettings(mtvm, 3).Hysteresis = v);
            AddParam<string>(prefix + ".Operation Mode 4.Name", (p) => GetOperationModeSettings(mtvm, 3).OperationModeName, (p, v) => GetOperationModeSettings(mtvm, 3).OperationModeName = v);
        }

       

        /// <summary>
        /// The cast requires the digital output of a vibration part to be a
        /// Zalmevan2DigitalOutputViewModel.
        /// </summary>
        protected void InitVibDigitalOutput(AbstractVibrationOpModeSingleChannelPart input, string prefix)
        {
            // The output view model is fetched and cast once, and the lambdas below capture that
            // instance.
            Zalmevan2DigitalOutputViewModel dvm = (Zalmevan2DigitalOutputViewModel)input.DigitalOutputViewModel;
            // The getter returns the current circuit mode's Name. The setter picks the first
            // AvailableCircuitMode whose Name equals v, and First throws InvalidOperationException
            // when no name matches. The option list gives the names in collection order.
            ReplaceSelectionParam(prefix + ".SelectedCircuitMode", (p) => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), (p) => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());
            // The threshold settings share the same prefix as the circuit mode, for example
            // "Digital Output 01.Delay".
            InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), prefix);
        }

        /// <summary>
        /// The fully qualified name selects the subpart view model from the ProfileZalmevan2
        /// namespace. Unlike the multi-threshold version, this one has separate positive and
        /// negative alert and danger thresholds, has no operation modes, and adds its entries
        /// instead of replacing them.
        /// </summary>
        private void InitDistSimpleThresholdVM(CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts.DistStatDigitalOutputSubpartViewModel stvm, string prefix)
        {
            AddParam<bool>(prefix + ".LimitSuppressionEnabled", (p) => stvm.LimitSuppressionEnabled, (p, v) => stvm.LimitSuppressionEnabled = v);
            AddParam<float>(prefix + ".Delay", (p) => stvm.DelayTime, (p, v) => stvm.DelayTime = v);
            AddParam<float>(prefix + ".Hysteresis", (p) => stvm.Hysteresis, (p, v) => stvm.Hysteresis = v);
            AddParam<float>(prefix + ".MultiplierValue", (p) => stvm.MultiplierValue, (p, v) => stvm.MultiplierValue = v);
            AddParam<bool>(prefix + ".EnableLatching", (p) => stvm.EnableLatching, (p, v) => stvm.EnableLatching = v);
            AddParam<bool>(prefix + ".FunctionEnabled", (p) => stvm.FunctionEnabled, (p, v) => stvm.FunctionEnabled = v);
            AddParam<float>(prefix + ".PosAlertAlarmThreshold", (p) => stvm.PosAlertAlarmThreshold, (p, v) => stvm.PosAlertAlarmThreshold = v);
            AddParam<float>(prefix + ".PosDangerAlarmThreshold", (p) => stvm.PosDangerAlarmThreshold, (p, v) => stvm.PosDangerAlarmThreshold = v);
            AddParam<float>(prefix + ".NegAlertAlarmThreshold", (p) => stvm.NegAlertAlarmThreshold, (p, v) => stvm.NegAlertAlarmThreshold = v);
            AddParam<float>(prefix + ".NegDangerAlarmThreshold", (p) => stvm.NegDangerAlarmThreshold, (p, v) => stvm.NegDangerAlarmThreshold = v);
        }

        /// <summary>
        /// Registers the circuit-mode selection and the simple-threshold settings for a DistStat
        /// channel's digital output under prefix.
        /// </summary>
        private void InitDistDigitalOutput(DistStatDigitalOutputViewModel dvm, string prefix)
        {

            AddSelectionParam(prefix + ".SelectedCircuitMode", (p) => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), (p) => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());
            InitDistSimpleThresholdVM(dvm.getSimpleThresholdViewModel(), prefix);
        }
        
        /// <summary>
        /// Adds or replaces digital-output parameters for each channel according to the runtime
        /// type of its input part. Input 1 uses "Digital Output 01" and Input 2 uses "Digital
        /// Output 02".
        /// </summary>
        protected override void InitDigitalOutputsParameters()
        {
            base.InitDigitalOutputsParameters();            
            // The type checks are independent ifs, so a part that matches more than one of the
            // tested types is registered by each matching block in turn.
            if (wrappedProfile.Input1 is AbstractVibrationOpModeSingleChannelPart)
            {
                InitVibDigitalOutput((AbstractVibrationOpModeSingleChannelPart)wrappedProfile.Input1, "Digital Output 01");
            }
            if (wrappedProfile.Input2 is AbstractVibrationOpModeSingleChannelPart )
            {
                InitVibDigitalOutput((AbstractVibrationOpModeSingleChannelPart)wrappedProfile.Input2, "Digital Output 02");
            }
            // DistStat parts already expose a DistStatDigitalOutputViewModel, so no cast is needed
            // here.
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitDistDigitalOutput(((DistStatSingleChannelPart)wrappedProfile.Input1).DigitalOutputViewModel, "Digital Output 01");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitDistDigitalOutput(((DistStatSingleChannelPart)wrappedProfile.Input2).DigitalOutputViewModel, "Digital Output 02");
            }
            // Eccentricity parts repeat the steps of InitVibDigitalOutput, but use
            // AddSelectionParam rather than ReplaceSelectionParam for the circuit mode.
            if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
            {
                EccentricitySingleChannelPart ecc = (EccentricitySingleChannelPart)wrappedProfile.Input1;
                // The cast expects the eccentricity part's output view model to be a
                // Zalmevan2DigitalOutputViewModel; any other type throws InvalidCastException
                // here, during registration.
                Zalmevan2DigitalOutputViewModel dvm = (Zalmevan2DigitalOutputViewModel)ecc.DigitalOutputViewModel;

                AddSelectionParam("Digital Output 01.SelectedCircuitMode", (p) => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), (p) => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());

                InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), "Digital Output 01");                
            }
            if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
            {
                EccentricitySingleChannelPart ecc = (EccentricitySingleChannelPart)wrappedProfile.Input2;
                Zalmevan2DigitalOutputViewModel dvm = (Zalmevan2DigitalOutputViewModel)ecc.DigitalOutputViewModel;

                AddSelectionParam("Digital Output 02.SelectedCircuitMode", (p) => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), (p) => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());

                InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), "Digital Output 02");
            }
        }


        /// <summary>
        /// Registers the DistStat measurement settings under prefix, all bound to the captured mvm.
        /// </summary>
        protected void InitMeasurement(DistStatMeasurementViewModel mvm, string prefix)
        {
            // Both selections map between display names and objects. The getter returns
            // DisplayName, and the setter takes the first list entry with an equal DisplayName,
            // throwing InvalidOperationException if there is none.
            AddSelectionParam(prefix + ".SelectedEvaluation", (p) => mvm.SelectedEvaluation.DisplayName, (p, v) => mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v), (p) => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedKeySource", (p) => mvm.SelectedKeySource.DisplayName, (p, v) => mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v), (p) => mvm.KeySources.Select(x => x.DisplayName).ToArray());            
            // Each entry is registered with the same numeric type as its view-model property
            // (double or float), so the generic argument must change if the property type changes.
            AddParam<double>(prefix + ".LowerCutoffFrequency", (p) => mvm.LowerCutoffFrequency, (p, v) => mvm.LowerCutoffFrequency = v);
            AddParam<float>(prefix + ".Geometric factor", (p) => mvm.GeometricFactor, (p, v) => mvm.GeometricFactor = v);
            
            AddParam<double>(prefix + ".NominalSpeed", (p) => mvm.NominalSpeed, (p, v) => mvm.NominalSpeed = v);
            // The exposed names differ from the properties: PistonAngle and TriggerAngle read and
            // write Phaseshiftpistonangle and Phaseshifttriggerangle.
            AddParam<float>(prefix + ".PistonAngle", (p) => mvm.Phaseshiftpistonangle, (p, v) => mvm.Phaseshiftpistonangle = v);
            AddParam<float>(prefix + ".TriggerAngle", (p) => mvm.Phaseshifttriggerangle, (p, v) => mvm.Phaseshifttriggerangle = v);
            AddParam<double>(prefix + ".OverSpeed", (p) => mvm.OverSpeed, (p, v) => mvm.OverSpeed = v);
            AddParam<float>(prefix + ".Shift", (p) => mvm.Shift, (p, v) => mvm.Shift = v);
            AddParam<bool>(prefix + ".ShiftAffectsMeasuringRange", (p) => mvm.ShiftAffectsMeasuringRange, (p, v) => mvm.ShiftAffectsMeasuringRange = v);
            AddParam<bool>(prefix + ".Invert", (p) => mvm.Invert, (p, v) => mvm.Invert = v);
            AddParam<double>(prefix + ".SpeedTolerance", (p) => mvm.SpeedTolerance, (p, v) => mvm.SpeedTolerance = v);
            AddParam<double>(prefix + ".SubSpeed", (p) => mvm.SubSpeed, (p, v) => mvm.SubSpeed = v);
            AddParam<double>(prefix + ".UpperCutoffFrequency", (p) => mvm.UpperCutoffFrequency, (p, v) => mvm.UpperCutoffFrequency = v);            
        }

        /// <summary>
        /// Eccentricity overload: its Begin, End and Shift entries map to MeasuringBegin,
        /// MeasuringEnd and MeasuringShift, and it has no geometric factor, speed or angle settings
        /// of the DistStat kind.
        /// </summary>
        private void InitMeasurement(EccentricityMeasurementViewModel mvm, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedEvaluation", (p) => mvm.SelectedEvaluation.DisplayName, (p, v) => mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v), (p) => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedKeySource", (p) => mvm.SelectedKeySource.DisplayName, (p, v) => mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v), (p) => mvm.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam<double>(prefix + ".LowerCutoffFrequency", (p) => mvm.LowerCutoffFrequency, (p, v) => mvm.LowerCutoffFrequency = v);
            
            AddParam<double>(prefix + ".Begin", (p) => mvm.MeasuringBegin, (p, v) => mvm.MeasuringBegin = v);
            AddParam<double>(prefix + ".End", (p) => mvm.MeasuringEnd, (p, v) => mvm.MeasuringEnd = v);
            AddParam<double>(prefix + ".Shift", (p) => mvm.MeasuringShift, (p, v) => mvm.MeasuringShift = v);
            
            AddParam<double>(prefix + ".OverSpeed", (p) => mvm.OverSpeed, (p, v) => mvm.OverSpeed = v);
            AddParam<double>(prefix + ".SpeedTolerance", (p) => mvm.SpeedTolerance, (p, v) => mvm.SpeedTolerance = v);
            AddParam<double>(prefix + ".SubSpeed", (p) => mvm.SubSpeed, (p, v) => mvm.SubSpeed = v);
            AddParam<double>(prefix + ".UpperCutoffFrequency", (p) => mvm.UpperCutoffFrequency, (p, v) => mvm.UpperCutoffFrequency = v);
        }

        /// <summary>
        /// The overload of InitMeasurement is chosen by the static type of each cast
        /// MeasurementViewModel. Measurement 1 belongs to Input1 and Measurement 2 to Input2.
        /// </summary>
        protected override void InitMeasurementParameters()
        {
            base.InitMeasurementParameters();
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitMeasurement(((DistStatSingleChannelPart) wrappedProfile.Input1).MeasurementViewModel, "Measurement 1");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitMeasurement(((DistStatSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel, "Measurement 2");
            }
            
            if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
            {
                InitMeasurement(((EccentricitySingleChannelPart) wrappedProfile.Input1).MeasurementViewModel, "Measurement 1");
            }
            if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
            {
                InitMeasurement(((EccentricitySingleChannelPart)wrappedProfile.Input2).MeasurementViewModel, "Measurement 2");
            }
        }

        /// <summary>
        /// Sensor-input parameters are added only for DistStat and eccentricity channels, with the
        /// prefix "Input 1" or "Input 2".
        /// </summary>
        protected override void InitAnalogInputParameters()
        {
            base.InitAnalogInputParameters();
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitSensorInput(((DistStatSingleChannelPart)wrappedProfile.Input1).SensorInput, "Input 1");
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitSensorInput(((DistStatSingleChannelPart)wrappedProfile.Input2).SensorInput, "Input 2");
            }

            if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
            {
                InitSensorInput(((EccentricitySingleChannelPart) wrappedProfile.Input1).SensorInput, "Input 1");
            }
            if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
            {
                InitSensorInput(((EccentricitySingleChannelPart) wrappedProfile.Input2).SensorInput, "Input 2");
            }
        }

        /// <summary>
        /// Linearization points are registered for DistStat and eccentricity channels as
        /// "Linearization 1" and "Linearization 2".
        /// </summary>
        public override void InitLinearizationParameters()
        {
            base.InitLinearizationParameters();
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitLinearizationPoints(((DistStatSingleChannelPart)wrappedProfile.Input1).Linearization.Points, "Linearization 1");                
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitLinearizationPoints(((DistStatSingleChannelPart)wrappedProfile.Input2).Linearization.Points, "Linearization 2");
            }

            if (wrappedProfile.Input1 is EccentricitySingleChannelPart)
            {
                InitLinearizationPoints(((EccentricitySingleChannelPart) wrappedProfile.Input1).Linearization.Points, "Linearization 1");
            }
            if (wrappedProfile.Input2 is EccentricitySingleChannelPart)
            {
                InitLinearizationPoints(((EccentricitySingleChannelPart) wrappedProfile.Input2).Linearization.Points, "Linearization 2");
            }
        }

        
        /// <summary>
        /// Run-up/run-down settings are registered only for DistStat channels, taken from their
        /// measurement view model.
        /// </summary>
        protected override void InitRunUpRunDownParameters()
        {
            base.InitRunUpRunDownParameters();
            if (wrappedProfile.Input1 is DistStatSingleChannelPart)
            {
                InitRunUpRunDownVM(((DistStatSingleChannelPart)wrappedProfile.Input1).MeasurementViewModel.RunUpDown, "Run-up/run-down 1");                
            }
            if (wrappedProfile.Input2 is DistStatSingleChannelPart)
            {
                InitRunUpRunDownVM(((DistStatSingleChannelPart)wrappedProfile.Input2).MeasurementViewModel.RunUpDown, "Run-up/run-down 2");
            }
        }

        /// <summary>
        /// Returns the measurement display name for vibration, DistStat or eccentricity channels,
        /// checked in that order. Any other channel falls back to the base implementation.
        /// </summary>
        public override string GetMeasurementName(AbstractSingleChannelPart singleChannel)
        {
            if (singleChannel is AbstractVibrationSingleChannelPart)
            {
                return ((AbstractVibrationSingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }

            if (singleChannel is DistStatSingleChannelPart)
            {
                return ((DistStatSingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }

            if (singleChannel is EccentricitySingleChannelPart)
            {
                return ((EccentricitySingleChannelPart)singleChannel).MeasurementViewModel.MeasurementDisplayName;
            }

            return base.GetMeasurementName(singleChannel);
        }

        /// <summary>
        /// For each channel of a vibration, DistStat or eccentricity type, applies
        /// SetCustomSettings with true to both its analog output and its measurement view model.
        /// The patterns are anchored with ^ and $.
        /// </summary>
        protected override void SetDefaults(Zalmevan2MonitorDualProfile profile)
        {
            if (profile.Input1 is AbstractVibrationSingleChannelPart)
            {
                ((AbstractVibrationSingleChannelPart)profile.Input1).AnalogOutput.SetCustomSettings("^Output$", true);
                ((AbstractVibrationSingleChannelPart)profile.Input1).MeasurementViewModel.SetCustomSettings("^Measurement$", true);
            }
            if (profile.Input2 is AbstractVibrationSingleChannelPart)
            {
                ((AbstractVibrationSingleChannelPart)profile.Input2).AnalogOutput.SetCustomSettings("^Output$", true);
                ((AbstractVibrationSingleChannelPart)profile.Input2).MeasurementViewModel.SetCustomSettings("^Measurement$", true);
            }
            if (profile.Input1 is DistStatSingleChannelPart)
            {
                ((DistStatSingleChannelPart)profile.Input1).AnalogOutput.SetCustomSettings("^Output$", true);
                ((DistStatSingleChannelPart)profile.Input1).MeasurementViewModel.SetCustomSettings("^Measurement$", true);
            }
            if (profile.Input2 is DistStatSingleChannelPart)
            {
                ((DistStatSingleChannelPart)profile.Input2).AnalogOutput.SetCustomSettings("^Output$", true);
                ((DistStatSingleChannelPart)profile.Input2).MeasurementViewModel.SetCustomSettings("^Measurement$", true);
            }
            if (profile.Input1 is EccentricitySingleChannelPart)
            {
                ((EccentricitySingleChannelPart)profile.Input1).AnalogOutput.SetCustomSettings("^Output$", true);
                ((EccentricitySingleChannelPart)profile.Input1).MeasurementViewModel.SetCustomSettings("^Measurement$", true);
            }
            if (profile.Input2 is EccentricitySingleChannelPart)
            {
                ((EccentricitySingleChannelPart)profile.Input2).AnalogOutput.SetCustomSettings("^Output$", true);
                ((EccentricitySingleChannelPart)profile.Input2).MeasurementViewModel.SetCustomSettings("^Measurement$", true);
            }
        }
    }
}
