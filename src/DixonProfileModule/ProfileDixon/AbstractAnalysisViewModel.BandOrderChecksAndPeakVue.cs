/*
 * Holds the band-by-order limits for bands five to eight, the cross checks that validate all eight
 * bands and the speed range, and the PeakVue and not-first-order settings of the analysis view
 * model. It also writes PeakVue acquisition settings and status metadata into a container.
 * Property setters store the value and raise change notifications, including for dependent flags,
 * so bound views and attribute-driven validators re-read them. Cross-check methods return null
 * when the input passes, and otherwise a CheckResult naming the offending properties together with
 * a localized message. WritePeakVueToContainer fills the filter and sample settings on a
 * MeasurePeakVue, and WritePeakVueMetadataToContainer reads the filter cutoffs back from that
 * object, so the first must run before the second.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon
{
	public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
	{
		#region ViewModel measurements

		/// <summary>
		/// Bands five to eight each have a min and max order chosen from OrdersInclDisabled. Every
		/// setter stores the value without an equality check and also raises the change for that
		/// band's Used flag, so anything bound to BandByOrdersBand5Used re-reads it after either
		/// limit moves.
		/// </summary>
		[DisplayName(nameof(Errors.lblBand5OrderMin))]
		[Description(nameof(Errors.lblBand5OrderMin))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(90)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band5OrderMin
		{
			get => _band5OrderMin;
			set
			{
				_band5OrderMin = value;
				RaisePropertyChanged(nameof(Band5OrderMin));
				RaisePropertyChanged(nameof(BandByOrdersBand5Used));
			}
		}

		/// <summary>
		/// Same pattern as the minimum. The Order values 90 to 160 place the min and max of each
		/// band in sequence, with the min before the max.
		/// </summary>
		[DisplayName(nameof(Errors.lblBand5OrderMax))]
		[Description(nameof(Errors.lblBand5OrderMax))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(100)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band5OrderMax
		{
			get => _band5OrderMax;
			set
			{
				_band5OrderMax = value;
				RaisePropertyChanged(nameof(Band5OrderMax));
				RaisePropertyChanged(nameof(BandByOrdersBand5Used));
			}
		}

		[DisplayName(nameof(Errors.lblBand6OrderMin))]
		[Description(nameof(Errors.lblBand6OrderMin))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(110)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band6OrderMin
		{
			get => _band6OrderMin;
			set
			{
				_band6OrderMin = value;
				RaisePropertyChanged(nameof(Band6OrderMin));
				RaisePropertyChanged(nameof(BandByOrdersBand6Used));
			}
		}

		[DisplayName(nameof(Errors.lblBand6OrderMax))]
		[Description(nameof(Errors.lblBand6OrderMax))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(120)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band6OrderMax
		{
			get => _band6OrderMax;
			set
			{
				_band6OrderMax = value;
				RaisePropertyChanged(nameof(Band6OrderMax));
				RaisePropertyChanged(nameof(BandByOrdersBand6Used));
			}
		}

		[DisplayName(nameof(Errors.lblBand7OrderMin))]
		[Description(nameof(Errors.lblBand7OrderMin))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(130)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band7OrderMin
		{
			get => _band7OrderMin;
			set
			{
				_band7OrderMin = value;
				RaisePropertyChanged(nameof(Band7OrderMin));
				RaisePropertyChanged(nameof(BandByOrdersBand7Used));
			}
		}

		[DisplayName(nameof(Errors.lblBand7OrderMax))]
		[Description(nameof(Errors.lblBand7OrderMax))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(140)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band7OrderMax
		{
			get => _band7OrderMax;
			set
			{
				_band7OrderMax = value;
				RaisePropertyChanged(nameof(Band7OrderMax));
				RaisePropertyChanged(nameof(BandByOrdersBand7Used));
			}
		}

		[DisplayName(nameof(Errors.lblBand8OrderMin))]
		[Description(nameof(Errors.lblBand8OrderMin))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(150)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band8OrderMin
		{
			get => _band8OrderMin;
			set
			{
				_band8OrderMin = value;
				RaisePropertyChanged(nameof(Band8OrderMin));
				RaisePropertyChanged(nameof(BandByOrdersBand8Used));
			}
		}

		[DisplayName(nameof(Errors.lblBand8OrderMax))]
		[Description(nameof(Errors.lblBand8OrderMax))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(160)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection(nameof(OrdersInclDisabled), "DisplayName")]
		public Order Band8OrderMax
		{
			get => _band8OrderMax;
			set
			{
				_band8OrderMax = value;
				RaisePropertyChanged(nameof(Band8OrderMax));
				RaisePropertyChanged(nameof(BandByOrdersBand8Used));
			}
		}
		
		#endregion

		/// <summary>
		/// Checks the speed range of the band-by-orders analysis only while that analysis is
		/// active, and flags both range properties at once.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckMaxGreaterMinSpeedRange()
		{
			// Equal values fail too. With min 3000 and max 3000 the >= test is true, so both
			// properties are flagged.
			if (EnergyInBandByOrdersAnalysisActiv && BandOrderSpeedRangeMin >= BandOrderSpeedRangeMax)
			{
				var cr = new CheckResult()
					{ PropertyInfos = { PropertyHelper.GetProperty(() => BandOrderSpeedRangeMin), PropertyHelper.GetProperty(() => BandOrderSpeedRangeMax) } };
				var txtMin = PropertyHelper.GetDisplayName(() => BandOrderSpeedRangeMin, "DixonProfileModule");
				var txtMax = PropertyHelper.GetDisplayName(() => BandOrderSpeedRangeMax, "DixonProfileModule");
				// The localized format takes the max display name as {0} and the min as {1}.
				cr.Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Errors.lbl0MustBeGreaterThan1), "DixonProfileModule"), txtMax,
					txtMin);
				return cr;
			}

			return null;
		}

		/// <summary>
		/// Shared body of CheckBandByOrders1 to 8. The order limits arrive as expressions, so one
		/// argument yields the current value, the PropertyInfo to flag and the localized display
		/// name, all from the same property.
		/// </summary>
		private CheckResult CheckBandXCompletely(bool bandUsed, Expression<Func<Order>> expressionOrderMin,
			Expression<Func<Order>> expressionOrderMax)
		{
			// Skips the check when the analysis is off, and also when the feeder measurement is
			// not ISubOverSpeedMRangeMeasurement. The second condition keeps the cast in
			// CheckBandXOrderFreqSpeed from failing.
			if (!EnergyInBandByOrdersAnalysisActiv || !(_feederMeasurement is ISubOverSpeedMRangeMeasurement))
				return null;

			// Compiles the expression on each call and invokes it to read the property's value at
			// check time.
			var orderMin = expressionOrderMin.Compile().Invoke();
			var orderMax = expressionOrderMax.Compile().Invoke();
			var propInfoMin = PropertyHelper.GetProperty(expressionOrderMin);
			var propInfoMax = PropertyHelper.GetProperty(expressionOrderMax);
			var bandNameMin = PropertyHelper.GetDisplayName(expressionOrderMin, "DixonProfileModule");
			var bandNameMax = PropertyHelper.GetDisplayName(expressionOrderMax, "DixonProfileModule");

			var cr = new CheckResult();

			// Both helpers add to the same CheckResult. The frequency check goes first, and if it
			// flagged anything the order range check is skipped, so the result carries one message
			// at most.
			CheckBandXOrderFreqSpeed(cr, orderMin, orderMax, propInfoMin, propInfoMax);
			if (cr.PropertyInfos.Any())
				return cr;

			CheckBandXOrderRange(cr, bandUsed, orderMin, orderMax, propInfoMin, propInfoMax, bandNameMin, bandNameMax);
			if (cr.PropertyInfos.Any())
				return cr;

			// null means the band passed both checks.
			return null;
		}

		/// <summary>
		/// Flags each limit whose order frequency, at the top of the speed range, would not stay
		/// below the acquisition's upper cutoff expressed per minute.
		/// </summary>
		private void CheckBandXOrderFreqSpeed(CheckResult cr, Order orderMin, Order orderMax, PropertyInfo propInfoMin,
			PropertyInfo propInfoMax)
		{
			// The check is skipped entirely when BandOrderSpeedRangeMax exceeds
			// BandByOrdersAnalysisSpeedRangeMax.
			if (BandOrderSpeedRangeMax > BandByOrdersAnalysisSpeedRangeMax) return;

			// Multiplying the cutoff frequency by 60 gives cycles per minute, the unit the speed
			// range is compared in.
			var maxSpeedOrderFrequency = ((ISubOverSpeedMRangeMeasurement) _feederMeasurement).AcqUpperCutOffFrequencyAC*60; // CPM

			// Worked example: a cutoff of 1000 gives 60000, and an order with NumericalValue 20
			// gives 60000 / 20 = 3000. With BandOrderSpeedRangeMax at 3000, the test 3000 <= 3000
			// flags the min. A null order is not checked.
			if (orderMin != null && maxSpeedOrderFrequency/orderMin.NumericalValue <= (float) BandOrderSpeedRangeMax)
			{
				cr.PropertyInfos.Add(propInfoMin);
				cr.Message = InvalidSpeedOrderFreqCombinationText;
			}

			// When both limits fail, both properties are flagged and the message is set to the
			// same text twice.
			if (orderMax != null && maxSpeedOrderFrequency/orderMax.NumericalValue <= (float) BandOrderSpeedRangeMax)
			{
				cr.PropertyInfos.Add(propInfoMax);
				cr.Message = InvalidSpeedOrderFreqCombinationText;
			}
		}

		/// <summary>
		/// The text is built on first read and cached in _invalidSpeedOrderFreqCombination. Later
		/// reads return the stored string without formatting it again, even if the display name or
		/// language changes.
		/// </summary>
		public string InvalidSpeedOrderFreqCombinationText
		{
			get
			{
				if (_invalidSpeedOrderFreqCombination == null)
				{
					var maxUpmTxt = PropertyHelper.GetDisplayName(() => BandOrderSpeedRangeMax, "DixonProfileModule");
					_invalidSpeedOrderFreqCombination = string.Format(PropertyHelper.GetLocalizedString(nameof(Errors.lblInvalidSpeedOrderFreqCombination), "DixonProfileModule"), maxUpmTxt);

				}
				return _invalidSpeedOrderFreqCombination;
			}
		}

		/// <summary>
		/// Requires a used band to have min &lt;= max, and an unused band to have limits with equal
		/// Value.
		/// </summary>
		private void CheckBandXOrderRange(CheckResult cr, bool bandUsed, Order orderMin, Order orderMax,
			PropertyInfo propInfoMin, PropertyInfo propInfoMax, string bandNameMin, string bandNameMax)
		{
			if (bandUsed)
			{
				// For a used band, min 3 with max 2 flags both properties. Equal values pass
				// because the comparison is strict.
				if (orderMin.Value > orderMax.Value)
				{
					cr.PropertyInfos.Add(propInfoMin);
					cr.PropertyInfos.Add(propInfoMax);
					cr.Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Errors.lblMustBeGreaterThanOrEqualTo), "DixonProfileModule"), bandNameMax,
						bandNameMin);
				}
			}
			else if (orderMin?.Value != orderMax?.Value)
			{
				// For an unused band, the null-conditional reads turn a null order into a null
				// Value. So one null and one set order count as different and are flagged, while
				// two nulls pass.
				cr.PropertyInfos.Add(propInfoMin);
				cr.PropertyInfos.Add(propInfoMax);
				cr.Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Errors.lblDisableBothOrNoneOf_0_and_1), "DixonProfileModule"),
					bandNameMin, bandNameMax);
			}
		}

		/// <summary>
		/// Each numbered method is a cross check marked with CrossCheckMethod. It forwards that
		/// band's Used flag and its min and max properties to CheckBandXCompletely.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckBandByOrders1()
		{
			return CheckBandXCompletely(BandByOrdersBand1Used, () => Band1OrderMin, () => Band1OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders2()
		{
			return CheckBandXCompletely(BandByOrdersBand2Used, () => Band2OrderMin, () => Band2OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders3()
		{
			return CheckBandXCompletely(BandByOrdersBand3Used, () => Band3OrderMin, () => Band3OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders4()
		{
			return CheckBandXCompletely(BandByOrdersBand4Used, () => Band4OrderMin, () => Band4OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders5()
		{
			return CheckBandXCompletely(BandByOrdersBand5Used, () => Band5OrderMin, () => Band5OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders6()
		{
			return CheckBandXCompletely(BandByOrdersBand6Used, () => Band6OrderMin, () => Band6OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders7()
		{
			return CheckBandXCompletely(BandByOrdersBand7Used, () => Band7OrderMin, () => Band7OrderMax);
		}

		[CrossCheckMethod]
		public CheckResult CheckBandByOrders8()
		{
			return CheckBandXCompletely(BandByOrdersBand8Used, () => Band8OrderMin, () => Band8OrderMax);
		}

		#region PeakVue
		/// <summary>
		/// The unit text comes straight from the feeder's UnitId. The metadata writer maps it to a
		/// unit id.
		/// </summary>
		public string PeakVueUnit => _feeder.UnitId;
		public double PeakVueMeasuringRangeMin => 0.0;
		/// <summary>
		/// Half of the absolute AC voltage span, converted to SI units. Example: a -10..10 V range
		/// with a factor of 0.1 gives 20 * 0.1 / 2 = 1.0. Without a feeder it is 0.
		/// </summary>
		public double PeakVueMeasuringRangeMax => _feeder == null ? 0 : Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor / 2.0;
		/// <summary>
		/// Compared against SelectedAnalysis on every read. The PeakVue properties below use it as
		/// their Visible condition.
		/// </summary>
		public bool PeakVueActiv => SelectedAnalysis == AnalysisEnum.PeakVueAnalysis;

		[DisplayName(nameof(Errors.lblSelectedPeakVueFilter))]
		[Description(nameof(Errors.ttSelectedPeakVueFilter))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(220)]
		[Visible("!PeakVueActiv")]
		public PeakVueFilterEnum SelectedPeakVueFilter
		{
			get => _selectedPeakVueFilter;
			set
			{
				_selectedPeakVueFilter = value;
				RaisePropertyChanged(nameof(SelectedPeakVueFilter));
				// Also raises PeakVueActiv, so the Visible condition of the PeakVue group is
				// evaluated again.
				RaisePropertyChanged(nameof(PeakVueActiv));
			}
		}

		/// <summary>
		/// Validated between PeakVueMeasuringRangeMin, which is 0, and PeakVueMeasuringRangeMax,
		/// both named in RangeValidator. The unit label is taken from PeakVueUnit.
		/// </summary>
		[DisplayName(nameof(Errors.lblMeasuringRange))]
		[Description(nameof(Errors.ttMeasuringRange))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(225)]
		[Visible("!PeakVueActiv")]
		[Unit("!PeakVueUnit", "false")]
		[RangeValidator(Min = "!PeakVueMeasuringRangeMin", Max = "!PeakVueMeasuringRangeMax")]
		public double PeakVueMeasuringRange
		{
			get => _peakVueMeasuringRange;
			set
			{
				_peakVueMeasuringRange = value;
				RaisePropertyChanged(nameof(PeakVueMeasuringRange));
				RaisePropertyChanged(nameof(PeakVueActiv));
			}
		}

		/// <summary>
		/// The metadata writer uses this flag to decide whether TimeDataId becomes 1 and whether a
		/// time data name is written.
		/// </summary>
		[DisplayName(nameof(Errors.lblUsePeakVueWaveform))]
		[Description(nameof(Errors.ttUsePeakVueWaveform))]
		[Group(nameof(Errors.OrderAnalysis))]
		[Order(230)]
		[Visible("!PeakVueActiv")]
		public bool UsePeakVueWaveform
		{
			get => _usePeakVueWaveform;
			set
			{
				_usePeakVueWaveform = value;
				RaisePropertyChanged(nameof(UsePeakVueWaveform));
			}
		}
		#endregion

		#region NotFirstOrder
		/// <summary>
		/// Unlike PeakVueUnit, which is read from the feeder, this unit is a settable value held in
		/// a field.
		/// </summary>
		public string NotFirstOrderUnit
		{
			get => _notFirstOrderUnit;
			set
			{
				_notFirstOrderUnit = value;
				RaisePropertyChanged(nameof(NotFirstOrderUnit));
			}
		}
		public bool NotFirstOrderActiv => SelectedAnalysis == AnalysisEnum.NotFirstOrderAnalysis;
		public double NotFirstOrderMeasuringRangeMin => 0.0;
		/// <summary>
		/// The stored limit is peak-to-peak. NotFirstOrderMeasuringRangeMax converts it to the
		/// selected evaluation.
		/// </summary>
		public double NotFirstOrderMeasuringRangeMaxMeasurementPP
		{
			get => _notFirstOrderMeasuringRangeMaxMeasurementPP;
			set {
				_notFirstOrderMeasuringRangeMaxMeasurementPP = value;
				RaisePropertyChanged(nameof(NotFirstOrderMeasuringRangeMaxMeasurementPP));
			}
		}
		/// <summary>
		/// Derived on each read from the stored peak-to-peak maximum and the evaluation mode. For a
		/// stored 10, Zero2Peak gives 5, Rms gives 10 / (2 * sqrt 2) ≈ 3.54, and Peak2Peak or any
		/// other value gives 10. This value is the upper bound of the validator on
		/// NotFirstOrderMeasuringRange.
		/// </summary>
		public double NotFirstOrderMeasuringRangeMax
		{
			get
			{
				switch (NotFirstOrderEvaluation)
				{
					case NotFirstOrderEvalEnum.Zero2Peak:
						return NotFirstOrderMeasuringRangeMaxMeasurementPP / 2.0;
					case NotFirstOrderEvalEnum.Rms:
						return NotFirstOrderMeasuringRangeMaxMeasurementPP / (2.0 * Math.Sqrt(2.0));
					case NotFirstOrderEvalEnum.Peak2Peak:
					default:
						return NotFirstOrderMeasuringRangeMaxMeasurementPP;
				}
			}
		}

		/// <summary>
		/// The literal "OrderAnalysis" equals what nameof(Errors.OrderAnalysis) yields, so these
		/// properties share the group used above. Order 225 matches PeakVueMeasuringRange, but the
		/// two are shown under different Visible conditions.
		/// </summary>
		[DisplayName(nameof(Errors.lblAccelerationMode))]
		[Description(nameof(Errors.lblAccelerationMode))]
		[Group("OrderAnalysis")]
		[Visible("!NotFirstOrderActiv")]
		[Order(225)]
		public AccelerationMode AccelerationMode
		{
			get => _accelerationMode;
			set
			{
				_accelerationMode = value;
				RaisePropertyChanged(nameof(AccelerationMode));
			}
		}

		/// <summary>
		/// Order 219 places the evaluation ahead of the measuring range at 220. Changing the
		/// evaluation changes the range bound, which is computed on read.
		/// </summary>
		[DisplayName(nameof(Errors.lblEvaluation))]
		[Description(nameof(Errors.lblEvaluation))]
		[Group("OrderAnalysis")]
		[Order(219)]
		[Visible("!NotFirstOrderActiv")]
		public NotFirstOrderEvalEnum NotFirstOrderEvaluation
		{
			get => _notFirstOrderEvaluation;
			set
			{
				_notFirstOrderEvaluation = value;
				RaisePropertyChanged(nameof(NotFirstOrderEvaluation));
			}
		}

		[DisplayName(nameof(Errors.lblMeasuringRange))]
		[Description(nameof(Errors.ttMeasuringRange))]
		[Group("OrderAnalysis")]
		[Order(220)]
		[Visible("!NotFirstOrderActiv")]
		[Unit("!NotFirstOrderUnit", "false")]
		[RangeValidator(Min = "!NotFirstOrderMeasuringRangeMin", Max = "!NotFirstOrderMeasuringRangeMax")]
		public double NotFirstOrderMeasuringRange
		{
			get => _notFirstOrderMeasuringRange;
			set
			{
				_notFirstOrderMeasuringRange = value;
				RaisePropertyChanged(nameof(NotFirstOrderMeasuringRange));
			}
		}
		#endregion

		#region Write VMs to Container

		/// <summary>
		/// Writes the acquisition filter, the sample count and the speed trigger settings of the
		/// PeakVue measurement from the selected filter and the feeder.
		/// </summary>
		protected virtual void WritePeakVueToContainer(AtgContainer container, MeasurePeakVue peakVue,
			BlockAddress tachSelect)
		{
			#region Acqpeakvue
			peakVue.Acqpeakvue.Datasource = _feeder.Source;
			PeakVueFilterEnum filterType = SelectedPeakVueFilter;

			// There is no default branch. A filter value without a case leaves the type and both
			// cutoffs as they already were on Bandpassfilterac.
			switch (filterType)
			{
				// Each bandpass case writes the Butterworth bandpass type with its own low and
				// high edge, for example 20 and 150 here.
				case PeakVueFilterEnum.BP_20_150:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 20f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 150f;
					break;
				case PeakVueFilterEnum.BP_50_300:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 50f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 300f;
					break;
				case PeakVueFilterEnum.BP_100_600:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 100f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 600f;
					break;
				case PeakVueFilterEnum.BP_500_1000:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_BANDPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 500f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 1000f;
					break;
				case PeakVueFilterEnum.HP_500:
					// The HP_* filters are written with the highpass filter type, the threshold in
					// the low cutoff and 0 as the high cutoff. The sample count and the metadata
					// filter limits below both read the low cutoff.
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 500f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0f;
					break;
				case PeakVueFilterEnum.HP_1000:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 1000f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0f;
					break;
				case PeakVueFilterEnum.HP_2000:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 2000f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0f;
					break;
				case PeakVueFilterEnum.HP_5000:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 5000f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0f;
					break;
				case PeakVueFilterEnum.HP_10000:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 10000f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0f;
					break;
				case PeakVueFilterEnum.HP_15000:
					peakVue.Acqpeakvue.Bandpassfilterac.Type = FilterType.BUTT_HIGHPASS;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow = 15000f;
					peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh = 0f;
					break;
			}

			// Order 4 and ripple 0 are applied after the switch, whichever filter case ran.
			peakVue.Acqpeakvue.Bandpassfilterac.Order = 4;
			peakVue.Acqpeakvue.Bandpassfilterac.Ripple = 0;
			// The sample count is derived from the low cutoff. BP_20_150 gives 48000 / (20 * 2.56)
			// = 937.5, truncated to 937. BP_500_1000 gives 37, and HP_15000 gives 1.25, truncated
			// to 1.
			peakVue.Acqpeakvue.Nofmaxsamples = (int) (48000.0 / (peakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow * 2.56));
			peakVue.Acqpeakvue.Inputgainac = 4;
			peakVue.Acqpeakvue.Inputoffsetac = 0;
			peakVue.Acqpeakvue.Cutofffrequencydc = 10f;
			#endregion
			#region Measpeakvue
			// The measurement bandwidth filter is written with all numeric settings zeroed,
			// whatever filter was selected.
			peakVue.Measpeakvue.Bandwidthsettings.Type = FilterType.BUTT_BANDPASS;
			peakVue.Measpeakvue.Bandwidthsettings.Order = 0;
			peakVue.Measpeakvue.Bandwidthsettings.Ripple = 0;
			peakVue.Measpeakvue.Bandwidthsettings.Damping = 0;
			peakVue.Measpeakvue.Bandwidthsettings.Cutofffrequencylow = 0f;
			peakVue.Measpeakvue.Bandwidthsettings.Cutofffrequencyhigh = 0f;
			peakVue.Measpeakvue.Sensitivityfactorvolttosi = Convert.ToSingle(_feeder.Volt2SIFactor);

			// 48 is kept only when Nofmaxsamples is 0, which also keeps the division below from
			// dividing by zero.
			int downsamplingFilterFactor = 48;
			if (peakVue.Acqpeakvue.Nofmaxsamples != 0)
			{
				// Integer division runs before the doubling. For example, 937 samples gives 48000
				// / 937 = 51, then 102. A count of 37 gives 1297, then 2594, and a count of 1
				// gives 96000.
				downsamplingFilterFactor = 48000 / peakVue.Acqpeakvue.Nofmaxsamples * 2;
			}
            
			peakVue.Measpeakvue.Speedsetting.Tachselect = tachSelect;
			// The default trigger mode and every array entry below get the same fixed block length
			// trigger, the same factor and the same speed value of 2950.
			peakVue.Measpeakvue.Speedsetting.Speedstarttriggermodedefault.Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
			peakVue.Measpeakvue.Speedsetting.Speedstarttriggermodedefault.Triggersourcevalue = downsamplingFilterFactor;
			peakVue.Measpeakvue.Speedsetting.Speedstarttriggermodedefault.Speedvalue = 2950;
			// The loop bound is the array's own length, so every entry present is overwritten.
			for (int i = 0; i < peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode.Length; i++)
			{
				peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode[i].Triggersourceselect =
					TriggerModeTypes.FIXBLOCKLEN;
				peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode[i].Triggersourcevalue = downsamplingFilterFactor;
				peakVue.Measpeakvue.Speedsetting.Speedstarttriggermode[i].Speedvalue = 2950;
			}
            
			peakVue.Measpeakvue.Speedsetting.Timeout = 0;
			#endregion
		}
		
		/// <summary>
		/// Analysis id written to the metadata: 13 for a combined profile and 3 otherwise. It is
		/// virtual, so subclasses can override it.
		/// </summary>
		protected virtual ushort PeakVueAnalyseModbusParserConst => _isCombinedProfile ? (ushort)13 : (ushort)3;

		/// <summary>
		/// Describes the PeakVue analysis in the container's status metadata. It reads the filter
		/// cutoffs back from measPeakVue, so WritePeakVueToContainer must fill them first.
		/// </summary>
		protected void WritePeakVueMetadataToContainer(AtgContainer container, MeasurePeakVue measPeakVue)
		{
			// The unit mapper is resolved from the service locator on each call.
			var unitMapper = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
			// The metadata is read from the container here, edited below, and stored back with
			// SetStatusMetaData at the end.
			var metaData = ProfileHelper.GetStatusMetaData(container);

			// The id and the name go under AnalyseIdPath and AnalyseNamePath, using the same ".C"
			// suffix as the other constant entries written here.
			metaData.SetElement(AnalyseIdPath + ".C", PeakVueAnalyseModbusParserConst);
			metaData.SetElement(AnalyseNamePath + ".C", "PeakVue");
			var analyseRoot = $"{MetaDataDataPath}.Analysis.PeakVue";
			// Locator of the status block for this ChannelNumber. The data source below reads the
			// block's _Zero2Peak field as the PeakVue value.
			var dataLocator =
				new BlockAddress((byte) 37, (byte) ChannelNumber, 0);
			metaData.SetElement(
				$"{analyseRoot}.Value.DS",
				BlockDataSourceHelper.CreateBlockDataSource(dataLocator, (StatusDataPeakVue blk) => blk._Zero2Peak));
			metaData.SetElement($"{analyseRoot}.Value.U", unitMapper.GetUnitId(PeakVueUnit));

			// Convert.ToUInt16 turns true into 1 and false into 0. The name entry is written only
			// in the true case.
			metaData.SetElement($"{MetaDataDataPath}.TimeDataId.C", Convert.ToUInt16(UsePeakVueWaveform));
			if (UsePeakVueWaveform)
				metaData.SetElement($"{MetaDataDataPath}.TimeDataName.C", "PeakVue data");
			
			// For HP filters the upper limit recorded is 0, the high cutoff set in the switch.
			var lowFilterLimit = measPeakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencylow;
			var highFilterLimit = measPeakVue.Acqpeakvue.Bandpassfilterac.Cutofffrequencyhigh;
			
			metaData.SetElement($"{analyseRoot}.LowerFilterLimit.C", lowFilterLimit);
			metaData.SetElement($"{analyseRoot}.UpperFilterLimit.C", highFilterLimit);
			
			
			// The physical quantity uses the same mapped unit id as the value, and is written
			// before the metadata is stored back.
			WritePhysicalQuantity(metaData, unitMapper.GetUnitId(PeakVueUnit));
			ProfileHelper.SetStatusMetaData(container, metaData);
		}
		#endregion
	}
}
