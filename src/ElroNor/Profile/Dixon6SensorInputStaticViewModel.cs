using System;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.ProfileDixon;
using System.Reflection;
using CommonDeviceInterface.ComponentsDatabase;
using DixonBaseInterface.Interfaces;
using DixonProfileModule.Interfaces;
using log4net;

namespace ElroNor.Profile
{
	/// <summary>
	/// Static sensor input for the Dixon6 card; the extra properties expose the linear voltage
	/// tolerance values set in UpdateRangesAndCoSpecial.
	/// </summary>
	public class Dixon6SensorInputStaticViewModel : Dixon6SensorInputViewModel, ISensorInputLinVoltageTolerance
	{
		#region Creation and Destruction (c'tors / dtor)

		public Dixon6SensorInputStaticViewModel(int channelNumber, ChannelEnum measureChannel
			, IBypassAffectsCokViewModel bypassAffectsCokViewModel, Func<SensorComponent, Boolean> sensorFilter
		, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null
		, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
			: base(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
		{
			// Glitch suppression is switched off for every static input.
			GlitchSuppressionAvailable = false;
		}

		#endregion Creation and Destruction (c'tors / dtor)

		/**
		   *  Used to indicate when voltage tolerance should be calculated linearly (Only for A05)
		   */
		protected bool _useLinVoltageTolerances;

		public bool UseLinVoltageTolerances => _useLinVoltageTolerances;

		protected double _validVoltageLinTolerance;
		public double ValidVoltageLinTolerance => _validVoltageLinTolerance;

		protected double _absoluteMinVoltageRange;
		public double AbsoluteMinVoltageRange => _absoluteMinVoltageRange;

		protected double _absoluteMaxVoltageRange;
		public double AbsoluteMaxVoltageRange => _absoluteMaxVoltageRange;

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		///  actualizes voltage and measurement ranges
		///  called, when a sensor is selected in the sensor combo box
		/// </summary>
		/// <returns></returns>
		public override bool UpdateRangesAndCoSpecial()
		{
			//SelectedSensor not null in most cases; because only stands bevor reading the sensor type
			//Sometimes SelectedSensor is null !!! 
			if (SelectedSensor != null)
			{
				// Eddy-current sensors get ranges only with a converter; without one the code
				// falls through to the later checks and ends with false.
				if (
					SelectedSensor is EddyCurrentSensor ||
					SelectedSensor is IEZEddyCurrentSensor)
				{
					if (SelectedConverter!=null)
					{
						// Negative voltage window from -30.5 V to 0.5 V, the output range expected
						// from eddy-current converters.
						VoltageRangeMin = -30.5f;
						VoltageRangeMax = 0.5f;
						//=> the MSi image is fitting to this Voltage [V] as value
						//=> the MSi image is not fitting the measurement range
						_volt2SIFactor = SelectedSensor.Volt2Value * SelectedConverter.SensitivityFactor / 1000.0f; //[m/V]
						// Range +/- 5V possible
						_validACRangeMin = -5.0;
						_validACRangeMax = 5.0;
						// V Einkanal, Dixon2: AC 0-10
						_validDCRangeMin = SelectedConverter.LowerVoltageLimit;
						_validDCRangeMax = SelectedConverter.UpperVoltageLimit;
						//linear Toleranz:
						_useLinVoltageTolerances = false;
						// +/- 10V possible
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

				// Any failed condition, including an ICON converter missing, goes to the LVDT
				// check in the else branch.
				if (SelectedSensor is InductiveSensor && SelectedConverter != null 
				                                      && SelectedConverter is ICONConverter iconConverter)
				{
					var i2Converter = SelectedConverter as ICONConverter;
					var inductiveSensor = SelectedSensor as InductiveSensor;
					
					VoltageRangeMin = -0.5f; // enough to show MSI min
					VoltageRangeMax = 30.5f; // enough to show MSI max

					if (i2Converter.WorkMode == IconConverterMode.DYNAMIC_VOLTAGE)
					{

						// Sensitivity in mA/mm. E.g. Sensitivity 2, TransmissionRatio 1000,
						// SensitivityFactor 1 gives 2*1000/1/1000 = 2 mA/mm.
						var sensitivityIcon = SelectedSensor.Sensitivity * i2Converter.TransmissionRatio /
						                            i2Converter.SensitivityFactor / 1000.0f; //[mA/mm]
						// Multiplied by -1, so a normal range with MRangeMax above MRangeMin gives
						// a negative span.
						var iconRange = (inductiveSensor.MRangeMax - inductiveSensor.MRangeMin) * -1; //[mm]

						//=> the MSi image is fitting to this [mA!!!] as value:
						_volt2SIFactor = iconRange / sensitivityIcon; //[mm/mA]
						
						
						// Range +/- 7V possible  //Task 17120
						_validACRangeMin = -7.0;
						_validACRangeMax = 7.0;
						// Value between 8..12 mA for max sensor
						_validDCRangeMin = 10f - sensitivityIcon / 2;
						_validDCRangeMax = 10f + sensitivityIcon / 2;
						//linear Toleranz:
						_useLinVoltageTolerances = true;
						// The linear tolerance is 20% of sensitivity; 2 mA/mm gives 0.4 mA. It is
						// used only while UseLinVoltageTolerances is true.
						_validVoltageLinTolerance = sensitivityIcon * 0.2; //mA -> +/-0.4 mA ~ +/- 2 mm for 2...18 mm Icon
						_absoluteMinVoltageRange = 1.5; //mA fixed limits for measurement value 1
						_absoluteMaxVoltageRange = 18.5; //mA fixed limits for measurement value 1
						// +/- 10mA possible
						_validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
						_validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;

						_unitId = "unit_millimeter";

						_selectedSensorType = SelectedSensor.GetType();
						acDcOptRangeEnable = true;
						acOptRangeEnable = true;
						dcOptRangeEnable = true;
						return true;
					}

					// The 4-20 mA mode uses the fixed 16 mA span; a range of 0..16 mm gives -16/16
					// = -1 mm/mA.
					if (i2Converter.WorkMode == IconConverterMode.FIX_VOLTAGE_2_18)
					{
						//according to VRIconAnalog1335.jar:
						var fiducialMeasurementRange = 20.0f - 4.0f; //[mA]
						var iconRange = (inductiveSensor.MRangeMax - inductiveSensor.MRangeMin) * -1f; //[mm]

						//=> the MSi image is fitting to this [mA!!!] as value:
						_volt2SIFactor = (iconRange / fiducialMeasurementRange); //[mm/mA]

						// Range +/- 7V possible
						_validACRangeMin = -7.0;
						_validACRangeMax = 7.0;
						// Value between 2..18 mA possible
						_validDCRangeMin = 2.0;
						_validDCRangeMax = 18.0;
						//linear Toleranz:
						_useLinVoltageTolerances = false;//Task 17120
						// +/- 10mA possible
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
					// Only LVDT sensors with an ICON converter get ranges here; all other types
					// are logged and return false.
					if (SelectedSensor is LVDTSensor && SelectedConverter != null 
					                                 && SelectedConverter is ICONConverter)
					{
						var i2Converter = SelectedConverter as ICONConverter;
						var lvdtSensor = SelectedSensor as LVDTSensor;

						//WICHTIG: 
						//Dieses UpdateRangesAndCoSpecial() wird beim umladen ausgeführt,
						//dann fehlt aber noch die neue SelectedSensor !!!
						//=> Sollte der falsche Sensor aktuell sein. dann gibt es buggy
						//   voltage ranges.

						VoltageRangeMin = -0.5f; // enough to show MSI min
						VoltageRangeMax = 30.5f; // enough to show MSI max
						
						// Other work modes match neither branch and end in false with the ranges
						// already partly set.
						if (i2Converter.WorkMode == IconConverterMode.DYNAMIC_VOLTAGE)
						{
							var iconSensitivityCal =
								SelectedSensor.Sensitivity * i2Converter.TransmissionRatio /
								i2Converter.SensitivityFactor / 1000.0f;

							//EmployICON implementation:
							
							var workingRange = (lvdtSensor.MRangeMax - lvdtSensor.MRangeMin) * -1; //[mm]

							//=> the MSi image is fitting to this [mA!!!] as value:
							//try to handle it in a way that it corresponds to VolatageMeasurement
							_volt2SIFactor = workingRange / iconSensitivityCal*1000; //[mm/mA]==[μm/V]
							// Range +/- 7mA possible
							_validACRangeMin = -7.0;
							_validACRangeMax = 7.0;
							// Value between 8..12 mA for nominal sensitivity
							_validDCRangeMin = 10f-iconSensitivityCal / 2;
							_validDCRangeMax = 10f+iconSensitivityCal / 2;
							//linear Toleranz:
							_useLinVoltageTolerances = false;//Task 17120
							// +/- 10mA possible
							_validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
							_validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;

							_unitId = "unit_millimeter";

							_selectedSensorType = SelectedSensor.GetType();
							acDcOptRangeEnable = true;
							acOptRangeEnable = true;
							dcOptRangeEnable = true;
							return true;
						}

						if (i2Converter.WorkMode == IconConverterMode.FIX_VOLTAGE_2_18)
						{
							float fiducialMeasurementRange = 16.0f;//according to VRIconAnalog1335.jar
							var iconRange = (lvdtSensor.MRangeMax - lvdtSensor.MRangeMin) * -1; //[mm]

							//=> the MSi image is fitting to this [mA!!!] as value:
							_volt2SIFactor = (iconRange / fiducialMeasurementRange) * 1000; //[mm/mA]

							// Range +/- 7V possible
							_validACRangeMin = -7.0;
							_validACRangeMax = 7.0;
							// Value between 2..18 mA possible
							_validDCRangeMin = 2.0;
							_validDCRangeMax = 18.0;
							//linear Toleranz:
							_useLinVoltageTolerances = false;//Task 17120
							// +/- 10mA possible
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
						if(Log.IsDebugEnabled)
							Log.DebugFormat("Invalid sensor type: {0} ({1})", SelectedSensor.ComponentTypeName, SelectedSensor.NameNew);
					}
				}
			}

			// Reached for a null sensor, an unsupported sensor/converter pair, or an unhandled
			// converter mode.
			return false;
		}
	}
}
