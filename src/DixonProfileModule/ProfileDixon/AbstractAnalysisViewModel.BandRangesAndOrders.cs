/*
 * Holds part of an abstract settings view model for band analyses. It stores the frequency limits
 * in hertz for bands 3 to 8. It has cross-check methods that reject any of bands 1 to 8 whose
 * maximum is not above its minimum while band or energy-in-band analysis is selected. It also
 * holds the speed range, order selections and derived "used" flags for energy-in-band-by-orders
 * analysis. Every property raises Prism change notifications through BindableBase. Its attributes
 * carry display and validation metadata as strings, and strings beginning with "!" name other
 * properties of this class, such as ShowBands or BandRangeRangeMin.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon
{
	public abstract partial class AbstractAnalysisViewModel: BindableBase, IResetCustomSetting
    {
		#region Debug & Analyze Properties -----------------------------------

        /// <summary>
        /// Upper frequency limit of band 3. The setter stores any value without comparing it with
        /// Band3RangeMin; that relation is enforced only by CheckInputRange3Setting. The
        /// RangeValidator bounds are not constants but the values of the properties
        /// BandRangeRangeMin and BandRangeRangeMax, so changing those moves the allowed range for
        /// all band limits at once.
        /// </summary>
        [DisplayName("lblBand3Max")]
        [Group("OrderAnalysis")]
        [Order(60)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band3RangeMax
        {
            get { return _band3RangeMax; }
            set
            {
                _band3RangeMax = value;
                // Prism's RaisePropertyChanged does not compare old and new values, so assigning
                // the same value still notifies listeners. The property name comes from the
                // caller, so no string needs updating on rename.
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Order values rise by 10 per property, with each band's minimum just before its maximum:
        /// band 3 max is 60, band 4 min is 70, band 4 max is 80, and so on up to 160 for band 8
        /// max.
        /// </summary>
        [DisplayName("lblBand4Min")]
        [Group("OrderAnalysis")]
        [Order(70)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band4RangeMin
        {
            get { return _band4RangeMin; }
            set
            {
                _band4RangeMin = value;
                this.RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand4Max")]
        [Group("OrderAnalysis")]
        [Order(80)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band4RangeMax
        {
            get { return _band4RangeMax; }
            set
            {
                _band4RangeMax = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Lower frequency limit of band 5, with the same range bounds and ShowBands conditions as
        /// every other band limit here.
        /// </summary>
        [DisplayName("lblBand5Min")]
        [Group("OrderAnalysis")]
        [Order(90)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band5RangeMin
        {
            get { return _band5RangeMin; }
            set
            {
                _band5RangeMin = value;
                this.RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand5Max")]
        [Group("OrderAnalysis")]
        [Order(100)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band5RangeMax
        {
            get { return _band5RangeMax; }
            set
            {
                _band5RangeMax = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Band 6 limits follow the same pattern, and their min/max relation is checked by
        /// CheckInputRange6Setting.
        /// </summary>
        [DisplayName("lblBand6Min")]
        [Group("OrderAnalysis")]
        [Order(110)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band6RangeMin
        {
            get { return _band6RangeMin; }
            set
            {
                _band6RangeMin = value;
                this.RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand6Max")]
        [Group("OrderAnalysis")]
        [Order(120)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band6RangeMax
        {
            get { return _band6RangeMax; }
            set
            {
                _band6RangeMax = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Band 7 limits, checked as a pair by CheckInputRange7Setting.
        /// </summary>
        [DisplayName("lblBand7Min")]
        [Group("OrderAnalysis")]
        [Order(130)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band7RangeMin
        {
            get { return _band7RangeMin; }
            set
            {
                _band7RangeMin = value;
                this.RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand7Max")]
        [Group("OrderAnalysis")]
        [Order(140)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band7RangeMax
        {
            get { return _band7RangeMax; }
            set
            {
                _band7RangeMax = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Band 8 limits, with Order 150 and 160, are the last of the frequency band settings.
        /// </summary>
        [DisplayName("lblBand8Min")]
        [Group("OrderAnalysis")]
        [Order(150)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band8RangeMin
        {
            get { return _band8RangeMin; }
            set
            {
                _band8RangeMin = value;
                this.RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand8Max")]
        [Group("OrderAnalysis")]
        [Order(160)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band8RangeMax
        {
            get { return _band8RangeMax; }
            set
            {
                _band8RangeMax = value;
                this.RaisePropertyChanged();
            }
        }

		#endregion

		#region Crosscheck Methods

		/// <summary>
		/// Cross-check for band 1. It returns null when nothing is wrong, and otherwise a
		/// CheckResult that carries a localized message and both offending properties. Each
		/// CheckInputRangeNSetting method below repeats this logic for its own band's pair.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange1Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				// The comparison uses <=, so equal limits are rejected too. For example, min 500
				// and max 500 fails, while min 500 and max 500.5 passes.
				if (Band1RangeMax <= Band1RangeMin)
				{
					// Display names are looked up in the "DixonProfileModule" resources, so the
					// message shows the same labels the user sees rather than property names.
					string propNameMax = PropertyHelper.GetDisplayName(() => Band1RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band1RangeMin, "DixonProfileModule");

					result = new CheckResult();
					// The localized template receives the maximum's name as argument 0 and the
					// minimum's name as argument 1.
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					// Both properties are attached so that either field can be marked as the
					// source of the error.
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band1RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band1RangeMin));
				}
			}
			
			// This stays null whenever neither analysis flag is set, even if the limits are
			// inverted.
			return result;
		}

		/// <summary>
		/// Same check for band 2, gated on the same two analysis flags.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange2Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band2RangeMax <= Band2RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band2RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band2RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band2RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band2RangeMin));
				}
			}

			return result;
		}
		/// <summary>
		/// Same check for band 3, whose limits are declared above.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange3Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band3RangeMax <= Band3RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band3RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band3RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band3RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band3RangeMin));
				}
			}

			return result;
		}
		/// <summary>
		/// Same check for band 4.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange4Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band4RangeMax <= Band4RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band4RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band4RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band4RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band4RangeMin));
				}
			}

			return result;
		}
		/// <summary>
		/// Same check for band 5.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange5Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band5RangeMax <= Band5RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band5RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band5RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band5RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band5RangeMin));
				}
			}

			return result;
		}
		/// <summary>
		/// Same check for band 6.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange6Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band6RangeMax <= Band6RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band6RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band6RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band6RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band6RangeMin));
				}
			}

			return result;
		}		
		/// <summary>
		/// Same check for band 7.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange7Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band7RangeMax <= Band7RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band7RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band7RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band7RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band7RangeMin));
				}
			}

			return result;
		}
		/// <summary>
		/// Same check for band 8, the last band covered by these cross-checks.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CheckInputRange8Setting()
		{
			CheckResult result = null;

			// Check only if band analysis is active
			if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
			{
				if (Band8RangeMax <= Band8RangeMin)
				{
					string propNameMax = PropertyHelper.GetDisplayName(() => Band8RangeMax, "DixonProfileModule");
					string propNameMin = PropertyHelper.GetDisplayName(() => Band8RangeMin, "DixonProfileModule");

					result = new CheckResult();
					result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), propNameMax, propNameMin);
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band8RangeMax));
					result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band8RangeMin));
				}
			}

			return result;
		}		

		#endregion

		#region Energy In orders analysis

		/// <summary>
		/// Read-only view of the order list. The Selection attributes of the BandNOrderMin/Max
		/// properties name it as their source of choices and name DisplayName as the shown member.
		/// </summary>
		public IEnumerable<Order> OrdersInclDisabled
		{
			get { return this._ordersInclDisabled; }
		}

		/// <summary>
		/// Derived from SelectedAnalysis on each read. Nothing in this file raises a change
		/// notification for it when the selection changes.
		/// </summary>
		public bool EnergyInBandByOrdersAnalysisActiv
		{
			get { return this.SelectedAnalysis == AnalysisEnum.EnergyInBandByOrdersAnalysis; }
		}

		/// <summary>
		/// A band counts as used only when both order limits are set and neither has Value 0. For
		/// example, min order 1 and max order 0 gives false, and a null max also gives false before
		/// Value is read.
		/// </summary>
		public bool BandByOrdersBand1Used
		{
			get { return this.Band1OrderMin != null && this.Band1OrderMax != null && this.Band1OrderMin.Value != 0 && this.Band1OrderMax.Value != 0; }
		}

		/// <summary>
		/// Same rule for band 2. The null tests come first so that Value is never read on a null
		/// order.
		/// </summary>
		public bool BandByOrdersBand2Used
		{
			get { return this.Band2OrderMin != null && this.Band2OrderMax != null && this.Band2OrderMin.Value != 0 && this.Band2OrderMax.Value != 0; }
		}

		public bool BandByOrdersBand3Used
		{
			get { return this.Band3OrderMin != null && this.Band3OrderMax != null && this.Band3OrderMin.Value != 0 && this.Band3OrderMax.Value != 0; }
		}

		public bool BandByOrdersBand4Used
		{
			get { return this.Band4OrderMin != null && this.Band4OrderMax != null && this.Band4OrderMin.Value != 0 && this.Band4OrderMax.Value != 0; }
		}

		public bool BandByOrdersBand5Used
		{
			get { return this.Band5OrderMin != null && this.Band5OrderMax != null && this.Band5OrderMin.Value != 0 && this.Band5OrderMax.Value != 0; }
		}

		public bool BandByOrdersBand6Used
		{
			get { return this.Band6OrderMin != null && this.Band6OrderMax != null && this.Band6OrderMin.Value != 0 && this.Band6OrderMax.Value != 0; }
		}

		public bool BandByOrdersBand7Used
		{
			get { return this.Band7OrderMin != null && this.Band7OrderMax != null && this.Band7OrderMin.Value != 0 && this.Band7OrderMax.Value != 0; }
		}

		public bool BandByOrdersBand8Used
		{
			get { return this.Band8OrderMin != null && this.Band8OrderMax != null && this.Band8OrderMin.Value != 0 && this.Band8OrderMax.Value != 0; }
		}

		/// <summary>
		/// Unattributed bound, named by the RangeValidator of BandOrderSpeedRangeMin and
		/// BandOrderSpeedRangeMax as their allowed minimum. It notifies with an explicit string, so
		/// a rename must update that string as well.
		/// </summary>
		public uint BandByOrdersAnalysisSpeedRangeMin
		{
			get { return this._bandByOrdersAnalysisSpeedRangeMin; }
			set
			{
				this._bandByOrdersAnalysisSpeedRangeMin = value;
				this.RaisePropertyChanged("BandByOrdersAnalysisSpeedRangeMin");
			}
		}
		/// <summary>
		/// Upper bound for both speed settings, in the same way.
		/// </summary>
		public uint BandByOrdersAnalysisSpeedRangeMax
		{
			get { return this._bandByOrdersAnalysisSpeedRangeMax; }
			set
			{
				this._bandByOrdersAnalysisSpeedRangeMax = value;
				this.RaisePropertyChanged("BandByOrdersAnalysisSpeedRangeMax");
			}
		}

		/// <summary>
		/// Lower speed limit in revolutions per minute. Order 8 places it before the band order
		/// selections, which start at 10. It is validated against
		/// BandByOrdersAnalysisSpeedRangeMin/Max, but nothing here requires it to stay below
		/// BandOrderSpeedRangeMax.
		/// </summary>
		[DisplayName("lblSpeedRangeMin")]
		[Description("lblSpeedRangeMin")]
		[Group("OrderAnalysis")]
		[Order(8)]
		[Unit("unit_rotations_per_minute", "false")]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[RangeValidator(Min = "!BandByOrdersAnalysisSpeedRangeMin", Max = "!BandByOrdersAnalysisSpeedRangeMax")]
		public uint BandOrderSpeedRangeMin
		{
			get { return this._bandOrderSpeedRangeMin; }
			set
			{
				this._bandOrderSpeedRangeMin = value;
				this.RaisePropertyChanged();
			}
		}
		/// <summary>
		/// Upper speed limit, using the same bounds and visibility condition as the lower one.
		/// </summary>
		[DisplayName("lblSpeedRangeMax")]
		[Description("lblSpeedRangeMax")]
		[Group("OrderAnalysis")]
		[Order(9)]
		[Unit("unit_rotations_per_minute", "false")]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[RangeValidator(Min = "!BandByOrdersAnalysisSpeedRangeMin", Max = "!BandByOrdersAnalysisSpeedRangeMax")]
		public uint BandOrderSpeedRangeMax
		{
			get { return this._bandOrderSpeedRangeMax; }
			set
			{
				this._bandOrderSpeedRangeMax = value;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Order chosen as band 1's lower limit from OrdersInclDisabled. It may be null, which
		/// BandByOrdersBand1Used treats as not used.
		/// </summary>
		[DisplayName("lblBand1OrderMin")]
		[Description("lblBand1OrderMin")]
		[Group("OrderAnalysis")]
		[Order(10)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band1OrderMin
		{
			get { return this._band1OrderMin; }
			set
			{
				this._band1OrderMin = value;
				this.RaisePropertyChanged();
				// BandByOrdersBand1Used is computed from both order limits, so its notification is
				// raised here as well. Without it, bindings to the flag would not refresh.
				this.RaisePropertyChanged("BandByOrdersBand1Used");
			}
		}

		/// <summary>
		/// Band 1's upper order limit. It also refreshes BandByOrdersBand1Used, because the flag
		/// depends on both ends.
		/// </summary>
		[DisplayName("lblBand1OrderMax")]
		[Description("lblBand1OrderMax")]
		[Group("OrderAnalysis")]
		[Order(20)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band1OrderMax
		{
			get { return this._band1OrderMax; }
			set
			{
				this._band1OrderMax = value;
				this.RaisePropertyChanged();
				this.RaisePropertyChanged("BandByOrdersBand1Used");
			}
		}
		/// <summary>
		/// Band 2 order limits. Each setter refreshes BandByOrdersBand2Used.
		/// </summary>
		[DisplayName("lblBand2OrderMin")]
		[Description("lblBand2OrderMin")]
		[Group("OrderAnalysis")]
		[Order(30)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band2OrderMin
		{
			get { return this._band2OrderMin; }
			set
			{
				this._band2OrderMin = value;
				this.RaisePropertyChanged();
				this.RaisePropertyChanged("BandByOrdersBand2Used");
			}
		}
		[DisplayName("lblBand2OrderMax")]
		[Description("lblBand2OrderMax")]
		[Group("OrderAnalysis")]
		[Order(40)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band2OrderMax
		{
			get { return this._band2OrderMax; }
			set
			{
				this._band2OrderMax = value;
				this.RaisePropertyChanged();
				this.RaisePropertyChanged("BandByOrdersBand2Used");
			}
		}
		/// <summary>
		/// Band 3 order limits, which refresh BandByOrdersBand3Used in the same way.
		/// </summary>
		[DisplayName("lblBand3OrderMin")]
		[Description("lblBand3OrderMin")]
		[Group("OrderAnalysis")]
		[Order(50)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band3OrderMin
		{
			get { return this._band3OrderMin; }
			set
			{
				this._band3OrderMin = value;
				this.RaisePropertyChanged();
				this.RaisePropertyChanged("BandByOrdersBand3Used");
			}
		}
		[DisplayName("lblBand3OrderMax")]
		[Description("lblBand3OrderMax")]
		[Group("OrderAnalysis")]
		[Order(60)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band3OrderMax
		{
			get { return this._band3OrderMax; }
			set
			{
				this._band3OrderMax = value;
				this.RaisePropertyChanged();
				this.RaisePropertyChanged("BandByOrdersBand3Used");
			}
		}
		/// <summary>
		/// Band 4 order limits, with Order 70 and 80.
		/// </summary>
		[DisplayName("lblBand4OrderMin")]
		[Description("lblBand4OrderMin")]
		[Group("OrderAnalysis")]
		[Order(70)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band4OrderMin
		{
			get { return this._band4OrderMin; }
			set
			{
				this._band4OrderMin = value;
				this.RaisePropertyChanged();
				this.RaisePropertyChanged("BandByOrdersBand4Used");
			}
		}
		[DisplayName("lblBand4OrderMax")]
		[Description("lblBand4OrderMax")]
		[Group("OrderAnalysis")]
		[Order(80)]
		[Visible("!EnergyInBandByOrdersAnalysisActiv")]
		[Selection("OrdersInclDisabled", "DisplayName")]
		public Order Band4OrderMax
		{
			get { return this._band4OrderMax; }
			set
			{
				this._band4OrderMax = value;
				this.RaisePropertyChanged();
				// The flag's name is passed as a literal string, so renaming BandByOrdersBand4Used
				// needs this argument changed too.
				this.RaisePropertyChanged("BandByOrdersBand4Used");
			}
		}
		#endregion
	}
}
