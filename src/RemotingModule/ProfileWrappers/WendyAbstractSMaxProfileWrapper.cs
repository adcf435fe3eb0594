/*
 * Exposes the settings of an SMax profile as named parameters: InitParameter registers each
 * setting under a "Group.Field" key with a getter and a setter lambda, and selection settings also
 * with a function that lists the allowed names. The lambdas receive the profile as p when they
 * run, so each read or write goes through the profile's current view models. Selection setters
 * turn a chosen name back into the matching object with First, which throws when no item carries
 * that name. Private helpers translate analysis orders and linearization points to and from
 * strings.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.Profile.Linearization;
using CommonProfileModule.Profile.SMax;
using RemotingInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Fixing the generic argument to AbstractSMaxProfile is what lets every lambda below use p as
    /// that profile type.
    /// </summary>
    public class WendyAbstractSMaxProfileWrapper : AbstractSMaxProfileWrapper<AbstractSMaxProfile>
    {
        /// <summary>
        /// Only hands the profile to the base class; no parameters are registered here.
        /// </summary>
        public WendyAbstractSMaxProfileWrapper(AbstractSMaxProfile profile) : base(profile) { }

        /// <summary>
        /// Registers the same nine settings for DigitalOut1 and DigitalOut2 under the prefixes
        /// "Digital Output 01." and "Digital Output 02.", so a change to one block normally needs
        /// the same change in the other.
        /// </summary>
        private void InitDigitalOutputsParameters()
        {
            this.AddSelectionParam(
                "Digital Output 01.SelectedCircuitMode",
                p => p.DigitalOut1.SelectedCircuitMode.Name,
                (p, v) => p.DigitalOut1.SelectedCircuitMode = p.DigitalOut1.AvailableCircuitMode.First(x => x.Name == v),
                p => p.DigitalOut1.AvailableCircuitMode.Select(x => x.Name).ToArray());
            // getSimpleThresholdViewModel is called again on every read and write, so each access
            // reaches whatever threshold view model DigitalOut1 returns at that moment, for
            // example after its circuit mode has changed.
            this.AddParam(
                "Digital Output 01.AlertAlarmThreshold",
                p => p.DigitalOut1.getSimpleThresholdViewModel().AlertAlarmThreshold,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().AlertAlarmThreshold = v);
            this.AddParam(
                "Digital Output 01.DangerAlarmThreshold",
                p => p.DigitalOut1.getSimpleThresholdViewModel().DangerAlarmThreshold,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().DangerAlarmThreshold = v);
            this.AddParam(
                "Digital Output 01.Hysteresis",
                p => p.DigitalOut1.getSimpleThresholdViewModel().Hysteresis,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().Hysteresis = v);
            this.AddParam(
                "Digital Output 01.MultiplierValue",
                p => p.DigitalOut1.getSimpleThresholdViewModel().MultiplierValue,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().MultiplierValue = v);
            this.AddParam(
                "Digital Output 01.EnableLatching",
                p => p.DigitalOut1.getSimpleThresholdViewModel().EnableLatching,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().EnableLatching = v);
            // FunctionEnabled is reached through a cast, so this parameter works only while the
            // returned view model is an AbstractDigitalOutputSubpartViewModel; otherwise the cast
            // throws InvalidCastException.
            this.AddParam(
                "Digital Output 01.FunctionEnabled",
                p => ((AbstractDigitalOutputSubpartViewModel)p.DigitalOut1.getSimpleThresholdViewModel()).FunctionEnabled,
                (p, v) => ((AbstractDigitalOutputSubpartViewModel)p.DigitalOut1.getSimpleThresholdViewModel()).FunctionEnabled = v);
            this.AddParam(
                "Digital Output 01.LimitSuppressionEnabled",
                p => p.DigitalOut1.getSimpleThresholdViewModel().LimitSuppressionEnabled,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().LimitSuppressionEnabled = v);
            // The external key is "Delay" while the property is DelayTime; remote callers must use
            // the key.
            this.AddParam(
                "Digital Output 01.Delay",
                p => p.DigitalOut1.getSimpleThresholdViewModel().DelayTime,
                (p, v) => p.DigitalOut1.getSimpleThresholdViewModel().DelayTime = v);

            // Mirrors the first output's block, with DigitalOut2 in every getter, setter and
            // option list.
            this.AddSelectionParam(
                "Digital Output 02.SelectedCircuitMode",
                p => p.DigitalOut2.SelectedCircuitMode.Name,
                (p, v) => p.DigitalOut2.SelectedCircuitMode = p.DigitalOut2.AvailableCircuitMode.First(x => x.Name == v),
                p => p.DigitalOut2.AvailableCircuitMode.Select(x => x.Name).ToArray());
            this.AddParam(
                "Digital Output 02.AlertAlarmThreshold",
                p => p.DigitalOut2.getSimpleThresholdViewModel().AlertAlarmThreshold,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().AlertAlarmThreshold = v);
            this.AddParam(
                "Digital Output 02.DangerAlarmThreshold",
                p => p.DigitalOut2.getSimpleThresholdViewModel().DangerAlarmThreshold,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().DangerAlarmThreshold = v);
            this.AddParam(
                "Digital Output 02.Hysteresis",
                p => p.DigitalOut2.getSimpleThresholdViewModel().Hysteresis,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().Hysteresis = v);
            this.AddParam(
                "Digital Output 02.MultiplierValue",
                p => p.DigitalOut2.getSimpleThresholdViewModel().MultiplierValue,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().MultiplierValue = v);
            this.AddParam(
                "Digital Output 02.EnableLatching",
                p => p.DigitalOut2.getSimpleThresholdViewModel().EnableLatching,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().EnableLatching = v);
            this.AddParam(
                "Digital Output 02.FunctionEnabled",
                p => ((AbstractDigitalOutputSubpartViewModel)p.DigitalOut2.getSimpleThresholdViewModel()).FunctionEnabled,
                (p, v) => ((AbstractDigitalOutputSubpartViewModel)p.DigitalOut2.getSimpleThresholdViewModel()).FunctionEnabled = v);
            this.AddParam(
                "Digital Output 02.LimitSuppressionEnabled",
                p => p.DigitalOut2.getSimpleThresholdViewModel().LimitSuppressionEnabled,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().LimitSuppressionEnabled = v);
            this.AddParam(
                "Digital Output 02.Delay",
                p => p.DigitalOut2.getSimpleThresholdViewModel().DelayTime,
                (p, v) => p.DigitalOut2.getSimpleThresholdViewModel().DelayTime = v);
        }

        /// <summary>
        /// Registers the measurement settings; the two selections come first and match by
        /// DisplayName, the rest map one property each.
        /// </summary>
        private void InitMeasurementParameters()
        {
            this.AddSelectionParam(
               "Measurement.SelectedEvaluation",
               p => p.MeasurementViewModel.SelectedEvaluation.DisplayName,
               (p, v) => p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x => x.DisplayName == v),
               (p) => p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray());

            // The options come from KeySources, the same collection the setter searches, so any
            // name listed is also accepted.
            this.AddSelectionParam(
                "Measurement.SelectedKeySource",
                p => p.MeasurementViewModel.SelectedKeySource.DisplayName,
                (p, v) => p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v),
                (p) => p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray());

            this.AddParam(
                "Measurement.PointId",
                p => p.MeasurementViewModel.PointId,
                (p, v) => p.MeasurementViewModel.PointId = v);
            this.AddParam(
                "Measurement.MeasuringRange",
                p => p.MeasurementViewModel.MeasuringRange,
                (p, v) => p.MeasurementViewModel.MeasuringRange = v);
            this.AddParam(
                "Measurement.NominalSpeed",
                p => p.MeasurementViewModel.NominalSpeed,
                (p, v) => p.MeasurementViewModel.NominalSpeed = v);
            // The key spells "SubSpeed" while the property is Subspeed.
            this.AddParam(
                "Measurement.SubSpeed",
                p => p.MeasurementViewModel.Subspeed,
                (p, v) => p.MeasurementViewModel.Subspeed = v);
            this.AddParam(
                "Measurement.OverSpeed",
                p => p.MeasurementViewModel.OverSpeed,
                (p, v) => p.MeasurementViewModel.OverSpeed = v);
            this.AddParam(
                "Measurement.SpeedTolerance",
                p => p.MeasurementViewModel.SpeedTolerance,
                (p, v) => p.MeasurementViewModel.SpeedTolerance = v);
            this.AddParam(
                "Measurement.RotationsPerCycleStationary",
                p => p.MeasurementViewModel.RotationsPerCycleStationary,
                (p, v) => p.MeasurementViewModel.RotationsPerCycleStationary = v);
            this.AddParam(
                "Measurement.RotationsPerCycleInstationary",
                p => p.MeasurementViewModel.RotationsPerCycleInstationary,
                (p, v) => p.MeasurementViewModel.RotationsPerCycleInstationary = v);
            this.AddParam(
                "Measurement.UpperCutoffFrequency",
                p => p.MeasurementViewModel.UpperCutoffFrequency,
                (p, v) => p.MeasurementViewModel.UpperCutoffFrequency = v);
            this.AddParam(
                "Measurement.LowerCutoffFrequency",
                p => p.MeasurementViewModel.LowerCutoffFrequency,
                (p, v) => p.MeasurementViewModel.LowerCutoffFrequency = v);
        }

        /// <summary>
        /// Registers the three run-up/run-down settings, which live on the RunUpDown object inside
        /// MeasurementViewModel.
        /// </summary>
        private void InitRunUpRunDownParameters()
        {
            this.AddParam(
                "Run-up/run-down.Enable",
                p => p.MeasurementViewModel.RunUpDown.Enable,
                (p, v) => p.MeasurementViewModel.RunUpDown.Enable = v);
            this.AddParam(
                "Run-up/run-down.SpeedLimitMax",
                p => p.MeasurementViewModel.RunUpDown.SpeedLimitMax,
                (p, v) => p.MeasurementViewModel.RunUpDown.SpeedLimitMax = v);
            this.AddParam(
                "Run-up/run-down.SpeedLimitMin",
                p => p.MeasurementViewModel.RunUpDown.SpeedLimitMin,
                (p, v) => p.MeasurementViewModel.RunUpDown.SpeedLimitMin = v);
        }

        /// <summary>
        /// Builds the whole parameter set by calling each group's registration in turn;
        /// run-up/run-down comes last, after the basic parameters.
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

        /**
         * Returns the order object for the given name,
         * throws an exception if no matching order object found
         */
        private Order GetOrder(AbstractAnalysisViewModel analysis, string name)
        {
            // "1/2" is checked before parsing because Convert.ToSingle cannot read a fraction; it
            // selects the order stored with Value -1f, the same one OrderList writes as "1/2".
            if (name.Equals("1/2"))
            {
                return analysis.Orders.First(x => x.Value == -1f);
            }
            // Parses with the current culture and compares floats exactly, so "2" finds the order
            // with Value 2f; no match makes First throw InvalidOperationException, and text that
            // is not a number throws FormatException.
            return analysis.Orders.First(x => x.Value == Convert.ToSingle(name));
        }

        /**
         * Return all orders as string
         */
        private string[] OrderList(AbstractAnalysisViewModel analysis)
        {
            // Starts from an empty array, so a list without orders yields an empty array; each
            // order then produces a new, one-longer array.
            String[] names = new List<string>().ToArray();
            foreach (Order order in analysis.Orders)
            {
                // The value is truncated to int before the test, so any value from just above -2
                // up to -1, for example -1.5, is also listed as "1/2".
                if ((int)order.Value == -1)
                {
                    names = names.Append("1/2").ToArray();
                }
                else
                {
                    // Uses the current culture, so GetOrder parses the string back to the same
                    // value when both run under the same culture, for example 0.5 listed as "0.5".
                    names = names.Append(order.Value.ToString()).ToArray();
                }
            }
            return names;
        }

        /**
         * Converts a linearization point to a single string
         */
        private string GetLinearizationPoint(LinearizationViewModel lin, byte idx)
        {
            // The index is a byte, so only points 0 to 255 can be read; an index at or past the
            // end of Points returns an empty string instead of throwing.
            if (idx < lin.Points.Count)
            {
                return lin.Points[idx].ValuePair;
            }
            return "";
        }

        /**
         * Sets a linearization point from a string. Format "<voltage>;<position>"
         */
        private void SetLinearizationPoint(LinearizationViewModel lin, byte idx, string value)
        {
            // A value without ';' is ignored, leaving the list unchanged.
            if (value.Contains(";"))
            {
                LinearizationPoint point = new LinearizationPoint();
                // The value is split at the first ';' only. For example, "2.5;10" gives Voltage
                // 2.5 and PositionInMm 10, parsed with the current culture. A non-numeric part
                // throws FormatException before the old point is removed.
                point.Voltage = Convert.ToSingle(value.Substring(0, value.IndexOf(";")).Trim());
                point.PositionInMm = Convert.ToSingle(value.Substring(value.IndexOf(";") + 1).Trim());
                // An existing point at this index is removed, so the new point replaces it
                // instead of shifting it back.
                if (idx < lin.Points.Count)
                {
                    lin.RemovePointCmd.Execute(lin.Points[idx]);
                }
                point.LineNumber = idx + 1;
                // Inserting at idx equal to the current count appends the point at the end.
                lin.Points.Insert(idx, point);
                // Runs after the insert so it sees the final order of points.
                lin.DoLineNumbering();
            }
        }
    }
}
