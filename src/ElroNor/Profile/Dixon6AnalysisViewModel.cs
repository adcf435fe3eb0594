/*
 * Maintains one channel's analysis settings for a device profile, extending the shared analysis
 * view model with three band-style analyses: band, interval band by frequency and interval band by
 * orders. A measuring-range maximum is taken from the feeder measurement's peak-peak value and the
 * integration state, and the default measuring range is derived from that maximum. Each analysis
 * type has a Write pair that fills the shared AnalysisBandOrder block and the status metadata
 * document, and a Read method that restores the user's values before checking the fixed ones. The
 * integration flag is the shared state that ties these together, because it feeds the sensitivity
 * factor, the slope-filter settings, the measuring-range maximum and its unit.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using System.ComponentModel;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ElroNor.Profile
{
	/// <summary>
	/// The settings live in inherited properties such as the band and order limits, and in the two
	/// band-analysis properties declared here. The Write and Read overrides must stay symmetric,
	/// because Read recomputes every derived value from the current integration state and compares
	/// it with what Write stored.
	/// </summary>
	public class Dixon6AnalysisViewModel : DixonAnalysisViewModel
	{
		/// <summary>
		/// This stays null until InitChangeDetector runs, so SetOriginals called before that would
		/// throw a NullReferenceException.
		/// </summary>
		ChangeDetector<Dixon6AnalysisViewModel> _changeDetector;

		/// <summary>
		/// The field starts false, so integration is off until a profile is read or the user
		/// enables it. Assign it through the property so the maximum is recomputed as well.
		/// </summary>
		bool _bandAnalysisIntegrationEnabled;

		/// <summary>
		/// This is zero until Init assigns it. Only the private setter of
		/// CommonBandAnalysisMeasuringRangeMax writes it, so the change notification always
		/// accompanies a new value.
		/// </summary>
		double _bandAnalysisMeasuringRangeMax;

		/// <summary>
		/// Start value before Init replaces it with the derived default.
		/// </summary>
		double _commonBandAnalysisMeasuringRange = 40;

		/// <summary>
		/// The constructor sets no state of its own, so the field initialisers, a range of 40 and
		/// integration off, apply until Init runs.
		/// </summary>
		public Dixon6AnalysisViewModel(int channelNumber, ISensorInput feeder, bool isCombinedProfile, ISubOverSpeedMeasurement feederMeasurement, params AnalysisEnum[] validAnalysisTypes)
			: base(channelNumber, feeder, isCombinedProfile, feederMeasurement, validAnalysisTypes)
		{
		}

		/// <summary>
		/// The display-name attributes relabel the two energy analyses as interval-band analyses
		/// for this device.
		/// </summary>
		[EnumItemDisplayNameAttribute(AnalysisEnum.EnergyInBandAnalysis, "lblIntervalBandAnalysis", 0)]
		[EnumItemDisplayNameAttribute(AnalysisEnum.EnergyInBandByOrdersAnalysis, "lblIntervalBandByOrdersAnalysis", 0)]
		public override AnalysisEnum SelectedAnalysis
		{
			get
			{
				// Both accessors pass straight through to the base, so this property differs from
				// the base one only in the attributes above it.
				return base.SelectedAnalysis;
			}
			set
			{
				base.SelectedAnalysis = value;
			}
		}

		/// <summary>
		/// Every property that forms part of the profile must be listed here, or edits to it will
		/// not set HasChanges. Originals are captured at the end, after all properties are
		/// registered.
		/// </summary>
		protected override void InitChangeDetector()
		{
			// A new detector is created on each call, so calling this again discards the earlier
			// registrations and originals.
			_changeDetector = new ChangeDetector<Dixon6AnalysisViewModel>(this);
			// The detector reports its result through this delegate, which writes the base
			// HasChanges flag.
			_changeDetector.SetHasChanges = delegate(bool x)
			{
				base.HasChanges = x;
			};
			// The selected analysis is tracked as well, so switching between analysis types alone
			// marks the profile as changed.
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.SelectedAnalysis);
			// Na to Ne are inherited properties registered as they stand.
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Na);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Nb);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Nc);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Nd);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Ne);
			// All sixteen frequency limits, minimum and maximum for bands 1 to 8, are registered,
			// matching the sixteen values the Read and Write methods copy.
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band1RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band1RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band2RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band2RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band3RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band3RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band4RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band4RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band5RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band5RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band6RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band6RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band7RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band7RangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band8RangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band8RangeMin);
			// These inherited settings are not touched by the band methods in this class. They are
			// registered here so that edits made elsewhere on the screen also set HasChanges.
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.UsePeakVueWaveform);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.PeakVueMeasuringRange);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.SelectedPeakVueFilter);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.NotFirstOrderMeasuringRange);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.NotFirstOrderEvaluation);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.AccelerationMode);
			// The order-band speed range and the sixteen order limits are what the interval band
			// by orders analysis reads and writes.
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.BandOrderSpeedRangeMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.BandOrderSpeedRangeMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band1OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band1OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band2OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band2OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band3OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band3OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band4OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band4OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band5OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band5OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band6OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band6OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band7OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band7OrderMax);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band8OrderMin);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.Band8OrderMax);
			// The two band-analysis properties declared in this class are registered last.
			// Integration and measuring range therefore count as profile edits like the inherited
			// settings.
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.BandAnalysisIntegrationEnabled);
			_changeDetector.Add((Dixon6AnalysisViewModel x) => x.CommonBandAnalysisMeasuringRange);
			// The originals are captured only after every registration, so each property tracked
			// above gets a baseline value.
			SetOriginals();
		}

		protected override void SetOriginals()
		{
			// This forwards to the detector created in InitChangeDetector. It snapshots the
			// current values of every registered property.
			_changeDetector.SetOriginals();
		}

		protected override void Init()
		{
			// The base initialisation runs before the two assignments below, so these assignments
			// decide the final maximum and default, whatever the base sets.
			base.Init();
			// The maximum must be set first because GetDefaultCommonBandMeasuringRange derives the
			// default from it.
			CommonBandAnalysisMeasuringRangeMax = GetBandAnalysisMeasuringRangeMax();
			// This replaces whatever range was held before, including the start value of 40 from
			// the field initialiser.
			CommonBandAnalysisMeasuringRange = GetDefaultCommonBandMeasuringRange();
		}

		/// <summary>
		/// The default is half the allowed maximum, rounded down to tens between 10 and 1000 and to
		/// hundreds above 1000. For example, a maximum of 250 gives 125 and then 120, and a maximum
		/// of 3333 gives 1666.5 and then 1600. Halves below 10, such as 7.5, stay unrounded.
		/// </summary>
		protected override double GetDefaultCommonBandMeasuringRange()
		{
			// With the fallback maximum of 40, the default is 20, and 20 % 10 is 0, so the result
			// is 20. A maximum of exactly 2000 gives 1000, which meets neither branch and is
			// returned as 1000.
			double defaultRange = CommonBandAnalysisMeasuringRangeMax / 2.0;
			if (defaultRange >= 10.0 && defaultRange < 1000.0)
			{
				// The double remainder keeps fractions, so 125.7 % 10 is 5.7 and the result is
				// 120. Values below 10, as well as zero and negative values, skip both branches.
				defaultRange -= defaultRange % 10.0;
			}
			else if (defaultRange > 1000.0)
			{
				defaultRange -= defaultRange % 100.0;
			}
			return defaultRange;
		}

		public override void UpdateBandAnalysisMeasuringRangeMax()
		{
			// Only the maximum is refreshed. The current measuring range is left as is, even if it
			// now exceeds the new maximum.
			CommonBandAnalysisMeasuringRangeMax = GetBandAnalysisMeasuringRangeMax();
		}

		/// <summary>
		/// Availability depends on the feeder unit, so a unit change must refresh it and switch
		/// integration off when it is no longer possible. The maximum is then recomputed, because
		/// the integration state and the feeder ranges both feed into it.
		/// </summary>
		protected override void Feeder_RangesAndCoChanged()
		{
			// The base handler runs first, so whatever it updates from the new feeder ranges is in
			// place before availability and the maximum are evaluated.
			base.Feeder_RangesAndCoChanged();
			// BandAnalysisIntegrationAvailable is computed and has no setter, so its notification
			// has to be raised by hand whenever the feeder unit may have changed.
			RaisePropertyChanged("BandAnalysisIntegrationAvailable");
			if (!BandAnalysisIntegrationAvailable)
			{
				// Going through the property setter also recomputes the maximum. The unconditional
				// line below recomputes it again, which covers a range or unit change where
				// integration stays as it was.
				BandAnalysisIntegrationEnabled = false;
			}
			// The feeder's peak-peak range may have changed even when integration did not, so the
			// maximum is always recomputed here.
			CommonBandAnalysisMeasuringRangeMax = GetBandAnalysisMeasuringRangeMax();
		}

		/// <summary>
		/// This is virtual so a derived class can return another helper. In this class it is used
		/// only to pick the unit of the measuring-range maximum.
		/// </summary>
		protected virtual AnalysisUnitHelper AnalysisUnitHelper => Dixon6AnalysisUnitHelper.Instance;

		/// <summary>
		/// This is true when any of the three band-type analyses is active. It gates both
		/// integration and the measuring-range field.
		/// </summary>
		public bool IsAnyBandAnalysisSelected
		{
			get
			{
				// The two energy analyses are checked first. The base BandAnalysisActiv flag
				// decides only when neither of them is active.
				if (!EnergyInBandByOrdersAnalysisActiv && !EnergyInBandAnalysisActiv)
				{
					return base.BandAnalysisActiv;
				}
				return true;
			}
		}

		/// <summary>
		/// Integration is offered only when a band analysis is selected and the sensor delivers
		/// acceleration in g, m/s² or mm/s².
		/// </summary>
		public bool BandAnalysisIntegrationAvailable
		{
			get
			{
				if (!IsAnyBandAnalysisSelected)
				{
					return false;
				}
				// The unit id is read from the feeder on every call, so the answer follows a unit
				// change at once. A null unit id matches none of the three strings and gives
				// false.
				string unitId = _feeder.UnitId;
				if (!(unitId == "unit_gravity") && !(unitId == "unit_meter_per_second_squared"))
				{
					return unitId == "unit_millimeter_per_second_squared";
				}
				return true;
			}
		}

		/// <summary>
		/// This is the volt-to-SI sensitivity written into and checked against the analysis block.
		/// For example, a feeder factor of 2 with gravity units and integration on gives about
		/// 19.62.
		/// </summary>
		private double GetIntegratedVolt2SIFactor()
		{
			// For example, a feeder factor of 2 with m/s² and integration on gives 2 × 1 = 2. The
			// result is a double, and the callers cast it to float before storing or comparing.
			return _feeder.Volt2SIFactor * GetIntegrationUnitFactor();
		}

		/// <summary>
		/// Only gravity units are scaled, by about 9.81, when integration is on. m/s² and mm/s²
		/// keep a factor of 1, as does any unit when integration is off.
		/// </summary>
		private double GetIntegrationUnitFactor()
		{
			// This starts at 1 and changes only for gravity units with integration on. The
			// availability check is not repeated here, so the factor follows
			// BandAnalysisIntegrationEnabled alone.
			double result = 1.0;
			if (BandAnalysisIntegrationEnabled)
			{
				// This compares the same unit id string that BandAnalysisIntegrationAvailable
				// accepts for gravity.
				if (_feeder.UnitId == "unit_gravity")
				{
					result = 9.81000041961670;
				}
			}
			else
			{
				result = 1.0;
			}
			return result;
		}

		/// <summary>
		/// With integration off, order 0 and cut-off 0 are written. The Read checks expect exactly
		/// these pairs for the resulting flag.
		/// </summary>
		private short GetSciSlopeFilterOrder(bool useIntegration)
		{
			// The filter order is 4 with integration and 0 without it. Write and Read both call
			// this with the effective integration flag, so the stored and expected values agree.
			if (!useIntegration)
			{
				return 0;
			}
			return 4;
		}

		/// <summary>
		/// The cut-off is 0 without integration, 1 for low-frequency measurements and 2.6
		/// otherwise.
		/// </summary>
		private float GetSciSlopeFilterCutoffFreq(bool useIntegration, bool isLowFrequencyMeasurement)
		{
			if (!useIntegration)
			{
				return 0f;
			}
			// The low-frequency flag comes from the measurement sub-part, so the same profile can
			// expect 1 or 2.6 depending on that sub-part.
			if (isLowFrequencyMeasurement)
			{
				return 1f;
			}
			return 2.6f;
		}

		/// <summary>
		/// The attribute strings here and on the measuring-range property match property names of
		/// this class. A renamed property must therefore be renamed in these strings too.
		/// </summary>
		[DisplayName("lblIntegrationEnabled")]
		[Description("lblIntegrationEnabled")]
		[GroupAttribute("OrderAnalysis")]
		[OrderAttribute(6)]
		[VisibleAttribute("!BandAnalysisIntegrationAvailable")]
		public override bool BandAnalysisIntegrationEnabled
		{
			get
			{
				return _bandAnalysisIntegrationEnabled;
			}
			// Every change of integration recomputes the measuring-range maximum, because the
			// peak-peak limit depends on the integration state and the unit factor.
			set
			{
				// The value is stored without an equality check, so each assignment, even of the
				// same value, raises the notification and recomputes the maximum.
				_bandAnalysisIntegrationEnabled = value;
				RaisePropertyChanged("BandAnalysisIntegrationEnabled");
				CommonBandAnalysisMeasuringRangeMax = GetBandAnalysisMeasuringRangeMax();
			}
		}

		/// <summary>
		/// 40 is used when the measurement cannot report a peak-peak range. Any channel number
		/// other than 1 is mapped to channel 2.
		/// </summary>
		private double GetBandAnalysisMeasuringRangeMax()
		{
			// With no range-capable measurement, the maximum stays 40, and Init then derives a
			// default range of 20.
			double result = 40.0;
			// A null feeder measurement fails the type test and also keeps the fallback of 40.
			if (_feederMeasurement is ISubOverSpeedMRangeMeasurement subOverSpeedMRangeMeasurement)
			{
				// For example, channel 1 maps to Channel1, while channels 2, 0 and 3 all map to
				// Channel2.
				ChannelEnum channelNumber = ((base.ChannelNumber == 1) ? ChannelEnum.Channel1 : ChannelEnum.Channel2);
				// The integration flag and unit factor are passed on, so with gravity units and
				// integration on the measurement receives about 9.81 as the factor.
				result = subOverSpeedMRangeMeasurement.GetValuePeakPeak(BandAnalysisIntegrationEnabled, GetIntegrationUnitFactor(), channelNumber);
			}
			return result;
		}

		public double CommonBandAnalysisMeasuringRangeMax
		{
			get
			{
				// The maximum is not used to clamp the range. It is only published through this
				// property and its notification.
				return _bandAnalysisMeasuringRangeMax;
			}
			// The private setter keeps the maximum derived only from the feeder and integration
			// state. The setter raises the change notification that the range validator listens
			// to.
			private set
			{
				// Callers inside the class assign this after any change that affects the peak-peak
				// range, namely in Init, the integration setter, feeder range changes and
				// UpdateBandAnalysisMeasuringRangeMax.
				_bandAnalysisMeasuringRangeMax = value;
				RaisePropertyChanged("CommonBandAnalysisMeasuringRangeMax");
			}
		}

		/// <summary>
		/// The unit follows the active analysis type and changes with integration, for example from
		/// acceleration to velocity.
		/// </summary>
		public string BandAnalysisMeasuringRangeMaxUnit
		{
			get
			{
				// The plain band analysis uses the band unit. Every other case, including both
				// energy analyses, falls through to the energy-in-band unit.
				if (base.BandAnalysisActiv)
				{
					// The unit is recomputed on each read from the integration flag and the feeder
					// unit. No notification for this property is raised in this class.
					return AnalysisUnitHelper.GetBandAnalysisUnitId(BandAnalysisIntegrationEnabled, _feeder.UnitId);
				}
				return AnalysisUnitHelper.GetEnergyInBandAnalysisUnitId(BandAnalysisIntegrationEnabled, _feeder.UnitId);
			}
		}

		[DisplayName("lblMeasuringRange")]
		[Description("ttMeasuringRange")]
		[GroupAttribute("OrderAnalysis")]
		[OrderAttribute(7)]
		[VisibleAttribute("!IsAnyBandAnalysisSelected")]
		[UnitAttribute("!BandAnalysisMeasuringRangeMaxUnit", "false")]
		[RangeValidatorAttribute(Min = "0", Max = "!CommonBandAnalysisMeasuringRangeMax")]
		public override double CommonBandAnalysisMeasuringRange
		{
			get
			{
				// The property is declared with override, so a base class that reads
				// CommonBandAnalysisMeasuringRange gets this field.
				return _commonBandAnalysisMeasuringRange;
			}
			set
			{
				// The value is stored without clamping, so a value outside 0 to the current
				// maximum is kept as given.
				_commonBandAnalysisMeasuringRange = value;
				RaisePropertyChanged("CommonBandAnalysisMeasuringRange");
			}
		}

		protected override void WriteBandAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
		{
			// The i18n manager is fetched from the service locator on every call. It converts unit
			// id strings into the numeric unit ids written to the metadata.
			Ii18nManager instance = ServiceLocator.Current.GetInstance<Ii18nManager>();
			// The as-cast leaves a null reference for other sub-part types, which the next line
			// turns into unit id 0.
			IBandAnalysis bandAnalysis = vibrMeasViewModel as IBandAnalysis;
			// When the sub-part is not an IBandAnalysis, unit id 0 is written for all band values.
			ushort bandUnitId = ((bandAnalysis != null) ? instance.GetUnitId(bandAnalysis.BandUnitId) : ((ushort)0));
			// The status document is read from the container here and handed back through
			// SetStatusMetaData at the end. An exception in between leaves the container's
			// document as it was before this call.
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
			// The analysis id and name tell the status parser which layout the block values
			// follow. Band analysis uses "Band" keys, while the interval analyses use
			// "IntervalBand" keys.
			statusMetaData.SetElement(base.AnalyseIdPath + ".C", BandAnalyseModbusParserConst);
			statusMetaData.SetElement(base.AnalyseNamePath + ".C", "Band");
			// Block 34 on this channel holds the band results. Band1 to Band8 map to _BandValues
			// indices 0 to 7.
			BlockAddress blkAdr = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)base.ChannelNumber);
			string metaDataPath = base.MetaDataDataPath + ".Analysis";
			// Each data source reads one float from the status block's _BandValues array, indexed
			// one below the band number.
			statusMetaData.SetElement(metaDataPath + ".Band1.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[0]));
			statusMetaData.SetElement(metaDataPath + ".Band1.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band2.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[1]));
			statusMetaData.SetElement(metaDataPath + ".Band2.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band3.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[2]));
			statusMetaData.SetElement(metaDataPath + ".Band3.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band4.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[3]));
			statusMetaData.SetElement(metaDataPath + ".Band4.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band5.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[4]));
			statusMetaData.SetElement(metaDataPath + ".Band5.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band6.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[5]));
			statusMetaData.SetElement(metaDataPath + ".Band6.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band7.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[6]));
			statusMetaData.SetElement(metaDataPath + ".Band7.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".Band8.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[7]));
			statusMetaData.SetElement(metaDataPath + ".Band8.Value.U", bandUnitId);
			// The frequency limits are stored as constants in hertz alongside the live values, so
			// the status view can label each band.
			statusMetaData.SetElement(metaDataPath + ".Band1.FrequencyRangeMin.C", Band1RangeMin);
			// The unit id for hertz is looked up again for each entry. Every frequency limit
			// carries it because the limits are stored as constants.
			statusMetaData.SetElement(metaDataPath + ".Band1.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band2.FrequencyRangeMin.C", Band2RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band2.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band3.FrequencyRangeMin.C", Band3RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band3.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band4.FrequencyRangeMin.C", Band4RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band4.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band5.FrequencyRangeMin.C", Band5RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band5.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band6.FrequencyRangeMin.C", Band6RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band6.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band7.FrequencyRangeMin.C", Band7RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band7.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band8.FrequencyRangeMin.C", Band8RangeMin);
			statusMetaData.SetElement(metaDataPath + ".Band8.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			// The maximum limits follow all the minimum limits, in the same band order.
			statusMetaData.SetElement(metaDataPath + ".Band1.FrequencyRangeMax.C", Band1RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band1.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band2.FrequencyRangeMax.C", Band2RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band2.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band3.FrequencyRangeMax.C", Band3RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band3.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band4.FrequencyRangeMax.C", Band4RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band4.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band5.FrequencyRangeMax.C", Band5RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band5.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band6.FrequencyRangeMax.C", Band6RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band6.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band7.FrequencyRangeMax.C", Band7RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band7.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".Band8.FrequencyRangeMax.C", Band8RangeMax);
			statusMetaData.SetElement(metaDataPath + ".Band8.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			// The physical quantity is written with the same unit id as the band values, so it is
			// 0 when the sub-part is not an IBandAnalysis.
			WritePhysicalQuantity(statusMetaData, bandUnitId);
			ProfileHelper.SetStatusMetaData(container, statusMetaData);
		}

		protected override void WriteBandAnalysisToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
		{
			// Integration is written only when it is both available and enabled, so a stale
			// enabled flag from another unit cannot reach the device.
			bool useIntegration = BandAnalysisIntegrationAvailable && BandAnalysisIntegrationEnabled;
			IBandAnalysis bandAnalysis = mcss as IBandAnalysis;
			// Band and interval-band analyses share the AnalysisBandOrder block at _ba_Analysis.
			// Whichever Write runs last defines its content. This path is the only one that uses a
			// Blackman window, 2 averages and evaluation type 1.
			AnalysisBandOrder block = container.GetBlock<AnalysisBandOrder>(_ba_Analysis);
			// Bands 1 to 8 go to settings entries 0 to 7. The block must hold at least eight
			// entries, or these assignments throw.
			block.Bandanalysissettings[0].Lowerfrequency = Band1RangeMin;
			block.Bandanalysissettings[0].Upperfrequency = Band1RangeMax;
			block.Bandanalysissettings[1].Lowerfrequency = Band2RangeMin;
			block.Bandanalysissettings[1].Upperfrequency = Band2RangeMax;
			block.Bandanalysissettings[2].Lowerfrequency = Band3RangeMin;
			block.Bandanalysissettings[2].Upperfrequency = Band3RangeMax;
			block.Bandanalysissettings[3].Lowerfrequency = Band4RangeMin;
			block.Bandanalysissettings[3].Upperfrequency = Band4RangeMax;
			block.Bandanalysissettings[4].Lowerfrequency = Band5RangeMin;
			block.Bandanalysissettings[4].Upperfrequency = Band5RangeMax;
			block.Bandanalysissettings[5].Lowerfrequency = Band6RangeMin;
			block.Bandanalysissettings[5].Upperfrequency = Band6RangeMax;
			block.Bandanalysissettings[6].Lowerfrequency = Band7RangeMin;
			block.Bandanalysissettings[6].Upperfrequency = Band7RangeMax;
			block.Bandanalysissettings[7].Lowerfrequency = Band8RangeMin;
			block.Bandanalysissettings[7].Upperfrequency = Band8RangeMax;
			// The three block-writing paths share these fixed values with the checks in their
			// matching Read method, so a change here must be mirrored there, or profiles written
			// by this screen will be rejected on reload.
			block.Blocksize = 1u << 15;
			block.Windowtype = WindowTypes.BLACKMAN;
			block.Numberofaverages = 2;
			block.Evaluationtype = 1;
			// False here and in the interval-by-frequency path, but true in the orders path. This
			// flag is the one that separates an orders block from the frequency ones on Read.
			block.Usebandorder = false;
			// The effective flag is written, not the raw property, so a true property with an
			// unsupported unit stores false.
			block.Useintegration = useIntegration;
			// Band analysis always writes the full uint speed range, 0 to uint.MaxValue, which
			// Read expects exactly. The user's BandOrderSpeedRange values are not used here.
			block.Speedrangemin = 0u;
			block.Speedrangemax = uint.MaxValue;
			// This float literal is the nearest float to uint.MaxValue (4294967295 rounds to
			// 4294967296). The Read check compares it exactly, and its message names uint.MaxValue
			// for that reason.
			block.Maxspeeddeviation = 4.2949673E+09f;
			// The data source must equal _ba_MeasureVibDyn_ValueFftSample, which each Read method
			// compares exactly.
			block.Datasource = _ba_MeasureVibDyn_ValueFftSample;
			// The factor is computed in double and stored as float. Read compares it with
			// CompareAlmostEqual because of this cast.
			block.Sensitivityfactorvolttosi = (float)GetIntegratedVolt2SIFactor();
			// This dereferences the sub-part as an IBandAnalysis without a null check, so callers
			// must pass one.
			block.Scislopefiltercutofffreq = GetSciSlopeFilterCutoffFreq(useIntegration, bandAnalysis.IsLowFrequencyMeasurement);
			// With integration off, this stores order 0 and, together with the cut-off above,
			// produces the zero pair that Read expects.
			block.Scislopefilterorder = GetSciSlopeFilterOrder(useIntegration);
		}

		protected override void ReadBandAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
		{
			// This may be null for other sub-part types. It is dereferenced only inside the check
			// block, so with checks inactive such a sub-part does not cause an exception here.
			IBandAnalysis analysis = mcss as IBandAnalysis;
			AnalysisBandOrder analysisBand = container.GetBlock<AnalysisBandOrder>(_ba_Analysis);
			// The limits are taken over before any check runs, so when a check throws these
			// properties already hold the rejected profile's values.
			Band1RangeMin = analysisBand.Bandanalysissettings[0].Lowerfrequency;
			Band1RangeMax = analysisBand.Bandanalysissettings[0].Upperfrequency;
			Band2RangeMin = analysisBand.Bandanalysissettings[1].Lowerfrequency;
			Band2RangeMax = analysisBand.Bandanalysissettings[1].Upperfrequency;
			Band3RangeMin = analysisBand.Bandanalysissettings[2].Lowerfrequency;
			Band3RangeMax = analysisBand.Bandanalysissettings[2].Upperfrequency;
			Band4RangeMin = analysisBand.Bandanalysissettings[3].Lowerfrequency;
			Band4RangeMax = analysisBand.Bandanalysissettings[3].Upperfrequency;
			Band5RangeMin = analysisBand.Bandanalysissettings[4].Lowerfrequency;
			Band5RangeMax = analysisBand.Bandanalysissettings[4].Upperfrequency;
			Band6RangeMin = analysisBand.Bandanalysissettings[5].Lowerfrequency;
			Band6RangeMax = analysisBand.Bandanalysissettings[5].Upperfrequency;
			Band7RangeMin = analysisBand.Bandanalysissettings[6].Lowerfrequency;
			Band7RangeMax = analysisBand.Bandanalysissettings[6].Upperfrequency;
			Band8RangeMin = analysisBand.Bandanalysissettings[7].Lowerfrequency;
			Band8RangeMax = analysisBand.Bandanalysissettings[7].Upperfrequency;
			// Integration is set before the constant checks run. The sensitivity, cut-off and
			// filter-order checks below are computed from this value, so moving this line after
			// them would validate against the previous state. When the sensor unit does not allow
			// integration, the stored flag is ignored and integration is forced off.
			BandAnalysisIntegrationEnabled = BandAnalysisIntegrationAvailable && analysisBand.Useintegration;
			// The fixed-value checks run only when ProfileHelper.checkInactive() returns false.
			// Otherwise the band limits and integration flag are still taken over, but nothing is
			// rejected.
			if (!ProfileHelper.checkInactive())
			{
				// The checks run in a fixed order and the first mismatch throws, so the exception
				// message names only the first differing field.
				if (analysisBand.Blocksize != 32768)
				{
					throw new ProfileConstandException("analysisBand.Blocksize != 32768");
				}
				// Window type, number of averages and evaluation type are what tell a band block
				// apart from an interval-by-frequency block. A block written by the other path
				// fails on these three checks.
				if (analysisBand.Windowtype != WindowTypes.BLACKMAN)
				{
					throw new ProfileConstandException("analysisBand.Windowtype != WindowTypes.BLACKMAN");
				}
				if (analysisBand.Numberofaverages != 2)
				{
					throw new ProfileConstandException("analysisBand.Numberofaverages != 2");
				}
				if (analysisBand.Evaluationtype != 1)
				{
					throw new ProfileConstandException("analysisBand.Evaluationtype != 1");
				}
				// The data source field is compared with the base field's current value, not with
				// a value stored in the profile.
				if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
				{
					throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
				}
				// The flag is compared only when integration is available. When it is unavailable,
				// a stored true is accepted and silently dropped above.
				if (BandAnalysisIntegrationAvailable && analysisBand.Useintegration != BandAnalysisIntegrationEnabled)
				{
					throw new ProfileConstandException("analysisBand.Useintegration != BandAnalysisIntegrationEnabled");
				}
				// A block written by the orders path carries true here and is rejected.
				if (analysisBand.Usebandorder)
				{
					throw new ProfileConstandException("analysisBand.Usebandorder == true");
				}
				// The message speaks of uint.MinValue, which is 0, matching the compared value.
				if (analysisBand.Speedrangemin != 0)
				{
					throw new ProfileConstandException("analysisBand.Speedrangemin != uint.MinValue");
				}
				if (analysisBand.Speedrangemax != uint.MaxValue)
				{
					throw new ProfileConstandException("analysisBand.Speedrangemax != uint.MaxValue");
				}
				// This is an exact float comparison with the same literal that Write stores.
				if (analysisBand.Maxspeeddeviation != 4.2949673E+09f)
				{
					throw new ProfileConstandException("analysisBand.Maxspeeddeviation != uint.MaxValue");
				}
				// The factor includes 9.81 for gravity units with integration on, so a profile
				// written with another unit or integration setting fails this check. The
				// comparison is approximate because the stored value went through a float cast on
				// write.
				if (!FloatHelper.CompareAlmostEqual(analysisBand.Sensitivityfactorvolttosi, (float)GetIntegratedVolt2SIFactor()))
				{
					throw new ProfileConstandException("analysisBand.Sensitivityfactorvolttosi != GetIntegratedVolt2SIFactor()");
				}
				// The expected cut-off is computed from the integration flag derived above and the
				// sub-part's low-frequency flag. For example, integration on with a low-frequency
				// measurement expects 1.
				if (!FloatHelper.CompareAlmostEqual(analysisBand.Scislopefiltercutofffreq, GetSciSlopeFilterCutoffFreq(BandAnalysisIntegrationEnabled, analysis.IsLowFrequencyMeasurement)))
				{
					throw new ProfileConstandException("analysisBand.Scislopefiltercutofffreq != GetSciSlopeFilterCutoffFreq(BandAnalysisIntegrationEnabled, analysis.IsLowFrequencyMeasurement)");
				}
				// The filter order is compared exactly, since it is a short with only the values 0
				// and 4.
				if (analysisBand.Scislopefilterorder != GetSciSlopeFilterOrder(BandAnalysisIntegrationEnabled))
				{
					throw new ProfileConstandException("analysisBand.Scislopefilterorder != GetSciSlopeFilterOrder(BandAnalysisIntegrationEnabled)");
				}
			}
		}

		protected override void WriteEnergyInBandAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
		{
			Ii18nManager instance = ServiceLocator.Current.GetInstance<Ii18nManager>();
			IBandAnalysis bandAnalysis = vibrMeasViewModel as IBandAnalysis;
			// The unit is taken from EnergyInBandUnitId, not from the band unit, so band and
			// interval-band values may report different units for the same sensor.
			ushort bandUnitId = ((bandAnalysis != null) ? instance.GetUnitId(bandAnalysis.EnergyInBandUnitId) : ((ushort)0));
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
			// The key prefix IntervalBand keeps these entries apart from the band analysis keys in
			// the same status document.
			statusMetaData.SetElement(base.AnalyseIdPath + ".C", EnergyInBandAnalyseModbusParserConst);
			statusMetaData.SetElement(base.AnalyseNamePath + ".C", "IntervalBandByFrequency");
			BlockAddress blkAdr = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)base.ChannelNumber);
			string metaDataPath = base.MetaDataDataPath + ".Analysis";
			// The values come from the same status block and the same _BandValues indices as in
			// the band analysis. Only the key names differ.
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[0]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[1]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[2]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[3]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[4]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[5]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[6]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[7]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.Value.U", bandUnitId);
			// The frequency limits here are the same Band properties that the band analysis
			// writes, stored under IntervalBand keys.
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.FrequencyRangeMin.C", Band1RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.FrequencyRangeMin.C", Band2RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.FrequencyRangeMin.C", Band3RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.FrequencyRangeMin.C", Band4RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.FrequencyRangeMin.C", Band5RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.FrequencyRangeMin.C", Band6RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.FrequencyRangeMin.C", Band7RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.FrequencyRangeMin.C", Band8RangeMin);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.FrequencyRangeMin.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.FrequencyRangeMax.C", Band1RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.FrequencyRangeMax.C", Band2RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.FrequencyRangeMax.C", Band3RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.FrequencyRangeMax.C", Band4RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.FrequencyRangeMax.C", Band5RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.FrequencyRangeMax.C", Band6RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.FrequencyRangeMax.C", Band7RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.FrequencyRangeMax.C", Band8RangeMax);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.FrequencyRangeMax.U", instance.GetUnitId("unit_hertz"));
			// The physical quantity uses the energy-in-band unit id resolved above, or 0 when the
			// sub-part is not an IBandAnalysis.
			WritePhysicalQuantity(statusMetaData, bandUnitId);
			ProfileHelper.SetStatusMetaData(container, statusMetaData);
		}

		protected override void WriteEnergyInBandToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
		{
			// Integration is written only when it is both available and enabled.
			bool useIntegration = BandAnalysisIntegrationAvailable && BandAnalysisIntegrationEnabled;
			// This sub-part is dereferenced unconditionally when the cut-off is set, so it must be
			// an IBandAnalysis.
			IBandAnalysis bandAnalysis = mcss as IBandAnalysis;
			// This is the same block field that the band path writes, so only the content differs
			// between the two analyses.
			AnalysisBandOrder block = container.GetBlock<AnalysisBandOrder>(_ba_Analysis);
			block.Bandanalysissettings[0].Lowerfrequency = Band1RangeMin;
			block.Bandanalysissettings[0].Upperfrequency = Band1RangeMax;
			block.Bandanalysissettings[1].Lowerfrequency = Band2RangeMin;
			block.Bandanalysissettings[1].Upperfrequency = Band2RangeMax;
			block.Bandanalysissettings[2].Lowerfrequency = Band3RangeMin;
			block.Bandanalysissettings[2].Upperfrequency = Band3RangeMax;
			block.Bandanalysissettings[3].Lowerfrequency = Band4RangeMin;
			block.Bandanalysissettings[3].Upperfrequency = Band4RangeMax;
			block.Bandanalysissettings[4].Lowerfrequency = Band5RangeMin;
			block.Bandanalysissettings[4].Upperfrequency = Band5RangeMax;
			block.Bandanalysissettings[5].Lowerfrequency = Band6RangeMin;
			block.Bandanalysissettings[5].Upperfrequency = Band6RangeMax;
			block.Bandanalysissettings[6].Lowerfrequency = Band7RangeMin;
			block.Bandanalysissettings[6].Upperfrequency = Band7RangeMax;
			block.Bandanalysissettings[7].Lowerfrequency = Band8RangeMin;
			block.Bandanalysissettings[7].Upperfrequency = Band8RangeMax;
			// 32768 here as well, matching the Read check.
			block.Blocksize = 1u << 15;
			// The interval band by frequency differs from the band analysis only in using a
			// Hanning window, 1 average and evaluation type 2. The Read method rejects anything
			// else.
			block.Windowtype = WindowTypes.HANNING;
			block.Numberofaverages = 1;
			block.Evaluationtype = 2;
			// False, as in the band path, so Read relies on window, averages and evaluation type
			// to tell these two blocks apart.
			block.Usebandorder = false;
			block.Useintegration = useIntegration;
			// As in the band path, the full uint speed range is written regardless of the user's
			// BandOrderSpeedRange values.
			block.Speedrangemin = 0u;
			block.Speedrangemax = uint.MaxValue;
			// The same float literal as in the band path, which Read compares exactly.
			block.Maxspeeddeviation = 4.2949673E+09f;
			block.Datasource = _ba_MeasureVibDyn_ValueFftSample;
			// Same sensitivity derivation as the other paths, so the value depends on the
			// integration state and feeder unit at write time.
			block.Sensitivityfactorvolttosi = (float)GetIntegratedVolt2SIFactor();
			block.Scislopefiltercutofffreq = GetSciSlopeFilterCutoffFreq(useIntegration, bandAnalysis.IsLowFrequencyMeasurement);
			block.Scislopefilterorder = GetSciSlopeFilterOrder(useIntegration);
		}

		protected override void ReadEnergyInBandAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
		{
			// As in the band Read, a null here is dereferenced only inside the check block.
			IBandAnalysis analysis = mcss as IBandAnalysis;
			AnalysisBandOrder analysisBand = container.GetBlock<AnalysisBandOrder>(_ba_Analysis);
			// The limits are assigned before the checks, so a rejected block still leaves its
			// frequency limits in these properties.
			Band1RangeMin = analysisBand.Bandanalysissettings[0].Lowerfrequency;
			Band1RangeMax = analysisBand.Bandanalysissettings[0].Upperfrequency;
			Band2RangeMin = analysisBand.Bandanalysissettings[1].Lowerfrequency;
			Band2RangeMax = analysisBand.Bandanalysissettings[1].Upperfrequency;
			Band3RangeMin = analysisBand.Bandanalysissettings[2].Lowerfrequency;
			Band3RangeMax = analysisBand.Bandanalysissettings[2].Upperfrequency;
			Band4RangeMin = analysisBand.Bandanalysissettings[3].Lowerfrequency;
			Band4RangeMax = analysisBand.Bandanalysissettings[3].Upperfrequency;
			Band5RangeMin = analysisBand.Bandanalysissettings[4].Lowerfrequency;
			Band5RangeMax = analysisBand.Bandanalysissettings[4].Upperfrequency;
			Band6RangeMin = analysisBand.Bandanalysissettings[5].Lowerfrequency;
			Band6RangeMax = analysisBand.Bandanalysissettings[5].Upperfrequency;
			Band7RangeMin = analysisBand.Bandanalysissettings[6].Lowerfrequency;
			Band7RangeMax = analysisBand.Bandanalysissettings[6].Upperfrequency;
			Band8RangeMin = analysisBand.Bandanalysissettings[7].Lowerfrequency;
			Band8RangeMax = analysisBand.Bandanalysissettings[7].Upperfrequency;
			// As with the band analysis, integration is derived before the checks that depend on
			// it.
			BandAnalysisIntegrationEnabled = BandAnalysisIntegrationAvailable && analysisBand.Useintegration;
			// The same fixed values as WriteEnergyInBandToContainer are enforced here, and only
			// while ProfileHelper.checkInactive() returns false.
			if (!ProfileHelper.checkInactive())
			{
				if (analysisBand.Blocksize != 32768)
				{
					throw new ProfileConstandException("analysisBand.Blocksize != 32768");
				}
				// HANNING is expected here, while the band Read expects BLACKMAN, so a block
				// written by the band path is rejected at this point.
				if (analysisBand.Windowtype != WindowTypes.HANNING)
				{
					throw new ProfileConstandException("analysisBand.Windowtype != WindowTypes.HANNING");
				}
				if (analysisBand.Numberofaverages != 1)
				{
					throw new ProfileConstandException("analysisBand.Numberofaverages != 1");
				}
				if (analysisBand.Evaluationtype != 2)
				{
					throw new ProfileConstandException("analysisBand.Evaluationtype != 2");
				}
				if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
				{
					throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
				}
				// With integration unavailable, a stored true is dropped above and not treated as
				// a mismatch.
				if (BandAnalysisIntegrationAvailable && analysisBand.Useintegration != BandAnalysisIntegrationEnabled)
				{
					throw new ProfileConstandException("analysisBand.Useintegration != BandAnalysisIntegrationEnabled");
				}
				// A block written by the orders path has true here and is rejected.
				if (analysisBand.Usebandorder)
				{
					throw new ProfileConstandException("analysisBand.Usebandorder == true");
				}
				if (analysisBand.Speedrangemin != 0)
				{
					throw new ProfileConstandException("analysisBand.Speedrangemin != uint.MinValue");
				}
				if (analysisBand.Speedrangemax != uint.MaxValue)
				{
					throw new ProfileConstandException("analysisBand.Speedrangemax != uint.MaxValue");
				}
				// Exact comparison with the literal that WriteEnergyInBandToContainer stores.
				if (analysisBand.Maxspeeddeviation != 4.2949673E+09f)
				{
					throw new ProfileConstandException("analysisBand.Maxspeeddeviation != uint.MaxValue");
				}
				// Approximate comparison, because the stored factor went through a float cast.
				if (!FloatHelper.CompareAlmostEqual(analysisBand.Sensitivityfactorvolttosi, (float)GetIntegratedVolt2SIFactor()))
				{
					throw new ProfileConstandException("analysisBand.Sensitivityfactorvolttosi != GetIntegratedVolt2SIFactor()");
				}
				// The expected cut-off depends on the integration flag derived above and on the
				// sub-part's low-frequency flag.
				if (!FloatHelper.CompareAlmostEqual(analysisBand.Scislopefiltercutofffreq, GetSciSlopeFilterCutoffFreq(BandAnalysisIntegrationEnabled, analysis.IsLowFrequencyMeasurement)))
				{
					throw new ProfileConstandException("analysisBand.Scislopefiltercutofffreq != GetSciSlopeFilterCutoffFreq(BandAnalysisIntegrationEnabled, analysis.IsLowFrequencyMeasurement)");
				}
				if (analysisBand.Scislopefilterorder != GetSciSlopeFilterOrder(BandAnalysisIntegrationEnabled))
				{
					throw new ProfileConstandException("analysisBand.Scislopefilterorder != GetSciSlopeFilterOrder(BandAnalysisIntegrationEnabled)");
				}
			}
		}

		/// <summary>
		/// The parser constant depends on whether this is a combined profile: 16 for a combined
		/// profile, 17 otherwise.
		/// </summary>
		protected virtual ushort EnergyInBandByOrdersAnalyseModbusParserConst
		{
			get
			{
				// _isCombinedProfile alone selects the constant, and the same value is written
				// whether or not the sub-part is an IBandByOrderAnalysis.
				if (!_isCombinedProfile)
				{
					return 17;
				}
				return 16;
			}
		}

		protected override void WriteEnergyInBandByOrdersAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
		{
			Ii18nManager instance = ServiceLocator.Current.GetInstance<Ii18nManager>();
			// Orders use IBandByOrderAnalysis, so a sub-part that is only an IBandAnalysis yields
			// unit id 0 here.
			IBandByOrderAnalysis bandByOrderAnalysis = vibrMeasViewModel as IBandByOrderAnalysis;
			ushort bandUnitId = ((bandByOrderAnalysis != null) ? instance.GetUnitId(bandByOrderAnalysis.EnergyInBandByOrdersUnitId) : ((ushort)0));
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
			// The parser id comes from the virtual property above, so it is 16 or 17 depending on
			// the combined-profile flag.
			statusMetaData.SetElement(base.AnalyseIdPath + ".C", EnergyInBandByOrdersAnalyseModbusParserConst);
			statusMetaData.SetElement(base.AnalyseNamePath + ".C", "IntervalBandByOrders");
			BlockAddress blkAdr = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)base.ChannelNumber);
			string metaDataPath = base.MetaDataDataPath + ".Analysis";
			// The band values come from the same status block and indices as in the two frequency
			// analyses.
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[0]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[1]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[2]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[3]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[4]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[5]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[6]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.Value.U", bandUnitId);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(blkAdr, (AnalysisBandOrderStatus blk) => blk._BandValues[7]));
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.Value.U", bandUnitId);
			// Order limits are written as short, so any fractional part of an order value is cut
			// off in the status metadata, though the block keeps the full value.
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.OrderRangeMin.C", (short)Band1OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.OrderRangeMin.C", (short)Band2OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.OrderRangeMin.C", (short)Band3OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.OrderRangeMin.C", (short)Band4OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.OrderRangeMin.C", (short)Band5OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.OrderRangeMin.C", (short)Band6OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.OrderRangeMin.C", (short)Band7OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.OrderRangeMin.C", (short)Band8OrderMin.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand1.OrderRangeMax.C", (short)Band1OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand2.OrderRangeMax.C", (short)Band2OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand3.OrderRangeMax.C", (short)Band3OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand4.OrderRangeMax.C", (short)Band4OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand5.OrderRangeMax.C", (short)Band5OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand6.OrderRangeMax.C", (short)Band6OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand7.OrderRangeMax.C", (short)Band7OrderMax.Value);
			statusMetaData.SetElement(metaDataPath + ".IntervalBand8.OrderRangeMax.C", (short)Band8OrderMax.Value);
			// Speed limits are written as ushort, so values above 65535 wrap in the metadata,
			// while the block stores them as uint.
			statusMetaData.SetElement(metaDataPath + ".SpeedRangeMin.C", (ushort)BandOrderSpeedRangeMin);
			statusMetaData.SetElement(metaDataPath + ".SpeedRangeMax.C", (ushort)BandOrderSpeedRangeMax);
			// IsValid lets the status view tell whether an order result was produced, for example
			// when the speed lies outside the configured range.
			statusMetaData.SetElement(metaDataPath + ".IsValid.DS", BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, byte>(blkAdr, (AnalysisBandOrderStatus blk) => blk._IsValid, 1, 1u));
			// The physical quantity uses the energy-in-band-by-orders unit id resolved above.
			WritePhysicalQuantity(statusMetaData, bandUnitId);
			ProfileHelper.SetStatusMetaData(container, statusMetaData);
		}

		protected override void WriteEnergyInBandByOrdersToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
		{
			// The effective flag is the same conjunction as in the other two Write paths.
			bool useIntegration = BandAnalysisIntegrationAvailable && BandAnalysisIntegrationEnabled;
			// The cast result is dereferenced for the cut-off below, so the sub-part must be an
			// IBandByOrderAnalysis.
			IBandByOrderAnalysis bandByOrderAnalysis = vibrMeasViewModel as IBandByOrderAnalysis;
			AnalysisBandOrder block = container.GetBlock<AnalysisBandOrder>(_ba_Analysis);
			// Order-band limits reuse the frequency fields of the block. Each Order must be set,
			// or .Value throws.
			block.Bandanalysissettings[0].Lowerfrequency = Band1OrderMin.Value;
			block.Bandanalysissettings[0].Upperfrequency = Band1OrderMax.Value;
			block.Bandanalysissettings[1].Lowerfrequency = Band2OrderMin.Value;
			block.Bandanalysissettings[1].Upperfrequency = Band2OrderMax.Value;
			block.Bandanalysissettings[2].Lowerfrequency = Band3OrderMin.Value;
			block.Bandanalysissettings[2].Upperfrequency = Band3OrderMax.Value;
			block.Bandanalysissettings[3].Lowerfrequency = Band4OrderMin.Value;
			block.Bandanalysissettings[3].Upperfrequency = Band4OrderMax.Value;
			block.Bandanalysissettings[4].Lowerfrequency = Band5OrderMin.Value;
			block.Bandanalysissettings[4].Upperfrequency = Band5OrderMax.Value;
			block.Bandanalysissettings[5].Lowerfrequency = Band6OrderMin.Value;
			block.Bandanalysissettings[5].Upperfrequency = Band6OrderMax.Value;
			block.Bandanalysissettings[6].Lowerfrequency = Band7OrderMin.Value;
			block.Bandanalysissettings[6].Upperfrequency = Band7OrderMax.Value;
			block.Bandanalysissettings[7].Lowerfrequency = Band8OrderMin.Value;
			block.Bandanalysissettings[7].Upperfrequency = Band8OrderMax.Value;
			// The data source and block size match the frequency paths, and Read checks both.
			block.Datasource = _ba_MeasureVibDyn_ValueFftSample;
			block.Blocksize = 1u << 15;
			// The effective flag is stored, so Read's comparison with the derived flag holds
			// whenever integration is available.
			block.Useintegration = useIntegration;
			// This is the only path that sets Usebandorder, uses the user's speed range, a
			// deviation of 2 and one sideband. Read checks each of these exactly.
			block.Usebandorder = true;
			block.Windowtype = WindowTypes.HANNING;
			block.Numberofaverages = 1;
			block.Evaluationtype = 2;
			// The speed limits are stored as full uint here, unlike the ushort copies in the
			// status metadata.
			block.Speedrangemin = BandOrderSpeedRangeMin;
			block.Speedrangemax = BandOrderSpeedRangeMax;
			// 2f is compared exactly by Read, unlike the uint.MaxValue literal used by the
			// frequency paths.
			block.Maxspeeddeviation = 2f;
			// Same sensitivity derivation as the frequency paths.
			block.Sensitivityfactorvolttosi = (float)GetIntegratedVolt2SIFactor();
			// Only this path writes the sideband count, and only the orders Read checks it. The
			// frequency paths leave it as the block already had it.
			block.Bandordersidebands = 1;
			block.Scislopefiltercutofffreq = GetSciSlopeFilterCutoffFreq(useIntegration, bandByOrderAnalysis.IsLowFrequencyMeasurement);
			// The filter order follows the effective integration flag, giving 4 or 0.
			block.Scislopefilterorder = GetSciSlopeFilterOrder(useIntegration);
		}

		protected override void ReadEnergyInBandByOrdersAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
		{
			// This may be null for other sub-part types. It is dereferenced only inside the check
			// block.
			IBandByOrderAnalysis analysis = vibrMeasViewModel as IBandByOrderAnalysis;
			// This is the same block field that the frequency paths use, so a container holds one
			// of the three layouts at a time.
			AnalysisBandOrder analysisBand = container.GetBlock<AnalysisBandOrder>(_ba_Analysis);
			// A stored limit that matches no known order, including disabled ones, yields null.
			// The following Write would then fail on .Value.
			Band1OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[0].Lowerfrequency);
			Band1OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[0].Upperfrequency);
			Band2OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[1].Lowerfrequency);
			Band2OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[1].Upperfrequency);
			Band3OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[2].Lowerfrequency);
			Band3OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[2].Upperfrequency);
			Band4OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[3].Lowerfrequency);
			Band4OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[3].Upperfrequency);
			Band5OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[4].Lowerfrequency);
			Band5OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[4].Upperfrequency);
			Band6OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[5].Lowerfrequency);
			Band6OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[5].Upperfrequency);
			Band7OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[6].Lowerfrequency);
			Band7OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[6].Upperfrequency);
			Band8OrderMin = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[7].Lowerfrequency);
			Band8OrderMax = OrdersInclDisabled.FirstOrDefault((Order x) => x.Value == analysisBand.Bandanalysissettings[7].Upperfrequency);
			// Speed limits are taken from the block before the checks, so the two speed
			// comparisons below only fail if the setters alter the value.
			BandOrderSpeedRangeMin = analysisBand.Speedrangemin;
			BandOrderSpeedRangeMax = analysisBand.Speedrangemax;
			// Integration is derived after the limits and speeds and before the checks, so the
			// sensitivity and filter checks use the effective value.
			BandAnalysisIntegrationEnabled = BandAnalysisIntegrationAvailable && analysisBand.Useintegration;
			// The limits, speeds and integration flag above are taken over even when checks are
			// inactive.
			if (!ProfileHelper.checkInactive())
			{
				// In this method the data source is checked first, before the block size, unlike
				// the two frequency Read methods.
				if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
				{
					throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
				}
				if (analysisBand.Blocksize != 32768)
				{
					throw new ProfileConstandException("analysisBand.Blocksize != 32768");
				}
				// As with the frequency bands, integration is compared only when it is available.
				if (BandAnalysisIntegrationAvailable && analysisBand.Useintegration != BandAnalysisIntegrationEnabled)
				{
					throw new ProfileConstandException("analysisBand.Useintegration != BandAnalysisIntegrationEnabled");
				}
				// True is required here, the opposite of the two frequency Read methods, so a
				// frequency block is rejected at this check.
				if (!analysisBand.Usebandorder)
				{
					throw new ProfileConstandException("analysisBand.Usebandorder != true");
				}
				// Window, averages and evaluation type must match the interval-by-frequency
				// values, so only the band-order flag and the speed fields distinguish the two
				// interval layouts.
				if (analysisBand.Windowtype != WindowTypes.HANNING)
				{
					throw new ProfileConstandException("analysisBand.Windowtype != WindowTypes.HANNING");
				}
				if (analysisBand.Numberofaverages != 1)
				{
					throw new ProfileConstandException("analysisBand.Numberofaverages != 1");
				}
				if (analysisBand.Evaluationtype != 2)
				{
					throw new ProfileConstandException("analysisBand.Evaluationtype != 2");
				}
				// The speed limits were assigned from the block above, so these comparisons test
				// what the properties hold after assignment.
				if (analysisBand.Speedrangemin != BandOrderSpeedRangeMin)
				{
					throw new ProfileConstandException("analysisBand.Speedrangemin != BandOrderSpeedRangeMin");
				}
				if (analysisBand.Speedrangemax != BandOrderSpeedRangeMax)
				{
					throw new ProfileConstandException("analysisBand.Speedrangemax != BandOrderSpeedRangeMax");
				}
				// Exact comparison with the value that WriteEnergyInBandByOrdersToContainer
				// stores.
				if (analysisBand.Maxspeeddeviation != 2f)
				{
					throw new ProfileConstandException("analysisBand.Maxspeeddeviation != 2");
				}
				// Approximate comparison, because the stored factor went through a float cast.
				if (!FloatHelper.CompareAlmostEqual(analysisBand.Sensitivityfactorvolttosi, (float)GetIntegratedVolt2SIFactor()))
				{
					throw new ProfileConstandException("analysisBand.Sensitivityfactorvolttosi != GetIntegratedVolt2SIFactor()");
				}
				// One sideband is required. Only this Read checks the field.
				if (analysisBand.Bandordersidebands != 1)
				{
					throw new ProfileConstandException("analysisBand.Bandordersidebands != 1");
				}
				// The expected cut-off uses the by-orders sub-part's low-frequency flag and the
				// derived integration flag.
				if (!FloatHelper.CompareAlmostEqual(analysisBand.Scislopefiltercutofffreq, GetSciSlopeFilterCutoffFreq(BandAnalysisIntegrationEnabled, analysis.IsLowFrequencyMeasurement)))
				{
					throw new ProfileConstandException("analysisBand.Scislopefiltercutofffreq != GetSciSlopeFilterCutoffFreq(BandAnalysisIntegrationEnabled, analysis.IsLowFrequencyMeasurement)");
				}
				// Exact comparison of the short filter order, either 4 or 0.
				if (analysisBand.Scislopefilterorder != GetSciSlopeFilterOrder(BandAnalysisIntegrationEnabled))
				{
					throw new ProfileConstandException("analysisBand.Scislopefilterorder != GetSciSlopeFilterOrder(BandAnalysisIntegrationEnabled)");
				}
			}
		}
	}
}
