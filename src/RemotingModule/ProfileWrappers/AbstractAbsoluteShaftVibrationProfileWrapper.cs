/*
 * Exposes an absolute shaft vibration profile for remote access by registering named parameters,
 * each with a getter and setter, and for selections a list of allowed names. The getters and
 * setters act on the wrapped profile or on its sub-view-models. InitParameter registers the groups
 * in a fixed order: sensor inputs, digital inputs, digital outputs, measurement, current outputs,
 * then basic settings. The measurement and circuit-mode selections turn a name back into an object
 * with First, so a name that matches nothing throws InvalidOperationException. SetDefaults applies
 * custom settings to both current outputs and to the measurement section.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.Profile.Linearization;
using RemotingModule.ProfileWrappers.Abstracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RemotingModule.ProfileWrappers
{

    public class AbstractAbsoluteShaftVibrationProfileWrapper<P> : AbstractUMProfileWrapper<P> where P : AbstractAbsoluteShaftVibrationProfile
    {
        public AbstractAbsoluteShaftVibrationProfileWrapper(P profile) : base(profile)
		{
        }
		/// <summary>
		/// Registers both sensor inputs under the prefixes "Input 1" and "Input 2". The method is
		/// virtual, so a derived wrapper can replace this group.
		/// </summary>
		protected virtual void InitAnalogInputParameters()
		{
			InitSensorInput(wrappedProfile.Input1, "Input 1");
			InitSensorInput(wrappedProfile.Input2, "Input 2");
		}

		private void InitAnalogOutputParameters()
		{
			InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1");
			InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2");
		}

		protected virtual void InitBasicParameters()
		{
			InitBasic(wrappedProfile.BasicModel);
		}

		protected virtual void InitDigitalInputParameters()
		{
			InitDigitalInput(wrappedProfile.DigitalInPins);
		}
		/// <summary>
		/// The lambdas capture stvm and ignore their profile argument. Every read and write
		/// therefore goes to this one view model object, and names look like "Digital Output
		/// 01.Delay".
		/// </summary>
		private void InitCommonSimpleThresholdVM(SimpleThresholdDigitalOutputSubpartViewModel stvm, string prefix)
		{
			AddParam<bool>(prefix + ".LimitSuppressionEnabled", p => stvm.LimitSuppressionEnabled, (p, v) => stvm.LimitSuppressionEnabled = v);
			AddParam<float>(prefix + ".Delay", p => stvm.DelayTime, (p, v) => stvm.DelayTime = v);
			AddParam<float>(prefix + ".Hysteresis", p => stvm.Hysteresis, (p, v) => stvm.Hysteresis = v);
			AddParam<float>(prefix + ".MultiplierValue", p => stvm.MultiplierValue, (p, v) => stvm.MultiplierValue = v);
			AddParam<bool>(prefix + ".EnableLatching", p => stvm.EnableLatching, (p, v) => stvm.EnableLatching = v);
			AddParam<bool>(prefix + ".FunctionEnabled", p => stvm.FunctionEnabled, (p, v) => stvm.FunctionEnabled = v);
			AddParam<float>(prefix + ".AlertAlarmThreshold", p => stvm.AlertAlarmThreshold, (p, v) => stvm.AlertAlarmThreshold = v);
			AddParam<float>(prefix + ".DangerAlarmThreshold", p => stvm.DangerAlarmThreshold, (p, v) => stvm.DangerAlarmThreshold = v);
		}
		private void InitDigitalOutput(DigitalOutputViewModel dvm, string prefix)
		{
			// The getter reports the current mode's Name, and the option list is built from
			// AvailableCircuitMode. The setter takes the first available mode whose Name equals
			// the incoming string.
			AddSelectionParam(prefix + ".SelectedCircuitMode", p => dvm.SelectedCircuitMode.Name, (p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v), p => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());
			// The threshold settings share the circuit mode's prefix, so all of one output's
			// parameters sit under one name.
			InitCommonSimpleThresholdVM(dvm.getSimpleThresholdViewModel(), prefix);
		}

		protected virtual void InitDigitalOutputsParameters()
		{
			InitDigitalOutput(wrappedProfile.DigitalOut1, "Digital Output 01");
			InitDigitalOutput(wrappedProfile.DigitalOut2, "Digital Output 02");
		}
		private void InitMeasurementParameters()
		{
			// Unlike the output registrations, these lambdas read through p, the profile passed in
			// at call time. Key sources are matched by DisplayName, and an unknown name throws.
			AddSelectionParam("Measurement.SelectedKeySource", p => p.Measurement.SelectedKeySource.DisplayName, (p, v) => p.Measurement.SelectedKeySource = p.Measurement.KeySources.First(x => x.DisplayName == v), p => p.Measurement.KeySources.Select(x => x.DisplayName).ToArray());
			AddParam<string>("Measurement.PointId", p => p.Measurement.PointId, (p, v) => p.Measurement.PointId = v);
			AddParam<double>("Measurement.MeasuringRange", p => p.Measurement.MeasuringRange, (p, v) => p.Measurement.MeasuringRange = v);
			AddParam<double>("Measurement.NominalSpeed", p => p.Measurement.NominalSpeed, (p, v) => p.Measurement.NominalSpeed = v);
			AddParam<double>("Measurement.SubSpeed", p => p.Measurement.Subspeed, (p, v) => p.Measurement.Subspeed = v);
			AddParam<double>("Measurement.OverSpeed", p => p.Measurement.OverSpeed, (p, v) => p.Measurement.OverSpeed = v);
			AddParam<double>("Measurement.SpeedTolerance", p => p.Measurement.SpeedTolerance, (p, v) => p.Measurement.SpeedTolerance = v);
			// The incoming value has to be a short: SetParameter rejects any other type, an int
			// included.
			AddParam<short>("Measurement.RotationsPerCycleStationary", p => p.Measurement.RotationsPerCycleStationary, (p, v) => p.Measurement.RotationsPerCycleStationary = v);
			AddParam<short>("Measurement.RotationsPerCycleInstationary", p => p.Measurement.RotationsPerCycleInstationary, (p, v) => p.Measurement.RotationsPerCycleInstationary = v);
			AddParam<double>("Measurement.Sensor1Damping", p => p.Measurement.Sensor1Damping, (p, v) => p.Measurement.Sensor1Damping = v);
			AddParam<double>("Measurement.Sensor1CutoffFrequency", p => p.Measurement.Sensor1CutoffFrequency, (p, v) => p.Measurement.Sensor1CutoffFrequency = v);
		}
		/// <summary>
		/// Each group adds its own name prefix, so the order changes only the registration
		/// sequence, not the names.
		/// </summary>
		protected override void InitParameter()
		{
			InitAnalogInputParameters();
			InitDigitalInputParameters();
			InitDigitalOutputsParameters();
			InitMeasurementParameters();
			InitAnalogOutputParameters();
			InitBasicParameters();
		}
        /// <summary>
        /// The name "1/2" stands for the order stored with Value -1. Any other name is parsed with
        /// Convert.ToSingle in the current culture and must match exactly; for example, "2" selects
        /// the order with Value 2.
        /// </summary>
        private Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            if (name.Equals("1/2"))
                return analysis.Orders.First(x => x.Value == -1);
            return analysis.Orders.First(x => x.Value == Convert.ToSingle(name));
        }
        private string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            List<string> result = new List<string>();
            foreach (var order in analysis.Orders)
            {
                // This is the reverse of the mapping in GetOrder: the stored -1 is listed as
                // "1/2".
                if ((int)order.Value == -1)
                {
                    result.Add("1/2");
                    continue;
                }
                result.Add(order.Value.ToString());
            }
            return result.ToArray();
        }
        /// <summary>
        /// An index past the end yields an empty string instead of an exception.
        /// </summary>
        private string GetLinearizationPoint(LinearizationViewModel lin, byte idx)
        {
            if (idx < lin.Points.Count)
                return lin.Points[idx].ValuePair;
            return "";
        }
        /// <summary>
        /// The value format is "voltage;position", split at the first ';' and trimmed, so "2.5; 10"
        /// gives Voltage 2.5 and PositionInMm 10. Input without ';' is ignored.
        /// </summary>
        private void SetLinearizationPoint(LinearizationViewModel lin, byte idx, string value)
        {
            if (value.Contains(";"))
            {
                var point = new LinearizationPoint();
                point.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
                point.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
                // The point already at idx is removed through the view model's command, so the new
                // point takes its slot instead of shifting it.
                if (idx < lin.Points.Count)
                    lin.RemovePointCmd.Execute(lin.Points[idx]);
                point.LineNumber = (byte) (idx + 1);
                lin.Points.Insert(idx, point);
                lin.DoLineNumbering();
            }
        }

        /// <summary>
        /// Only the two current outputs and the measurement section receive defaults here. Each
        /// gets an anchored pattern and the flag true.
        /// </summary>
        protected override void SetDefaults(P profile)
        {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.Measurement.SetCustomSettings("^Measurement$", true);
        }
    }
}
