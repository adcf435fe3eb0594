/*
 * Publishes the settings of a speed monitoring profile as named, typed parameters by registering
 * getter and setter lambdas (and choice lists for selectable values) through the inherited
 * AddParam and AddSelectionParam. InitParameter fixes the registration order: basic settings, both
 * sensor inputs, both current outputs, the digital output limit suppression flag, then four
 * digital outputs. Selection parameters exchange plain name strings, which the setters turn back
 * into objects by looking the name up among the available choices. The LED setters keep each of
 * the two LED channels on at most one digital output. SetDefaults switches the current outputs and
 * measurements to custom settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule.Output;
using CommonProfileModule.Profile.Speed;
using PelraVia.GeneratedCode;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace RemotingModule.ProfileWrappers.Abstracts
{
    /// <summary>
    /// P is the concrete speed profile type; the lambdas read and write through wrappedProfile or
    /// through view models taken from it, so they act on the live profile rather than on a copy.
    /// </summary>
    public abstract class AbstractSpeedProfileWrapper<P> : AbstractUMProfileWrapper<P> where P : AbstractMonitorSpeedProfile
    {
        public AbstractSpeedProfileWrapper(P profile) : base(profile)
        {
        }

        /// <summary>
        /// Every digital input function becomes a selection parameter whose value is read and
        /// written through GetMonitorFunctionState and SetMonitorFunctionState, with choices from
        /// MonitorFunctionList.
        /// </summary>
        protected virtual void InitDigitalInput(SpeedDigitalInViewModel dvm)
        {
            AddSelectionParam("Digital Inputs.Bypass", p => GetMonitorFunctionState(dvm.Bypass), (p, v) => SetMonitorFunctionState(dvm.Bypass, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Identify", p => GetMonitorFunctionState(dvm.Identify), (p, v) => SetMonitorFunctionState(dvm.Identify, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 01", p => GetMonitorFunctionState(dvm.ResetLatchOut1), (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut1, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 02", p => GetMonitorFunctionState(dvm.ResetLatchOut2), (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut2, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 04", p => GetMonitorFunctionState(dvm.ResetLatchOut4), (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut4, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset latch out 05", p => GetMonitorFunctionState(dvm.ResetLatchOut5), (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut5, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset min max measurement 1", p => GetMonitorFunctionState(dvm.ResetMaxSpeed1), (p, v) => SetMonitorFunctionState(dvm.ResetMaxSpeed1, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset min max measurement 2", p => GetMonitorFunctionState(dvm.ResetMaxSpeed2), (p, v) => SetMonitorFunctionState(dvm.ResetMaxSpeed2, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Reset rotation direction", p => GetMonitorFunctionState(dvm.ResetRotationalDirection), (p, v) => SetMonitorFunctionState(dvm.ResetRotationalDirection, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Activate test value 1", p => GetMonitorFunctionState(dvm.TestValue1Active), (p, v) => SetMonitorFunctionState(dvm.TestValue1Active, v), (p) => MonitorFunctionList());
            AddSelectionParam("Digital Inputs.Activate test value 2", p => GetMonitorFunctionState(dvm.TestValue2Active), (p, v) => SetMonitorFunctionState(dvm.TestValue2Active, v), (p) => MonitorFunctionList());
            // Unlike the entries above, which use the captured dvm, this one reads the event
            // trigger from the p passed to the lambda each time it runs.
            AddSelectionParam("Digital Inputs.Event trigger", p => GetMonitorFunctionState(p.DigitalInPins.EventTrigger), (p, v) => SetMonitorFunctionState(p.DigitalInPins.EventTrigger, v), (p) => MonitorFunctionList());
        }

        /// <summary>
        /// Names are the prefix plus a dot plus the property, so a prefix of "Input 1" gives "Input
        /// 1.Numberofteeth"; all other entries copy the property unchanged.
        /// </summary>
        protected virtual void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            this.AddParam(prefix + ".Accdampingtime", p => mvm.Accdampingtime, (p, v) => mvm.Accdampingtime = v);
            this.AddParam(prefix + ".Averaging", p => mvm.Averaging, (p, v) => mvm.Averaging = v);
            // Inverted on both sides: reading returns true when ChannelOff is false, and writing
            // true stores ChannelOff = false.
            this.AddParam(prefix + ".ChannelActive", p => !mvm.ChannelOff, (p, v) => mvm.ChannelOff = !v);
            this.AddParam(prefix + ".Gap_Thr_Limit", p => mvm.Gap_Thr_Limit, (p, v) => mvm.Gap_Thr_Limit = v);
            this.AddParam(prefix + ".Glitchsuppression", p => mvm.Glitchsuppression, (p, v) => mvm.Glitchsuppression = v);
            this.AddParam(prefix + ".Inputedge", p => mvm.Inputedge, (p, v) => mvm.Inputedge = v);
            this.AddParam(prefix + ".Inputmode", p => mvm.Inputmode, (p, v) => mvm.Inputmode = v);
            this.AddParam(prefix + ".Lo_Tr_Thr_Limit", p => mvm.Lo_Tr_Thr_Limit, (p, v) => mvm.Lo_Tr_Thr_Limit = v);
            this.AddParam(prefix + ".Maximumspeed", p => mvm.Maximumspeed, (p, v) => mvm.Maximumspeed = v);
            this.AddParam(prefix + ".Measuremode", p => mvm.Measuremode, (p, v) => mvm.Measuremode = v);
            this.AddParam(prefix + ".Numberofteeth", p => mvm.Numberofteeth, (p, v) => mvm.Numberofteeth = v);
            this.AddParam(prefix + ".Offstracking", p => mvm.Offstracking, (p, v) => mvm.Offstracking = v);
            this.AddParam(prefix + ".Prefrotdirection", p => mvm.Prefrotdirection, (p, v) => mvm.Prefrotdirection = v);
            this.AddParam(prefix + ".Pulseoutactiv", p => mvm.Pulseoutactiv, (p, v) => mvm.Pulseoutactiv = v);
            this.AddParam(prefix + ".Pulseoutfunction", p => mvm.Pulseoutfunction, (p, v) => mvm.Pulseoutfunction = v);
            this.AddParam(prefix + ".Pulseoutinvers", p => mvm.Pulseoutinvers, (p, v) => mvm.Pulseoutinvers = v);
            this.AddParam(prefix + ".Resrotdirection", p => mvm.Resrotdirection, (p, v) => mvm.Resrotdirection = v);
            this.AddParam(prefix + ".Standstilltime", p => mvm.Standstilltime, (p, v) => mvm.Standstilltime = v);
            this.AddParam(prefix + ".Symmetry", p => mvm.Symmetry, (p, v) => mvm.Symmetry = v);
            this.AddParam(prefix + ".Testvalue", p => mvm.Testvalue, (p, v) => mvm.Testvalue = v);
            this.AddParam(prefix + ".Testvalue_Enabled", p => mvm.Testvalue_Enabled, (p, v) => mvm.Testvalue_Enabled = v);
            this.AddParam(prefix + ".Testvaluesourceselect", p => mvm.Testvaluesourceselect, (p, v) => mvm.Testvaluesourceselect = v);
            this.AddParam(prefix + ".TestvalueToCurrentOut_Enabled", p => mvm.TestvalueToCurrentOut_Enabled, (p, v) => mvm.TestvalueToCurrentOut_Enabled = v);
            this.AddParam(prefix + ".Timeout", p => mvm.Timeout, (p, v) => mvm.Timeout = v);
            this.AddParam(prefix + ".Up_Tr_Thr_Limit", p => mvm.Up_Tr_Thr_Limit, (p, v) => mvm.Up_Tr_Thr_Limit = v);
        }

        /// <summary>
        /// The three selection setters use First on the available list, so a name with no match
        /// throws InvalidOperationException, and when two choices share a name the earlier one is
        /// taken.
        /// </summary>
        protected virtual void InitDigitalOutput(SpeedDigitalOutDataObject output,List<SpeedDigitalOutDataObject> lstOutputs, string prefix)
        {
            AddSelectionParam(prefix + ".SelectedCircuitMode", 
                p => output.SelectedCircuitMode.Name, 
                (p, v) => output.SelectedCircuitMode = output.AvailableCircuitMode.First(x => x.Name == v),
                p => output.AvailableCircuitMode.Select(x => x.Name).ToArray());

            // The shown text joins both names with " - ", for example "A - B"; the setter builds
            // the same text for each candidate and compares exactly, so a value must match that
            // format.
            AddSelectionParam(prefix + ".SelectedDataSource", 
                p => output.SelectedDataSource.Item1.Name +" - "+output.SelectedDataSource.Item2.Name, 
                (p, v) => output.SelectedDataSource = output.AvailableDataSources.First(x => x.Item1.Name+" - "+x.Item2.Name == v), 
                p => output.AvailableDataSources.Select(x => x.Item1.Name + " - " + x.Item2.Name).ToArray());

            AddSelectionParam(prefix + ".SelectedFunction", 
                p => output.SelectedFunction.Name, 
                (p, v) => output.SelectedFunction = output.AvailableFunctions.First(x => x.Name == v), 
                p => output.AvailableFunctions.Select(x => x.Name).ToArray());

            // LimitA, LimitB and Hysteresis map straight to the Inner properties of the output
            // object.
            this.AddParam(prefix + ".LimitA",
                p => output.InnerLimitA,
                (p, v) => output.InnerLimitA = v);

            this.AddParam(prefix + ".LimitB",
                p => output.InnerLimitB,
                (p, v) => output.InnerLimitB = v);

            this.AddParam(prefix + ".Hysteresis",
                p => output.InnerHysteresis,
                (p, v) => output.InnerHysteresis = v);

            // The output's position is looked up with IndexOf only when the value is set; if
            // output is not in lstOutputs this yields -1 and the list indexer in SetDoLEDs throws.
            this.AddParam(prefix + ".Led1",
                p => output.Led1,
                (p, v) => SetDoLEDs(lstOutputs, 1, lstOutputs.IndexOf(output), v));

            this.AddParam(prefix + ".Led2",
                p => output.Led2,
                (p, v) => SetDoLEDs(lstOutputs, 2, lstOutputs.IndexOf(output), v));
        }

        /// <summary>
        /// The base class registers the shared current output parameters first; this override only
        /// adds the source choice, exchanged by name.
        /// </summary>
        protected override void InitCurrentOutput(AnalogOutputViewModel avm, string prefix)
        {
            base.InitCurrentOutput(avm, prefix);

            AddSelectionParam(prefix + ".SelectedSource",
                p => avm.SelectedSource.Name,
                (p, v) => avm.SelectedSource = avm.AvailableSources.First(x => x.Name == v), 
                p => avm.AvailableSources.Select(x => x.Name).ToArray());
        }
        /// <summary>
        /// Builds the parameter set from wrappedProfile in a fixed order.
        /// </summary>
        protected override void InitParameter()
        {
            InitBasic(wrappedProfile.BasicSetting);
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            InitSensorInput(wrappedProfile.Input2, "Input 2");
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1");
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2");

            this.AddParam("Digital Output.LimitSuppression",
                p => p.DigitalOutPins.LimitSuppressionEnabled,
                (p, v) => p.DigitalOutPins.LimitSuppressionEnabled = v);

            // List positions 0 to 3 are labelled 01, 02, 04 and 05, so the list must hold at least
            // four outputs; setting an LED also reads position 4.
            InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[0], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 01");
            InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[1], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 02");
            InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[2], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 04");
            InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[3], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 05");
        }

        // setting function for DO LEDs according to designer logic
        protected void SetDoLEDs(List<SpeedDigitalOutDataObject> lst, int channelNumber, int outputPin, bool newValue)
        {

            // Switching an LED on for an output whose function is FunctionOff is refused with an
            // exception; switching one off is always let through.
            if (newValue && lst[outputPin].SelectedFunction is CommonProfileModule.Profile.Speed.Functions.FunctionOff)
            {
                throw new Exception("Function can not be mapped to Led" + channelNumber);
            }

            // Only channel numbers 1 and 2 are handled; any other number changes nothing.
            switch (channelNumber)
            {
                case 1:

                    if (newValue)
                    {
                        // Clearing every entry first makes the LED exclusive: with outputPin 2,
                        // only lst[2].Led1 ends up true.
                        lst.ForEach(x => x.Led1 = false); // the new one is exectly set 

                        lst[outputPin].Led1 = true;
                        // Position 4 always ends with Led1 false, so asking for outputPin 4 leaves
                        // no output holding the LED; lists with fewer than five entries throw
                        // here.
                        lst[4].Led1 = false;
                    }
                    else
                    {
                        // Turning the LED off touches only this output and leaves the others as
                        // they were.
                        lst[outputPin].Led1 = false; // reset the current one                     
                    }
                    break;
                case 2:
                    if (newValue)
                    {
                        // Same exclusive rule as channel 1, applied to Led2.
                        lst.ForEach(x => x.Led2 = false); // the new one is exectly set 

                        lst[outputPin].Led2 = true;
                        // As for Led1, position 4 can never keep Led2, and the list must hold at
                        // least five outputs.
                        lst[4].Led2 = false;
                    }
                    else
                    {
                        lst[outputPin].Led2 = false; // reset the current one     
                    }
                    break;
            }
        }


        /// <summary>
        /// Passes the anchored patterns "^Output$" and "^Measurement$" with true to
        /// SetCustomSettings on both current outputs and both measurements of the given profile.
        /// </summary>
        protected override void SetDefaults(P profile)
        {
            //all currentoutputs should be set to custom configuration
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);

            //all measurments should be set to custom configuration
            profile.Measurement1.SetCustomSettings("^Measurement$", true);
            profile.Measurement2.SetCustomSettings("^Measurement$", true);
        }

        
    }
}
