/*
 * Edits and persists the alert and danger limits of eight measured bands that drive one of two
 * digital outputs. The view model mirrors the band range and unit from the feeder, checks per band
 * that danger is not below alert, and tracks edits through a change detector. WriteToContainer
 * turns the limits into sixteen tagged Monitoring blocks, ORs them into an alert and a danger
 * logic block, routes those to event slots and writes GUI status metadata. ReadFromContainer finds
 * the same tagged blocks, reloads the limits, verifies every fixed field, and finally resets the
 * change baseline.
 */
using DravaRia.AtgCommunication;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;

using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using IBandAnalysis = DixonProfileModule.Interfaces.IBandAnalysis;

using GenericUIModule.WidgetDescription;

using BsonParser;

using WendyBaseInterface.WendyProfile;

using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using LimitHelper = DixonProfileModule.Common.LimitHelper;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// Attribute-driven settings view: the Group, Order, RangeValidator, Unit and Active attributes
    /// on the properties below describe each editable value. The strings starting with '!' match
    /// member names of this class (BandMeasuringRangeMin, BandMeasuringRangeMax, BandUnit,
    /// limitMonitoringActive), so renaming one of those members means updating every attribute
    /// string that names it.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class BandLimitsDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IBandAnalysis, IBandLimitsSettings>
    {
        #region Private Var
        /// <summary>
        /// Tag stamped onto every logic and monitoring block this output allocates, and the key
        /// ReadFromContainer filters on to find them again. InitBlockAddresses sets 33 for output 1
        /// and 34 for output 2; any other Number leaves it at its default of 0.
        /// </summary>
        private ushort tag;

        /// <summary>
        /// Positions of the alert and danger OR blocks within the two-element logic block
        /// allocation; the write and read paths index that array with the literals 0 and 1 in this
        /// same order.
        /// </summary>
        private const int AlertOr = 0;
        private const int DangerOr = 1;

        /// <summary>
        /// Positions of the alert monitoring blocks in the sixteen-block allocation: band n alert
        /// sits at index n minus 1, so band 1 is 0 and band 8 is 7. WriteMetaDataToContainer
        /// indexes with these constants while the write and read paths use literals, so all of them
        /// must keep this layout.
        /// </summary>
        private const int AlertBand1 = 0;
        private const int AlertBand2 = 1;
        private const int AlertBand3 = 2;
        private const int AlertBand4 = 3;
        private const int AlertBand5 = 4;
        private const int AlertBand6 = 5;
        private const int AlertBand7 = 6;
        private const int AlertBand8 = 7;

        /// <summary>
        /// Danger blocks follow the eight alert blocks, so band n danger sits at index n plus 7;
        /// band 3 danger, for example, is index 10. The metadata loop relies on DangerBand1 + i
        /// lining up with AlertBand1 + i for the same band.
        /// </summary>
        private const int DangerBand1 = 8;
        private const int DangerBand2 = 9;
        private const int DangerBand3 = 10;
        private const int DangerBand4 = 11;
        private const int DangerBand5 = 12;
        private const int DangerBand6 = 13;
        private const int DangerBand7 = 14;
        private const int DangerBand8 = 15;

        /// <summary>
        /// Snapshot-based edit tracker; InitChangeDetector registers the watched properties and
        /// ReadFromContainer re-snapshots after loading so freshly read values do not count as user
        /// edits.
        /// </summary>
        private ChangeDetector<BandLimitsDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// Backing fields for the sixteen limits, in the unit reported by the feeder's BandUnitId;
        /// they hold 0 until SetDefaultLimits, ReadFromContainer or the user assigns them.
        /// </summary>
        private float _band1AlertLimit;
        private float _band1DangerLimit;
        private float _band2AlertLimit;
        private float _band2DangerLimit;
        private float _band3AlertLimit;
        private float _band3DangerLimit;
        private float _band4AlertLimit;
        private float _band4DangerLimit;
        private float _band5AlertLimit;
        private float _band5DangerLimit;
        private float _band6AlertLimit;
        private float _band6DangerLimit;
        private float _band7AlertLimit;
        private float _band7DangerLimit;
        private float _band8AlertLimit;
        private float _band8DangerLimit;
        private BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Starts as true, so a new view model has suppression on until ReadFromContainer copies
        /// the flag from the band 1 alert monitoring block.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        #endregion

        /// <summary>
        /// Order matters here: the base constructor sets Number and feeder, InitBlockAddresses
        /// needs Number to pick the tag, and InitChangeDetector snapshots originals only after
        /// that. When no feeder is passed, no subscription is made and range and unit notifications
        /// are never forwarded.
        /// </summary>
        public BandLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number) 
            : base(feeder, configs, number)
        {
            // The display name is the localized text of the first label part, looked up in the
            // module's resources.
            DisplayName = PropertyHelper.GetLocalizedString(DisplayNameLblParts[0], "DixonProfileModule");
            InitBlockAddresses();
            InitChangeDetector();

            // Subscribes through the base field so range and unit changes on the feeder reach this
            // view model's own property names.
            if (this.feeder != null)
                this.feeder.PropertyChanged += Feeder_PropertyChanged;

        }

        /// <summary>
        /// Re-raises feeder changes under this view model's property names, so anything bound to
        /// BandMeasuringRangeMin, BandMeasuringRangeMax or BandUnit is notified. Other feeder
        /// property names are ignored.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BandMeasuringRangeMin":
                    RaisePropertyChanged("BandMeasuringRangeMin");
                    break;

                case "BandMeasuringRangeMax":
                    RaisePropertyChanged("BandMeasuringRangeMax");
                    break;

                // The feeder calls its property BandUnitId, but this view model exposes it as
                // BandUnit, so the name is translated here.
                case "BandUnitId":
                    RaisePropertyChanged("BandUnit");
                    break;
            }
        }
        #region Change detector

        /// <summary>
        /// Registers the properties whose edits set HasChanges: FunctionEnabled, all sixteen limits
        /// and LimitSuppressionEnabled. A new editable property needs its own Add line or its edits
        /// will not mark the view as changed.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<BandLimitsDigitalOutputSubpartViewModel>(this);
            // Forwards the detector's verdict into the HasChanges property.
            _changeDetector.SetHasChanges = (x) => HasChanges = x;

            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.Band1AlertLimit);
            _changeDetector.Add(x => x.Band2AlertLimit);
            _changeDetector.Add(x => x.Band3AlertLimit);
            _changeDetector.Add(x => x.Band4AlertLimit);
            _changeDetector.Add(x => x.Band5AlertLimit);
            _changeDetector.Add(x => x.Band6AlertLimit);
            _changeDetector.Add(x => x.Band7AlertLimit);
            _changeDetector.Add(x => x.Band8AlertLimit);
            _changeDetector.Add(x => x.Band1DangerLimit);
            _changeDetector.Add(x => x.Band2DangerLimit);
            _changeDetector.Add(x => x.Band3DangerLimit);
            _changeDetector.Add(x => x.Band4DangerLimit);
            _changeDetector.Add(x => x.Band5DangerLimit);
            _changeDetector.Add(x => x.Band6DangerLimit);
            _changeDetector.Add(x => x.Band7DangerLimit);
            _changeDetector.Add(x => x.Band8DangerLimit);
            _changeDetector.Add(x => x.LimitSuppressionEnabled);

            // Snapshots the current values as originals; at construction time the limits are still
            // 0 and suppression is true.
            _changeDetector.SetOriginals();
        }
        #endregion

        #region Helper Method
 
        /// <summary>
        /// Maps the output Number to the block tag; only outputs 1 and 2 are handled, so the tag
        /// stays 0 for any other Number.
        /// </summary>
        private void InitBlockAddresses()
        {
            switch (Number)
            {
                case 1:
                    tag = 33;
                    break;
                case 2:
                    tag = 34;
                    break;
            }
        }

        /// <summary>
        /// Sets every danger limit to 80 % and every alert limit to 60 % of the band measuring
        /// range maximum, so each default pair passes the danger &gt;= alert cross check. Example:
        /// a maximum of 12.5 gives danger 10 and alert 7.5 for all eight bands. Without a feeder
        /// the maximum reads 0.0, so all sixteen limits become 0. The product is computed in double
        /// and then cast to float.
        /// </summary>
        public override void SetDefaultLimits()
        {
            Band1DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band2DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band3DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band4DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band5DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band6DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band7DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band8DangerLimit = (float)(BandMeasuringRangeMax * 0.8);

            Band1AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band2AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band3AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band4AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band5AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band6AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band7AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band8AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Label keys; element 0 provides DisplayName in the constructor and is passed on to the
        /// limit suppression metadata in WriteMetaDataToContainer.
        /// </summary>
        public override string[] DisplayNameLblParts
        {
            get { return new string[] { "lblBandAnalysis" }; }
        }

        /// <summary>
        /// An anchored pattern matching exactly BandLimits, the group name the Group attributes
        /// below use.
        /// </summary>
        public override string Group
        {
            get { return "^BandLimits$"; }
        }

        /// <summary>
        /// The channel is read from the feeder's analysis gap channel and is passed to the limit
        /// suppression metadata in WriteMetaDataToContainer.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel
        {
            get { return feeder.MeasureChannelAnalysisGap; }
        }

        /// <summary>
        /// Overrides the base class event ids with the analysis variants for limit suppression
        /// turning on and off.
        /// </summary>
        public override ushort EventIdLimitSupressionActive
        {
            get
            {
                return LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_ANALYSIS.Id;
            }
        }

        public override ushort EventIdLimitSupressionInactive
        {
            get
            {
                return LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_ANALYSIS.Id;
            }
        }

        /// <summary>
        /// Unit id for every limit's Unit attribute, or an empty string when there is no feeder;
        /// Feeder_PropertyChanged raises BandUnit whenever the feeder's BandUnitId changes.
        /// </summary>
        public string BandUnit
        {
            get
            {
                if (feeder == null)
                    return "";

                return feeder.BandUnitId;
            }
        }

        /// <summary>
        /// Overridden only to attach UI attributes, placing it first in the BandLimits group;
        /// storage and behaviour stay in the base class. The change detector tracks it, and
        /// ReadFromContainer sets it before deciding how to load the limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblEnabled")]
        [System.ComponentModel.Description("ttEnabled")]
        [Group("BandLimits"), Order(1)]
        public override bool FunctionEnabled
        {
            get
            {
                return base.FunctionEnabled;
            }
            set
            {
                base.FunctionEnabled = value;
            }
        }

        /// <summary>
        /// Returns FunctionEnabled as the text "true" or "false"; the Active attributes on the
        /// suppression flag and on all sixteen limits name this method, so they follow
        /// FunctionEnabled.
        /// </summary>
        public string limitMonitoringActive()
        {
            if (FunctionEnabled)
                return "true";
            return "false";
        }

        /// <summary>
        /// Written into every monitoring block as Enablelimitsuppr. On read it is taken from the
        /// band 1 alert block only, after which CheckMonitoring requires all sixteen blocks to
        /// carry the same flag. When true and blocks exist, WriteMetaDataToContainer also writes
        /// the limit suppression metadata.
        /// </summary>
        [System.ComponentModel.DisplayName("lblLimitSuppression")]
        [System.ComponentModel.Description("ttLimitSuppression")]
        [Group("BandLimits"), Order(2)]
        [Active("!limitMonitoringActive")]
        public override bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                _limitSuppressionEnabled = value;
                // Raises the notification unconditionally, even when the value is unchanged.
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }

        /// <summary>
        /// Lower bound referenced by every limit's RangeValidator; 0.0 when there is no feeder.
        /// </summary>
        public double BandMeasuringRangeMin
        {
            get
            {
                if (feeder == null)
                    return 0.0;

                return feeder.BandMeasuringRangeMin;
            }
        }

        /// <summary>
        /// Upper bound referenced by every limit's RangeValidator and the base of SetDefaultLimits;
        /// 0.0 when there is no feeder, which with a minimum of 0 leaves only 0 inside the range.
        /// </summary>
        public double BandMeasuringRangeMax
        {
            get
            {
                if (feeder == null)
                    return 0.0;

                return feeder.BandMeasuringRangeMax;
            }
        }

        /// <summary>
        /// Order values interleave the bands so each band's danger limit precedes its alert limit:
        /// band 1 danger is 10 and alert 20, band 2 danger 30 and alert 40, and so on up to 160.
        /// This value becomes the upper limit of monitoring block 0 on write and is read back from
        /// it.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand1AlertLimit")]
        [Group("BandLimits"), Order(20)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax"), Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band1AlertLimit
        {
            get
            {
                return _band1AlertLimit;
            }
            set
            {
                // The setter stores the value without clamping; range checks come from the
                // attributes and the danger >= alert rule from the CrossCheckMethod methods.
                _band1AlertLimit = value;
                RaisePropertyChanged(nameof(Band1AlertLimit));
                
            }
        }

        /// <summary>
        /// Upper limit of monitoring block 8 (DangerBand1); it must stay at or above
        /// Band1AlertLimit for CheckDangerGreaterAlert1Limits to pass.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand1DangerLimit")]
        [Group("BandLimits"), Order(10)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band1DangerLimit
        {
            get
            {
                return _band1DangerLimit;
            }
            set
            {
                _band1DangerLimit = value;
                RaisePropertyChanged(nameof(Band1DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 1 and compared against Band2DangerLimit by
        /// CheckDangerGreaterAlert2Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand2AlertLimit")]
        [Group("BandLimits"), Order(40)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2AlertLimit
        {
            get
            {
                return _band2AlertLimit;
            }
            set
            {
                _band2AlertLimit = value;
                RaisePropertyChanged(nameof(Band2AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 9 and must be at least Band2AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand2DangerLimit")]
        [Group("BandLimits"), Order(30)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2DangerLimit
        {
            get
            {
                return _band2DangerLimit;
            }
            set
            {
                _band2DangerLimit = value;
                RaisePropertyChanged(nameof(Band2DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 2 and compared against Band3DangerLimit by
        /// CheckDangerGreaterAlert3Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand3AlertLimit")]
        [Group("BandLimits"), Order(60)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band3AlertLimit
        {
            get
            {
                return _band3AlertLimit;
            }
            set
            {
                _band3AlertLimit = value;
                RaisePropertyChanged(nameof(Band3AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 10 and must be at least Band3AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand3DangerLimit")]
        [Group("BandLimits"), Order(50)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band3DangerLimit
        {
            get
            {
                return _band3DangerLimit;
            }
            set
            {
                _band3DangerLimit = value;
                RaisePropertyChanged(nameof(Band3DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 3 and compared against Band4DangerLimit by
        /// CheckDangerGreaterAlert4Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand4AlertLimit")]
        [Group("BandLimits"), Order(80)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4AlertLimit
        {
            get
            {
                return _band4AlertLimit;
            }
            set
            {
                _band4AlertLimit = value;
                RaisePropertyChanged(nameof(Band4AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 11 and must be at least Band4AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand4DangerLimit")]
        [Group("BandLimits"), Order(70)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4DangerLimit
        {
            get
            {
                return _band4DangerLimit;
            }
            set
            {
                _band4DangerLimit = value;
                RaisePropertyChanged(nameof(Band4DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 4 and compared against Band5DangerLimit by
        /// CheckDangerGreaterAlert5Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand5AlertLimit")]
        [Group("BandLimits"), Order(100)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5AlertLimit
        {
            get
            {
                return _band5AlertLimit;
            }
            set
            {
                _band5AlertLimit = value;
                RaisePropertyChanged(nameof(Band5AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 12 and must be at least Band5AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand5DangerLimit")]
        [Group("BandLimits"), Order(90)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5DangerLimit
        {
            get
            {
                return _band5DangerLimit;
            }
            set
            {
                _band5DangerLimit = value;
                RaisePropertyChanged(nameof(Band5DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 5 and compared against Band6DangerLimit by
        /// CheckDangerGreaterAlert6Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand6AlertLimit")]
        [Group("BandLimits"), Order(120)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6AlertLimit
        {
            get
            {
                return _band6AlertLimit;
            }
            set
            {
                _band6AlertLimit = value;
                RaisePropertyChanged(nameof(Band6AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 13 and must be at least Band6AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand6DangerLimit")]
        [Group("BandLimits"), Order(110)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6DangerLimit
        {
            get
            {
                return _band6DangerLimit;
            }
            set
            {
                _band6DangerLimit = value;
                RaisePropertyChanged(nameof(Band6DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 6 and compared against Band7DangerLimit by
        /// CheckDangerGreaterAlert7Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand7AlertLimit")]
        [Group("BandLimits"), Order(140)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7AlertLimit
        {
            get
            {
                return _band7AlertLimit;
            }
            set
            {
                _band7AlertLimit = value;
                RaisePropertyChanged(nameof(Band7AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 14 and must be at least Band7AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand7DangerLimit")]
        [Group("BandLimits"), Order(130)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7DangerLimit
        {
            get
            {
                return _band7DangerLimit;
            }
            set
            {
                _band7DangerLimit = value;
                RaisePropertyChanged(nameof(Band7DangerLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 7 and compared against Band8DangerLimit by
        /// CheckDangerGreaterAlert8Limits.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand8AlertLimit")]
        [Group("BandLimits"), Order(160)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8AlertLimit
        {
            get
            {
                return _band8AlertLimit;
            }
            set
            {
                _band8AlertLimit = value;
                RaisePropertyChanged(nameof(Band8AlertLimit));
                
            }
        }

        /// <summary>
        /// Stored in monitoring block 15, the last of the sixteen, and must be at least
        /// Band8AlertLimit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblBand8DangerLimit")]
        [Group("BandLimits"), Order(150)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8DangerLimit
        {
            get
            {
                return _band8DangerLimit;
            }
            set
            {
                _band8DangerLimit = value;
                RaisePropertyChanged(nameof(Band8DangerLimit));
                
            }
        }

        /// <summary>
        /// Shared cross check for one band: it reads both current values and returns null when
        /// danger &gt;= alert. Otherwise it returns a CheckResult listing both properties, with the
        /// message template filled as {0} = danger display name and {1} = alert display name.
        /// Example: alert 7 and danger 5 fail; alert 6 and danger 6 pass because equality is
        /// allowed.
        /// </summary>
        public CheckResult CheckDangerGreaterAlertXLimits(System.Linq.Expressions.Expression<System.Func<float>> alertPropertySource,
        System.Linq.Expressions.Expression<System.Func<float>> dangerPropertySource)
        {
            // The lambdas are compiled on every call; the expressions themselves are kept because
            // PropertyHelper needs them afterwards to resolve the PropertyInfo and display names.
            System.Func<float> alertRead = alertPropertySource.Compile();
            System.Func<float> dangerRead = dangerPropertySource.Compile();

            float alert = alertRead();
            float danger = dangerRead();

            // Written as a negated >=, so a NaN in either value also fails the check, since every
            // comparison with NaN is false.
            if (!(danger >= alert))
            {
                CheckResult result = new CheckResult();
                var source = PropertyHelper.GetProperty(alertPropertySource);
                var generator = PropertyHelper.GetProperty(dangerPropertySource);
                // The alert property is added first and the danger property second.
                result.PropertyInfos.Add(source);
                result.PropertyInfos.Add(generator);
                string nameSource = PropertyHelper.GetDisplayName(alertPropertySource, "DixonProfileModule");
                string nameGenerator = PropertyHelper.GetDisplayName(dangerPropertySource, "DixonProfileModule");
                // The localized template takes the danger name first and the alert name second.
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "DixonProfileModule"), nameGenerator, nameSource);
                return result;
            }
            // Null signals that this band passes.
            return null;

        }

        /// <summary>
        /// One cross check per band; each passes its band's alert and danger properties as
        /// expressions rather than values, so the shared helper can also look up their names and
        /// display labels.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert1Limits()
        {
            return CheckDangerGreaterAlertXLimits(() =>Band1AlertLimit ,() =>Band1DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert2Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band2AlertLimit, () => Band2DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert3Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band3AlertLimit, () => Band3DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert4Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band4AlertLimit, () => Band4DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert5Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band5AlertLimit, () => Band5DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert6Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band6AlertLimit, () => Band6DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert7Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band7AlertLimit, () => Band7DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert8Limits()
        {
            // Same check for band 8; the result is stored in a local before returning, with no
            // difference in behaviour.
            CheckResult result = CheckDangerGreaterAlertXLimits(() => Band8AlertLimit, () => Band8DangerLimit);
            return result;
        }

        /// <summary>
        /// Availability follows the feeder's BandAnalysisActiv flag;
        /// RegisterFunctionAvailableChanged raises the matching change notice.
        /// </summary>
        protected override bool IsFunctionAvailable(IBandAnalysis feeder)
        {
            return feeder.BandAnalysisActiv;
        }
        
        /// <summary>
        /// Subscribes only when the feeder implements INotifyPropertyChanged; otherwise
        /// availability changes are never signalled from here.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IBandAnalysis feeder)
        {
            if(feeder is System.ComponentModel.INotifyPropertyChanged f)
            {
                f.PropertyChanged += (s, e) =>
                {
                    // Only a BandAnalysisActiv change triggers RaiseIsFunctionAvailableChanged;
                    // the property name must match the one IsFunctionAvailable reads.
                    if (e.PropertyName == "BandAnalysisActiv")
                        RaiseIsFunctionAvailableChanged();
                };
            }
        }

        /// <summary>
        /// The enable state comes from the typed settings object's EnableBandLimitsDigitalOutput
        /// flag.
        /// </summary>
        protected override bool IsFunctionEnabled(IBandLimitsSettings config)
        {
            return config.EnableBandLimitsDigitalOutput;
        }
        #endregion

        #region monitoring

        /// <summary>
        /// Fills one monitoring block as an upper-limit-only check: the lower limit is
        /// float.MinValue with zero lower hysteresis, the process value maximum is int.MaxValue,
        /// and only threshold, upper hysteresis, sources and the suppression flag vary. Latching is
        /// off with a zero reset-latch address. Every caller here passes hysteresis 0.
        /// CheckMonitoring tests exactly these fields against the same constants, so any change
        /// must be made in both methods.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold,
            float hysteresis, bool enableLimitSuppression)
        {
            blk.Threshold.Lowerhysteresisvalue = 0.0f;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;
            // The data source is the band's own value; the status source is the feeder's
            // measurement-not-ok source, shared by all sixteen blocks.
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress(0, 0, 0);
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Verifies that a block read from the container matches what SetMonitoring would have
        /// written, throwing ProfileConstandException named after the first field that differs.
        /// Fields are compared with exact equality, floats included.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource,
            float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // When ProfileHelper.checkInactive() returns true, every check below is skipped.
            if (ProfileHelper.checkInactive())
                return;

            if (blk.Threshold.Lowerhysteresisvalue != 0.0f)
                throw new ProfileConstandException("Threshold.Lowerhysteresisvalue");

            if (blk.Threshold.Lowerlimitvalue != float.MinValue)
                throw new ProfileConstandException("Threshold.Lowerlimitvalue");

            if (blk.Threshold.Processvaluemax != int.MaxValue)
                throw new ProfileConstandException("Threshold.Processvaluemax");

            // ReadFromContainer passes the limit it has just copied from this same block, so this
            // comparison only throws when that value is NaN, since NaN never equals itself.
            if (blk.Threshold.Upperlimitvalue != threshold)
                throw new ProfileConstandException("Threshold.Upperlimitvalue");

            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
                throw new ProfileConstandException("Threshold.Upperhysteresisvalue");

            // The sources are compared with the feeder's current sources, so a block wired to a
            // different band value or status source is rejected here.
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("Monitoring.Datasource");

            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("Monitoring.Statussource");

            if (blk.Resetlatchfct != new BlockAddress(0, 0, 0))
                throw new ProfileConstandException("Monitoring.Resetlatchfct");

            if (blk.Enablelatching != false)
                throw new ProfileConstandException("Monitoring.Enablelatching");

            // ReadFromContainer takes the expected flag from the band 1 alert block, so a block
            // whose suppression flag differs from that one is rejected here.
            if (blk.Enablelimitsuppr != enableLimitSuppression)
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
        }

        /// <summary>
        /// Writes this output's configuration into the container. When the function is both
        /// available and enabled, it allocates and programs the tagged blocks, routes the OR
        /// results to event slots, and writes log events and full metadata. When it is available
        /// but disabled, it writes only placeholder metadata at priority 2; when it is unavailable,
        /// it writes nothing.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            // The BasisInfo block is fetched with arguments 10, 1 in both WriteToContainer and
            // ReadFromContainer; the enabled flag makes the round trip through it.
            BasisInfo basisInfoBlock = container.GetBlock<BasisInfo>(10, 1);

            if (FunctionAvailable && FunctionEnabled)
            {
                // The key depends on Number, e.g. BL-DOut2.Enabled for output 2; ReadFromContainer
                // reads the same key.
                basisInfoBlock.SetValue("BL-DOut" + Number + ".Enabled", true);

                // Data-capture event block whose Datasource slots receive AlertSource and
                // DangerSource further down.
                var eventConfig = container.GetBlock<DataCaptureEvt>(97, 1);
                // Allocation order fixes the layout: element 0 is the alert OR and element 1 the
                // danger OR. The tag set in the initializer is what ReadFromContainer filters on.
                var logicBlocks = container.AllocBlocks<LogicBlock>(13, 2, x =>
                {
                    x.Tag = tag;
                });
                var alertOr = logicBlocks[0];
                var dangerOr = logicBlocks[1];

                // Sixteen monitoring blocks, all stamped with the same tag: indices 0 to 7 are
                // alert blocks for bands 1 to 8 and indices 8 to 15 danger blocks for bands 1 to
                // 8, matching the AlertBand and DangerBand constants.
                var monitoringBlocks = container.AllocBlocks<Monitoring>(6, 16, x =>
                {
                    x.Tag = tag;
                });

                // Each band's alert and danger blocks share the band's data source and the common
                // MeasurementNotOkSource status source; they differ only in their threshold.
                Monitoring alertBand1 = monitoringBlocks[0];
                Monitoring alertBand2 = monitoringBlocks[1];
                Monitoring alertBand3 = monitoringBlocks[2];
                Monitoring alertBand4 = monitoringBlocks[3];
                Monitoring alertBand5 = monitoringBlocks[4];
                Monitoring alertBand6 = monitoringBlocks[5];
                Monitoring alertBand7 = monitoringBlocks[6];
                Monitoring alertBand8 = monitoringBlocks[7];

                Monitoring dangerBand1 = monitoringBlocks[8];
                Monitoring dangerBand2 = monitoringBlocks[9];
                Monitoring dangerBand3 = monitoringBlocks[10];
                Monitoring dangerBand4 = monitoringBlocks[11];
                Monitoring dangerBand5 = monitoringBlocks[12];
                Monitoring dangerBand6 = monitoringBlocks[13];
                Monitoring dangerBand7 = monitoringBlocks[14];
                Monitoring dangerBand8 = monitoringBlocks[15];

                //Alert limits
                SetMonitoring(alertBand1, feeder.Band1Source, feeder.MeasurementNotOkSource,
                    Band1AlertLimit, 0, LimitSuppressionEnabled);

                // Alert blocks take the alert limit as the upper threshold with zero hysteresis;
                // every block gets the same suppression flag.
                SetMonitoring(alertBand2, feeder.Band2Source, feeder.MeasurementNotOkSource,
                    Band2AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(alertBand3, feeder.Band3Source, feeder.MeasurementNotOkSource,
                    Band3AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(alertBand4, feeder.Band4Source, feeder.MeasurementNotOkSource,
                    Band4AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(alertBand5, feeder.Band5Source, feeder.MeasurementNotOkSource,
                    Band5AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(alertBand6, feeder.Band6Source, feeder.MeasurementNotOkSource,
                    Band6AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(alertBand7, feeder.Band7Source, feeder.MeasurementNotOkSource,
                    Band7AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(alertBand8, feeder.Band8Source, feeder.MeasurementNotOkSource,
                    Band8AlertLimit, 0, LimitSuppressionEnabled);

                //Danger limits
                SetMonitoring(dangerBand1, feeder.Band1Source, feeder.MeasurementNotOkSource,
                    Band1DangerLimit, 0, LimitSuppressionEnabled);

                // Danger blocks reuse the data sources of the alert blocks of the same band, with
                // the danger limit as the threshold.
                SetMonitoring(dangerBand2, feeder.Band2Source, feeder.MeasurementNotOkSource,
                    Band2DangerLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBand3, feeder.Band3Source, feeder.MeasurementNotOkSource,
                    Band3DangerLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBand4, feeder.Band4Source, feeder.MeasurementNotOkSource,
                    Band4DangerLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBand5, feeder.Band5Source, feeder.MeasurementNotOkSource,
                    Band5DangerLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBand6, feeder.Band6Source, feeder.MeasurementNotOkSource,
                    Band6DangerLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBand7, feeder.Band7Source, feeder.MeasurementNotOkSource,
                    Band7DangerLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBand8, feeder.Band8Source, feeder.MeasurementNotOkSource,
                    Band8DangerLimit, 0, LimitSuppressionEnabled);

                // alertOr combines the value outputs of the eight alert blocks without inversion,
                // so it is set when any of them is set; CheckOr in ReadFromContainer expects the
                // same inputs in the same band order.
                LogicBlockHelper.SetOr(alertOr,
                            LogicBlockHelper.InversionEnum.None,
                            alertBand1.Address.GetValueAddr(),
                            alertBand2.Address.GetValueAddr(),
                            alertBand3.Address.GetValueAddr(),
                            alertBand4.Address.GetValueAddr(),
                            alertBand5.Address.GetValueAddr(),
                            alertBand6.Address.GetValueAddr(),
                            alertBand7.Address.GetValueAddr(),
                            alertBand8.Address.GetValueAddr()
                );

                // dangerOr does the same for the eight danger blocks.
                LogicBlockHelper.SetOr(dangerOr,
                            LogicBlockHelper.InversionEnum.None,
                            dangerBand1.Address.GetValueAddr(),
                            dangerBand2.Address.GetValueAddr(),
                            dangerBand3.Address.GetValueAddr(),
                            dangerBand4.Address.GetValueAddr(),
                            dangerBand5.Address.GetValueAddr(),
                            dangerBand6.Address.GetValueAddr(),
                            dangerBand7.Address.GetValueAddr(),
                            dangerBand8.Address.GetValueAddr()
                );

                // The OR results become this output's alert and danger sources; ReadFromContainer
                // assigns them the same way.
                AlertSource = alertOr.Address.GetValueAddr();
                DangerSource = dangerOr.Address.GetValueAddr();

                // Each output number routes to its own fixed pair of event ids, one for alert and
                // one for danger; any Number other than 1 or 2 writes no event routing.
                switch (Number)
                {
                    case 1:
                        eventConfig.Datasource[EventIdHelper.GetIDEventIndex(769u)] = AlertSource;
                        eventConfig.Datasource[EventIdHelper.GetIDEventIndex(1025u)] = DangerSource;
                        break;

                    case 2:
                        eventConfig.Datasource[EventIdHelper.GetIDEventIndex(770u)] = AlertSource;
                        eventConfig.Datasource[EventIdHelper.GetIDEventIndex(1026u)] = DangerSource;
                        break;
                }
                // Log events are added first; the metadata then receives the live blocks so it can
                // point at their indices and thresholds.
                AddLogEvents(container);
                WriteMetaDataToContainer(container, monitoringBlocks, alertOr, dangerOr);

            }
            else
            {
                // Available but disabled: metadata is still written at priority 2 with null
                // blocks, giving constant false states and 0 limits. No Enabled key is written in
                // this case, and ReadFromContainer treats a missing key as disabled.
                if (FunctionAvailable)
                {
                    WriteMetaDataToContainer(container, null, null, null, 2);
                }
            }
        }

        /// <summary>
        /// Reads the status metadata document, fills the band widget and analysis sections, and
        /// writes the document back at the end. Null monitoringBlks selects the disabled form:
        /// constant '.C' entries replace '.DS' data sources, and alertOr and dangerOr are never
        /// used. Priority defaults to 1 and is passed to the widget setup.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer container, Monitoring[] monitoringBlks, LogicBlock alertOr,
            LogicBlock dangerOr, int priority = 1)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
            // Widget paths hang under the feeder's GUI path plus .Widgets.BandLimits; the analysis
            // section further down uses the feeder's data path instead.
            string bandPrefix = feeder.MetaDataGuiPathAnalysisGap + ".Widgets.BandLimits";
            UIMetaDataBandsWidgetPaths.SetUiWidget(statusMetaData, bandPrefix, priority, GuiWidgetOrder.ANALYSIS_BAND_LIMITS, "lblBands");

            // Range and unit are written as constants taken from the feeder at write time, so
            // later feeder changes only appear after the next write.
            statusMetaData.SetElement(bandPrefix + ".MeasRangeMax.C", feeder.BandMeasuringRangeMax);
            statusMetaData.SetElement(bandPrefix + ".MeasRangeMin.C", feeder.BandMeasuringRangeMin);
            statusMetaData.SetElement(bandPrefix + ".Unit.C", feeder.BandUnitId);

            // Band result validity is fed from the feeder's measurement-not-ok data source, with
            // the '.I' entry set to true next to it.
            statusMetaData.SetElement(bandPrefix + ".IsBandResultValid.DS", feeder.MeasurementNotOkBlockDataSource);
            statusMetaData.SetElement(bandPrefix + ".IsBandResultValid.I", true);

            //Band 1
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("1") + ".DS", feeder.Band1BlockDataSource);

            // Each band's frequency range bounds come from the feeder as constants.
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("1") + ".C", feeder.Band1RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("1") + ".C", feeder.Band1RangeMax);

            if (monitoringBlks != null)
            {
                // Alarm state is addressed by the block index, while the threshold uses the block
                // address and reads its upper limit field, so the threshold entry follows the
                // value stored in the block rather than the view model property.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand1].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("1") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand1].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand1].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("1") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand1].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                // Without blocks both alarm states are the constant false.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1") + ".C", false);
            }

            //Band 2
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("2") + ".DS", feeder.Band2BlockDataSource);
            // Band 2 is the only band that also writes a '.DP' entry, with the value 0.
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("2") + ".DP", 0);

            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("2") + ".C", feeder.Band2RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("2") + ".C", feeder.Band2RangeMax);

            if (monitoringBlks != null)
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand2].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("2") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand2].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand2].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("2") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand2].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2") + ".C", false);
            }

            //Band 3
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("3") + ".DS", feeder.Band3BlockDataSource);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("3") + ".C", feeder.Band3RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("3") + ".C", feeder.Band3RangeMax);

            if (monitoringBlks != null)
            {
                // Band 3 uses alert index 2 and danger index 10, following the same pattern.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand3].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("3") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand3].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand3].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("3") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand3].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3") + ".C", false);
            }

            //Band 4
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("4") + ".DS", feeder.Band4BlockDataSource);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("4") + ".C", feeder.Band4RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("4") + ".C", feeder.Band4RangeMax);

            if (monitoringBlks != null)
            {
                // Band 4 uses alert index 3 and danger index 11.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand4].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("4") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand4].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand4].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("4") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand4].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4") + ".C", false);
            }


            //Band 5
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("5") + ".DS", feeder.Band5BlockDataSource);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("5") + ".C", feeder.Band5RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("5") + ".C", feeder.Band5RangeMax);

            if (monitoringBlks != null)
            {
                // Band 5 uses alert index 4 and danger index 12.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand5].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("5") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand5].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand5].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("5") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand5].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5") + ".C", false);
            }

            //Band 6
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("6") + ".DS", feeder.Band6BlockDataSource);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("6") + ".C", feeder.Band6RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("6") + ".C", feeder.Band6RangeMax);

            if (monitoringBlks != null)
            {
                // Band 6 uses alert index 5 and danger index 13.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand6].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("6") + ".DS",
                   BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand6].Address,
                   blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand6].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("6") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand6].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6") + ".C", false);
            }

            //Band 7
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("7") + ".DS", feeder.Band7BlockDataSource);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("7") + ".C", feeder.Band7RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("7") + ".C", feeder.Band7RangeMax);

            if (monitoringBlks != null)
            {
                // Band 7 uses alert index 6 and danger index 14.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand7].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("7") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand7].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand7].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("7") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand7].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7") + ".C", false);
            }

            //Band 8
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_VALUE("8") + ".DS", feeder.Band8BlockDataSource);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("8") + ".C", feeder.Band8RangeMin);
            statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("8") + ".C", feeder.Band8RangeMax);

            if (monitoringBlks != null)
            {
                // Band 8 uses alert index 7 and danger index 15, the last blocks of the
                // allocation.
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand8].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("8") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand8].Address,
                    blk => blk._Threshold._UpperLimitValue));
                
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand8].Index));
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("8") + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand8].Address,
                    blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8") + ".C", false);
                statusMetaData.SetElement(bandPrefix + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8") + ".C", false);
            }

            // Suppression metadata is written only with live blocks and suppression on. It
            // receives monitoringBlks[0], the band 1 alert block, as its block, together with the
            // channel, the output number and the first label part.
            if (monitoringBlks != null && LimitSuppressionEnabled)
            {
                LimitHelper.SetMetaDataLimitSuppression(statusMetaData, feeder.MetaDataGuiPathAnalysisGap, UsedMeasureChannel, Number,
                    monitoringBlks[0], DisplayNameLblParts[0]);
            }

            //Analysis

            string analysisPath = feeder.MetaDataDataPathAnalysisGap + ".Analysis";
            // The i18n manager is resolved from the service locator and converts the feeder's unit
            // id for every limit's '.U' entry.
            var i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            if (monitoringBlks != null)
            {
                // Full analysis entries are written only when blocks exist.
                statusMetaData.SetElement(analysisPath + ".AlarmEnabled.C", true);

                // Fills Band1 to Band8 under the analysis path; band n uses alert index n-1 and
                // danger index n+7. For example, i = 2 gives the prefix ending in .Band3., alert
                // index 2 and danger index 10.
                for (int i = 0; i < 8; i++)
                {
                    string prefix = analysisPath + ".Band" + (i + 1) + ".";
                    int alert = AlertBand1 + i;
                    int danger = DangerBand1 + i;

                    statusMetaData.SetElement(prefix + "AlertState.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[alert].Index));
                    statusMetaData.SetElement(prefix + "AlertLimit.DS",
                        BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[alert].Address,
                        blk => blk._Threshold._UpperLimitValue));
                    
                    statusMetaData.SetElement(prefix + "AlertLimit.U", i18nManager.GetUnitId(feeder.BandUnitId));

                    statusMetaData.SetElement(prefix + "DangerState.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[danger].Index));
                    statusMetaData.SetElement(prefix + "DangerLimit.DS",
                        BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[danger].Address,
                        blk => blk._Threshold._UpperLimitValue));
                    
                    statusMetaData.SetElement(prefix + "DangerLimit.U", i18nManager.GetUnitId(feeder.BandUnitId));
                   
                }

                // Combined states point at the two OR results and carry the same event ids that
                // WriteToContainer routed for this output number; only the danger entry gets IDA.
                // Outputs other than 1 and 2 get no combined entries.
                switch (Number)
                {
                    case 1:
                        statusMetaData.SetElement(analysisPath + ".BandCombined.AlertState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(769u));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.AlertState.IV", true);

                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1025u));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.IV", true);
                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.IDA", true);
                        break;

                    case 2:
                        statusMetaData.SetElement(analysisPath + ".BandCombined.AlertState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(770u));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.AlertState.IV", true);

                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1026u));
                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.IV", true);
                        statusMetaData.SetElement(analysisPath + ".BandCombined.DangerState.IDA", true);
                        break;
                }
            }
            else
            {
                // Disabled form: alarms off, and every band shows false states and 0.0 limits,
                // still with units.
                statusMetaData.SetElement(analysisPath + ".AlarmEnabled.C", false);

                for (int i = 0; i < 8; i++)
                {
                    string prefix = analysisPath + ".Band" + (i + 1) + ".";

                    statusMetaData.SetElement(prefix + "AlertState.C", false);
                    statusMetaData.SetElement(prefix + "AlertLimit.C", 0.0f);
                    statusMetaData.SetElement(prefix + "AlertLimit.U", i18nManager.GetUnitId(feeder.BandUnitId));

                    statusMetaData.SetElement(prefix + "DangerState.C", false);
                    statusMetaData.SetElement(prefix + "DangerLimit.C", 0.0f);
                    statusMetaData.SetElement(prefix + "DangerLimit.U", i18nManager.GetUnitId(feeder.BandUnitId));
                }
            }

            // Stores the modified document back into the container, pairing with the
            // GetStatusMetaData call at the start of the method.
            ProfileHelper.SetStatusMetaData(container, statusMetaData);

        }

        /// <summary>
        /// Restores the view model from a container written by WriteToContainer. A disabled output
        /// gets the default limits; an enabled and available one loads all limits from its tagged
        /// blocks and validates them. The change detector baseline is reset at the end on every
        /// path.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            BasisInfo basisInfoBlock = container.GetBlock<BasisInfo>(10, 1);

            // Reset first so a container without the key reads as disabled rather than keeping the
            // previous state.
            FunctionEnabled = false;
            if (basisInfoBlock.PathExist("BL-DOut" + Number + ".Enabled"))
                FunctionEnabled = basisInfoBlock.GetValue<bool>("BL-DOut" + Number + ".Enabled");

            // Disabled outputs get defaults from the current range maximum, so re-enabling starts
            // from 60 % and 80 % of that maximum.
            if (!FunctionEnabled)
                SetDefaultLimits();

            // Enabled but unavailable reads no blocks and keeps whatever limits the properties
            // already hold.
            if (FunctionEnabled && FunctionAvailable)
            {

                // Blocks are found by tag and indexed with the layout WriteToContainer used: logic
                // 0 and 1 are the alert and danger OR, monitoring 0 to 7 alert and 8 to 15 danger.
                var logicBlocks = container.GetAllocBlocks<LogicBlock>(13, x => x.Tag == tag);
                var alertOr = logicBlocks[0];
                var dangerOr = logicBlocks[1];

                var monitoringBlocks = container.GetAllocBlocks<Monitoring>(6, x => x.Tag == tag);
                Monitoring alertBand1 = monitoringBlocks[0];
                Monitoring alertBand2 = monitoringBlocks[1];
                Monitoring alertBand3 = monitoringBlocks[2];
                Monitoring alertBand4 = monitoringBlocks[3];
                Monitoring alertBand5 = monitoringBlocks[4];
                Monitoring alertBand6 = monitoringBlocks[5];
                Monitoring alertBand7 = monitoringBlocks[6];
                Monitoring alertBand8 = monitoringBlocks[7];

                Monitoring dangerBand1 = monitoringBlocks[8];
                Monitoring dangerBand2 = monitoringBlocks[9];
                Monitoring dangerBand3 = monitoringBlocks[10];
                Monitoring dangerBand4 = monitoringBlocks[11];
                Monitoring dangerBand5 = monitoringBlocks[12];
                Monitoring dangerBand6 = monitoringBlocks[13];
                Monitoring dangerBand7 = monitoringBlocks[14];
                Monitoring dangerBand8 = monitoringBlocks[15];

                // The suppression flag is taken from the band 1 alert block only; CheckMonitoring
                // below then requires the other fifteen blocks to match it.
                LimitSuppressionEnabled = alertBand1.Enablelimitsuppr;

                // Each limit is the stored upper limit of its block; this must happen before the
                // checks, which compare against these properties.
                Band1AlertLimit = alertBand1.Threshold.Upperlimitvalue;
                Band2AlertLimit = alertBand2.Threshold.Upperlimitvalue;
                Band3AlertLimit = alertBand3.Threshold.Upperlimitvalue;
                Band4AlertLimit = alertBand4.Threshold.Upperlimitvalue;
                Band5AlertLimit = alertBand5.Threshold.Upperlimitvalue;
                Band6AlertLimit = alertBand6.Threshold.Upperlimitvalue;
                Band7AlertLimit = alertBand7.Threshold.Upperlimitvalue;
                Band8AlertLimit = alertBand8.Threshold.Upperlimitvalue;
                Band1DangerLimit = dangerBand1.Threshold.Upperlimitvalue;
                Band2DangerLimit = dangerBand2.Threshold.Upperlimitvalue;
                Band3DangerLimit = dangerBand3.Threshold.Upperlimitvalue;
                Band4DangerLimit = dangerBand4.Threshold.Upperlimitvalue;
                Band5DangerLimit = dangerBand5.Threshold.Upperlimitvalue;
                Band6DangerLimit = dangerBand6.Threshold.Upperlimitvalue;
                Band7DangerLimit = dangerBand7.Threshold.Upperlimitvalue;
                Band8DangerLimit = dangerBand8.Threshold.Upperlimitvalue;

                // Each block is checked against the constants SetMonitoring writes and against the
                // feeder's current sources, so a container built against different band sources
                // throws ProfileConstandException.
                CheckMonitoring(alertBand1, feeder.Band1Source,
                    feeder.MeasurementNotOkSource, Band1AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand2, feeder.Band2Source,
                    feeder.MeasurementNotOkSource, Band2AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand3, feeder.Band3Source,
                    feeder.MeasurementNotOkSource, Band3AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand4, feeder.Band4Source,
                    feeder.MeasurementNotOkSource, Band4AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand5, feeder.Band5Source,
                    feeder.MeasurementNotOkSource, Band5AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand6, feeder.Band6Source,
                    feeder.MeasurementNotOkSource, Band6AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand7, feeder.Band7Source,
                    feeder.MeasurementNotOkSource, Band7AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBand8, feeder.Band8Source,
                    feeder.MeasurementNotOkSource, Band8AlertLimit, 0, LimitSuppressionEnabled);

                CheckMonitoring(dangerBand1, feeder.Band1Source,
                    feeder.MeasurementNotOkSource, Band1DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand2, feeder.Band2Source,
                    feeder.MeasurementNotOkSource, Band2DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand3, feeder.Band3Source,
                    feeder.MeasurementNotOkSource, Band3DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand4, feeder.Band4Source,
                    feeder.MeasurementNotOkSource, Band4DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand5, feeder.Band5Source,
                    feeder.MeasurementNotOkSource, Band5DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand6, feeder.Band6Source,
                    feeder.MeasurementNotOkSource, Band6DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand7, feeder.Band7Source,
                    feeder.MeasurementNotOkSource, Band7DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBand8, feeder.Band8Source,
                    feeder.MeasurementNotOkSource, Band8DangerLimit, 0, LimitSuppressionEnabled);

                // CheckOr verifies that both logic blocks are still wired to the eight alert and
                // eight danger value addresses in band order, mirroring SetOr in WriteToContainer.
                LogicBlockHelper.CheckOr(alertOr,
                            LogicBlockHelper.InversionEnum.None,
                            alertBand1.Address.GetValueAddr(),
                            alertBand2.Address.GetValueAddr(),
                            alertBand3.Address.GetValueAddr(),
                            alertBand4.Address.GetValueAddr(),
                            alertBand5.Address.GetValueAddr(),
                            alertBand6.Address.GetValueAddr(),
                            alertBand7.Address.GetValueAddr(),
                            alertBand8.Address.GetValueAddr()
                );

                LogicBlockHelper.CheckOr(dangerOr,
                            LogicBlockHelper.InversionEnum.None,
                            dangerBand1.Address.GetValueAddr(),
                            dangerBand2.Address.GetValueAddr(),
                            dangerBand3.Address.GetValueAddr(),
                            dangerBand4.Address.GetValueAddr(),
                            dangerBand5.Address.GetValueAddr(),
                            dangerBand6.Address.GetValueAddr(),
                            dangerBand7.Address.GetValueAddr(),
                            dangerBand8.Address.GetValueAddr()
                );

                // Restores the output sources exactly as WriteToContainer sets them; the other
                // paths of this method do not assign them.
                AlertSource = alertOr.Address.GetValueAddr();
                DangerSource = dangerOr.Address.GetValueAddr();
            }
            // Resetting originals after loading means the loaded values, or the defaults for a
            // disabled output, count as unchanged.
            _changeDetector.SetOriginals();
        }
        #endregion
    }
}
