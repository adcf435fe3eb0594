/*
 * Computes the voltage windows, the volt-to-unit factor and the unit for static calculation, based
 * on which sensor and converter are selected. UpdateRangesAndCoSpecial handles eddy current
 * sensors with any converter, and inductive and LVDT sensors with an ICON converter in
 * dynamic-voltage or fixed 2–18 mode, writing the base class's range fields. The linear-tolerance
 * values it sets are exposed read-only through ISensorInputLinVoltageTolerance. Any other
 * combination returns false and leaves the fields unchanged.
 */
using System;
using System.Reflection;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using DixonBaseInterface.Interfaces;
using DixonProfileModule.Interfaces;
using log4net;


namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// static calculation
    /// </summary>
    public class SensorInputStaticViewModel : SensorInputViewModel, ISensorInputLinVoltageTolerance
    {
        /// <summary>
        /// Used only for the debug message about an unsupported sensor type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().
                                                                     DeclaringType);
        /// <summary>
        /// Whether to use linear voltage tolerances.
        /// </summary>
        protected bool _useLinVoltageTolerances;

        /// <summary>
        /// Absolute min voltage tolerance (when limit widening enabled)
        /// </summary>
        protected double _validVoltageLinTolerance;

        /// <summary>
        /// Absolute min voltage in volt (when limit widening enabled)
        /// </summary>
        protected double _absoluteMinVoltageRange;

        /// <summary>
        /// Absolute max voltage in volt (when limit widening enabled)
        /// </summary>
        protected double _absoluteMaxVoltageRange;

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorInputStaticViewModel"/> class.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="measureChannel"></param>
        /// <param name="bypassAffectsCokViewModel">The bypass affects cok view model.</param>
        /// <param name="sensorFilter"></param>
        /// <param name="checkLowerSensorLimitEnabled"></param>
        /// <param name="checkUpperSensorLimitEnabled"></param>
        public SensorInputStaticViewModel(int channelNumber,
                                          ChannelEnum measureChannel,
                                          IBypassAffectsCokViewModel bypassAffectsCokViewModel,
                                          Func<SensorComponent, bool> sensorFilter,
                                          Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
                                          Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
            : base(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
        }
        #endregion

        #region
        /// <summary>
        /// Gets a value indicating whether to use linear voltage tolerances.
        /// </summary>
        public bool UseLinVoltageTolerances
        {
            get { return _useLinVoltageTolerances; }
        }

        /// <summary>
        /// Absolute min voltage tolerance (when limit widening enabled)
        /// </summary>
        public double ValidVoltageLinTolerance
        {
            get
            {
                return _validVoltageLinTolerance;
            }
        }
        /// <summary>
        /// Gets the absolute lower min range.
        /// </summary>
        public double AbsoluteMinVoltageRange
        {
            get { return _absoluteMinVoltageRange; }
        }

        /// <summary>
        /// Gets the absolute upper max range.
        /// </summary>
        public double AbsoluteMaxVoltageRange
        {
            get { return _absoluteMaxVoltageRange; }
        }
        #endregion

        /// <summary>
        /// perform sensor/converter combination-specific calculation/modification 
        /// </summary>
        /// <returns></returns>
        public override bool UpdateRangesAndCoSpecial()
        {
            // With no sensor selected, nothing is written and the method returns false.
            if (SelectedSensor != null)
            {
                // An eddy current sensor without a converter does not return here and goes on to
                // the checks below.
                if ((SelectedSensor != null) && ((SelectedSensor is EddyCurrentSensor) || (SelectedSensor is IEZEddyCurrentSensor)))
                {
                    if (SelectedConverter != null)
                    {
                        VoltageRangeMin = -30.5f;
                        VoltageRangeMax = +0.5f;
                        // For example, Volt2Value 8 with SensitivityFactor 1000 gives a factor of
                        // 8.
                        _volt2SIFactor = SelectedSensor.Volt2Value * SelectedConverter.SensitivityFactor / 1000; // for linear
                        _validACRangeMin = -5.0;
                        _validACRangeMax = 5.0;
                        _validDCRangeMin = SelectedConverter.LowerVoltageLimit;
                        _validDCRangeMax = SelectedConverter.UpperVoltageLimit;
                        _useLinVoltageTolerances = false;
                        // The combined AC/DC window is the converter's limits widened by 0.5 on
                        // each side; for example, limits -20 and -2 give -20.5 to -1.5.
                        _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        _unitId = "unit_millimeter";
                        _selectedSensorType = SelectedSensor.GetType();
                        // Every successful branch enables all three optional ranges.
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;

                        return true;
                    }
                }

                // For an inductive sensor with an ICON converter, any work mode other than the two
                // handled below returns false without logging.
                if ((SelectedSensor != null) && (SelectedSensor is InductiveSensor) && (SelectedConverter != null) && (SelectedConverter is ICONConverter)) // 10 to 18V
                {
                    VoltageRangeMin = -0.5f;
                    VoltageRangeMax = 30.5f;
                    var iconConverter = SelectedConverter as ICONConverter;
                    var inductiveSensor = SelectedSensor as InductiveSensor;
                    if (iconConverter.WorkMode == IconConverterMode.DYNAMIC_VOLTAGE)   // linear
                    {
                        // For example, Sensitivity 8000, TransmissionRatio 1 and SensitivityFactor
                        // 1 give 8000 / 1 / 1 / 1000 = 8 V.
                        var idealVoltageRange = SelectedSensor.Sensitivity * iconConverter.TransmissionRatio / ((AbstractConverterComponent)iconConverter).SensitivityFactor / 1000;
                        // The measuring span is negated; MRangeMax 2 and MRangeMin 0 give -2, so
                        // the factor becomes -2 / 8 = -0.25.
                        var sensorRange = (inductiveSensor.MRangeMax - inductiveSensor.MRangeMin) * -1.0f;
                        _volt2SIFactor = sensorRange / idealVoltageRange;
                        
                        _validACRangeMin = -7.0f;
                        _validACRangeMax = 7.0f;

                        // The DC window is centred on 10 V and is idealVoltageRange wide; with 8 V
                        // it spans 6 to 14.
                        _validDCRangeMin = 10.0f - (idealVoltageRange / 2.0f);
                        _validDCRangeMax = 10.0f + (idealVoltageRange / 2.0f);

                        // @warning: the min/max range is checked at METS_FT02. Test procedure must check min/max range at "Customer Range PC Config"/"factory reset window"!

                        _useLinVoltageTolerances = true;
                        // The tolerance is 20 % of the ideal range (1.6 for 8 V). This is the only
                        // branch that sets the flag to true; the others clear the flag but leave
                        // these three values as they were.
                        _validVoltageLinTolerance = idealVoltageRange * 0.2;
                        _absoluteMinVoltageRange = 1.5;
                        _absoluteMaxVoltageRange = 18.5;

                        _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        _unitId = "unit_millimeter";
                        _selectedSensorType = SelectedSensor.GetType();
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;

                        return true;
                    }
                    else if (iconConverter.WorkMode == IconConverterMode.FIX_VOLTAGE_2_18)
                    {
                        // 16 equals the width of the 2 to 18 DC window set below. With a span of
                        // -2 the factor is -2 / 16 = -0.125.
                        var convvoltage = 16;
                        var sensorRange = (inductiveSensor.MRangeMax - inductiveSensor.MRangeMin) * -1.0f;
                        _volt2SIFactor = sensorRange / convvoltage;
                        // laut 617-2 muss Eingangsspannungsbereich +/-7V betragen
                        _validACRangeMin = -7.0f;
                        _validACRangeMax = 7.0f;
                        _validDCRangeMin = 2.0f;
                        _validDCRangeMax = 18.0f;
                        _useLinVoltageTolerances = false;

                        _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        _unitId = "unit_millimeter";
                        _selectedSensorType = SelectedSensor.GetType();
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;

                        return true;
                    }
                }
                else if ((SelectedSensor != null) && (SelectedSensor is LVDTSensor) && (SelectedConverter != null) && (SelectedConverter is ICONConverter)) // 10 to 18V
                {
                    // Same voltage limits as the inductive ICON branch. Unhandled work modes here
                    // also return false without a log entry.
                    VoltageRangeMin = -0.5f;
                    VoltageRangeMax = 30.5f;
                    var iconConverter = SelectedConverter as ICONConverter;
                    var lvdtSensor = SelectedSensor as LVDTSensor;
                    if (iconConverter.WorkMode == IconConverterMode.DYNAMIC_VOLTAGE)
                    {
                        var idealVoltageRange = SelectedSensor.Sensitivity * iconConverter.TransmissionRatio / ((AbstractConverterComponent)iconConverter).SensitivityFactor / 1000;
                        var sensorRange = (lvdtSensor.MRangeMax - lvdtSensor.MRangeMin) * -1.0f;
                        // Unlike the inductive branch, the result is multiplied by 1000; a span of
                        // -2 with 8 V gives -250.
                        _volt2SIFactor = sensorRange / idealVoltageRange * 1000;
                        _validACRangeMin = -7.0f;
                        _validACRangeMax = 7.0f;

                        _validDCRangeMin = 10.0f - (idealVoltageRange / 2.0f);
                        _validDCRangeMax = 10.0f + (idealVoltageRange / 2.0f);
                        // The DC window is computed as in the inductive dynamic branch, but linear
                        // tolerances stay off.
                        _useLinVoltageTolerances = false;
                        _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        _unitId = "unit_millimeter";
                        _selectedSensorType = SelectedSensor.GetType();
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;

                        return true;
                    }
                    else if (iconConverter.WorkMode == IconConverterMode.FIX_VOLTAGE_2_18) //2-18
                    {
                        var convvoltage = 16;
                        var selectedVoltageRange = (lvdtSensor.MRangeMax - lvdtSensor.MRangeMin) * -1.0f;

                        // For example, a span of -2 gives -2 / 16 * 1000 = -125.
                        _volt2SIFactor = selectedVoltageRange / convvoltage * 1000; //um Stromausgangssignal auf Sensorspanne zu skalieren

                        //Voltage In (gemessene)
                        _validACRangeMin = -7.0f;
                        _validACRangeMax = 7.0f;

                        _validDCRangeMin = 2;
                        _validDCRangeMax = 18.0f;
                        _useLinVoltageTolerances = false;

                        _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        _unitId = "unit_millimeter";
                        _selectedSensorType = SelectedSensor.GetType();
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;

                        return true;
                    }
                }
                else
                {
                    // Reached when the sensor is neither an inductive nor an LVDT sensor paired
                    // with an ICON converter. This includes an eddy current sensor without a
                    // converter, provided it is neither of those types.
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("Invalid sensor type: {0} ({1})", SelectedSensor.ComponentTypeName, SelectedSensor.NameNew);
                    }
                }
            }

            
            // Reached for a null sensor, an unsupported combination or an unhandled ICON mode; the
            // range fields keep the values from the last successful call.
            return false;
        }
    }
}
