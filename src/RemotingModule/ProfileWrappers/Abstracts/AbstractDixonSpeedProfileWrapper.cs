/*
 * Publishes the settings of a speed-monitor profile as named, readable and writable parameters,
 * each registered through AddParam or AddSelectionParam with a getter, a setter and, for
 * selections, a function returning the allowed choices. InitParameter drives registration in a
 * fixed order: basic settings, both sensor inputs, digital inputs, both measurements, both current
 * outputs, the limit-suppression flag, four digital outputs and finally the subclass's delta-RPM
 * parameters. Selection parameters turn view-model objects into display strings and find the
 * object again by matching that string. The LED setters go through SetDoLEDs, so that switching an
 * LED on for one output also clears it on the others.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile.Speed.Functions;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.Speed;
using System.Collections.Generic;
using System.Linq;

namespace RemotingModule.ProfileWrappers.Abstracts
{
  /// <summary>
  /// Base for speed-profile wrappers whose profile type derives from AbstractMonitorSpeedProfile; a
  /// subclass must supply InitDeltaRPM and may override the virtual Init methods to add or change
  /// entries.
  /// </summary>
  public abstract class AbstractDixonSpeedProfileWrapper<P> : AbstractDixonUMProfileWrapper<P> where P : AbstractMonitorSpeedProfile
  {
    /// <summary>
    /// The Dixon variant gets one bypass entry per channel and the plain variant gets a single one;
    /// both bypass choice lists come from MonitorFunctionListInclusivModbus, while every other
    /// input uses MonitorFunctionList.
    /// </summary>
    protected virtual void InitDigitalInput(SpeedDigitalInViewModel dvm)
    {
      if (dvm is DixonSpeedDigitalInViewModel dixonSpeed)
      {
        AddSelectionParam("Digital Inputs.BypassCh1",
          p => GetMonitorFunctionState(dixonSpeed.ExternBlockingFctCh1),
          (p, v) => SetMonitorFunctionState(dixonSpeed.ExternBlockingFctCh1, v),
          p => MonitorFunctionListInclusivModbus());

        AddSelectionParam("Digital Inputs.BypassCh2",
          p => GetMonitorFunctionState(dixonSpeed.ExternBlockingFctCh2),
          (p, v) => SetMonitorFunctionState(dixonSpeed.ExternBlockingFctCh2, v),
          p => MonitorFunctionListInclusivModbus());
      }
      else
      {
        AddSelectionParam("Digital Inputs.Bypass",
          p => GetMonitorFunctionState(dvm.Bypass),
          (p, v) => SetMonitorFunctionState(dvm.Bypass, v),
          p => MonitorFunctionListInclusivModbus());
      }

      AddSelectionParam("Digital Inputs.Identify",
        p => GetMonitorFunctionState(dvm.Identify),
        (p, v) => SetMonitorFunctionState(dvm.Identify, v),
        p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset latch out 01",
          p => GetMonitorFunctionState(dvm.ResetLatchOut1),
          (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut1, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset latch out 02",
          p => GetMonitorFunctionState(dvm.ResetLatchOut2),
          (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut2, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset latch out 04",
          p => GetMonitorFunctionState(dvm.ResetLatchOut4),
          (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut4, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset latch out 05",
          p => GetMonitorFunctionState(dvm.ResetLatchOut5),
          (p, v) => SetMonitorFunctionState(dvm.ResetLatchOut5, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset min max measurement 1",
          p => GetMonitorFunctionState(dvm.ResetMaxSpeed1),
          (p, v) => SetMonitorFunctionState(dvm.ResetMaxSpeed1, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset min max measurement 2",
          p => GetMonitorFunctionState(dvm.ResetMaxSpeed2),
          (p, v) => SetMonitorFunctionState(dvm.ResetMaxSpeed2, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Reset rotation direction",
          p => GetMonitorFunctionState(dvm.ResetRotationalDirection),
          (p, v) => SetMonitorFunctionState(dvm.ResetRotationalDirection, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Activate test value 1",
          p => GetMonitorFunctionState(dvm.TestValue1Active),
          (p, v) => SetMonitorFunctionState(dvm.TestValue1Active, v),
          p => MonitorFunctionList());

      AddSelectionParam("Digital Inputs.Activate test value 2",
          p => GetMonitorFunctionState(dvm.TestValue2Active),
          (p, v) => SetMonitorFunctionState(dvm.TestValue2Active, v),
          p => MonitorFunctionList());

      // Unlike the other entries, this one reaches the pins through the profile argument p on each
      // access instead of the captured dvm.
      AddSelectionParam("Digital Inputs.Event trigger",
          p => GetMonitorFunctionState(p.DigitalInPins.EventTrigger),
          (p, v) => SetMonitorFunctionState(p.DigitalInPins.EventTrigger, v),
          p => MonitorFunctionList());
    }

    /// <summary>
    /// The closures capture drvm, so each read and write goes straight to that view model under
    /// names such as "&lt;prefix&gt;.PosDelta".
    /// </summary>
    protected void InitDeltaRPM(DeltaRPMViewModel drvm, string prefix)
    {
      AddParam(prefix + ".MaxTriggerRange", p => drvm.MaxTriggerRange, (p, v) => drvm.MaxTriggerRange = v);
      AddParam(prefix + ".MinTriggerRange", p => drvm.MinTriggerRange, (p, v) => drvm.MinTriggerRange = v);
      AddParam(prefix + ".PosDelta", p => drvm.PosDelta, (p, v) => drvm.PosDelta = v);
      AddParam(prefix + ".NegDelta", p => drvm.NegDelta, (p, v) => drvm.NegDelta = v);
    }

    /// <summary>
    /// Most entries map one to one onto a view-model property of the same name;
    /// AdvancedSynchronization and ChannelActive are the exceptions.
    /// </summary>
    protected virtual void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
    {
      AddParam(prefix + ".Accdampingtime", p => mvm.Accdampingtime, (p, v) => mvm.Accdampingtime = v);
      AddParam(prefix + ".Averaging", p => mvm.Averaging, (p, v) => mvm.Averaging = v);
      // The entry is exposed as the inverse of ChannelOff: with ChannelOff true it reads false,
      // and writing true stores ChannelOff = false.
      AddParam(prefix + ".ChannelActive",
        p => !mvm.ChannelOff,
        (p, v) => mvm.ChannelOff = !v);
      AddParam(prefix + ".Gap_Thr_Limit", p => mvm.Gap_Thr_Limit, (p, v) => mvm.Gap_Thr_Limit = v);
      AddParam(prefix + ".Glitchsuppression", p => mvm.Glitchsuppression, (p, v) => mvm.Glitchsuppression = v);
      AddParam(prefix + ".Inputedge", p => mvm.Inputedge, (p, v) => mvm.Inputedge = v);
      AddParam(prefix + ".Inputmode", p => mvm.Inputmode, (p, v) => mvm.Inputmode = v);
      AddParam(prefix + ".Lo_Tr_Thr_Limit", p => mvm.Lo_Tr_Thr_Limit, (p, v) => mvm.Lo_Tr_Thr_Limit = v);
      AddParam(prefix + ".Maximumspeed", p => mvm.Maximumspeed, (p, v) => mvm.Maximumspeed = v);
      AddParam(prefix + ".Measuremode", p => mvm.Measuremode, (p, v) => mvm.Measuremode = v);
      AddParam(prefix + ".Numberofteeth", p => mvm.Numberofteeth, (p, v) => mvm.Numberofteeth = v);
      AddParam(prefix + ".Offstracking", p => mvm.Offstracking, (p, v) => mvm.Offstracking = v);
      AddParam(prefix + ".Prefrotdirection", p => mvm.Prefrotdirection, (p, v) => mvm.Prefrotdirection = v);
      AddParam(prefix + ".Pulseoutactiv", p => mvm.Pulseoutactiv, (p, v) => mvm.Pulseoutactiv = v);
      AddParam(prefix + ".AdvancedSynchronization", p => mvm.ActivateAdvancedSynchronization, (p, v) => mvm.ActivateAdvancedSynchronization = v);
      AddParam(prefix + ".Pulseoutfunction", p => mvm.Pulseoutfunction, (p, v) => mvm.Pulseoutfunction = v);
      AddParam(prefix + ".Pulseoutinvers", p => mvm.Pulseoutinvers, (p, v) => mvm.Pulseoutinvers = v);
      AddParam(prefix + ".Resrotdirection", p => mvm.Resrotdirection, (p, v) => mvm.Resrotdirection = v);
      AddParam(prefix + ".Standstilltime", p => mvm.Standstilltime, (p, v) => mvm.Standstilltime = v);
      AddParam(prefix + ".Symmetry", p => mvm.Symmetry, (p, v) => mvm.Symmetry = v);
      AddParam(prefix + ".Testvalue", p => mvm.Testvalue, (p, v) => mvm.Testvalue = v);
      AddParam(prefix + ".Testvalue_Enabled", p => mvm.Testvalue_Enabled, (p, v) => mvm.Testvalue_Enabled = v);
      AddParam(prefix + ".Testvaluesourceselect", p => mvm.Testvaluesourceselect, (p, v) => mvm.Testvaluesourceselect = v);
      AddParam(prefix + ".TestvalueToCurrentOut_Enabled", p => mvm.TestvalueToCurrentOut_Enabled, (p, v) => mvm.TestvalueToCurrentOut_Enabled = v);
      AddParam(prefix + ".Timeout", p => mvm.Timeout, (p, v) => mvm.Timeout = v);
      AddParam(prefix + ".Up_Tr_Thr_Limit", p => mvm.Up_Tr_Thr_Limit, (p, v) => mvm.Up_Tr_Thr_Limit = v);
    }

    /// <summary>
    /// Each selection setter looks up the object whose display string equals v with First, so a
    /// string not in the choice list throws InvalidOperationException, and if two entries share a
    /// string the first one wins.
    /// </summary>
    protected virtual void InitDigitalOutput(SpeedDigitalOutDataObject output, List<SpeedDigitalOutDataObject> lstOutputs, string prefix, int outputIndex)
    {
      AddSelectionParam(prefix + ".SelectedCircuitMode",
        p => output.SelectedCircuitMode.Name,
        (p, v) => output.SelectedCircuitMode = output.AvailableCircuitMode.First(x => x.Name == v),
        p => output.AvailableCircuitMode.Select(x => x.Name).ToArray());
      // A data source is shown as "Item1.Name - Item2.Name", for example "A - B", and the setter
      // rebuilds the same string for each candidate before comparing.
      AddSelectionParam(prefix + ".SelectedDataSource",
       p => output.SelectedDataSource.Item1.Name + " - " + output.SelectedDataSource.Item2.Name,
       (p, v) => output.SelectedDataSource = output.AvailableDataSources.First(x => x.Item1.Name + " - " + x.Item2.Name == v),
        p => output.AvailableDataSources.Select(x => x.Item1.Name + " - " + x.Item2.Name).ToArray());

      AddSelectionParam(prefix + ".SelectedFunction",
          p => output.SelectedFunction.Description,
          (p, v) => output.SelectedFunction = output.AvailableFunctions.First(x => x.Description == v),
          p => output.AvailableFunctions.Select(x => x.Description).ToArray());

      // The public names LimitA, LimitB and Hysteresis map onto the Inner* properties of the
      // output.
      AddParam(prefix + ".LimitA", p => output.InnerLimitA, (p, v) => output.InnerLimitA = v);
      AddParam(prefix + ".LimitB", p => output.InnerLimitB, (p, v) => output.InnerLimitB = v);
      AddParam(prefix + ".Hysteresis", p => output.InnerHysteresis, (p, v) => output.InnerHysteresis = v);

      // The getter reads only this output, but the setter gets the whole list and the index,
      // because switching an LED on has to change the other outputs too.
      AddParam(prefix + ".Led1", p => output.Led1, (p, v) => SetDoLEDs(lstOutputs, 1, outputIndex, v));
      AddParam(prefix + ".Led2", p => output.Led2, (p, v) => SetDoLEDs(lstOutputs, 2, outputIndex, v));
    }

    /// <summary>
    /// The base registration runs first, then the source selection is added under the same prefix.
    /// </summary>
    protected override void InitCurrentOutput(AnalogOutputViewModel avm, string prefix, bool withEvaluation = false)
    {
      base.InitCurrentOutput(avm, prefix, withEvaluation);

      AddSelectionParam(prefix + ".SelectedSource",
        p => avm.SelectedSource.Name,
        (p, v) => avm.SelectedSource = avm.AvailableSources.First(x => x.Name == v),
        p => avm.AvailableSources.Select(x => x.Name).ToArray());
    }

    /// <summary>
    /// The labels here become the prefixes of every parameter name, so changing one renames all the
    /// parameters under it.
    /// </summary>
    protected override void InitParameter()
    {
      InitBasic(wrappedProfile.BasicSetting);
      InitSensorInput(wrappedProfile.Input1, "Input 1");
      InitSensorInput(wrappedProfile.Input2, "Input 2");

      InitDigitalInput(wrappedProfile.DigitalInPins);

      InitMeasurement(wrappedProfile.Measurement1, "Measurement 1");
      InitMeasurement(wrappedProfile.Measurement2, "Measurement 2");

      InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1");
      InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2");

      AddParam("Digital Output.LimitSuppression",
        p => p.DigitalOutPins.LimitSuppressionEnabled,
        (p, v) => p.DigitalOutPins.LimitSuppressionEnabled = v);

      // Only Outputs[0], [1], [3] and [4] are registered, labelled 01, 02, 04 and 05 to match the
      // reset-latch inputs; the list therefore needs at least five entries, or the indexing
      // throws.
      InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[0], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 01", 0);
      InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[1], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 02", 1);
      InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[3], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 04", 3);
      InitDigitalOutput(wrappedProfile.DigitalOutPins.Outputs[4], wrappedProfile.DigitalOutPins.Outputs, "Digital Output 05", 4);

      // Called last, so the subclass's delta-RPM parameters come after all the common ones.
      InitDeltaRPM();
    }

    /// <summary>
    /// Subclasses register their delta-RPM parameters here, for example with the InitDeltaRPM
    /// helper above.
    /// </summary>
    protected abstract void InitDeltaRPM();

    /// <summary>
    /// Switching an LED on is refused with an exception when the output's function is FunctionOff;
    /// switching it off is always allowed. A ledNumber other than 1 or 2 changes nothing once that
    /// check has passed.
    /// </summary>
    protected void SetDoLEDs(List<SpeedDigitalOutDataObject> lst, int ledNumber, int outputIndex, bool newValue)
    {
      if (newValue && lst[outputIndex].SelectedFunction is FunctionOff)
        throw new System.Exception("Function can not be mapped to Led" + ledNumber);

      switch (ledNumber)
      {
        case 1:

          // Switching on clears the LED on every output, sets it on the target, then forces the
          // last list entry off; for example Led1 on index 1 of five outputs leaves only index 1
          // lit.
          if (newValue)
          {
            lst.ForEach(x => { x.Led1 = false; });
            lst[outputIndex].Led1 = true;
            lst.Last().Led1 = false;
          }
          else
          {
            // Switching off touches only the target output and leaves the others as they are.
            lst[outputIndex].Led1 = false;
          }

          break;

        case 2:

          // Same pattern as the Led1 case, applied to Led2.
          if (newValue)
          {
            lst.ForEach(x => { x.Led2 = false; });
            lst[outputIndex].Led2 = true;
            lst.Last().Led2 = false;
          }
          else
          {
            lst[outputIndex].Led2 = false;
          }

          break;
      }
    }

    /// <summary>
    /// Passes the profile to the base constructor; the Init methods then reach it through
    /// wrappedProfile.
    /// </summary>
    public AbstractDixonSpeedProfileWrapper(P profile) : base(profile)
    {
    }

    /// <summary>
    /// Both current outputs get the same custom settings, and so do both measurements, each call
    /// passing an anchored pattern and true.
    /// </summary>
    protected override void SetDefaults(P profile)
    {
      profile.CurrentOut1.SetCustomSettings("^Output$", true);
      profile.CurrentOut2.SetCustomSettings("^Output$", true);

      profile.Measurement1.SetCustomSettings("^Measurement$", true);
      profile.Measurement2.SetCustomSettings("^Measurement$", true);
    }
  }
}
