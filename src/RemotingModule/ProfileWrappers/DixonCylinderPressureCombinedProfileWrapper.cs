/*
 * Exposes the settings of a CylinderPressureCombinedProfile as named parameters whose first
 * dot-separated part is the section, such as "Measurement.PistonAngle". InitParameter runs the
 * section initializers in a fixed order. Each one adds parameters either through base-class
 * helpers or through AddParam and AddSelectionParam with getter and setter lambdas on the profile.
 * Some initializers then remove entries that the helpers just added. SetDefaults applies custom
 * settings to the current outputs and the measurement view model, and CheckProfile passes each
 * profile section with a label to CheckData.
 */
using System.Linq;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using RemotingModule.ProfileWrappers.Abstracts;
using WendyBaseInterface.WendyProfile;

namespace RemotingModule.ProfileWrappers {
    public class DixonCylinderPressureCombinedProfileWrapper : AbstractDixonUMProfileWrapper<CylinderPressureCombinedProfile> {

        public DixonCylinderPressureCombinedProfileWrapper(CylinderPressureCombinedProfile profile) : base(profile) {
        }

        protected void InitAnalogInputParameters() {
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            InitSensorInput(wrappedProfile.Input2, "Input 2");

            // These removals come after both InitSensorInput calls so that they act on the
            // parameters those calls add under the same "Input 1" and "Input 2" prefixes.
            RemoveAcDcSensorInputParams("Input 1");
            RemoveAcDcSensorInputParams("Input 2");
        }

        protected void InitAnalogOutputParameters() {
            // Both current outputs pass false as the third argument, as InitBasic does below,
            // while InitDigitalInput receives true.
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1", false);
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2", false);
        }

        protected virtual void InitBasicParameters() {
            InitBasic(wrappedProfile.BasicSetting, false);
        }

        protected virtual void InitDigitalInputParameters() {
            InitDigitalInput(wrappedProfile.DigitalInPins, true);
            // Runs after InitDigitalInput for the same reason as the input removals, so this
            // profile's digital-input section ends up without the operating mode entry.
            RemoveParam("Digital Inputs.OperatingMode");
        }

