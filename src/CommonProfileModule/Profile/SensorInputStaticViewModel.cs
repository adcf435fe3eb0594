/*
 * Sensor input view model whose override derives six values from the selected sensor and
 * converter: the volt-to-SI factor, the valid AC and DC ranges, the unit id and the sensor type.
 * Eddy current sensors are handled with any converter. Inductive and LVDT sensors are handled only
 * with an ICONConverter in DYNAMIC_VOLTAGE or FIX_VOLTAGE_2_18 mode. A matching case writes all
 * six fields and returns true; otherwise the fields keep their previous values and false is
 * returned.
 */
namespace CommonProfileModule.Profile {
    using System;

    using CommonDeviceInterface.Profile;
    using CommonDeviceInterface.ComponentsDatabase;

    using CommonDeviceInterfaces.ComponentsDatabase;

    using log4net;

    public class SensorInputStaticViewModel : SensorInputViewModel {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SensorInputStaticViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null) :
            base(channelNumber, measureChannel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled) {
        }

        /// <summary>
        /// The cases are tested in order: eddy current with a converter, then inductive, then LVDT.
        /// Any other ICONConverter work mode skips both inner branches and returns false without
        /// logging.
        /// </summary>
        public override bool UpdateRangesAndCoSpecial() {
            if (this.SelectedSensor != null) {
                if ((this.SelectedSensor is EddyCurrentSensor) ||
                    (this.SelectedSensor is IEZEddyCurrentSensor)) {
                    // With a converter, the factor is Volt2Value times SensitivityFactor (for
                    // example 0.125 × 2 = 0.25). The AC range is fixed at -5 to 5, and the DC
                    // range is copied from the converter's voltage limits.
                    if (this.SelectedConverter != null) {
                        // Calculate the Factor
                        // First Sensor and hard Wiring-Converter Component
                        this._volt2SIFactor = this.SelectedSensor.Volt2Value * this.SelectedConverter.SensitivityFactor;
                        this._validACRangeMin = -5d;
                        this._validACRangeMax = 5d;
                        this._validDCRangeMin = this.SelectedConverter.LowerVoltageLimit;
                        this._validDCRangeMax = this.SelectedConverter.UpperVoltageLimit;
                        this._unitId = "unit_millimeter";
                        this._selectedSensorType = this.SelectedSensor.GetType();
                        return true;
                    }
                }

                if (this.SelectedSensor != null &&
                    (this.SelectedSensor is InductiveSensor) &&
                    this.SelectedConverter != null &&
                    (this.SelectedConverter is ICONConverter)) {
                    ICONConverter converter = this.SelectedConverter as ICONConverter;
                    InductiveSensor sensor = this.SelectedSensor as InductiveSensor;

                    if (converter.WorkMode == IconConverterMode.DYNAMIC_VOLTAGE) {
                        // The reference is Sensitivity × TransmissionRatio / SensitivityFactor /
                        // 1000, so 8000 × 1 / 1 / 1000 gives 8. In float arithmetic, a zero
                        // SensitivityFactor yields infinity rather than an exception.
                        float referenceImpedance2 = this.SelectedSensor.Sensitivity * converter.TransmissionRatio /
                            converter.SensitivityFactor / 1000f;

                        // The range is negated: MRangeMin 0 and MRangeMax 2 give -2. With a
                        // reference of 8, the factor is -2 / 8 × 1000 = -250.
                        float measureRange2 = (sensor.MRangeMax - sensor.MRangeMin) * -1f;

                        // Convert to mm/V
                        this._volt2SIFactor = measureRange2 / referenceImpedance2 * 1000f;
                        this._validACRangeMin = -7d;
                        this._validACRangeMax = 7d;
                        // The DC window is centred on 10 and is as wide as the reference, so a
                        // reference of 8 gives 6 to 14.
                        this._validDCRangeMin = 10f - (referenceImpedance2 / 2);
                        this._validDCRangeMax = 10f + (referenceImpedance2 / 2);
                        this._unitId = "unit_millimeter";
                        this._selectedSensorType = this.SelectedSensor.GetType();
                        return true;
                    } else if (converter.WorkMode == IconConverterMode.FIX_VOLTAGE_2_18) {
                        // Fixed mode uses 16 as the reference and a fixed DC window of 2 to 18.
                        // The same range of -2 gives a factor of -2 / 16 × 1000 = -125.
                        float referenceImpedance = 16f;

                        float measureRange = (sensor.MRangeMax - sensor.MRangeMin) * -1f;

                        // Convert to mm/V
                        this._volt2SIFactor = measureRange / referenceImpedance * 1000f;
                        this._validACRangeMin = -7d;
                        this._validACRangeMax = 7d;
                        this._validDCRangeMin = 2d;
                        this._validDCRangeMax = 18d;
                        this._unitId = "unit_millimeter";
                        this._selectedSensorType = this.SelectedSensor.GetType();
                        return true;
                    }
                } else if (this.SelectedSensor != null &&
                    (this.SelectedSensor is LVDTSensor) &&
                    this.SelectedConverter != null &&
                    (this.SelectedConverter is ICONConverter)) {
                    ICONConverter converter = this.SelectedConverter as ICONConverter;
                    LVDTSensor sensor = this.SelectedSensor as LVDTSensor;

                    // Same formulas as the inductive branch, applied to the LVDT sensor's values.
                    if (converter.WorkMode == IconConverterMode.DYNAMIC_VOLTAGE) {
                        float referenceImpedance2 = this.SelectedSensor.Sensitivity * converter.TransmissionRatio /
                            converter.SensitivityFactor / 1000f;

                        float measureRange2 = (sensor.MRangeMax - sensor.MRangeMin) * -1f;

                        // Convert to mm/V
                        this._volt2SIFactor = measureRange2 / referenceImpedance2 * 1000f;
                        this._validACRangeMin = -7d;
                        this._validACRangeMax = 7d;
                        this._validDCRangeMin = 10f - (referenceImpedance2 / 2);
                        this._validDCRangeMax = 10f + (referenceImpedance2 / 2);
                        this._unitId = "unit_millimeter";
                        this._selectedSensorType = this.SelectedSensor.GetType();
                        return true;
                    } else if (converter.WorkMode == IconConverterMode.FIX_VOLTAGE_2_18) {
                        float referenceImpedance = 16f;

                        float measureRange = (sensor.MRangeMax - sensor.MRangeMin) * -1f;

                        // Convert to mm/V
                        this._volt2SIFactor = measureRange / referenceImpedance * 1000f;
                        this._validACRangeMin = -7d;
                        this._validACRangeMax = 7d;
                        this._validDCRangeMin = 2d;
                        this._validDCRangeMax = 18d;
                        this._unitId = "unit_millimeter";
                        this._selectedSensorType = this.SelectedSensor.GetType();
                        return true;
                    }
                } else {
                    // Every sensor reaching this branch is logged as an invalid type, because the
                    // converter tests are part of the conditions above. That includes an inductive
                    // or LVDT sensor whose converter is missing or is not an ICONConverter, and an
                    // eddy current sensor without a converter. The message is formatted only when
                    // debug logging is enabled.
                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("Invalid sensor type: {0} ({1})",
                            this.SelectedSensor.ComponentTypeName,
                            this.SelectedSensor.NameNew);
                }
            }

            // Reached for a null sensor and for every unhandled combination; in that case the six
            // fields keep their previous values.
            return false;
        }
    }
}
