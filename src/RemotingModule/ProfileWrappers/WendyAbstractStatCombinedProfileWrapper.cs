/*
 * Exposes the settings of an AbstractStatCombinedProfile as named parameters, each a getter and
 * setter pair keyed by a "Section.Key" string such as "Input 2.Sensor" or "Linearization
 * 1.Point_07". InitParameter runs seven registration groups: analog inputs, linearization tables,
 * digital inputs, digital outputs, measurement, current outputs and basic settings. AddParam
 * registers typed values. AddSelectionParam registers values picked by name from an option list
 * that a third delegate supplies, and its setter turns the name back into a profile object.
 * Helpers convert monitor-function flags and linearization rows to and from text, and SetDefaults
 * applies custom settings to the current outputs and the measurement view model.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.Profile.DistStatCombined;
using CommonProfileModule.Profile.Linearization;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfileModule.Output;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// The first type argument fixes the profile type, so the p in every delegate below is an
    /// AbstractStatCombinedProfile and can reach Input1, CurrentOut1, DigitalInPins, Linearization1
    /// and the other members directly without a cast.
    /// </summary>
    public class WendyAbstractStatCombinedProfileWrapper : AbstractProfileWrapper<AbstractStatCombinedProfile, CommonDeviceInterfaces.ComponentsDatabase.SensorComponent>
    {
        /// <summary>
        /// Only hands the profile to the base constructor; no parameter is registered here, because
        /// registration happens in the InitParameter override.
        /// </summary>
        public WendyAbstractStatCombinedProfileWrapper(AbstractStatCombinedProfile profile) : base(profile)
        {
            
        }

        #region combined

        /// <summary>
        /// Registers the same seven keys for each of the two analog inputs. The Converter,
        /// ExProtection and Sensor getters read .Name of the current selection, so each of them
        /// needs a selection to be present: a null selection makes the getter throw a
        /// NullReferenceException instead of returning text.
        /// </summary>
        void InitAnalogInputParameters()
        {
            // The type argument is the enum itself, so this value passes through AddParam as a
            // ConnectionTypeEnum and not as text; the same holds for the Input 2 key below.
            AddParam<ConnectionTypeEnum>("Input 1.ConnectionType",
                p => (p.Input1).ConnectionType,
                (p, v) => (p.Input1).ConnectionType = v);

            // A selection parameter reports the selected object's Name, takes a name back in its
            // setter and resolves it with GetConverter; the offered names come from ConverterList,
            // so a name taken from that list is the value a client is expected to send back.
            AddSelectionParam("Input 1.Converter",
                p => p.Input1.SelectedConverter.Name,
                (p, v) => p.Input1.SelectedConverter = GetConverter(v),
                p => ConverterList());

            AddSelectionParam("Input 1.ExProtection",
                p => p.Input1.SelectedExProtection.Name,
                (p, v) => p.Input1.SelectedExProtection = GetExProtection(v),
                p => ExProtectionList());

            // MountingAngle is a double and PointId a plain string; both are written straight to
            // the input object, with no range or format check in this wrapper.
            AddParam<double>("Input 1.MountingAngle",
                p => (p.Input1).MountingAngle,
                (p, v) => (p.Input1).MountingAngle = v);

            AddParam<string>("Input 1.PointId",
                p => p.Input1.PointId,
                (p, v) => p.Input1.PointId = v);

            // Both the lookup and the option list receive the input's own SensorFilter, so Input 1
            // and Input 2 can offer different sensor lists when their filters differ, and each
            // setter resolves the name against the filter of the same input.
            AddSelectionParam("Input 1.Sensor",
                p => p.Input1.SelectedSensor.Name,
                (p, v) => p.Input1.SelectedSensor = GetSensor(v, p.Input1.SensorFilter),
                p => SensorList(p.Input1.SensorFilter));

            // The getter reads the LoadResistor property, while the setter writes
            // SelectedLoadResistor with the object that GetLoadResistor returns for the name; the
            // text read back afterwards is whatever LoadResistor reports once that assignment has
            // been made.
            AddSelectionParam("Input 1.LoadResistor",
                p => p.Input1.LoadResistor,
                (p, v) => p.Input1.SelectedLoadResistor = GetLoadResistor(v),
                p => LoadResistorList());

            // The Input 2 block mirrors Input 1 key for key; only the "Input 2." prefix and the
            // Input2 object differ, so a change to one block normally needs the same change in the
            // other.
            AddParam<ConnectionTypeEnum>("Input 2.ConnectionType",
                p => (p.Input2).ConnectionType,
                (p, v) => (p.Input2).ConnectionType = v);

            AddSelectionParam("Input 2.Converter",
                p => p.Input2.SelectedConverter.Name,
                (p, v) => p.Input2.SelectedConverter = GetConverter(v),
                p => ConverterList());

            AddSelectionParam("Input 2.ExProtection",
                p => p.Input2.SelectedExProtection.Name,
                (p, v) => p.Input2.SelectedExProtection = GetExProtection(v),
                p => ExProtectionList());
             
            AddParam<double>("Input 2.MountingAngle",
                p => (p.Input2).MountingAngle,
                (p, v) => (p.Input2).MountingAngle = v);

            AddParam<string>("Input 2.PointId",
                p => p.Input2.PointId,
                (p, v) => p.Input2.PointId = v);

            AddSelectionParam("Input 2.Sensor",
                p => p.Input2.SelectedSensor.Name,
                (p, v) => p.Input2.SelectedSensor = GetSensor(v, p.Input2.SensorFilter),
                p => SensorList(p.Input2.SensorFilter));

            // For Input 2 the getter turns a null LoadResistor into an empty string, so a client
            // sees "" and not null when no resistor text is set.
            AddSelectionParam("Input 2.LoadResistor",
                p => p.Input2.LoadResistor ?? "",
                (p, v) => p.Input2.SelectedLoadResistor = GetLoadResistor(v),
                p => LoadResistorList());

        }

        /// <summary>
        /// Registers ten keys for each current output: the current range selection, five breakpoint
        /// settings, the delay, the two input range limits and the suppression flag. CurrentOut1
        /// and CurrentOut2 get identical key sets that differ only in their prefix.
        /// </summary>
        void InitAnalogOutputParameters()
        {
            // The range is matched by Name among AvailableCurrentRanges. First throws an
            // InvalidOperationException when no range carries the name, so an unknown name fails
            // the set and leaves the old range in place. If two ranges shared a name, only the
            // first of them could be selected.
            AddSelectionParam("Current output 1.SelectedCurrentRange",
                p => p.CurrentOut1.SelectedCurrentRange.Name,
                (p, v) => p.CurrentOut1.SelectedCurrentRange 
                    = p.CurrentOut1.AvailableCurrentRanges.First(x=>x.Name==v),
                p => p.CurrentOut1.AvailableCurrentRanges.Select(x => x.Name).ToArray());

            // Each type argument follows the property type: the breakpoint values are doubles, and
            // the delay and range limits below are floats, because a setter typed double could not
            // assign to a float property without a cast.
            AddParam<bool>("Current output 1.BreakPointEnabled",
                p => p.CurrentOut1.BreakPointEnabled,
                (p, v) => p.CurrentOut1.BreakPointEnabled = v);
            // The two breakpoint scales and the two breakpoint values are separate keys, and each
            // is written on its own, so a client that changes a breakpoint pair sends two writes.
            AddParam<double>("Current output 1.BreakPointScale1",
                p => p.CurrentOut1.BreakPointScale1,
                (p, v) => p.CurrentOut1.BreakPointScale1 = v);
            AddParam<double>("Current output 1.BreakPointScale2",
                p => p.CurrentOut1.BreakPointScale2,
                (p, v) => p.CurrentOut1.BreakPointScale2 = v);
            AddParam<double>("Current output 1.BreakPointValue1",
                p => p.CurrentOut1.BreakPointValue1,
                (p, v) => p.CurrentOut1.BreakPointValue1 = v);
            AddParam<double>("Current output 1.BreakPointValue2",
                p => p.CurrentOut1.BreakPointValue2,
                (p, v) => p.CurrentOut1.BreakPointValue2 = v);

            // CurrentDelay, InputRangeMax and InputRangeMin are registered as floats; min and max
            // are set independently, and nothing in this wrapper checks that the minimum stays
            // below the maximum.
            AddParam<float>("Current output 1.CurrentDelay",
                p => p.CurrentOut1.CurrentDelay,
                (p, v) => p.CurrentOut1.CurrentDelay = v);
            AddParam<float>("Current output 1.InputRangeMax",
                p => p.CurrentOut1.InputRangeMax,
                (p, v) => p.CurrentOut1.InputRangeMax = v);
            AddParam<float>("Current output 1.InputRangeMin",
                p => p.CurrentOut1.InputRangeMin,
                (p, v) => p.CurrentOut1.InputRangeMin = v);
            AddParam<bool>("Current output 1.SuppressionEnabled",
                p => p.CurrentOut1.SuppressionEnabled,
                (p, v) => p.CurrentOut1.SuppressionEnabled = v);
            


            // Current output 2 repeats the ten keys of output 1 against CurrentOut2, including the
            // same First lookup that throws on a range name it does not find.
            AddSelectionParam("Current output 2.SelectedCurrentRange",
                p => p.CurrentOut2.SelectedCurrentRange.Name,
                (p, v) => p.CurrentOut2.SelectedCurrentRange 
                    = p.CurrentOut2.AvailableCurrentRanges.First(x=>x.Name==v),
                p => p.CurrentOut2.AvailableCurrentRanges.Select(x => x.Name).ToArray());

            AddParam<bool>("Current output 2.BreakPointEnabled",
                p => p.CurrentOut2.BreakPointEnabled,
                (p, v) => p.CurrentOut2.BreakPointEnabled = v);
            AddParam<double>("Current output 2.BreakPointScale1",
                p => p.CurrentOut2.BreakPointScale1,
                (p, v) => p.CurrentOut2.BreakPointScale1 = v);
            AddParam<double>("Current output 2.BreakPointScale2",
                p => p.CurrentOut2.BreakPointScale2,
                (p, v) => p.CurrentOut2.BreakPointScale2 = v);
            AddParam<double>("Current output 2.BreakPointValue1",
                p => p.CurrentOut2.BreakPointValue1,
                (p, v) => p.CurrentOut2.BreakPointValue1 = v);
            AddParam<double>("Current output 2.BreakPointValue2",
                p => p.CurrentOut2.BreakPointValue2,
                (p, v) => p.CurrentOut2.BreakPointValue2 = v);

            AddParam<float>("Current output 2.CurrentDelay",
                p => p.CurrentOut2.CurrentDelay,
                (p, v) => p.CurrentOut2.CurrentDelay = v);
            AddParam<float>("Current output 2.InputRangeMax",
                p => p.CurrentOut2.InputRangeMax,
                (p, v) => p.CurrentOut2.InputRangeMax = v);
            AddParam<float>("Current output 2.InputRangeMin",
                p => p.CurrentOut2.InputRangeMin,
                (p, v) => p.CurrentOut2.InputRangeMin = v);
            AddParam<bool>("Current output 2.SuppressionEnabled",
                p => p.CurrentOut2.SuppressionEnabled,
                (p, v) => p.CurrentOut2.SuppressionEnabled = v);
        }

        /// <summary>
        /// Registers six string keys for the basic settings block; two of the setters also update a
        /// second member besides BasicSetting.
        /// </summary>
        void InitBasicParameters()
        {
            AddParam<string>("Basic.Block",
                p => p.BasicSetting.Block,
                (p, v) => p.BasicSetting.Block = v);
            AddParam<string>("Basic.CardName",
                p => p.BasicSetting.CardName,
                (p, v) => p.BasicSetting.CardName = v);
            // The chained assignment stores v in ConfigLastChanged first and then stores the same
            // value in BasicSetting.LastChange, so both hold equal text after a set through this
            // key; the getter reads only BasicSetting.LastChange.
            AddParam<string>("Basic.LastChange",
                p => p.BasicSetting.LastChange,
                (p, v) => p.BasicSetting.LastChange = ConfigLastChanged = v);
            AddParam<string>("Basic.Machine",
                p => p.BasicSetting.Machine,
                (p, v) => p.BasicSetting.Machine = v);
            AddParam<string>("Basic.Plant",
                p => p.BasicSetting.Plant,
                (p, v) => p.BasicSetting.Plant = v);
            // ConfigUser is kept equal to BasicSetting.User only for writes made through this key;
            // a value placed on BasicSetting.User by other code is not copied to ConfigUser here.
            AddParam<string>("Basic.User",
                p => p.BasicSetting.User,
                (p, v) => p.BasicSetting.User = ConfigUser = v);
        }

        /// <summary>
        /// Registers seven digital-input functions, each of which is bound to one of five inputs or
        /// to none. Every key offers the six-entry MonitorFunctionList, and GetMonitorFunctionState
        /// and SetMonitorFunctionState convert between the function's flags and that text.
        /// </summary>
        void InitDigitalInputParameters()
        {
            // The key name "Bypass" is backed by the ExternBlocking property, so the external name
            // and the profile member differ.
            AddSelectionParam("Digital Inputs.Bypass",
                p => GetMonitorFunctionState(p.DigitalInPins.ExternBlocking),
                (p, v) => SetMonitorFunctionState(p.DigitalInPins.ExternBlocking,v),
                p => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Identify",
                p => GetMonitorFunctionState(p.DigitalInPins.Identify),
                (p, v) => SetMonitorFunctionState(p.DigitalInPins.Identify, v),
                p =>  MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 01",
                p => GetMonitorFunctionState(p.DigitalInPins.ResetLatchCh1),
                (p, v) => SetMonitorFunctionState(p.DigitalInPins.ResetLatchCh1, v),
                p =>  MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 02",
                p => GetMonitorFunctionState(p.DigitalInPins.ResetLatchCh2),
                (p, v) => SetMonitorFunctionState(p.DigitalInPins.ResetLatchCh2, v),
                p =>  MonitorFunctionList());
            // The key "Limit level multiplier" is backed by the Gwm property of DigitalInPins.
            AddSelectionParam("Digital Inputs.Limit level multiplier",
                p => GetMonitorFunctionState(p.DigitalInPins.Gwm),
                (p, v) => SetMonitorFunctionState(p.DigitalInPins.Gwm, v),
                p =>  MonitorFunctionList());
            // Key1 and Key2 use the full six-entry list as well, so each of them can be bound to
            // any of DIn 1 to DIn 5.
            AddSelectionParam("Digital Inputs.Key1",
                p => GetMonitorFunctionState(p.DigitalInPins.Key1Fct),
                (p, v) =>  SetMonitorFunctionState(p.DigitalInPins.Key1Fct, v),
                p =>  MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Key2",
                p => GetMonitorFunctionState(p.DigitalInPins.Key2Fct),
                (p, v) => SetMonitorFunctionState(p.DigitalInPins.Key2Fct, v),
                p =>  MonitorFunctionList());
        }

        /// <summary>
        /// Registers eleven keys for each digital output: the circuit mode selection plus ten
        /// threshold settings. Every threshold access goes through getSimpleThresholdViewModel(),
        /// and Output 02 repeats the same layout against DigitalOut2.
        /// </summary>
        void InitDigitalOutputsParameters()
        {

            // The circuit mode is matched by Name among AvailableCircuitMode; an unknown name
            // makes First throw, and the current mode is kept.
            AddSelectionParam("Digital Output 01.SelectedCircuitMode",
                p => p.DigitalOut1.SelectedCircuitMode.Name,
                (p, v) => p.DigitalOut1.SelectedCircuitMode = p.DigitalOut1.AvailableCircuitMode.First(x => x.Name == v),
                p => p.DigitalOut1.AvailableCircuitMode.Select(x => x.Name).ToArray());

            // Each getter and setter calls getSimpleThresholdViewModel() again instead of keeping
            // a reference, so every read or write acts on the object that the call returns at that
            // moment. The "Upper" keys map to the Pos properties and the "Lower" keys to the Neg
            // properties.
            AddParam<float>("Digital Output 01.UpperAlertAlarmThreshold",
                p => p.DigitalOut1.getSimpleThresholdViewModel().PosAlertAlarmThreshold,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().PosAlertAlarmThreshold = v);
            AddParam<float>("Digital Output 01.UpperDangerAlarmThreshold",
                p => p.DigitalOut1.getSimpleThresholdViewModel().PosDangerAlarmThreshold,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().PosDangerAlarmThreshold = v);
            AddParam<float>("Digital Output 01.LowerAlertAlarmThreshold",
                p => p.DigitalOut1.getSimpleThresholdViewModel().NegAlertAlarmThreshold,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().NegAlertAlarmThreshold = v);
            AddParam<float>("Digital Output 01.LowerDangerAlarmThreshold",
                p => p.DigitalOut1.getSimpleThresholdViewModel().NegDangerAlarmThreshold,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().NegDangerAlarmThreshold = v);
            // Hysteresis and MultiplierValue are floats set one by one; no relation to the alarm
            // thresholds is checked in this wrapper.
            AddParam<float>("Digital Output 01.Hysteresis",
                p => p.DigitalOut1.getSimpleThresholdViewModel().Hysteresis,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().Hysteresis = v);
            AddParam<float>("Digital Output 01.MultiplierValue",
                p => p.DigitalOut1.getSimpleThresholdViewModel().MultiplierValue,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().MultiplierValue = v);

            // The three flags for latching, function enable and limit suppression are plain bools
            // that are written without any dependency on one another.
            AddParam<bool>("Digital Output 01.EnableLatching",
                p => p.DigitalOut1.getSimpleThresholdViewModel().EnableLatching,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().EnableLatching = v);
            AddParam<bool>("Digital Output 01.FunctionEnabled",
                p => p.DigitalOut1.getSimpleThresholdViewModel().FunctionEnabled,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().FunctionEnabled = v);
            AddParam<bool>("Digital Output 01.LimitSuppressionEnabled",
                p => p.DigitalOut1.getSimpleThresholdViewModel().LimitSuppressionEnabled,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().LimitSuppressionEnabled = v);
            // The "Delay" key is backed by DelayTime.
            AddParam<float>("Digital Output 01.Delay",
                p => p.DigitalOut1.getSimpleThresholdViewModel().DelayTime,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().DelayTime = v);


            // Output 02 mirrors Output 01 on DigitalOut2, with the same First lookup for the
            // circuit mode.
            AddSelectionParam("Digital Output 02.SelectedCircuitMode",
                p => p.DigitalOut2.SelectedCircuitMode.Name,
                (p, v) => p.DigitalOut2.SelectedCircuitMode = p.DigitalOut2.AvailableCircuitMode.First(x => x.Name == v),
                p => p.DigitalOut2.AvailableCircuitMode.Select(x => x.Name).ToArray());

            AddParam<float>("Digital Output 02.UpperAlertAlarmThreshold",
                p => p.DigitalOut2.getSimpleThresholdViewModel().PosAlertAlarmThreshold,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().PosAlertAlarmThreshold = v);
            AddParam<float>("Digital Output 02.UpperDangerAlarmThreshold",
                p => p.DigitalOut2.getSimpleThresholdViewModel().PosDangerAlarmThreshold,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().PosDangerAlarmThreshold = v);
            AddParam<float>("Digital Output 02.LowerAlertAlarmThreshold",
                p => p.DigitalOut2.getSimpleThresholdViewModel().NegAlertAlarmThreshold,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().NegAlertAlarmThreshold = v);
            AddParam<float>("Digital Output 02.LowerDangerAlarmThreshold",
                p => p.DigitalOut2.getSimpleThresholdViewModel().NegDangerAlarmThreshold,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().NegDangerAlarmThreshold = v);
            AddParam<float>("Digital Output 02.Hysteresis",
                p => p.DigitalOut2.getSimpleThresholdViewModel().Hysteresis,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().Hysteresis = v);
            AddParam<float>("Digital Output 02.MultiplierValue",
                p => p.DigitalOut2.getSimpleThresholdViewModel().MultiplierValue,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().MultiplierValue = v);

            AddParam<bool>("Digital Output 02.EnableLatching",
                p => p.DigitalOut2.getSimpleThresholdViewModel().EnableLatching,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().EnableLatching = v);
            AddParam<bool>("Digital Output 02.FunctionEnabled",
                p => p.DigitalOut2.getSimpleThresholdViewModel().FunctionEnabled,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().FunctionEnabled = v);
            AddParam<bool>("Digital Output 02.LimitSuppressionEnabled",
                p => p.DigitalOut2.getSimpleThresholdViewModel().LimitSuppressionEnabled,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().LimitSuppressionEnabled = v);
            AddParam<float>("Digital Output 02.Delay",
                p => p.DigitalOut2.getSimpleThresholdViewModel().DelayTime,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().DelayTime = v);
        }

        /// <summary>
        /// Registers 32 keys for each of the two linearization tables. Key names count from 1
        /// (Point_01 to Point_32), while the index passed to the helpers counts from 0 (0 to 31).
        /// For example, "Linearization 2.Point_10" reads and writes index 9 of Linearization2. Rows
        /// past the 32nd are not reachable through any key.
        /// </summary>
        void InitLinearizationParameters()
        {
            // Point_01 maps to index 0, the first row of Linearization1; each following key adds
            // one to both the name and the index.
            AddParam<string>("Linearization 1.Point_01",
                            p => GetLinearizationPoint(p.Linearization1, 0),
                            (p, v) => SetLinearizationPoint(p.Linearization1, 0, v));
            AddParam<string>("Linearization 1.Point_02",
                p => GetLinearizationPoint(p.Linearization1, 1),
                (p, v) => SetLinearizationPoint(p.Linearization1, 1, v));
            AddParam<string>("Linearization 1.Point_03",
                p => GetLinearizationPoint(p.Linearization1, 2),
                (p, v) => SetLinearizationPoint(p.Linearization1, 2, v));
            AddParam<string>("Linearization 1.Point_04",
                p => GetLinearizationPoint(p.Linearization1, 3),
                (p, v) => SetLinearizationPoint(p.Linearization1, 3, v));
            AddParam<string>("Linearization 1.Point_05",
                p => GetLinearizationPoint(p.Linearization1, 4),
                (p, v) => SetLinearizationPoint(p.Linearization1, 4, v));
            AddParam<string>("Linearization 1.Point_06",
                p => GetLinearizationPoint(p.Linearization1, 5),
                (p, v) => SetLinearizationPoint(p.Linearization1, 5, v));
            AddParam<string>("Linearization 1.Point_07",
                p => GetLinearizationPoint(p.Linearization1, 6),
                (p, v) => SetLinearizationPoint(p.Linearization1, 6, v));
            AddParam<string>("Linearization 1.Point_08",
                p => GetLinearizationPoint(p.Linearization1, 7),
                (p, v) => SetLinearizationPoint(p.Linearization1, 7, v));
            AddParam<string>("Linearization 1.Point_09",
                p => GetLinearizationPoint(p.Linearization1, 8),
                (p, v) => SetLinearizationPoint(p.Linearization1, 8, v));
            AddParam<string>("Linearization 1.Point_10",
                p => GetLinearizationPoint(p.Linearization1, 9),
                (p, v) => SetLinearizationPoint(p.Linearization1, 9, v));
            AddParam<string>("Linearization 1.Point_11",
                p => GetLinearizationPoint(p.Linearization1, 10),
                (p, v) => SetLinearizationPoint(p.Linearization1, 10, v));
            AddParam<string>("Linearization 1.Point_12",
                p => GetLinearizationPoint(p.Linearization1, 11),
                (p, v) => SetLinearizationPoint(p.Linearization1, 11, v));
            AddParam<string>("Linearization 1.Point_13",
                p => GetLinearizationPoint(p.Linearization1, 12),
                (p, v) => SetLinearizationPoint(p.Linearization1, 12, v));
            AddParam<string>("Linearization 1.Point_14",
                p => GetLinearizationPoint(p.Linearization1, 13),
                (p, v) => SetLinearizationPoint(p.Linearization1, 13, v));
            AddParam<string>("Linearization 1.Point_15",
                p => GetLinearizationPoint(p.Linearization1, 14),
                (p, v) => SetLinearizationPoint(p.Linearization1, 14, v));
            AddParam<string>("Linearization 1.Point_16",
                p => GetLinearizationPoint(p.Linearization1, 15),
                (p, v) => SetLinearizationPoint(p.Linearization1, 15, v));
            AddParam<string>("Linearization 1.Point_17",
                p => GetLinearizationPoint(p.Linearization1, 16),
                (p, v) => SetLinearizationPoint(p.Linearization1, 16, v));
            AddParam<string>("Linearization 1.Point_18",
                p => GetLinearizationPoint(p.Linearization1, 17),
                (p, v) => SetLinearizationPoint(p.Linearization1, 17, v));
            AddParam<string>("Linearization 1.Point_19",
                p => GetLinearizationPoint(p.Linearization1, 18),
                (p, v) => SetLinearizationPoint(p.Linearization1, 18, v));
            AddParam<string>("Linearization 1.Point_20",
                p => GetLinearizationPoint(p.Linearization1, 19),
                (p, v) => SetLinearizationPoint(p.Linearization1, 19, v));
            AddParam<string>("Linearization 1.Point_21",
                p => GetLinearizationPoint(p.Linearization1, 20),
                (p, v) => SetLinearizationPoint(p.Linearization1, 20, v));
            AddParam<string>("Linearization 1.Point_22",
                p => GetLinearizationPoint(p.Linearization1, 21),
                (p, v) => SetLinearizationPoint(p.Linearization1, 21, v));
            AddParam<string>("Linearization 1.Point_23",
                p => GetLinearizationPoint(p.Linearization1, 22),
                (p, v) => SetLinearizationPoint(p.Linearization1, 22, v));
            AddParam<string>("Linearization 1.Point_24",
                p => GetLinearizationPoint(p.Linearization1, 23),
                (p, v) => SetLinearizationPoint(p.Linearization1, 23, v));
            AddParam<string>("Linearization 1.Point_25",
                p => GetLinearizationPoint(p.Linearization1, 24),
                (p, v) => SetLinearizationPoint(p.Linearization1, 24, v));
            AddParam<string>("Linearization 1.Point_26",
                p => GetLinearizationPoint(p.Linearization1, 25),
                (p, v) => SetLinearizationPoint(p.Linearization1, 25, v));
            AddParam<string>("Linearization 1.Point_27",
                p => GetLinearizationPoint(p.Linearization1, 26),
                (p, v) => SetLinearizationPoint(p.Linearization1, 26, v));
            AddParam<string>("Linearization 1.Point_28",
                p => GetLinearizationPoint(p.Linearization1, 27),
                (p, v) => SetLinearizationPoint(p.Linearization1, 27, v));
            AddParam<string>("Linearization 1.Point_29",
                p => GetLinearizationPoint(p.Linearization1, 28),
                (p, v) => SetLinearizationPoint(p.Linearization1, 28, v));
            AddParam<string>("Linearization 1.Point_30",
                p => GetLinearizationPoint(p.Linearization1, 29),
                (p, v) => SetLinearizationPoint(p.Linearization1, 29, v));
            AddParam<string>("Linearization 1.Point_31",
                p => GetLinearizationPoint(p.Linearization1, 30),
                (p, v) => SetLinearizationPoint(p.Linearization1, 30, v));
            AddParam<string>("Linearization 1.Point_32",
                p => GetLinearizationPoint(p.Linearization1, 31),
                (p, v) => SetLinearizationPoint(p.Linearization1, 31, v));
             // The second table repeats the same 32 key and index pairs against Linearization2.
             AddParam<string>("Linearization 2.Point_01",
                            p => GetLinearizationPoint(p.Linearization2, 0),
                            (p, v) => SetLinearizationPoint(p.Linearization2, 0, v));
            AddParam<string>("Linearization 2.Point_02",
                p => GetLinearizationPoint(p.Linearization2, 1),
                (p, v) => SetLinearizationPoint(p.Linearization2, 1, v));
            AddParam<string>("Linearization 2.Point_03",
                p => GetLinearizationPoint(p.Linearization2, 2),
                (p, v) => SetLinearizationPoint(p.Linearization2, 2, v));
            AddParam<string>("Linearization 2.Point_04",
                p => GetLinearizationPoint(p.Linearization2, 3),
                (p, v) => SetLinearizationPoint(p.Linearization2, 3, v));
            AddParam<string>("Linearization 2.Point_05",
                p => GetLinearizationPoint(p.Linearization2, 4),
                (p, v) => SetLinearizationPoint(p.Linearization2, 4, v));
            AddParam<string>("Linearization 2.Point_06",
                p => GetLinearizationPoint(p.Linearization2, 5),
                (p, v) => SetLinearizationPoint(p.Linearization2, 5, v));
            AddParam<string>("Linearization 2.Point_07",
                p => GetLinearizationPoint(p.Linearization2, 6),
                (p, v) => SetLinearizationPoint(p.Linearization2, 6, v));
            AddParam<string>("Linearization 2.Point_08",
                p => GetLinearizationPoint(p.Linearization2, 7),
                (p, v) => SetLinearizationPoint(p.Linearization2, 7, v));
            AddParam<string>("Linearization 2.Point_09",
                p => GetLinearizationPoint(p.Linearization2, 8),
                (p, v) => SetLinearizationPoint(p.Linearization2, 8, v));
            AddParam<string>("Linearization 2.Point_10",
                p => GetLinearizationPoint(p.Linearization2, 9),
                (p, v) => SetLinearizationPoint(p.Linearization2, 9, v));
            AddParam<string>("Linearization 2.Point_11",
                p => GetLinearizationPoint(p.Linearization2, 10),
                (p, v) => SetLinearizationPoint(p.Linearization2, 10, v));
            AddParam<string>("Linearization 2.Point_12",
                p => GetLinearizationPoint(p.Linearization2, 11),
                (p, v) => SetLinearizationPoint(p.Linearization2, 11, v));
            AddParam<string>("Linearization 2.Point_13",
                p => GetLinearizationPoint(p.Linearization2, 12),
                (p, v) => SetLinearizationPoint(p.Linearization2, 12, v));
            AddParam<string>("Linearization 2.Point_14",
                p => GetLinearizationPoint(p.Linearization2, 13),
                (p, v) => SetLinearizationPoint(p.Linearization2, 13, v));
            AddParam<string>("Linearization 2.Point_15",
                p => GetLinearizationPoint(p.Linearization2, 14),
                (p, v) => SetLinearizationPoint(p.Linearization2, 14, v));
            AddParam<string>("Linearization 2.Point_16",
                p => GetLinearizationPoint(p.Linearization2, 15),
                (p, v) => SetLinearizationPoint(p.Linearization2, 15, v));
            AddParam<string>("Linearization 2.Point_17",
                p => GetLinearizationPoint(p.Linearization2, 16),
                (p, v) => SetLinearizationPoint(p.Linearization2, 16, v));
            AddParam<string>("Linearization 2.Point_18",
                p => GetLinearizationPoint(p.Linearization2, 17),
                (p, v) => SetLinearizationPoint(p.Linearization2, 17, v));
            AddParam<string>("Linearization 2.Point_19",
                p => GetLinearizationPoint(p.Linearization2, 18),
                (p, v) => SetLinearizationPoint(p.Linearization2, 18, v));
            AddParam<string>("Linearization 2.Point_20",
                p => GetLinearizationPoint(p.Linearization2, 19),
                (p, v) => SetLinearizationPoint(p.Linearization2, 19, v));
            AddParam<string>("Linearization 2.Point_21",
                p => GetLinearizationPoint(p.Linearization2, 20),
                (p, v) => SetLinearizationPoint(p.Linearization2, 20, v));
            AddParam<string>("Linearization 2.Point_22",
                p => GetLinearizationPoint(p.Linearization2, 21),
                (p, v) => SetLinearizationPoint(p.Linearization2, 21, v));
            AddParam<string>("Linearization 2.Point_23",
                p => GetLinearizationPoint(p.Linearization2, 22),
                (p, v) => SetLinearizationPoint(p.Linearization2, 22, v));
            AddParam<string>("Linearization 2.Point_24",
                p => GetLinearizationPoint(p.Linearization2, 23),
                (p, v) => SetLinearizationPoint(p.Linearization2, 23, v));
            AddParam<string>("Linearization 2.Point_25",
                p => GetLinearizationPoint(p.Linearization2, 24),
                (p, v) => SetLinearizationPoint(p.Linearization2, 24, v));
            AddParam<string>("Linearization 2.Point_26",
                p => GetLinearizationPoint(p.Linearization2, 25),
                (p, v) => SetLinearizationPoint(p.Linearization2, 25, v));
            AddParam<string>("Linearization 2.Point_27",
                p => GetLinearizationPoint(p.Linearization2, 26),
                (p, v) => SetLinearizationPoint(p.Linearization2, 26, v));
            AddParam<string>("Linearization 2.Point_28",
                p => GetLinearizationPoint(p.Linearization2, 27),
                (p, v) => SetLinearizationPoint(p.Linearization2, 27, v));
            AddParam<string>("Linearization 2.Point_29",
                p => GetLinearizationPoint(p.Linearization2, 28),
                (p, v) => SetLinearizationPoint(p.Linearization2, 28, v));
            AddParam<string>("Linearization 2.Point_30",
                p => GetLinearizationPoint(p.Linearization2, 29),
                (p, v) => SetLinearizationPoint(p.Linearization2, 29, v));
            AddParam<string>("Linearization 2.Point_31",
                p => GetLinearizationPoint(p.Linearization2, 30),
                (p, v) => SetLinearizationPoint(p.Linearization2, 30, v));
            AddParam<string>("Linearization 2.Point_32",
                p => GetLinearizationPoint(p.Linearization2, 31),
                (p, v) => SetLinearizationPoint(p.Linearization2, 31, v));

        }

        /// <summary>
        /// Registers the measurement keys: two selections that are matched by display text, one
        /// string, and a set of doubles and bools that are written straight to
        /// MeasurementViewModel.
        /// </summary>
        void InitMeasurementParameters()
        {
            // The evaluation is identified by DisplayName, so a client must send exactly the
            // displayed text. First throws when no entry among AvailableEvaluations matches, and
            // the evaluation stays unchanged.
            AddSelectionParam("Measurement.SelectedEvaluation",
                p => p.MeasurementViewModel.SelectedEvaluation.DisplayName,
                (p, v) => p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x=>x.DisplayName==v),
                p => p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            // The key source uses the same DisplayName matching, but against the KeySources
            // collection, which is also where its option list comes from.
            AddSelectionParam("Measurement.SelectedKeySource",
                p => p.MeasurementViewModel.SelectedKeySource.DisplayName,
                (p, v) => p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v),
                p => p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray());

            AddParam<string>("Measurement.PointId",
                p => p.MeasurementViewModel.PointId,
                (p, v) => p.MeasurementViewModel.PointId = v);

            // Begin, End and Shift are independent doubles; this wrapper does not check that Begin
            // lies before End.
            AddParam<double>("Measurement.Begin",
                p => p.MeasurementViewModel.MeasuringBegin,
                (p, v) => p.MeasurementViewModel.MeasuringBegin = v);
            AddParam<double>("Measurement.End",
                p => p.MeasurementViewModel.MeasuringEnd,
                (p, v) => p.MeasurementViewModel.MeasuringEnd = v);
            AddParam<double>("Measurement.Shift",
                p => p.MeasurementViewModel.MeasuringShift,
                (p, v) => p.MeasurementViewModel.MeasuringShift = v);
            AddParam<bool>("Measurement.Invert",
                p => p.MeasurementViewModel.MeasuringInvert,
                (p, v) => p.MeasurementViewModel.MeasuringInvert = v);
            // The auto-mode flag and the manual intersection point are separate keys; the wrapper
            // writes the manual point whatever the state of the flag is.
            AddParam<bool>("Measurement.IntersectionAutoMode",
                p => p.MeasurementViewModel.AutoModeIntersectionPoint,
                (p, v) => p.MeasurementViewModel.AutoModeIntersectionPoint = v);
            AddParam<double>("Measurement.IntersectionPoint",
                p => p.MeasurementViewModel.ManualIntersectionPoint,
                (p, v) => p.MeasurementViewModel.ManualIntersectionPoint = v);

            // The single "RampAngle" key is backed only by RampAngle1.
            AddParam<double>("Measurement.RampAngle",
                p => p.MeasurementViewModel.RampAngle1,
                (p, v) => p.MeasurementViewModel.RampAngle1 = v);

            AddParam<double>("Measurement.NominalSpeed",
                p => p.MeasurementViewModel.NominalSpeed,
                (p, v) => p.MeasurementViewModel.NominalSpeed = v);
            // The key "SubSpeed" is backed by the property spelled Subspeed.
            AddParam<double>("Measurement.SubSpeed",
                p => p.MeasurementViewModel.Subspeed,
                (p, v) => p.MeasurementViewModel.Subspeed = v);
            AddParam<double>("Measurement.OverSpeed",
                p => p.MeasurementViewModel.OverSpeed,
                (p, v) => p.MeasurementViewModel.OverSpeed = v);

            AddParam<double>("Measurement.SpeedTolerance",
                p => p.MeasurementViewModel.SpeedTolerance,
                (p, v) => p.MeasurementViewModel.SpeedTolerance = v);

            // The upper and lower cutoff frequencies are set independently, and no ordering
            // between them is checked here.
            AddParam<double>("Measurement.UpperCutoffFrequency",
                p => p.MeasurementViewModel.UpperCutoffFrequency,
                (p, v) => p.MeasurementViewModel.UpperCutoffFrequency = v);
            AddParam<double>("Measurement.LowerCutoffFrequency",
                p => p.MeasurementViewModel.LowerCutoffFrequency,
                (p, v) => p.MeasurementViewModel.LowerCutoffFrequency = v);
        }

        /// <summary>
        /// Runs the seven registration groups in a fixed order. Every group uses its own key
        /// prefix, so no two registrations share a name, and the order of the calls does not affect
        /// which keys exist.
        /// </summary>
        protected override void InitParameter()
        {
            InitAnalogInputParameters();
            InitLinearizationParameters();
            InitDigitalInputParameters();
            InitDigitalOutputsParameters();
            InitMeasurementParameters();
            InitAnalogOutputParameters();
            InitBasicParameters();
        }

        Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            if (name.Equals("1/2"))
            {
                return analysis.Orders.First(x => x.Value == -1);
            }
            else
            {
                return analysis.Orders.First(x => x.Value == Convert.ToSingle(name));
            }
        }

        string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            List<string> names = new List<string>();
            foreach (var v in analysis.Orders)
            {
                if ((int)v.Value == -1)
                {
                    names.Add("1/2");
                }
                else
                {
                    names.Add(v.Value.ToString());
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Checks the flags in the order DIn 1 to DIn 5 and returns the first one set, so if
        /// several flags are true the lowest input wins: with UseDin2 and UseDin4 both true, the
        /// result is "DIn 2". UseOff and the case where no flag is set both return "Unused", so the
        /// text cannot tell those two states apart.
        /// </summary>
        string GetMonitorFunctionState(WendyProfileModule.WendyMonitorFunctionProperty mfp)
        {
            if (mfp.UseDin1)
            {
                return "DIn 1";
            }
            else if (mfp.UseDin2)
            {
                return "DIn 2";
            }
            else if (mfp.UseDin3)
            {
                return "DIn 3";
            }
            else if (mfp.UseDin4)
            {
                return "DIn 4";
            }
            else if (mfp.UseDin5)
            {
                return "DIn 5";
            }
            else if (mfp.UseOff)
            {
                return "Unused";
            }
            else
            {
                return "Unused";
            }
        }

        /// <summary>
        /// Clears all six flags and then sets at most one, so after any call no more than one flag
        /// is true, and every entry of MonitorFunctionList reads back unchanged through
        /// GetMonitorFunctionState.
        /// </summary>
        void SetMonitorFunctionState(WendyProfileModule.WendyMonitorFunctionProperty mfp, string value)
        {
            // Clearing first is needed: without it, choosing "DIn 3" after "DIn 1" would leave
            // UseDin1 set, and the getter, which checks DIn 1 first, would still report "DIn 1".
            mfp.UseDin1 = false;
            mfp.UseDin2 = false;
            mfp.UseDin3 = false;
            mfp.UseDin4 = false;
            mfp.UseDin5 = false;
            mfp.UseOff = false;

            // The switch matches exact, case-sensitive text. A value outside the list, such as
            // "DIn 6" or "din 1", hits default and leaves every flag false, which the getter then
            // reports as "Unused" even though UseOff stays false.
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
                case "Unused":
                    mfp.UseOff = true;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Builds a new array on each call, with "Unused" first and then DIn 1 to DIn 5. Every
        /// entry has a matching case in SetMonitorFunctionState.
        /// </summary>
        string[] MonitorFunctionList()
        {
            return new string[] {
                "Unused",
                "DIn 1",
                "DIn 2",
                "DIn 3",
                "DIn 4",
                "DIn 5"
            };
        }

        string[] MonitorKeyFunctionList()
        {
            return new string[] {
                "Unused",
                "DIn 1",
                "DIn 2",
            };
        }

        /// <summary>
        /// Returns the row's ValuePair, or an empty string when idx is at or past the current row
        /// count. For example, in a table of 5 rows the keys Point_06 to Point_32 all read as "".
        /// </summary>
        string GetLinearizationPoint(LinearizationViewModel lin, byte idx)
        {
            if (idx < lin.Points.Count)
            {
                return lin.Points[idx].ValuePair;
            }
            return "";
        }
        /// <summary>
        /// Acts only on text that contains ';'; any other value is ignored and the table is left
        /// unchanged. For example, "2.5;40" gives Voltage 2.5 from the text before the ';' and
        /// PositionInMm 40 from the text after it.
        /// </summary>
        void SetLinearizationPoint(LinearizationViewModel lin, byte idx, string value)
        {
            if(value.Contains(";"))
            {
                LinearizationPoint line = new LinearizationPoint();
                // The split is at the first ';' only, and each side is trimmed before conversion.
                // Convert.ToSingle uses the current culture, so the decimal separator the client
                // sends must match the culture of this process. A part that cannot be parsed
                // throws a FormatException, before the old row is removed.
                line.Voltage =Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
                line.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";")+1).Trim());
                // When a row already sits at idx, it is passed to the view model's RemovePointCmd
                // before the new row is inserted at the same index, so the edit goes through the
                // same command as a manual removal.
                if(idx < lin.Points.Count)
                {
                    lin.RemovePointCmd.Execute(lin.Points[idx]);
                }
                // LineNumber counts from 1: idx 0 gives 1 and idx 31 gives 32, which fits in a
                // byte for every index the registered keys pass in.
                line.LineNumber =(byte) (idx+1);
                // When idx equals the current count, Insert places the new row at the end, so a
                // table can be filled slot by slot from Point_01 upward.
                lin.Points.Insert(idx,line);
                // DoLineNumbering runs after the insert, so the numbering is redone with the new
                // row already in its place.
                lin.DoLineNumbering();

            }
        }



        #endregion combined


        /// <summary>
        /// Passes the anchored pattern "^Output$" to both current outputs and "^Measurement$" to
        /// the measurement view model, each together with true. The two current outputs always
        /// receive the same arguments.
        /// </summary>
        protected override void SetDefaults(AbstractStatCombinedProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }
    }
}
