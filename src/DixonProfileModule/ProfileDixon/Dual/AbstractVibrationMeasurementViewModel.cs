/*
 * Holds the measurement settings of one channel of a dual-sensor vibration profile as bindable
 * properties: evaluation, key source, measuring range, speed limits, cutoff frequencies and time
 * window, plus per-group custom-setting flags. Attributes on each property name other members of
 * this class (asMeasurement, UseSpeed, MRangeMax, GetRangeMax_SubSpeed and others), so changing
 * one value changes how or whether others are shown, enabled or range-checked. Several setters
 * also push values into the shared analysis view model (_analysisViewModel, Analysis) or into
 * RunUpDown. InitBlockAddress reads ChannelNumber, and InitKeySources reads the tach addresses it
 * creates, so InitKeySources has to run after InitBlockAddress.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDAVFramework;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual
{
	/// <summary>
	///     Class that contains the Measurement properties used by dual sensor profiles.
	///     It is shared by the profiles ProfileDixon and ProfilePhasor
	/// </summary>
	public abstract partial class AbstractVibrationMeasurementViewModel
		: BindableBase, IResetCustomSetting, IScalarMeasurement, IMeasurementChannelSpecificSubpart,
			global::DixonProfileModule.Interfaces.IOrderAnalysis, IAnalysisGap, global::DixonProfileModule.Interfaces.IBandAnalysis, ICommonBandAnalysis, global::DixonProfileModule.Interfaces.IPeakVueAnalysis, IGapVoltageSource,
			INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis, IProfilePart, IChannelOk,
			ISubOverSpeedMRangeMeasurement, ISubOverSpeedMeasurement
	{
		/// <summary>
		/// Derives the optional speed limits from NominalSpeed and resets the other optional
		/// fields. For NominalSpeed 3000 this gives SubSpeed 250, SpeedTolerance 50 and OverSpeed
		/// 3500.
		/// </summary>
		protected virtual void ResetSpeedCustomSetting()
		{
			// The truncated result is floored at 1, so NominalSpeed 11 (0.916) still gives
			// SubSpeed 1 and meets its RangeValidator minimum.
			PropertyHelper.ForcePropertyChange(x => SubSpeed = x, Math.Max((int)(NominalSpeed * 0.08333333334), 1));
			PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)(NominalSpeed * 0.01666666667));
			// OverSpeed is capped at 65535, its RangeValidator maximum. NominalSpeed may go up to
			// 65000, so 60000 would otherwise give about 70000.
			PropertyHelper.ForcePropertyChange(x => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.16666666667), 65535));

			// If the cap was hit, the tolerance becomes half the remaining gap instead. For
			// NominalSpeed 60000 that is (65535 - 60000) * 0.5 = 2767.
			if (OverSpeed >= 65535)
				PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
			PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)2);
			PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)4);
			PropertyHelper.ForcePropertyChange(x => UpperCutoffFrequency = x, CutoffFreqMax);
			PropertyHelper.ForcePropertyChange(x => LowerCutoffFrequency = x, CutoffFreqMin);
			// This is set through the plain setter. The default is the window with the largest
			// time, which is why AvailableTimeWindows has to be filled first.
			SelectedTimeWindow = GetDefaultTimeWindow();
		}

		/// <summary>
		/// Every group name reports that custom settings exist.
		/// </summary>
		public bool HasCustomSettings(string groupName)
		{
			return true;
		}

		/// <summary>
		/// A group that was never set reads as false.
		/// </summary>
		public bool GetCustomSettings(string groupName)
		{
			return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
		}

		public void SetCustomSettings(string groupName, bool value)
		{
			_customSettings[groupName] = value;
			// An empty property name tells bindings that all properties changed, so attributes
			// such as Active("!asMeasurement") are evaluated again.
			RaisePropertyChanged("");
		}

		/// <summary>
		/// The basis, tach, status and system-state addresses are the same for both channels. The
		/// channel-dependent addresses differ only in their second argument, 1 or 2. A
		/// ChannelNumber other than 1 or 2 leaves the channel fields as they were.
		/// </summary>
		private void InitBlockAddress()
		{
			this._ba_BasisInfo = new BlockAddress(10, 1, 0);
			// IsTimeModeSelected compares against this exact instance, so the "lblTime" key source
			// must share it.
			this._ba_NoTach = new BlockAddress(0, 0, 0);
			this._ba_Tach1 = new BlockAddress(16, 1, 0);
			this._ba_Tach2 = new BlockAddress(16, 2, 0);

			this._ba_statusManager = new BlockAddress(4, 1, 0);
			this._ba_SystemState = new BlockAddress(25, 1, 0);

			switch (ChannelNumber)
			{
				case 1:
					this._ba_MeasureVibDyn = new BlockAddress(3, 1, 0);

					this._ba_MeasureVibDyn_Speed = new BlockAddress(3, 1, 1);

					this._runsAtNominalSpeedSource = new BlockAddress(3, 1, 131);


					// The five order groups (Na to Ne) start at offsets 24, 40, 56, 72 and 88, 16
					// apart. Each group takes four consecutive entries: peak, phase, reference
					// peak and reference phase.
					this._ba_NaOrderPeakSource = new BlockAddress(3, 1, 24);
					this._ba_NaOrderPhaseSource = new BlockAddress(3, 1, 25);
					this._ba_NaOrderPeakRefSource = new BlockAddress(3, 1, 26);
					this._ba_NaOrderPhaseRefSource = new BlockAddress(3, 1, 27);

					this._ba_NbOrderPeakSource = new BlockAddress(3, 1, 40);
					this._ba_NbOrderPhaseSource = new BlockAddress(3, 1, 41);
					this._ba_NbOrderPeakRefSource = new BlockAddress(3, 1, 42);
					this._ba_NbOrderPhaseRefSource = new BlockAddress(3, 1, 43);

					this._ba_NcOrderPeakSource = new BlockAddress(3, 1, 56);
					this._ba_NcOrderPhaseSource = new BlockAddress(3, 1, 57);
					this._ba_NcOrderPeakRefSource = new BlockAddress(3, 1, 58);
					this._ba_NcOrderPhaseRefSource = new BlockAddress(3, 1, 59);

					this._ba_NdOrderPeakSource = new BlockAddress(3, 1, 72);
					this._ba_NdOrderPhaseSource = new BlockAddress(3, 1, 73);
					this._ba_NdOrderPeakRefSource = new BlockAddress(3, 1, 74);
					this._ba_NdOrderPhaseRefSource = new BlockAddress(3, 1, 75);

					this._ba_NeOrderPeakSource = new BlockAddress(3, 1, 88);
					this._ba_NeOrderPhaseSource = new BlockAddress(3, 1, 89);
					this._ba_NeOrderPeakRefSource = new BlockAddress(3, 1, 90);
					this._ba_NeOrderPhaseRefSource = new BlockAddress(3, 1, 91);
					break;

				case 2:
					this._ba_MeasureVibDyn = new BlockAddress(3, 2, 0);
					
					this._ba_MeasureVibDyn_Speed = new BlockAddress(3, 2, 1);

					this._runsAtNominalSpeedSource = new BlockAddress(3, 2, 131);
					
					this._ba_NaOrderPeakSource = new BlockAddress(3, 2, 24);
					this._ba_NaOrderPhaseSource = new BlockAddress(3, 2, 25);
					this._ba_NaOrderPeakRefSource = new BlockAddress(3, 2, 26);
					this._ba_NaOrderPhaseRefSource = new BlockAddress(3, 2, 27);

					this._ba_NbOrderPeakSource = new BlockAddress(3, 2, 40);
					this._ba_NbOrderPhaseSource = new BlockAddress(3, 2, 41);
					this._ba_NbOrderPeakRefSource = new BlockAddress(3, 2, 42);
					this._ba_NbOrderPhaseRefSource = new BlockAddress(3, 2, 43);

					this._ba_NcOrderPeakSource = new BlockAddress(3, 2, 56);
					this._ba_NcOrderPhaseSource = new BlockAddress(3, 2, 57);
					this._ba_NcOrderPeakRefSource = new BlockAddress(3, 2, 58);
					this._ba_NcOrderPhaseRefSource = new BlockAddress(3, 2, 59);

					this._ba_NdOrderPeakSource = new BlockAddress(3, 2, 72);
					this._ba_NdOrderPhaseSource = new BlockAddress(3, 2, 73);
					this._ba_NdOrderPeakRefSource = new BlockAddress(3, 2, 74);
					this._ba_NdOrderPhaseRefSource = new BlockAddress(3, 2, 75);

					this._ba_NeOrderPeakSource = new BlockAddress(3, 2, 88);
					this._ba_NeOrderPhaseSource = new BlockAddress(3, 2, 89);
					this._ba_NeOrderPeakRefSource = new BlockAddress(3, 2, 90);
					this._ba_NeOrderPhaseRefSource = new BlockAddress(3, 2, 91);

					break;
			}
		}

		/// <summary>
		/// The list order sets the selection order and the default. Each entry wraps one of the
		/// addresses built in InitBlockAddress.
		/// </summary>
		private void InitKeySources()
		{
			_keySources = new List<KeySource>();
			_keySources.Add(new KeySource("lblKey1", _ba_Tach1));
			_keySources.Add(new KeySource("lblKey2", _ba_Tach2));
			_keySources.Add(new KeySource("lblTime", _ba_NoTach));

			// default key is key1
			SelectedKeySource = _keySources.FirstOrDefault();
		}

		public IEnumerable<KeySource> KeySources => _keySources;

		[DisplayName("lblTacho")]
		[Description("ttTacho")]
		[Group("Measurement")]
		[Order(26)]
		[Selection("KeySources", "DisplayName")]
		public KeySource SelectedKeySource
		{
			get { return _selectedKeySource; }
			// UseSpeed is true only when a key source with a non-null Value and a non-zero Index
			// is chosen. A null selection or null Value gives false. The speed properties name
			// UseSpeed in their Visible attributes, and RunUpDown.KeyAvailable mirrors it.
			set
			{
				_selectedKeySource = value;
				RaisePropertyChanged("SelectedKeySource");
				if (SelectedKeySource != null
					&& SelectedKeySource.Value != null
					&& SelectedKeySource.Value.Index != 0)
				{
					UseSpeed = true;
				}
				else
				{
					UseSpeed = false;
				}				
				RunUpDown.KeyAvailable = UseSpeed;
			}
		}

		/// <summary>
		///     Selected evaluation of the current sensor
		/// </summary>
		[Important(true)]
		[DisplayName("lblEvaluation")]
		[Description("ttEvaluation")]
		[Group("Measurement")]
		[Order(20)]
		[Selection("AvailableEvaluations", "DisplayName")]
		public Evaluation SelectedEvaluation
		{
			get { return _selectedEvaluation; }
			// The order of steps matters: the scalar source, frequency ranges and time windows are
			// refreshed first. Only then is MeasuringRange re-notified, because its validator
			// maximum MRangeMax depends on the evaluation.
			set
			{
				_selectedEvaluation = value;
				RaisePropertyChanged("SelectedEvaluation");
				UpdateScalarSource();
				UpdateFrequencyRanges(SelectedEvaluation);
				UpdateTimeWindow();
				RaisePropertyChanged("MeasuringRange");
				// A null evaluation skips this block, so the analysis view model keeps the
				// previous unit and peak-peak maximum.
				if (_selectedEvaluation != null)
				{
					RaisePropertyChanged("PeakUnitId");
					_analysisViewModel.NotFirstOrderUnit = _selectedEvaluation.Unit_id;
					NotFirstOrderUnit = _selectedEvaluation.Unit_id;
					// This passes the sensor's raw peak-peak maximum, without the 0-P or RMS
					// scaling that MRangeMax applies.
					_analysisViewModel.NotFirstOrderMeasuringRangeMaxMeasurementPP = GetValuePeakPeak();
				}
			}
		}

		/// <summary>
		///     The minimum value a cutoff frequency may have (used for validation).
		/// </summary>
		public float CutoffFreqMin
		{
			get { return _cutoffFreqMin; }
			set
			{
				_cutoffFreqMin = value;
				RaisePropertyChanged("CutoffFreqMin");
			}
		}

		/// <summary>
		///     The maximum value a cutoff frequency may have (used for validation).
		/// </summary>
		public float CutoffFreqMax
		{
			get { return _cutoffFreqMax; }
			set
			{
				_cutoffFreqMax = value;
				RaisePropertyChanged("CutoffFreqMax");
			}
		}

		/// <summary>
		///     The current value of the acceleration upper cutoff frequency.
		/// </summary>
		public float AcqUpperCutOffFrequencyAC
		{
			get { return _acqUpperCutOffFrequencyAC; }
			protected set
			{
				_acqUpperCutOffFrequencyAC = value;
				RaisePropertyChanged("AcqUpperCutOffFrequencyAC");
			}
		}

		/// <summary>
		/// An empty string is returned when no evaluation is selected.
		/// </summary>
		public string MeasuringRangeUnit
		{
			get
			{
				if (SelectedEvaluation != null)
				{
					return SelectedEvaluation.Unit_id;
				}

				return "";
			}
		}

		/// <summary>
		///     The minimum value the measurement range may have.
		/// </summary>
		public virtual double MRangeMin
		{
			get { return 0.0; }
		}

		/// <summary>
		/// A change to the feeder's valid AC range alters GetValuePeakPeak, so MRangeMax is
		/// re-notified and the MeasuringRange validator sees the new limit. Other property names
		/// are ignored.
		/// </summary>
		protected virtual void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ValidACRangeMin":
				case "ValidACRangeMax":
					RaisePropertyChanged("MRangeMax");
					break;
			}
		}

		/// <summary>
		///     Returns the maximum Peak-Peak-Range of the sensor.
		/// </summary>
		/// <returns></returns>
		private double GetValuePeakPeak()
		{
			// Integration settings come from the current evaluation, on the default channel.
			return GetValuePeakPeak(NeedsIntegration(), IntegrationUnitFactor());
		}

		/// <summary>
		///		Calculates the peak-to-peak value based on the provided parameters.
		/// </summary>
		/// <param name="integrate">Indicates whether integration should be applied.</param>
		/// <param name="integrationUnitFactor">The unit factor to use for scaling during integration.</param>
		/// <param name="channel">The channel number, defaulting to Channel 1; not used in the calculation.</param>
		/// <returns>The calculated peak-to-peak value.</returns>
		public double GetValuePeakPeak(bool integrate, double integrationUnitFactor, ChannelEnum channel = ChannelEnum.Channel1)
		{
			// Abs makes the order of min and max irrelevant. For min -10, max 10 and Volt2SIFactor
			// 0.1, valuePP is 20 * 0.1 = 2, and the ceiling maxPP is 25 * 0.1 = 2.5.
			double valuePP = Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor;
			double maxPP = 25.0 * _feeder.Volt2SIFactor;
			
			if (integrate)
			{
				// The range is scaled by the unit factor and by 1000 / IntegrationFactor. The
				// ceiling is scaled only by the unit factor.
				valuePP = valuePP * integrationUnitFactor * 1000.0 / IntegrationFactor;
				maxPP *= integrationUnitFactor;
			}
			
			// The result is never above the ceiling. In the example above it stays 2; a span of 40
			// V would be cut to 2.5.
			valuePP = Math.Min(valuePP, maxPP);
			return valuePP;
		}

		/// <summary>
		///     The maximum value the measurement range may have.
		/// </summary>
		public virtual double MRangeMax
		{
			get
			{
				// Evaluations are matched by reference to the stored instances. 0-P evaluations
				// halve the peak-peak value and RMS ones divide it by 2√2, so a peak-peak of 2
				// gives 1 and about 0.707. Any other evaluation, including null, gets the full
				// peak-peak value.
				double peakPeak = GetValuePeakPeak();
				if (SelectedEvaluation == _acceleration0P
				    || SelectedEvaluation == _displacement0P
				    || SelectedEvaluation == _velocity0P
				    || SelectedEvaluation == _voltageInput0P)
				{
					return peakPeak / 2.0;
				}

				if (SelectedEvaluation == _accelerationRMS
				    || SelectedEvaluation == _displacementRMS
				    || SelectedEvaluation == _velocityRMS
				    || SelectedEvaluation == _voltageInputRMS)
				{
					return peakPeak / (2 * Math.Sqrt(2.0));
				}

				return peakPeak;
			}
		}

		/// <summary>
		///     Selected measurement range (value between MRangeMin and MRangeMax)
		/// </summary>
		[DisplayName("lblMeasuringRange")]
		[Description("ttMeasuringRange")]
		[Group("Measurement")]
		[Order(25)]
		[Unit("!MeasuringRangeUnit", "false")]
		[RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
		public double MeasuringRange
		{
			get { return _measuringRange; }
			// The PeakVue, peak and band maxima are re-notified because they depend on this range.
			// UpdateMeasuringRange then receives the span from 0 to the new value.
			set
			{
				_measuringRange = value;
				RaisePropertyChanged("MeasuringRange");
				RaisePropertyChanged("PeakVueMeasuringRangeMax");
				RaisePropertyChanged("PeakMeasuringRangeMax");
				RaisePropertyChanged("BandMeasuringRangeMax");
				UpdateMeasuringRange(0.0F, value);
			}
		}

		public bool UseSpeed
		{
			get { return _useSpeed; }
			protected set
			{
				_useSpeed = value;
				RaisePropertyChanged("UseSpeed");
			}
		}

		/// <summary>
		///     Nominal speed property of the sensor-profile.
		/// </summary>
		[Important(true)]
		[DisplayName("lblNominalSpeed")]
		[Description("ttNominalSpeed")]
		[Group("Measurement")]
		[Order(30)]
		[RangeValidator(Min = "1", Max = "65000")]
		[Unit("unit_rotations_per_minute", "false")]
		[Visible("!UseSpeed")]
		[DecimalPlaces("0")]
		public double NominalSpeed
		{
			get { return _nominalSpeed; }
			// Only the value and its notification change here. The derived speeds are recomputed
			// only by ResetSpeedCustomSetting, while the validators read the new value right away.
			set
			{
				_nominalSpeed = value;
				RaisePropertyChanged("NominalSpeed");
			}
		}

		/// <summary>
		/// The Active attributes of the optional properties name this method. It turns the
		/// "^Measurement$" custom-setting flag, whose key is passed as it stands, into "true" or
		/// "false".
		/// </summary>
		public string asMeasurement()
		{
			if (GetCustomSettings("^Measurement$"))
			{
				return "true";
			}

			return "false";
		}

		[DisplayName("lblSubSpeed")]
		[Description("ttSubSpeed")]
		[Group("Measurement_O")]
		[Order(50)]
		[Active("!asMeasurement")]
		[Unit("unit_rotations_per_minute", "false")]
		[Visible("!UseSpeed")]
		[RangeValidator(Min = "1", Max = "!GetRangeMax_SubSpeed")]
		[DecimalPlaces("0")]
		public double SubSpeed
		{
			get { return _subspeed; }
			set
			{
				_subspeed = value;
				RaisePropertyChanged("SubSpeed");
			}
		}

		private double GetRangeMax_SubSpeed
		{
			// The upper limit for SubSpeed is NominalSpeed minus the tolerance, floored at 1 and
			// capped at 65535. For 3000 and 50 this gives 2950; for 1 and 5 it gives 1.
			get { return Math.Min(65535, _nominalSpeed - speedTolerance < (double)1 ? 1 : _nominalSpeed - speedTolerance); }
		}

		[DisplayName("lblOverSpeed")]
		[Description("ttOverSpeed")]
		[Group("Measurement_O")]
		[Order(60)]
		[Active("!asMeasurement")]
		[Unit("unit_rotations_per_minute", "false")]
		[Visible("!UseSpeed")]
		[RangeValidator(Min = "1", Max = "65535")]
		[DecimalPlaces("0")]
		public double OverSpeed
		{
			get { return _overSpeed; }
			set
			{
				_overSpeed = value;
				RaisePropertyChanged("OverSpeed");
			}
		}

		[DisplayName("lblSpeedTolerance")]
		[Description("ttSpeedTolerance")]
		[Group("Measurement_O")]
		[Order(70)]
		[Active("!asMeasurement")]
		[Unit("unit_rotations_per_minute", "false")]
		[Visible("!UseSpeed")]
		[RangeValidator(Min = "0", Max = "!GetRangeMax_DeltaSpeed")]
		[DecimalPlaces("0")]
		public double SpeedTolerance
		{
			get
			{
				return speedTolerance;
			}

			set
			{
				speedTolerance = value;
				RaisePropertyChanged("SpeedTolerance");
			}
		}

		/// <summary>
		/// The tolerance limit is the smaller of the gaps above and below nominal, clamped to 1 to
		/// 65535 and returned as text for the validator. With OverSpeed 3500, NominalSpeed 3000 and
		/// SubSpeed 250 the gaps are 500 and 2750, so the result is "500". Equal gaps take the
		/// second branch, which gives the same number.
		/// </summary>
		private string GetRangeMax_DeltaSpeed()
		{
			if ((_overSpeed - _nominalSpeed) < (_nominalSpeed - _subspeed))
			{
				return Math.Min(65535, Math.Max(1, _overSpeed - _nominalSpeed)).ToString();
			}
			return Math.Min(65535, Math.Max(1, _nominalSpeed - _subspeed)).ToString();
		}

		/// <summary>
		/// ResetSpeedCustomSetting sets the default of 4 here and of 2 for the instationary count.
		/// </summary>
		[DisplayName("lblRotationsPerCycleStationary")]
		[Description("ttRotationsPerCycleStationary")]
		[Group("Measurement_O")]
		[Order(80)]
		[Active("!asMeasurement")]
		[Visible("!UseSpeed")]
		[RangeValidator(Min = "1", Max = "128")]
		public short RotationsPerCycleStationary
		{
			get { return rotationsPerCycleStationary; }
			set
			{
				rotationsPerCycleStationary = value;
				RaisePropertyChanged("RotationsPerCycleStationary");
			}
		}

		[DisplayName("lblRotationsPerCycleInstationar")]
		[Description("ttRotationsPerCycleInstationar")]
		[Group("Measurement_O")]
		[Order(90)]
		[Active("!asMeasurement")]
		[Visible("!UseSpeed")]
		[RangeValidator(Min = "1", Max = "128")]
		public short RotationsPerCycleInstationary
		{
			get { return rotationsPerCycleInstationary; }
			set
			{
				rotationsPerCycleInstationary = value;
				RaisePropertyChanged("RotationsPerCycleInstationary");
			}
		}

		/// <summary>
		///     User-Property of the upper cutoff frequency.
		/// </summary>
		[DisplayName("lblUpperCutoffFrequency")]
		[Description("ttUpperCutoffFrequency")]
		[Group("Measurement_O")]
		[Order(100)]
		[Unit("unit_hertz", "false")]
		[Active("!asMeasurement")]
		[Visible("!ShowUpperCutoffFrequency")]
		[RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
		public double UpperCutoffFrequency
		{
			get { return _upperCutoffFrequency; }
			set
			{
				_upperCutoffFrequency = value;
				RaisePropertyChanged("UpperCutoffFrequency");
				// The upper cutoff also becomes the upper band-range limit in the analysis view
				// model.
				_analysisViewModel.BandRangeRangeMax = value;
			}
		}

		/// <summary>
		///     User-Property of the lower cutoff frequency.
		/// </summary>
		[DisplayName("lblLowerCutoffFrequency")]
		[Description("ttLowerCutoffFrequency")]
		[Group("Measurement_O")]
		[Order(110)]
		[Unit("unit_hertz", "false")]
		[Active("!asMeasurement")]
		[Visible("!ShowLowerCutoffFrequency")]
		[RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
		public double LowerCutoffFrequency
		{
			get { return _lowerCutoffFrequency; }
			set
			{
				_lowerCutoffFrequency = value;
				RaisePropertyChanged("LowerCutoffFrequency");
				// Setting the lower cutoff recomputes the band-range minimum of the analysis view
				// model through UpdateBandMinRangeFrequency.
				UpdateBandMinRangeFrequency(Analysis);
			}
		}

		/// <summary>
		///		Updates the minimum range frequency for a given analysis object based on the current settings.
		/// </summary>
		/// <param name="analysis">The analysis object to update, containing settings related to band analysis.</param>
		private void UpdateBandMinRangeFrequency(AbstractAnalysisViewModel analysis)
		{
			// With band integration enabled, the minimum is fixed at 1 for low-frequency
			// measurement or 25 otherwise, whatever the lower cutoff is. Without integration it
			// follows LowerCutoffFrequency.
			var bandRangeMin = analysis.BandAnalysisIntegrationEnabled
				? (IsLowFrequencyMeasurement ? 1 : 25)
				: this.LowerCutoffFrequency;

			analysis.BandRangeRangeMin = bandRangeMin;
		}

		/// <summary>
		///     Selected time window of the current sensor
		/// </summary>
		[DisplayName("lblTimeWindow")]
		[Description("lblTimeWindow")]
		[Group("Measurement_O")]
		[Order(115)]
		[Active("!asMeasurement")]
		[Visible("!IsTimeModeSelected")]
		[Selection("AvailableTimeWindows", "DisplayName")]
		public TimeWindow SelectedTimeWindow
		{
			get { return _selectedTimeWindow; }
			set
			{
				_selectedTimeWindow = value;
				RaisePropertyChanged("SelectedTimeWindow");
			}
		}

		public IEnumerable<TimeWindow> AvailableTimeWindows
		{
			get { return _availableTimeWindows; }
			protected set
			{
				_availableTimeWindows = value;
				RaisePropertyChanged("AvailableTimeWindows");
			}
		}

		/// <summary>
		/// Single throws when no window, or more than one window, has the largest TimeInMs.
		/// </summary>
		public TimeWindow GetDefaultTimeWindow()
		{
			var maxTime = AvailableTimeWindows.Max(x => x.TimeInMs);
			return AvailableTimeWindows.Single(x => x.TimeInMs == maxTime);
		}

		private void UpdateTimeWindow()
		{
			// The selection is kept in a local before the list is replaced. Contains uses the
			// equality of TimeWindow, and a selection missing from the new list becomes null
			// rather than the default.
			var selectedTimeWindow = SelectedTimeWindow;
			AvailableTimeWindows = GetAvailableTimeWindows();

			//Check if new available time windows contain selected time window
			//If yes, the selected time window value is reusable and will be restored, but if not, selection gets reset
			if (AvailableTimeWindows.Contains(selectedTimeWindow))
			{
				SelectedTimeWindow = selectedTimeWindow;
			}
			else
			{
				SelectedTimeWindow = null;
			}
		}

		public bool IsTimeModeSelected
		{
			get
			{
				// This compares by reference with the _ba_NoTach instance, so it is true only for
				// the "lblTime" key source. The Visible attribute of SelectedTimeWindow names this
				// property.
				if (SelectedKeySource.Value == _ba_NoTach)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Derived profiles can override these to hide either cutoff property, since the Visible
		/// attributes name them.
		/// </summary>
		public virtual bool ShowLowerCutoffFrequency => true;

		public virtual bool ShowUpperCutoffFrequency => true;

		/// <summary>
		///     Check for a valid cut-off frequency setting.
		/// </summary>
		[CrossCheckMethod]
		public virtual CheckResult CheckCutoffFrequencySetting()
		{
			// The check runs only while "^Measurement$" custom settings are on. Null means no
			// conflict was found. Equal cutoffs also fail, and the message names both display
			// names and attaches both properties.
			CheckResult result = null;

			if (GetCustomSettings("^Measurement$"))
			{
				if (UpperCutoffFrequency <= LowerCutoffFrequency)
				{
					string nameUCF = PropertyHelper.GetDisplayName(() => this.UpperCutoffFrequency, "DixonProfileModule");
					string nameLCF = PropertyHelper.GetDisplayName(() => this.LowerCutoffFrequency, "DixonProfileModule");
					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1","DixonProfileModule"), nameUCF, nameLCF);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.UpperCutoffFrequency));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.LowerCutoffFrequency));
				}
			}

			return result;
		}
	}
}
