/*
 * Exposes a Zalmevan2 absolute shaft vibration profile as named parameters, each a getter/setter
 * pair (and, for selections, a list of allowed strings) registered through the base wrapper's
 * AddParam, AddSelectionParam, ReplaceParam and RemoveParam. The two overrides extend the base
 * set: digital inputs gain per-channel bypass, operating-mode and event-trigger entries, and each
 * digital output gains a circuit mode plus its multi-threshold settings. Operating-mode flags are
 * turned into strings such as "DIn 1 & DIn 3" and back, and OperatingModeList supplies the choices
 * for that selection. Output parameters are bound to view model objects captured at registration
 * time, not looked up again on each access.
 */
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.ProfileZalmevan2;
using CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration;
using CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace RemotingModule.ProfileWrappers
{
	/// <summary>
	/// Provides a wrapper for Zalmevan2 absolute shaft vibration profiles.
	/// </summary>
	public class Zalmevan2AbsoluteShaftVibrationProfileWrapper : AbstractAbsoluteShaftVibrationProfileWrapper<Zalmevan2AbsoluteShaftVibrationProfile>
	{
		/// <summary>
		/// Initializes a new instance of the Zalmevan2AbsoluteShaftVibrationProfileWrapper class.
		/// </summary>
		/// <param name="profile">The wrapped profile.</param>
		public Zalmevan2AbsoluteShaftVibrationProfileWrapper(Zalmevan2AbsoluteShaftVibrationProfile profile)
			: base(profile)
		{
		}

		/// <summary>
		/// Initialize the digital input parameters.
		/// </summary>
		protected override void InitDigitalInputParameters()
		{
			// The base call must run first: it registers the generic "Digital Inputs.Bypass" entry
			// that is removed next and replaced by one bypass entry per channel.
			base.InitDigitalInputParameters();

			RemoveParam("Digital Inputs.Bypass");
			AddSelectionParam(
				"Digital Inputs.Bypass 01",
				p => GetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh1),
				(p, v) => SetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh1, v),
				p => MonitorFunctionList());
			AddSelectionParam(
				"Digital Inputs.Bypass 02",
				p => GetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh2),
				(p, v) => SetMonitorFunctionState(p.DigitalInPins.ExternBlockingFctCh2, v),
				p => MonitorFunctionList());
			// DigitalInPins is cast to Zalmevan2DigitalInViewModel on every get, set and list
			// call, so a pins object of another type throws InvalidCastException only when this
			// parameter is used, not when it is registered.
			AddSelectionParam(
				"Digital Inputs.OperatingMode",
				p => GetOperatingModeState(((Zalmevan2DigitalInViewModel)p.DigitalInPins).OperationModeFct),
				(p, v) => SetOperatingModeState(((Zalmevan2DigitalInViewModel)p.DigitalInPins).OperationModeFct, v),
				p => OperatingModeList((Zalmevan2DigitalInViewModel)p.DigitalInPins));
			// Event trigger entries are plain booleans, one per digital input 1 to 5, each read
			// and written directly on EventTrigger.
			AddParam(
				"Digital Inputs.EventTrigger.DIn 1",
				p => p.DigitalInPins.EventTrigger.UseDin1,
				(p, v) => p.DigitalInPins.EventTrigger.UseDin1 = v);
			AddParam(
				"Digital Inputs.EventTrigger.DIn 2",
				p => p.DigitalInPins.EventTrigger.UseDin2,
				(p, v) => p.DigitalInPins.EventTrigger.UseDin2 = v);
			AddParam(
				"Digital Inputs.EventTrigger.DIn 3",
				p => p.DigitalInPins.EventTrigger.UseDin3,
				(p, v) => p.DigitalInPins.EventTrigger.UseDin3 = v);
			AddParam(
				"Digital Inputs.EventTrigger.DIn 4",
				p => p.DigitalInPins.EventTrigger.UseDin4,
				(p, v) => p.DigitalInPins.EventTrigger.UseDin4 = v);
			AddParam(
				"Digital Inputs.EventTrigger.DIn 5",
				p => p.DigitalInPins.EventTrigger.UseDin5,
				(p, v) => p.DigitalInPins.EventTrigger.UseDin5 = v);
		}

		/// <summary>
		/// Get string representation of an operating mode function property.
		/// </summary>
		/// <param name="mfp">The operating mode function property.</param>
		/// <returns>The default function property as string.</returns>
		protected string GetOperatingModeState(Zalmevan2OperationModeFunctionProperty mfp)
		{
			// The string is built with spaces around each name so that adjacent names meet on a
			// double space, which the Replace below turns into " & ". For example, UseDin1 and
			// UseDin3 give "DIn 1  DIn 3 ", then "DIn 1 & DIn 3 ", then "DIn 1 & DIn 3" after
			// Trim. UseDin2 alone gives " DIn 2 ", trimmed to "DIn 2".
			string str = "";
			if (mfp.UseDin1) str += "DIn 1 ";
			if (mfp.UseDin2) str += " DIn 2 ";
			if (mfp.UseDin3) str += " DIn 3 ";
			if (mfp.UseDin4) str += " DIn 4 ";
			if (mfp.UseDin5) str += " DIn 5 ";
			// UseOff overrides every input flag, so the result is "Unused" whatever else is set.
			// With no flag set the result is an empty string.
			if (mfp.UseOff) str = "Unused";
			return str.Replace("  ", " & ").Trim();
		}

		/// <summary>
		/// Set string representation of an operating mode function property.
		/// </summary>
		/// <param name="mfp">The operating mode function property.</param>
		/// <param name="value">The string representation to apply.</param>
		protected void SetOperatingModeState(Zalmevan2OperationModeFunctionProperty mfp, string value)
		{
			// Every flag is cleared first, so a value that matches nothing leaves all six flags
			// false instead of keeping earlier ones.
			mfp.UseDin1 = false;
			mfp.UseDin2 = false;
			mfp.UseDin3 = false;
			mfp.UseDin4 = false;
			mfp.UseDin5 = false;
			mfp.UseOff = false;
			// Matching is by substring, so "DIn 2 & DIn 4" sets exactly UseDin2 and UseDin4. The
			// format from GetOperatingModeState therefore round-trips.
			if (value.Contains("DIn 1")) mfp.UseDin1 = true;
			if (value.Contains("DIn 2")) mfp.UseDin2 = true;
			if (value.Contains("DIn 3")) mfp.UseDin3 = true;
			if (value.Contains("DIn 4")) mfp.UseDin4 = true;
			if (value.Contains("DIn 5")) mfp.UseDin5 = true;
			// Only an exact "Unused" sets UseOff; a string that merely contains it does not.
			if (value == "Unused") mfp.UseOff = true;
		}

		/// <summary>
		/// Get a default available function list.
		/// </summary>
		/// <param name="vm">The Zalmevan2DigitalInViewModel instance.</param>
		/// <returns>The function list.</returns>
		protected string[] OperatingModeList(Zalmevan2DigitalInViewModel vm)
		{
			// The list opens with "Unused", then each single input followed by its pairs with
			// higher-numbered inputs. For example: "DIn 1", "DIn 1 & DIn 2" … "DIn 1 & DIn 5",
			// "DIn 2", "DIn 2 & DIn 3" and so on. That makes 1 + 5 + 10 = 16 entries. The names
			// match the spelling GetOperatingModeState produces for zero, one or two flags.
			List<string> functionValues = new List<string>();
			functionValues.Add("Unused");
			for (int i = 1; i < 6; i++)
			{
				functionValues.Add("DIn " + i);
				for (int ii = i + 1; ii < 6; ii++)
				{
					functionValues.Add("DIn " + i + " & DIn " + ii);
				}
			}
			return functionValues.ToArray();
		}

		private IOperatingMode GetOperationModeSettings(MultiThresholdDigitalOutputSubpartViewModel mtvm, byte idx)
		{
			// An index inside OperatingModes returns the stored mode. Otherwise a new
			// OperatingMode is built from the index and the view model, and this happens on each
			// call.
			if (mtvm.OperatingModes.Count > idx)
			{
				return mtvm.OperatingModes[idx];
			}

			return new OperatingMode(idx, mtvm);
		}

		private void InitMultiThresholdVM(MultiThresholdDigitalOutputSubpartViewModel mtvm, string prefix)
		{
			// Every getter and setter here reads the captured mtvm and ignores p, so these entries
			// stay bound to the view model passed in at registration.
			ReplaceParam(
				prefix + ".LimitSuppressionEnabled",
				p => mtvm.LimitSuppressionEnabled,
				(p, v) => mtvm.LimitSuppressionEnabled = v);
			ReplaceParam(
				prefix + ".Delay",
				p => mtvm.DelayTime,
				(p, v) => mtvm.DelayTime = v);
			ReplaceParam(
				prefix + ".AlertAlarmThreshold",
				p => mtvm.AlertAlarmThreshold,
				(p, v) => mtvm.AlertAlarmThreshold = v);
			ReplaceParam(
				prefix + ".DangerAlarmThreshold",
				p => mtvm.DangerAlarmThreshold,
				(p, v) => mtvm.DangerAlarmThreshold = v);
			ReplaceParam(
				prefix + ".Hysteresis",
				p => mtvm.Hysteresis,
				(p, v) => mtvm.Hysteresis = v);
			ReplaceParam(
				prefix + ".MultiplierValue",
				p => mtvm.MultiplierValue,
				(p, v) => mtvm.MultiplierValue = v);
			ReplaceParam(
				prefix + ".EnableLatching",
				p => mtvm.EnableLatching,
				(p, v) => mtvm.EnableLatching = v);
			ReplaceParam(
				prefix + ".FunctionEnabled",
				p => mtvm.FunctionEnabled,
				(p, v) => mtvm.FunctionEnabled = v);
			// Each of the four operation modes gets four entries named "Operation Mode N", mapped
			// to index N - 1. Every access goes through GetOperationModeSettings, so a mode beyond
			// the list's count is reached through a newly built OperatingMode.
			AddParam(
				prefix + ".Operation Mode 1.AlertAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 0).AlertAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 1.DangerAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 0).DangerAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 1.Hysteresis",
				p => GetOperationModeSettings(mtvm, 0).Hysteresis,
				(p, v) => GetOperationModeSettings(mtvm, 0).Hysteresis = v);
			AddParam(
				prefix + ".Operation Mode 1.Name",
				p => GetOperationModeSettings(mtvm, 0).OperationModeName,
				(p, v) => GetOperationModeSettings(mtvm, 0).OperationModeName = v);
			AddParam(
				prefix + ".Operation Mode 2.AlertAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 1).AlertAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 2.DangerAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 1).DangerAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 2.Hysteresis",
				p => GetOperationModeSettings(mtvm, 1).Hysteresis,
				(p, v) => GetOperationModeSettings(mtvm, 1).Hysteresis = v);
			AddParam(
				prefix + ".Operation Mode 2.Name",
				p => GetOperationModeSettings(mtvm, 1).OperationModeName,
				(p, v) => GetOperationModeSettings(mtvm, 1).OperationModeName = v);
			AddParam(
				prefix + ".Operation Mode 3.AlertAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 2).AlertAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 3.DangerAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 2).DangerAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 3.Hysteresis",
				p => GetOperationModeSettings(mtvm, 2).Hysteresis,
				(p, v) => GetOperationModeSettings(mtvm, 2).Hysteresis = v);
			AddParam(
				prefix + ".Operation Mode 3.Name",
				p => GetOperationModeSettings(mtvm, 2).OperationModeName,
				(p, v) => GetOperationModeSettings(mtvm, 2).OperationModeName = v);
			AddParam(
				prefix + ".Operation Mode 4.AlertAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 3).AlertAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 4.DangerAlarmThreshold",
				p => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold,
				(p, v) => GetOperationModeSettings(mtvm, 3).DangerAlarmThreshold = v);
			AddParam(
				prefix + ".Operation Mode 4.Hysteresis",
				p => GetOperationModeSettings(mtvm, 3).Hysteresis,
				(p, v) => GetOperationModeSettings(mtvm, 3).Hysteresis = v);
			AddParam(
				prefix + ".Operation Mode 4.Name",
				p => GetOperationModeSettings(mtvm, 3).OperationModeName,
				(p, v) => GetOperationModeSettings(mtvm, 3).OperationModeName = v);
		}

		private void InitDigitalOutput(Zalmevan2DigitalOutputViewModel dvm, string prefix)
		{
			// The circuit mode is exposed by Name. The setter picks the first available mode with
			// that name and throws InvalidOperationException from First if none matches.
			AddSelectionParam(
				prefix + ".SelectedCircuitMode",
				p => dvm.SelectedCircuitMode.Name,
				(p, v) => dvm.SelectedCircuitMode = dvm.AvailableCircuitMode.First(x => x.Name == v),
				p => dvm.AvailableCircuitMode.Select(x => x.Name).ToArray());

			// The multi-threshold entries share the same prefix as the circuit mode, for example
			// "Digital Output 01.Delay".
			InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), prefix);
		}

		/// <summary>
		/// Initialize the digital output parameters.
		/// </summary>
		protected override void InitDigitalOutputsParameters()
		{
			// The cast throws if the output is not a Zalmevan2DigitalOutputViewModel.
			InitDigitalOutput((Zalmevan2DigitalOutputViewModel)wrappedProfile.DigitalOut1, "Digital Output 01");
			// The second output is registered the same way under its own prefix, so the two
			// outputs' parameter names differ only in the prefix.
			InitDigitalOutput((Zalmevan2DigitalOutputViewModel)wrappedProfile.DigitalOut2, "Digital Output 02");
		}

		/// <summary>
		/// Initialize the measurement parameters.
		/// </summary>
		private void InitMeasurementParameters()
		{
			// The key source is selected by DisplayName. The setter takes the first source whose
			// name matches and throws InvalidOperationException if none does.
			AddSelectionParam(
				"Measurement.SelectedKeySource",
				p => p.Measurement.SelectedKeySource.DisplayName,
				(p, v) => p.Measurement.SelectedKeySource = p.Measurement.KeySources.First(x => x.DisplayName == v),
				p => p.Measurement.KeySources.Select(x => x.DisplayName).ToArray()
				);
			// The remaining measurement values are plain pass-through entries on p.Measurement.
			// The parameter name "SubSpeed" maps to the property Subspeed.
			AddParam("Measurement.PointId", p => p.Measurement.PointId, (p, v) => p.Measurement.PointId = v);
			AddParam("Measurement.MeasuringRange", p => p.Measurement.MeasuringRange, (p, v) => p.Measurement.MeasuringRange = v);
			AddParam("Measurement.NominalSpeed", p => p.Measurement.NominalSpeed, (p, v) => p.Measurement.NominalSpeed = v);
			AddParam("Measurement.SubSpeed", p => p.Measurement.Subspeed, (p, v) => p.Measurement.Subspeed = v);
			AddParam("Measurement.OverSpeed", p => p.Measurement.OverSpeed, (p, v) => p.Measurement.OverSpeed = v);
			AddParam("Measurement.SpeedTolerance", p => p.Measurement.SpeedTolerance, (p, v) => p.Measurement.SpeedTolerance = v);
			// Rotations per cycle are kept separately for stationary and instationary operation,
			// each as its own entry.
			AddParam("Measurement.RotationsPerCycleStationary", p => p.Measurement.RotationsPerCycleStationary, (p, v) => p.Measurement.RotationsPerCycleStationary = v);
			AddParam("Measurement.RotationsPerCycleInstationary", p => p.Measurement.RotationsPerCycleInstationary, (p, v) => p.Measurement.RotationsPerCycleInstationary = v);
			// Damping and cutoff frequency are exposed for sensor 1 only.
			AddParam("Measurement.Sensor1Damping", p => p.Measurement.Sensor1Damping, (p, v) => p.Measurement.Sensor1Damping = v);
			AddParam("Measurement.Sensor1CutoffFrequency", p => p.Measurement.Sensor1CutoffFrequency, (p, v) => p.Measurement.Sensor1CutoffFrequency = v);
		}
	}
}