        protected void InitDigitalOutput(DigitalOutputViewModel dvm, string prefix) {
            // Hands the output's multi-threshold view model to InitMultiThresholdVM under the
            // given prefix with false, the same call InitAlarmLimitsParameters makes directly for
            // DigitalOut1 and DigitalOut2.
            InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), prefix, false);
        }

        void InitDigitalOutputsParameters() {
            // Each channel's measure channel is passed with the same mapping object, and the
            // mapping itself is initialized once after both.
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, wrappedProfile.Input1.MeasureChannel);
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, wrappedProfile.Input2.MeasureChannel);
            InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
        }

        protected virtual void InitMeasurementParameters() {

            // The parameter's value is a display name. The setter picks the first evaluation whose
            // DisplayName equals it, so a name missing from AvailableEvaluations makes First throw
            // InvalidOperationException, and duplicate names resolve to the earliest entry. The
            // last lambda lists the accepted names.
            AddSelectionParam(
                "Measurement.SelectedEvaluation",
                p => p.MeasurementViewModel.SelectedEvaluation.DisplayName,
                (p, v) => { p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x => x.DisplayName == v); },
                p => p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray());
            // Uses the same display-name lookup as the evaluation selection, here over KeySources.
            AddSelectionParam(
                "Measurement.SelectedKeySource",
                p => p.MeasurementViewModel.SelectedKeySource.DisplayName,
                (p, v) => { p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v); },
                p => p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray());

            AddParam(
                "Measurement.AmbientPressure",
                p => p.MeasurementViewModel.AmbientPressure,
                (p, v) => { p.MeasurementViewModel.AmbientPressure = v; });
            AddParam(
                "Measurement.ConnectionRodLength",
                p => p.MeasurementViewModel.ConnectionRodLength,
                (p, v) => { p.MeasurementViewModel.ConnectionRodLength = v; });
            AddParam(
                "Measurement.CrossheadWeight",
                p => p.MeasurementViewModel.CrossheadWeight,
                (p, v) => { p.MeasurementViewModel.CrossheadWeight = v; });
            AddParam(
                "Measurement.NominalSpeed",
                p => p.MeasurementViewModel.NominalSpeed,
                (p, v) => { p.MeasurementViewModel.NominalSpeed = v; });
            AddParam(
                "Measurement.PistonAngle",
                p => p.MeasurementViewModel.PistonAngle,
                (p, v) => { p.MeasurementViewModel.PistonAngle = v; });
            AddParam(
                "Measurement.PistonDiameter",
                p => p.MeasurementViewModel.PistonDiameter,
                (p, v) => { p.MeasurementViewModel.PistonDiameter = v; });
            AddParam(
                "Measurement.PistonWeight",
                p => p.MeasurementViewModel.PistonWeight,
                (p, v) => { p.MeasurementViewModel.PistonWeight = v; });
            AddParam(
                "Measurement.MeasuringRange",
                p => p.MeasurementViewModel.MeasuringRange,
                (p, v) => { p.MeasurementViewModel.MeasuringRange = v; });
            AddParam(
                "Measurement.PistonRodDiameter",
                p => p.MeasurementViewModel.PistonRodDiameter,
                (p, v) => { p.MeasurementViewModel.PistonRodDiameter = v; });
            AddParam(
                "Measurement.TailRodDiameter",
                p => p.MeasurementViewModel.TailRodDiameter,
                (p, v) => { p.MeasurementViewModel.TailRodDiameter = v; });
            // The parameter name has no number, but it reads and writes
            // MeasurementViewModel.Input1.
            AddParam(
                "Measurement.Input",
                p => p.MeasurementViewModel.Input1,
                (p, v) => { p.MeasurementViewModel.Input1 = v; });
            AddParam(
                "Measurement.RodLoad",
                p => p.MeasurementViewModel.RodLoad,
                (p, v) => { p.MeasurementViewModel.RodLoad = v; });
            AddParam(
                "Measurement.StrokeLength",
                p => p.MeasurementViewModel.StrokeLength,
                (p, v) => { p.MeasurementViewModel.StrokeLength = v; });
        }

        protected virtual void InitAlarmLimitsParameters() {
            // The two alarm limits map DigitalOut1 and DigitalOut2 to prefixes numbered with two
            // digits.
            InitMultiThresholdVM(wrappedProfile.DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", false);
            InitMultiThresholdVM(wrappedProfile.DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", false);
        }

        protected override void InitParameter() {
            // In this order, the input sections add and then remove their parameters before the
            // outputs are set up, and the measurement parameters come after the alarm limits.
            InitAnalogInputParameters();
            InitDigitalInputParameters();
            InitDigitalOutputsParameters();
            InitAlarmLimitsParameters();
            InitMeasurementParameters();
            InitAnalogOutputParameters();
            InitBasicParameters();
        }

        protected override void SetDefaults(CylinderPressureCombinedProfile profile) {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }

        /// <summary>
        /// DigitalOut1, DigitalOut2 and the output mapping are checked under the same "Digital
        /// Output" label, so the label alone does not tell which of them CheckData was given.
        /// </summary>
        protected override void CheckProfile(CylinderPressureCombinedProfile wp) {
            CheckData(wp.BasicSetting, "Basic");
            CheckData(wp.DigitalInPins, "Digital Input");
            CheckData(wp.DigitalOut1, "Digital Output");
            CheckData(wp.DigitalOut2, "Digital Output");
            CheckData(wp.DigitalOutputMapping, "Digital Output");
            CheckData(wp.CurrentOut1, "Current output 1");
            CheckData(wp.CurrentOut2, "Current output 2");
            CheckData(wp.Input1, "Input 1");
            CheckData(wp.Input2, "Input 2");
            CheckData(wp.MeasurementViewModel, "Measurement");
        }
    }
}
