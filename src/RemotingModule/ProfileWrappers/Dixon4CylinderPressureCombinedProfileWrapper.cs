/*
 * Exposes the wrapped Dixon4CylinderPressureCombinedProfile as named parameters, each key such as
 * "Measurement.PistonDiameter" paired with a getter and a setter lambda, and selection keys also
 * given a list of allowed values. InitParameter is the entry point and runs the group initializers
 * in a fixed order. Several groups register a set of keys through a base helper and then remove
 * the keys they do not expose. SetDefaults and CheckProfile work on the profile passed to them
 * rather than on wrappedProfile.
 */
using System.Linq;
using DravaRia.Profile;
using DixonProfileModule.ProfileDixon;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    public class Dixon4CylinderPressureCombinedProfileWrapper : AbstractDixonUMProfileWrapper<Dixon4CylinderPressureCombinedProfile>
    {

        public Dixon4CylinderPressureCombinedProfileWrapper(Dixon4CylinderPressureCombinedProfile profile) : base(profile)
        {
        }



        /// <summary>
        /// Registers both sensor inputs under "Input 1" and "Input 2", then drops their AC/DC keys
        /// once both are registered; a subclass override of InitSensorInput, such as the Dixon6
        /// one, runs here for each input.
        /// </summary>
        protected void InitAnalogInputParameters()
        {
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            InitSensorInput(wrappedProfile.Input2, "Input 2");
            RemoveAcDcSensorInputParams("Input 1");
            RemoveAcDcSensorInputParams("Input 2");
        }

        protected void InitAnalogOutputParameters()
        {
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1", false);
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2", false);
        }

        protected virtual void InitBasicParameters()
        {
            InitBasic(wrappedProfile.BasicSetting, false);
        }

        /// <summary>
        /// Digital inputs are registered with showOperationMode set to true, yet the "Digital
        /// Inputs.OperatingMode" key is removed straight afterwards, so it is absent from the final
        /// set.
        /// </summary>
        protected virtual void InitDigitalInputParameters()
        {
            InitDigitalInput(wrappedProfile.DigitalInPins, true);
            RemoveParam("Digital Inputs.OperatingMode");
        }


        /// <summary>
        /// Registers only the multi-threshold view model of dvm under prefix, with the same false
        /// flag that the alarm limits use.
        /// </summary>
        protected void InitDigitalOutput(DigitalOutputViewModel dvm, string prefix)
        {
            InitMultiThresholdVM(dvm.getMultiThresholdViewModel(), prefix, false);
        }

        /// <summary>
        /// Both inputs feed their MeasureChannel into the same DigitalOutputMapping before the
        /// mapping's own parameters are registered.
        /// </summary>
        private void InitDigitalOutputsParameters()
        {
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, wrappedProfile.Input1.MeasureChannel);
            InitMeasurementDigitalOutputs(wrappedProfile.DigitalOutputMapping, wrappedProfile.Input2.MeasureChannel);
            InitDigitalOutputMapping(wrappedProfile.DigitalOutputMapping);
        }

        protected virtual void InitMeasurementParameters()
        {
            // The selection is exchanged by DisplayName: the setter takes the first entry of
            // AvailableEvaluations whose name equals v. With names "A" and "B", setting "B"
            // selects the second entry, duplicate names resolve to the earliest, and an unknown
            // name makes First throw InvalidOperationException.
            AddSelectionParam("Measurement.SelectedEvaluation",
                (p) => { return p.MeasurementViewModel.SelectedEvaluation.DisplayName; },
                (p, v) => { p.MeasurementViewModel.SelectedEvaluation = p.MeasurementViewModel.AvailableEvaluations.First(x => x.DisplayName == v); },
                (p) => { return p.MeasurementViewModel.AvailableEvaluations.Select(x => x.DisplayName).ToArray(); });

            AddSelectionParam("Measurement.SelectedKeySource",
               (p) => { return p.MeasurementViewModel.SelectedKeySource.DisplayName; },
               (p, v) => { p.MeasurementViewModel.SelectedKeySource = p.MeasurementViewModel.KeySources.First(x => x.DisplayName == v); },
               (p) => { return p.MeasurementViewModel.KeySources.Select(x => x.DisplayName).ToArray(); });

            AddParam("Measurement.AmbientPressure",
                (p) => { return p.MeasurementViewModel.AmbientPressure; },
                (p, v) => { p.MeasurementViewModel.AmbientPressure = v; });

            AddParam("Measurement.ConnectionRodLength",
                (p) => { return p.MeasurementViewModel.ConnectionRodLength; },
                (p, v) => { p.MeasurementViewModel.ConnectionRodLength = v; });

            AddParam("Measurement.CrossheadWeight",
                (p) => { return p.MeasurementViewModel.CrossheadWeight; },
                (p, v) => { p.MeasurementViewModel.CrossheadWeight = v; });

            AddParam("Measurement.NominalSpeed",
                (p) => { return p.MeasurementViewModel.NominalSpeed; },
                (p, v) => { p.MeasurementViewModel.NominalSpeed = v; });

            AddParam("Measurement.PistonAngle",
                (p) => { return p.MeasurementViewModel.PistonAngle; },
                (p, v) => { p.MeasurementViewModel.PistonAngle = v; });

            AddParam("Measurement.PistonDiameter",
                (p) => { return p.MeasurementViewModel.PistonDiameter; },
                (p, v) => { p.MeasurementViewModel.PistonDiameter = v; });

            AddParam("Measurement.PistonWeight",
                (p) => { return p.MeasurementViewModel.PistonWeight; },
                (p, v) => { p.MeasurementViewModel.PistonWeight = v; });

            AddParam("Measurement.MeasuringRange",
                (p) => { return p.MeasurementViewModel.MeasuringRange; },
                (p, v) => { p.MeasurementViewModel.MeasuringRange = v; });

            AddParam("Measurement.PistonRodDiameter",
                (p) => { return p.MeasurementViewModel.PistonRodDiameter; },
                (p, v) => { p.MeasurementViewModel.PistonRodDiameter = v; });

            AddParam("Measurement.TailRodDiameter",
                (p) => { return p.MeasurementViewModel.TailRodDiameter; },
                (p, v) => { p.MeasurementViewModel.TailRodDiameter = v; });

            // The key is "Measurement.Input", but it reads and writes Input1 of the measurement
            // view model.
            AddParam("Measurement.Input",
                p => p.MeasurementViewModel.Input1,
                (p, v) => { p.MeasurementViewModel.Input1 = v; });

            AddParam("Measurement.RodLoad",
                p => p.MeasurementViewModel.RodLoad,
                (p, v) => { p.MeasurementViewModel.RodLoad = v; });

            AddParam("Measurement.StrokeLength",
                (p) => { return p.MeasurementViewModel.StrokeLength; },
                (p, v) => { p.MeasurementViewModel.StrokeLength = v; });
        }

        /// <summary>
        /// Alarm limits are the multi-threshold view models of DigitalOut1 and DigitalOut2, keyed
        /// "Alarm limit 01" and "Alarm limit 02".
        /// </summary>
        protected virtual void InitAlarmLimitsParameters()
        {
            InitMultiThresholdVM(wrappedProfile.DigitalOut1.getMultiThresholdViewModel(), "Alarm limit 01", false);
            InitMultiThresholdVM(wrappedProfile.DigitalOut2.getMultiThresholdViewModel(), "Alarm limit 02", false);
        }

        /// <summary>
        /// The order is inputs, digital inputs, digital outputs, alarm limits, measurement, current
        /// outputs, basic. Four of the groups are virtual, so a subclass can replace them, while
        /// InitSensorInput and InitDigitalInput calls reach subclass overrides.
        /// </summary>
        protected override void InitParameter()
        {
            InitAnalogInputParameters();
            InitDigitalInputParameters();
            InitDigitalOutputsParameters();
            InitAlarmLimitsParameters();
            InitMeasurementParameters();
            InitAnalogOutputParameters();
            InitBasicParameters();
        }

        /// <summary>
        /// Defaults go to the profile passed in, not to wrappedProfile: both current outputs get
        /// the pattern "^Output$" and the measurement view model "^Measurement$", each with the
        /// flag true.
        /// </summary>
        protected override void SetDefaults(Dixon4CylinderPressureCombinedProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }

        /// <summary>
        /// Checks each sub-model of wp under a label; DigitalOut1, DigitalOut2 and
        /// DigitalOutputMapping share the label "Digital Output", so that label alone does not tell
        /// them apart.
        /// </summary>
        protected override void CheckProfile(Dixon4CylinderPressureCombinedProfile wp)
        {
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
