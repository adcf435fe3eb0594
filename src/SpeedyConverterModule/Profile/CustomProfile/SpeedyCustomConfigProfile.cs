/*
 * Loads a custom Speedy device configuration from its BSON container into an EZValueSet and writes
 * a few restore values back. ReadFromContainer fills every part of EZValueSet through the static
 * readers, each of which looks up fixed dotted BSON paths. It then calls the base read and
 * rebuilds the linearization table from the triple-point voltages held by the calibration view
 * model. The profile getters hand out parts of EZValueSet, so ReadFromContainer must run before
 * them and before WriteToContainer, since all of them dereference it.
 */
namespace SpeedyConverterModule.Profile.CustomProfile
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using BsonParser;

    using CommonDeviceInterfaces.Device;

    using CommonDeviceInterface.Profile;

    using GenericUIModule.Views;

    using SpeedyBaseInterface.Configuration;
    using SpeedyBaseInterface.Linearization;

    /// <summary>
    /// Profile for configurations of type Custom; it creates the custom input and measurement view
    /// models and the shared calibration view model.
    /// </summary>
    public class SpeedyCustomConfigProfile : AbstractSpeedyConfigProfile
    {
        private const string PREFIX_UI = "Settings.UI";

        /// <summary>
        /// Format string for the linearization output at index {0}; with 2 it yields
        /// Settings.UI.Lin.Value.2.O, and PREFIX_INPUT below differs only in its final I.
        /// </summary>
        private const string PREFIX_OUTPUT = "Settings.UI.Lin.Value.{0}.O";

        private const string PREFIX_INPUT = "Settings.UI.Lin.Value.{0}.I";

        private const string PREFIX_CONFIG_RESTORE = "Settings.ConfigRestore";

        private const string PREFIX_DEBUG = "Settings.Debug";

        private const string PREFIX_SCATTERCOMP = "Settings.Debug.ScatterComp";

        public SpeedyCustomConfigProfile() : base(null)
        {
        }

        public override ConfigurationType ConfigurationType
        {
            get { return ConfigurationType.Custom; }
        }

        /// <summary>
        /// Holds everything read by ReadFromContainer; it stays null until that call, and
        /// WriteToContainer and the getters in this class dereference it.
        /// </summary>
        public EZValueSet EZValueSet { get; set; }

        /// <summary>
        /// The caller's tempCompSensDefault is not forwarded, because the base write always gets
        /// false. The three ConfigRestore values are then written with the same types (float,
        /// float, short) that ReadSensorGapValues and ReadTempCompSensorValues read back, so a
        /// write followed by a read restores them.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config, bool tempCompSensDefault = false)
        {
            base.WriteToContainer(config, false);

            // A direct cast: a config that is not an AbstractSpeedyConfig throws
            // InvalidCastException here, after the base write has already run.
            AbstractSpeedyConfig speedyConfig = (AbstractSpeedyConfig)config;
            speedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".SensorGap.Gap", (float)this.EZValueSet.SensorGap.Gap);
            speedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".SensorGap.MRangeValue", (float)this.EZValueSet.SensorGap.MRangeValue);
            speedyConfig.BSon.SetElement(PREFIX_CONFIG_RESTORE + ".Sens.NeedsTempComp", (short)this.EZValueSet.TempCompSensor.NeedsTempComp);
        }

        protected override AbstractSpeedyInputViewModel GetInputViewModel()
        {
            return new SpeedyCustomInputViewModel(this, BasicViewModel);
        }

        protected override AbstractSpeedyMeasurementViewModel GetMeasurementViewModel()
        {
            // Passes the already created InputViewModel, so the input view model has to exist
            // before this is called; the calibration view model below likewise needs both the
            // input and measurement view models.
            return new SpeedyCustomMeasurementViewModel(this, InputViewModel);
        }

        protected override AbstractSpeedyCalibrationViewModel GetCalibrationViewModel()
        {
            return new SpeedyCalibrationViewModel(this, InputViewModel, MeasurementViewModel);
        }

        public override void ReadFromContainer(IDeviceConfig config)
        {
            AbstractSpeedyConfig speedyConfig = (config as AbstractSpeedyConfig);

            // A fresh EZValueSet replaces any earlier one, so nothing from a previous read
            // survives. The readers run in this order because ReadTempCompConvValues takes the
            // config versions that ReadBaseDacValues stored.
            this.EZValueSet = new EZValueSet();

            this.EZValueSet.BaseDacSet = ReadBaseDacValues(speedyConfig);
            this.EZValueSet.LinearizationInputSet = ReadLinInValues(speedyConfig);
            this.EZValueSet.LinearizationOutputSet = ReadLinOutValues(speedyConfig);
            this.EZValueSet.SensorGap = ReadSensorGapValues(speedyConfig);
            this.EZValueSet.TempCompConv = ReadTempCompConvValues(speedyConfig, this.EZValueSet.BaseDacSet.CfgVersions);
            this.EZValueSet.TempCompSensor = ReadTempCompSensorValues(speedyConfig);
            this.EZValueSet.EasyCalibration = ReadEasyCalibrationValues(speedyConfig);

            // The base read runs only after EZValueSet is complete; the triple-point restore below
            // then uses CalibrationViewModel and MeasurementViewModel.
            base.ReadFromContainer(config);

            // Pairs input and output by index, e.g. inputs [100, 200] with outputs [10, 20] give
            // entries (100,10) and (200,20). The output list must have at least as many entries as
            // the input list, or the indexer throws ArgumentOutOfRangeException; extra outputs are
            // ignored.
            List<LinearizationDataEntry> linDataEntries =
                new List<LinearizationDataEntry>();

            for (int i = 0;
                i < this.EZValueSet.LinearizationInputSet.LinearizationIn.Count;
                i++)
            {
                linDataEntries.Add(
                    new LinearizationDataEntry
                    {
                        Input = this.EZValueSet.LinearizationInputSet.LinearizationIn[i],
                        Output = this.EZValueSet.LinearizationOutputSet.LinearizationOut[i]
                    });
            }

            ObservableCollection<LinearizationPoint> points = 
                CalibrationViewModel.MultipointCalibrationMethod.MultiPointCalibrationViewModel.Points;

            LinearizationPoint triplepoint1 =
                points.FirstOrDefault(p => p.LineNumber == 3);
            LinearizationPoint triplepoint2 =
                points.FirstOrDefault(p => p.LineNumber == 2);
            LinearizationPoint triplepoint3 =
                points.FirstOrDefault(p => p.LineNumber == 1);

            // Takes the paired entries, the measurement view model's output type and the three
            // voltages; the entries it returns are written back over the lists read above.
            IEnumerable<LinearizationDataEntry> orginalLinDataEntries =
                TriplePointRestoreHelper.CalculateOriginalOutputValues(
                    linDataEntries,
                    this.MeasurementViewModel.OutputType,
                    triplepoint1.Voltage,
                    triplepoint2.Voltage,
                    triplepoint3.Voltage);

            // Overwrites the lists in place by position; Count() and ElementAt enumerate the
            // returned sequence, which must not be longer than the input and output lists or the
            // indexers throw.
            for (int i = 0;
                i < orginalLinDataEntries.Count();
                i++)
            {
                LinearizationDataEntry linEntry =
                    orginalLinDataEntries.ElementAt(i);

                this.EZValueSet.LinearizationInputSet.LinearizationIn[i] = linEntry.Input;
                this.EZValueSet.LinearizationOutputSet.LinearizationOut[i] = linEntry.Output;
            }
        }

        /// <summary>
        /// Reads the base DAC and scatter compensation values from Settings.Debug, Settings.UI and
        /// Settings.Debug.ScatterComp. The stored config version decides which coefficient pairs
        /// exist: FN is read only from SPEEDY_CONFIG_VERSION_2 on and GN only from
        /// SPEEDY_CONFIG_VERSION_4 on, so for older configs those fields keep whatever a new
        /// BaseDac holds.
        /// </summary>
        public static BaseDac ReadBaseDacValues(AbstractSpeedyConfig config)
        {
            BaseDac baseDAC = new BaseDac();

            ushort configVersion = config.BSon.GetElementValue<ushort>(
                PREFIX_DEBUG + ".ConfigVersion");
            // Stored as a one-element array, which ReadTempCompConvValues tests with Any.
            baseDAC.CfgVersions = new ushort[] { configVersion };

            baseDAC.Dac1 = config.BSon.GetElementValue<float>(
                PREFIX_DEBUG + ".Dac1Value");

            baseDAC.Dac2 = config.BSon.GetElementValue<float>(
                PREFIX_DEBUG + ".Dac2Value");

            baseDAC.UOutOffset = config.BSon.GetElementValue<float>(
                PREFIX_DEBUG + ".UOutOffset");

            // The factor is scaled by 10 and truncated toward zero: 1.5 gives 15, 0.25 gives 2.
            baseDAC.MRange = (int)(config.BSon.GetElementValue<float>(
                PREFIX_UI + ".MeasuringRangeFactor") * 10);

            baseDAC.Detune = config.BSon.GetElementValue<int>(
                PREFIX_UI + ".Detune");

            baseDAC.SystemCableLength = config.BSon.GetElementValue<float>(
                PREFIX_UI + ".SysCableLength");

            baseDAC.AN1 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".AN.1");

            baseDAC.AN0 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".AN.0");

            baseDAC.BN1 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".BN.1");

            baseDAC.BN0 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".BN.0");

            baseDAC.CN1 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".CN.1");

            baseDAC.CN0 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".CN.0");

            baseDAC.DN1 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".DN.1");

            baseDAC.DN0 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".DN.0");

            baseDAC.EN1 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".EN.1");

            baseDAC.EN0 = config.BSon.GetElementValue<float>(
                PREFIX_SCATTERCOMP + ".EN.0");

            if (configVersion >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_2)
            {
                baseDAC.FN1 = config.BSon.GetElementValue<float>(
                    PREFIX_SCATTERCOMP + ".FN.1");

                baseDAC.FN0 = config.BSon.GetElementValue<float>(
                    PREFIX_SCATTERCOMP + ".FN.0");
            }

            if (configVersion >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_4)
            {
                baseDAC.GN1 = config.BSon.GetElementValue<float>(
                    PREFIX_SCATTERCOMP + ".GN.1");

                baseDAC.GN0 = config.BSon.GetElementValue<float>(
                    PREFIX_SCATTERCOMP + ".GN.0");
            }

            return baseDAC;
        }

        /// <summary>
        /// Reads inputs at indices 0, 1, 2 and so on until the first index whose path is missing,
        /// so a gap ends the list: with entries 0, 1 and 3 only 0 and 1 are read. No entries give
        /// an empty list, not null.
        /// </summary>
        static LinearizationInputEntry ReadLinInValues(AbstractSpeedyConfig config)
        {
            LinearizationInputEntry linInSet = new LinearizationInputEntry();
            linInSet.LinearizationIn = new List<ushort>();

            for (int i = 0;
                config.BSon.PathExist(string.Format(PREFIX_INPUT, i));
                i++)
            {
                ushort lin = config.BSon.GetElementValue<ushort>(string.Format(PREFIX_INPUT, i));
                linInSet.LinearizationIn.Add(lin);
            }

            return linInSet;
        }

        private static LinearizationOutputEntry ReadLinOutValues(AbstractSpeedyConfig config)
        {
            LinearizationOutputEntry linOutSet = new LinearizationOutputEntry();
            linOutSet.LinearizationOut = new List<ushort>();

            // Same index scan as ReadLinInValues, using the .O paths.
            for (int i = 0;
                config.BSon.PathExist(string.Format(PREFIX_OUTPUT, i));
                i++)
            {
                ushort lin = config.BSon.GetElementValue<ushort>(string.Format(PREFIX_OUTPUT, i));
                linOutSet.LinearizationOut.Add(lin);
            }

            float uOut = config.BSon.GetElementValue<float>(
                PREFIX_UI + ".UOut");

            // Only when the stored UOut equals 7.87 exactly (a float equality test, so a nearby
            // value does not match) are the outputs replaced by the result of CalculateISO;
            // otherwise the raw values are returned.
            if (uOut == 7.87f)
            {
                linOutSet.LinearizationOut =
                    AbstractSpeedyConfig.CalculateISO(linOutSet.LinearizationOut).ToList();
            }

            return linOutSet;
        }

        /// <summary>
        /// MRange is derived exactly as in ReadBaseDacValues, from the same MeasuringRangeFactor
        /// key.
        /// </summary>
        public static SensorGap ReadSensorGapValues(AbstractSpeedyConfig speedyConfig)
        {
            SensorGap result = new SensorGap();

            result.Gap = speedyConfig.BSon.GetElementValue<float>(
                PREFIX_CONFIG_RESTORE + ".SensorGap.Gap");
            result.MRangeValue = speedyConfig.BSon.GetElementValue<float>(
                PREFIX_CONFIG_RESTORE + ".SensorGap.MRangeValue");
            result.MRange = (int) (speedyConfig.BSon.GetElementValue<float>(
                PREFIX_UI + ".MeasuringRangeFactor") * 10);

            return result;
        }

        /// <summary>
        /// The key layout depends on the config versions. If any is at least
        /// SPEEDY_CONFIG_VERSION_4, four indexed K factors KFactor.0 to KFactor.3 fill Kfactor0 to
        /// Kfactor3. Older configs store one unindexed KFactor, which goes into Kfactor1 and leaves
        /// the others as a new object has them.
        /// </summary>
        static TemperatureCompensationConverter ReadTempCompConvValues(AbstractSpeedyConfig config, ushort[] cfgVersions)
        {
            TemperatureCompensationConverter result = new TemperatureCompensationConverter();

            string prefix = PREFIX_DEBUG + ".TempCompConv.KFactor";
            int i = 0;
            if (cfgVersions.Any(x => x >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_4))
            {
                result.Kfactor0 = config.BSon.GetElementValue<float>(
                    string.Format("{0}.{1}", prefix, i));

                // Pre-increment, so this and the next two reads use indices 1, 2 and 3 after the 0
                // above.
                result.Kfactor1 = config.BSon.GetElementValue<float>(
                    string.Format("{0}.{1}", prefix, ++i));

                result.Kfactor2 = config.BSon.GetElementValue<float>(
                    string.Format("{0}.{1}", prefix, ++i));

                result.Kfactor3 = config.BSon.GetElementValue<float>(
                    string.Format("{0}.{1}", prefix, ++i));
            }
            else
            {
                result.Kfactor1 = config.BSon.GetElementValue<float>(prefix);
            }

            // The two string parts join to TempCompConv.AM.; post-increment reads indices 0, 1 and
            // 2 for A0m to A2m, and the AN block repeats the pattern after i is reset.
            prefix = PREFIX_DEBUG + ".TempCompConv.A" + "M.";
            i = 0;
            result.A0m = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1m = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2m = config.BSon.GetElementValue<float>(prefix + i++);

            prefix = PREFIX_DEBUG + ".TempCompConv.A" + "N.";
            i = 0;
            result.A0n = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1n = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2n = config.BSon.GetElementValue<float>(prefix + i++);

            return result;
        }


        /// <summary>
        /// Reads the sensor temperature compensation coefficients: five each (indices 0 to 4) for
        /// AM and AN, and four each (0 to 3) for AG, AO and AS. i is reset before each block, since
        /// otherwise the indices would continue from the previous block.
        /// </summary>
        private static TemperatureCompensationSensor ReadTempCompSensorValues(AbstractSpeedyConfig config)
        {
            TemperatureCompensationSensor result = new TemperatureCompensationSensor();

            string prefix = PREFIX_DEBUG + ".TempCompSens.A" + "M.";
            int i = 0;
            result.A0m = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1m = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2m = config.BSon.GetElementValue<float>(prefix + i++);
            result.A3m = config.BSon.GetElementValue<float>(prefix + i++);
            result.A4m = config.BSon.GetElementValue<float>(prefix + i++);

            prefix = PREFIX_DEBUG + ".TempCompSens.A" + "N.";
            i = 0;
            result.A0n = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1n = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2n = config.BSon.GetElementValue<float>(prefix + i++);
            result.A3n = config.BSon.GetElementValue<float>(prefix + i++);
            result.A4n = config.BSon.GetElementValue<float>(prefix + i++);

            prefix = PREFIX_DEBUG + ".TempCompSens.A" + "G.";
            i = 0;
            result.A0g = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1g = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2g = config.BSon.GetElementValue<float>(prefix + i++);
            result.A3g = config.BSon.GetElementValue<float>(prefix + i++);

            prefix = PREFIX_DEBUG + ".TempCompSens.A" + "O.";
            i = 0;
            result.A0o = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1o = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2o = config.BSon.GetElementValue<float>(prefix + i++);
            result.A3o = config.BSon.GetElementValue<float>(prefix + i++);

            prefix = PREFIX_DEBUG + ".TempCompSens.A" + "S.";
            i = 0;
            result.A0s = config.BSon.GetElementValue<float>(prefix + i++);
            result.A1s = config.BSon.GetElementValue<float>(prefix + i++);
            result.A2s = config.BSon.GetElementValue<float>(prefix + i++);
            result.A3s = config.BSon.GetElementValue<float>(prefix + i++);

            // Stored as a short and widened to int; WriteToContainer casts it back to short, and
            // IsSensorWithTemperaturCompensation treats only the value 1 as true.
            result.NeedsTempComp = (int)config.BSon.GetElementValue<short>(
                PREFIX_CONFIG_RESTORE + ".Sens.NeedsTempComp");

            return result;
        }


        /// <summary>
        /// Reads the easy calibration values: the two ECalDac values directly under Settings.Debug,
        /// the tolerances and factors under Settings.Debug.Calibration, and the first calibration
        /// set under Settings.Debug.Calibration.1. The Ugl values are read as int, the others as
        /// float.
        /// </summary>
        static EasyCalibration ReadEasyCalibrationValues(AbstractSpeedyConfig config)
        {
            EasyCalibration result = new EasyCalibration();

            string prefix = PREFIX_DEBUG;
            result.ECalDac1 = 
                config.BSon.GetElementValue<float>(prefix + ".ECalDac1");
            result.ECalDac2 =
                config.BSon.GetElementValue<float>(prefix + ".ECalDac2");

            prefix = PREFIX_DEBUG + ".Calibration";
            result.FsensTol = 
                config.BSon.GetElementValue<float>(prefix + ".FSensTol");
            result.UglTol =
                config.BSon.GetElementValue<int>(prefix + ".UglTol");
            result.FTFSensCal =
                config.BSon.GetElementValue<float>(prefix + ".FTFSensCal");
            result.FTUglCal =
                config.BSon.GetElementValue<float>(prefix + ".FTUglCal");

            prefix = PREFIX_DEBUG + ".Calibration.1";
            result.Fsens1 = 
                config.BSon.GetElementValue<float>(prefix + ".FSens");
            result.Ugl1 =
                config.BSon.GetElementValue<int>(prefix + ".Ugl");
            result.SensAMG1 =
                config.BSon.GetElementValue<float>(prefix + ".SensAMG");
            result.SensANG1 =
                config.BSon.GetElementValue<float>(prefix + ".SensANG");
            result.SensAMO1 =
                config.BSon.GetElementValue<float>(prefix + ".SensAMO");
            result.SensANO1 =
                config.BSon.GetElementValue<float>(prefix + ".SensANO");

            return result;
        }

        #region Overrides of AbstractSpeedyConfigProfile
        /// <summary>
        /// The getters below return the parts of EZValueSet filled by ReadFromContainer; before
        /// that call EZValueSet is null and they throw NullReferenceException.
        /// </summary>
        public override BaseDac GetBaseDacValues()
        {
            return this.EZValueSet.BaseDacSet;
        }

        public override bool IsSensorWithTemperaturCompensation()
        {
            // Any stored value other than 1, including 0 or 2, means no temperature compensation.
            return this.EZValueSet.TempCompSensor.NeedsTempComp == 1;
        }

        public override TemperatureCompensationSensor GetTemperaturCompensationSensor()
        {
            return this.EZValueSet.TempCompSensor;
        }

        public override LinearizationOutputEntry GetLinearizationOutput()
        {
            return this.EZValueSet.LinearizationOutputSet;
        }

        public override LinearizationInputEntry GetLinearizationInput()
        {
            return this.EZValueSet.LinearizationInputSet;
        }
        #endregion
    }
}
