/*
 * Base view model for one measurement channel's analysis settings: which analysis is selected, the
 * order choices, eight frequency bands, and the PeakVue and not-first-order measuring ranges. The
 * constructor stores the channel, feeder and speed-measurement objects, subscribes to their change
 * events, and then calls Init, which sets range defaults, builds the order lists and chooses
 * per-channel block addresses. Setting SelectedAnalysis applies the defaults for the newly chosen
 * type and raises the flags the attributed properties use for visibility. Derived classes move the
 * values to and from an AtgContainer. Only channels 1 and 2 get block addresses, config groups and
 * data paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonDeviceInterface.Profile;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using WendyProfilModule;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using DixonProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon
{
    [I18N("DixonProfileModule")]
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
    {
        #region Locals

        /// <summary>
        /// Only 1 and 2 are handled by the channel switches below; any other number leaves the
        /// channel-specific block addresses null and the path properties empty.
        /// </summary>
        protected int _channelNumber;

        protected BlockAddress _ba_MeasureVibDyn;

        protected BlockAddress _ba_MeasureVibDyn_ValueFftSample;

        protected BlockAddress _ba_BasisInfo;

        protected BlockAddress _ba_Analysis;

        protected BlockAddress _ba_PeakVue;

        protected BlockAddress _ba_DataLogReq;
        
        protected ISensorInput _feeder;

        protected ISubOverSpeedMeasurement _feederMeasurement;

        protected readonly bool _isCombinedProfile;
        /// <summary>
        /// Analysis types this channel may offer; ValidAnalysis turns them into the regex that
        /// validates SelectedAnalysis.
        /// </summary>
        private readonly AnalysisEnum[] _validAnalysisTypes;

        #endregion

        /// <summary>
        /// Init is virtual and runs inside this base constructor, so any override runs before the
        /// derived constructor body has set its own fields.
        /// </summary>
        protected AbstractAnalysisViewModel(int channelNumber, ISensorInput feeder, bool isCombinedProfile, ISubOverSpeedMeasurement feederMeasurement,
            params AnalysisEnum[] validAnalysisTypes)
        {
            _isCombinedProfile = isCombinedProfile;
            _validAnalysisTypes = validAnalysisTypes;
            _channelNumber = channelNumber;
            _feeder = feeder;
            // The feeder is optional here, so its two events are only subscribed when it is
            // present.
            if (_feeder != null)
            {
                _feeder.RangesAndCoChanged += Feeder_RangesAndCoChanged;
                _feeder.PropertyChanged += Feeder_PropertyChanged;
            }
            _feederMeasurement = feederMeasurement;
            // The speed measurement is subscribed without a null check, so callers must pass an
            // instance.
            _feederMeasurement.PropertyChanged += FeederMeasurement_PropertyChanged;
            // Init comes after every field is stored, because it reads ChannelNumber and
            // SelectedAnalysis through the range defaults.
            Init();
        }

        protected abstract void WriteBandAnalysisToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss);

        protected abstract void WriteEnergyInBandToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss);

        public abstract void WriteToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel = null);

        public abstract void ReadFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel = null);

        /// <summary>
        /// Mirrors the speed limits into the band-by-orders speed range, cast to uint, so the
        /// fractional part is dropped.
        /// </summary>
        private void FeederMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof yields only the member name, "SubSpeed", which is what the event's
                // PropertyName carries.
                case nameof(_feederMeasurement.SubSpeed):
                    BandByOrdersAnalysisSpeedRangeMin = (uint)_feederMeasurement.SubSpeed;
                    break;
                case nameof(_feederMeasurement.OverSpeed):
                    BandByOrdersAnalysisSpeedRangeMax = (uint)_feederMeasurement.OverSpeed;
                    break;
            }
        }

        /// <summary>
        /// A change to either AC range limit recomputes the band measuring range maximum; the base
        /// version of that method does nothing.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_feeder.ValidACRangeMin):
                case nameof(_feeder.ValidACRangeMax):
                    UpdateBandAnalysisMeasuringRangeMax();
                    break;
            }
        }

        /// <summary>
        /// After the feeder's ranges change, the PeakVue maximum may differ, so bindings are
        /// refreshed.
        /// </summary>
        protected virtual void Feeder_RangesAndCoChanged()
        {
            RaisePropertyChanged(nameof(PeakVueMeasuringRangeMax));
            // A PeakVue range the user has already set for an active PeakVue analysis is kept;
            // otherwise it is reset to the new maximum.
            if (SelectedAnalysis != AnalysisEnum.PeakVueAnalysis)
            {
                PeakVueMeasuringRange = PeakVueMeasuringRangeMax;
            }
            RaisePropertyChanged(nameof(PeakVueActiv));
            RaisePropertyChanged(nameof(this.SelectedAnalysis));
        }

        #region Properties

        private bool _hasChanges;
        public bool HasChanges
        {
            get => _hasChanges;
            // Notifies on every assignment, even when the value does not change.
            protected set { _hasChanges = value; this.RaisePropertyChanged(nameof(this.HasChanges)); }
        }

        public int ChannelNumber => _channelNumber;

        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Builds a single analysis group for channel 1 or 2, which differ only in their label key;
        /// for any other channel the list is empty.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            switch (this.ChannelNumber)
            {
                case 1:
                    groups.Add(new WendyDavConfigGroup(this, "^OrderAnalysis$", "^OrderAnalysis_O$",
									  "DixonProfileModule", "lblAnalysis1", OverviewColumn.Processing, (ChannelEnum)(ushort)this.ChannelNumber, GroupType.Analysis));
                    break;
                case 2:
                    groups.Add(new WendyDavConfigGroup(this, "^OrderAnalysis$", "^OrderAnalysis_O$",
									  "DixonProfileModule", "lblAnalysis2", OverviewColumn.Processing, (ChannelEnum)(ushort)this.ChannelNumber, GroupType.Analysis));
                    break;

            }
            return groups;
        }
		
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on first access and cached, so later channel changes do not rebuild the
                // groups.
                return this._configGroups ?? (this._configGroups = this.CreateConfigGroups());
            }
        }
        
        /// <summary>
        /// Order matters: the range defaults come first, then the order list (which also sets the
        /// band-by-order defaults), then the block addresses.
        /// </summary>
        protected virtual void Init()
        {
            //PeakVue
            this.PeakVueMeasuringRange = this.PeakVueMeasuringRangeMax;
            this.NotFirstOrderMeasuringRange = this.NotFirstOrderMeasuringRangeMax;

            this.InitOrderList();
            this.InitBlockAddress();
        }

        /// <summary>
        ///     Erstellt die Ordnungsliste
        /// </summary>
        protected virtual void InitOrderList()
        {
            // The first two entries are sub-multiples (one third and one half); the rest are
            // integer orders 1 to 20, so index 2 is the first order.
            this._orders = new List<Order>
            {
                new Order("lbl1_3order", -2f, 1f / 3f),
                new Order("lbl0_5order", -1f, 0.5f),
                new Order("lbl1order", 1f),
                new Order("lbl2order", 2f),
                new Order("lbl3order", 3f),
                new Order("lbl4order", 4f),
                new Order("lbl5order", 5f),
                new Order("lbl6order", 6f),
                new Order("lbl7order", 7f),
                new Order("lbl8order", 8f),
                new Order("lbl9order", 9f),
                new Order("lbl10order", 10f),
                new Order("lbl11order", 11f),
                new Order("lbl12order", 12f),
                new Order("lbl13order", 13f),
                new Order("lbl14order", 14f),
                new Order("lbl15order", 15f),
                new Order("lbl16order", 16f),
                new Order("lbl17order", 17f),
                new Order("lbl18order", 18f),
                new Order("lbl19order", 19f),
                new Order("lbl20order", 20f)
            };
            // Defaults for the five order selections are orders 1 to 5, taken by index from the
            // list above.
            Na = this._orders[2];
            Nb = this._orders[3];
            Nc = this._orders[4];
            Nd = this._orders[5];
            Ne = this._orders[6];
            // Placeholder for a band edge that is not used; it is not part of Orders, only of the
            // list used for band-by-order selections.
            var disabled = new Order("lblDisabled", 0);

            // Putting the disabled entry first shifts every index by one against _orders, so index
            // 3 here is the first order.
            this._ordersInclDisabled = new List<Order> { disabled };
            this._ordersInclDisabled.AddRange(this._orders);
            SetBandByOrderDefaults();
        }

        /// <summary>
        /// Basis info uses the same address for every channel; the others differ per channel in
        /// their second byte.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(0x0A, 0x01, 0x0000);
            switch (ChannelNumber)
            {
                case 1:
                    _ba_MeasureVibDyn = new BlockAddress(0x03, 0x01, 0x0000);
                    _ba_MeasureVibDyn_ValueFftSample = new BlockAddress(0x03, 0x01, 0x0005);
                    // The analysis address goes through a virtual hook so derived classes can
                    // choose another block for the same channel byte.
                    _ba_Analysis = InitAnalysisBlockAddress(0x01);
                    _ba_PeakVue = new BlockAddress(0x03, 0x03, 0x0000);
                    _ba_DataLogReq = new BlockAddress(0x46, 0x01, 0x0000);
                    break;
                case 2:
                    _ba_MeasureVibDyn = new BlockAddress(0x03, 0x02, 0x0000);
                    _ba_MeasureVibDyn_ValueFftSample = new BlockAddress(0x03, 0x02, 0x0005);
                    _ba_Analysis = InitAnalysisBlockAddress(0x02);
                    _ba_PeakVue = new BlockAddress(0x03, 0x04, 0x0000);
                    _ba_DataLogReq = new BlockAddress(0x46, 0x02, 0x0000);
                    break;
            }
        }

        /// <summary>
        /// The parameter hides the ChannelNumber property; the byte passed in, not the property,
        /// becomes the address's second part.
        /// </summary>
        protected virtual BlockAddress InitAnalysisBlockAddress(byte ChannelNumber)
        {
            return new BlockAddress(0x05, ChannelNumber, 0x0000);
        }

        /// <summary>
        /// Key strings carry the channel number as a suffix, e.g. channel 2 gives
        /// "PeakVue.Filter.Ch2".
        /// </summary>
        protected string PeakVueFilter => "PeakVue.Filter.Ch" + ChannelNumber;

        protected string PeakVueTimeWaveform => "PeakVue.TimeWaveform.Ch" + ChannelNumber;

        protected string PeakVueMRange => "PeakVue.MRange.Ch" + ChannelNumber;

        protected string NotFirstOrderMRange => "NotFirstOrder.MRange.Ch" + ChannelNumber;

        protected string CommonBandMRange => "CommonBand.MRange.Ch" + ChannelNumber;

        /// <summary>
        /// Returns an empty string for channels other than 1 and 2.
        /// </summary>
        protected string AnalyseIdPath
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        return "Data.Channel1.Analysis.AnalysisId";
                    case 2:
                        return "Data.Channel2.Analysis.AnalysisId";
                    default:
                        return "";
                }
            }
        }

        protected string AnalyseNamePath
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        return "Data.Channel1.Analysis.AnalysisName";
                    case 2:
                        return "Data.Channel2.Analysis.AnalysisName";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The custom-setting interface is satisfied with no-ops: nothing is reset or stored, and
        /// every query reports false.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            //nothing to do
        }

        public bool GetCustomSettings(string groupName)
        {

            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }

        public bool HasCustomSettings(string groupName)
        {

            return false;
        }
        
        /// <summary>
        /// Splits a frequency range into eight bands that follow the preferred-number steps. Each
        /// range end is snapped to its nearest step, the steps in between are kept, and then the
        /// exact range ends are put back at both ends. Up to nine evenly spaced points are picked
        /// from that list. Example with 5 and 332: 315 is nearest to 332, giving 19 points; the
        /// spacing is 18/8 = 2.25, and rounding the positions yields the bands 5–8, 8–12.5,
        /// 12.5–25, 25–40, 40–63, 63–125, 125–200 and 200–332.
        /// </summary>
        private List<Tuple<double, double>> CreateBandSteps(double rangeMin, double rangeMax)
        {
            var bandsSteps = new List<double>
            {
                .1,
                .125,
                .16,
                .2,
                .25,
                .315,
                .4,
                .5,
                .63,
                .8,
                1,
                1.25,
                1.6,
                2,
                2.5,
                3.15,
                4,
                5,
                6.3,
                8,
                10,
                12.5,
                16,
                20,
                25,
                31.5,
                40,
                50,
                63,
                80,
                100,
                125,
                160,
                200,
                250,
                315,
                400,
                500,
                630,
                800,
                1000,
                1250,
                1600,
                2000,
                2500,
                3150,
                4000,
                5000,
                6300,
                8000,
                10000,
                12500,
                16000,
                20000,
                25000,
                31500,
                40000
            };

            // Aggregate keeps y when the distances are equal, so a range end that lies exactly
            // halfway between two steps snaps to the higher one.
            var minStep = bandsSteps.Aggregate((x, y) => Math.Abs(x - rangeMin) < Math.Abs(y - rangeMin) ? x : y);
            var maxStep = bandsSteps.Aggregate((x, y) => Math.Abs(x - rangeMax) < Math.Abs(y - rangeMax) ? x : y);

            var bands = bandsSteps.Where(x => x <= maxStep && x >= minStep).ToList();
            // When both ends snap to the same step, or rangeMin is above rangeMax and nothing is
            // left, the exact ends alone form one band.
            if (bands.Count <= 1)
            {
                bands = new List<double> { rangeMin, rangeMax };
            }
            else
            {
                bands[0] = rangeMin;
                bands[bands.Count - 1] = rangeMax;
            }

            var list = new List<Tuple<double, double>>();
            // Nine points give eight bands; a shorter list gives fewer bands.
            var depth = Math.Min(bands.Count, 9);
            var lastBand = bands[0];
            for (int i = 1; i < depth; i++)
            {
                // Math.Round rounds halves to even here, so position 4.5 picks index 4 and
                // position 13.5 picks index 14.
                var tmp = bands[(int)Math.Round((bands.Count - 1) / (double)(depth - 1) * i)];
                list.Add(Tuple.Create(lastBand, tmp));
                lastBand = tmp;
            }

            // Pads with copies of the last band so callers can always read eight entries.
            while (list.Count < 8)
            {
                list.Add(list[list.Count - 1]);
            }

            return list;
        }

        /// <summary>
        /// Band frequency limits in hertz; the getters expose them only while a band analysis is
        /// selected.
        /// </summary>
        private double _bandRangeRangeMin = 5.0;
        private double _bandRangeRangeMax = 332f;

        /// <summary>
        /// Starting bands, 20 Hz wide from 10 to 170 Hz, kept until UpdateBandRanges overwrites
        /// them.
        /// </summary>
        private float _band1RangeMin = 10f;
        private float _band1RangeMax = 30f;
        private float _band2RangeMin = 30f;
        private float _band2RangeMax = 50f;
        private float _band3RangeMin = 50f;
        private float _band3RangeMax = 70f;
        private float _band4RangeMin = 70f;
        private float _band4RangeMax = 90f;
        private float _band5RangeMin = 90f;
        private float _band5RangeMax = 110f;
        private float _band6RangeMin = 110f;
        private float _band6RangeMax = 130f;
        private float _band7RangeMin = 130f;
        private float _band7RangeMax = 150f;
        private float _band8RangeMin = 150f;
        private float _band8RangeMax = 170f;

        /// <summary>
        /// Must run after _selectedAnalysis is set to a band type; otherwise BandRangeRangeMin and
        /// BandRangeRangeMax return 0 and float.MaxValue, and the steps would span the whole table.
        /// </summary>
        private void UpdateBandRanges()
        {
            var list = this.CreateBandSteps(this.BandRangeRangeMin, this.BandRangeRangeMax);

            this.Band1RangeMin = (float)list[0].Item1;
            this.Band1RangeMax = (float)list[0].Item2;

            this.Band2RangeMin = (float)list[1].Item1;
            this.Band2RangeMax = (float)list[1].Item2;

            this.Band3RangeMin = (float)list[2].Item1;
            this.Band3RangeMax = (float)list[2].Item2;

            this.Band4RangeMin = (float)list[3].Item1;
            this.Band4RangeMax = (float)list[3].Item2;

            this.Band5RangeMin = (float)list[4].Item1;
            this.Band5RangeMax = (float)list[4].Item2;

            this.Band6RangeMin = (float)list[5].Item1;
            this.Band6RangeMax = (float)list[5].Item2;

            this.Band7RangeMin = (float)list[6].Item1;
            this.Band7RangeMax = (float)list[6].Item2;

            this.Band8RangeMin = (float)list[7].Item1;
            this.Band8RangeMax = (float)list[7].Item2;
        }

        private AnalysisEnum _selectedAnalysis;

        [Important(true)]
        [DisplayName("lblSelectedAnalysis")]
        [Description("ttSelectedAnalysis")]
        [Group("OrderAnalysis")]
        [ValidValueValidator(TheRegex = "!ValidAnalysis")]
        [Order(5)]
        public virtual AnalysisEnum SelectedAnalysis
        {
            get => _selectedAnalysis;

            set
            {
                // Each branch runs only when the value actually changes, so selecting the current
                // analysis again keeps the user's ranges and only re-raises notifications.
                if (_selectedAnalysis != value && value == AnalysisEnum.BandAnalysis)
                {
                    // The field is assigned before the defaults are applied, because the range
                    // getters and UpdateBandRanges depend on the selected type.
                    _selectedAnalysis = value;
                    CommonBandAnalysisMeasuringRange = GetDefaultCommonBandMeasuringRange();
                    UpdateBandRanges();
                }
                else if (_selectedAnalysis != value && value == AnalysisEnum.EnergyInBandAnalysis)
                {
                    _selectedAnalysis = value;
                    CommonBandAnalysisMeasuringRange = GetDefaultCommonBandMeasuringRange();
                    UpdateBandRanges();
                }
                else if (_selectedAnalysis != value && value == AnalysisEnum.PeakVueAnalysis)
                {
                    _selectedAnalysis = value;
                    PeakVueMeasuringRange = PeakVueMeasuringRangeMax;
                }
                else if (_selectedAnalysis != value && value == AnalysisEnum.NotFirstOrderAnalysis)
                {
                    _selectedAnalysis = value;
                    SetNotFirstOrderDefaults();
                }
                else if (_selectedAnalysis != value && value == AnalysisEnum.EnergyInBandByOrdersAnalysis)
                {
                    _selectedAnalysis = value;
                    // The band-by-order speed range starts from the current sub-speed and
                    // over-speed limits, cast to uint.
                    BandOrderSpeedRangeMin = (uint)this._feederMeasurement.SubSpeed;
                    BandOrderSpeedRangeMax = (uint)this._feederMeasurement.OverSpeed;
                    CommonBandAnalysisMeasuringRange = GetDefaultCommonBandMeasuringRange();
                    SetBandByOrderDefaults();
                }
                else
                {
                    _selectedAnalysis = value;
                }

                // The dependent flags are always raised, since any change of type can alter
                // visibility of every analysis section.
                RaisePropertyChanged(nameof(SelectedAnalysis));
                RaisePropertyChanged(nameof(BandAnalysisActiv));
                RaisePropertyChanged(nameof(OrderAnalysisActiv));
                RaisePropertyChanged(nameof(EnergyInBandAnalysisActiv));
                RaisePropertyChanged(nameof(NotFirstOrderActiv));
                RaisePropertyChanged(nameof(PeakVueActiv));
                RaisePropertyChanged(nameof(EnergyInBandByOrdersAnalysisActiv));
            }
        }

        public void SetNotFirstOrderDefaults()
        {
            NotFirstOrderMeasuringRange = NotFirstOrderMeasuringRangeMax;
        }

        /// <summary>
        /// Band 1 defaults to first order through second order (indices 3 and 4 of the list with
        /// the disabled entry); bands 2 to 8 default to disabled.
        /// </summary>
        private void SetBandByOrderDefaults()
        {
            Band1OrderMin = _ordersInclDisabled[3];
            Band1OrderMax = _ordersInclDisabled[4];
            Band2OrderMin = _ordersInclDisabled[0];
            Band2OrderMax = _ordersInclDisabled[0];
            Band3OrderMin = _ordersInclDisabled[0];
            Band3OrderMax = _ordersInclDisabled[0];
            Band4OrderMin = _ordersInclDisabled[0];
            Band4OrderMax = _ordersInclDisabled[0];
            Band5OrderMin = _ordersInclDisabled[0];
            Band5OrderMax = _ordersInclDisabled[0];
            Band6OrderMin = _ordersInclDisabled[0];
            Band6OrderMax = _ordersInclDisabled[0];
            Band7OrderMin = _ordersInclDisabled[0];
            Band7OrderMax = _ordersInclDisabled[0];
            Band8OrderMin = _ordersInclDisabled[0];
            Band8OrderMax = _ordersInclDisabled[0];
        }

        /// <summary>
        /// NaN in the base class; derived classes override this to supply the real default.
        /// </summary>
        protected virtual double GetDefaultCommonBandMeasuringRange()
        {
            return double.NaN;
        }

        /// <summary>
        /// Empty in the base class; the feeder's AC range handler calls it so derived classes can
        /// react.
        /// </summary>
        public virtual void UpdateBandAnalysisMeasuringRangeMax()
        {

        }

        /// <summary>
        /// Regex of allowed enum values as integers, with 0 always allowed; if the allowed types
        /// convert to 1 and 3 it yields "^(0|1|3)$". PeakVue is only offered when the feeder unit
        /// is one of the three acceleration units.
        /// </summary>
        public string ValidAnalysis
        {
            get
            {
                string unit = _feeder.UnitId;
                if (unit == "unit_millimeter_per_second_squared" ||
                    unit == "unit_meter_per_second_squared" ||
                    unit == "unit_gravity")
                {
                    return "^(0|" + string.Join("|", _validAnalysisTypes.Select(x => (int)x)) + ")$";
                }
                return "^(0|" + string.Join("|", _validAnalysisTypes.Where(x => x != AnalysisEnum.PeakVueAnalysis).Select(x => (int)x)) + ")$";
            }
        }
        /// <summary>
        /// Read by the Visible attribute on the order selections below.
        /// </summary>
        public bool OrderAnalysisActiv => SelectedAnalysis == AnalysisEnum.OrderAnalysis;

        public IEnumerable<Order> Orders => this._orders;

        /// <summary>
        /// The five order selections Na to Ne share the same pattern: shown only for order
        /// analysis, chosen from Orders by DisplayName, and notifying on every assignment.
        /// </summary>
        private Order _na;

        [DisplayName("lblNaOrder")]
        [Description("ttNaOrder")]
        [Group("OrderAnalysis")]
        [Order(10)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [Selection(nameof(Orders), "DisplayName")]
        public Order Na
        {
            get
            {
                return this._na;
            }
            set
            {
                this._na = value;
                this.RaisePropertyChanged();
            }
        }

        private Order _nb;

        [DisplayName("lblNbOrder")]
        [Description("ttNbOrder")]
        [Group("OrderAnalysis")]
        [Order(40)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [Selection(nameof(Orders), "DisplayName")]
        public Order Nb
        {
            get
            {
                return this._nb;
            }
            set
            {
                this._nb = value;
                this.RaisePropertyChanged();
            }
        }

        private Order _nc;

        [DisplayName("lblNcOrder")]
        [Description("ttNcOrder")]
        [Group("OrderAnalysis")]
        [Order(70)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [Selection(nameof(Orders), "DisplayName")]
        public Order Nc
        {
            get
            {
                return this._nc;
            }
            set
            {
                this._nc = value;
                this.RaisePropertyChanged();
            }
        }

        private Order _nd;

        [DisplayName("lblNdOrder")]
        [Description("ttNdOrder")]
        [Group("OrderAnalysis")]
        [Order(100)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [Selection(nameof(Orders), "DisplayName")]
        public Order Nd
        {
            get
            {
                return this._nd;
            }
            set
            {
                this._nd = value;
                this.RaisePropertyChanged();
            }
        }

        private Order _ne;

        [DisplayName("lblNeOrder")]
        [Description("ttNeOrder")]
        [Group("OrderAnalysis")]
        [Order(130)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [Selection(nameof(Orders), "DisplayName")]
        public Order Ne
        {
            get
            {
                return this._ne;
            }
            set
            {
                this._ne = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Ordnungsliste
        /// </summary>
        private List<Order> _orders;

        /// <summary>
        /// Same orders as _orders with the disabled entry at index 0; band-by-order selections use
        /// this list.
        /// </summary>
        protected List<Order> _ordersInclDisabled;
        /// <summary>
        /// Speed limits for band-by-orders analysis; the speed-measurement event handler keeps them
        /// in step with the sub-speed and over-speed values.
        /// </summary>
        private uint _bandByOrdersAnalysisSpeedRangeMin = 0;
        private uint _bandByOrdersAnalysisSpeedRangeMax;

        /// <summary>
        /// Defaults for the band-order speed range until EnergyInBandByOrdersAnalysis is selected
        /// and copies the measured limits over them.
        /// </summary>
        private uint _bandOrderSpeedRangeMin = 250;
        private uint _bandOrderSpeedRangeMax = 3500;

        private Order _band1OrderMin;

        private Order _band1OrderMax;

        private Order _band2OrderMin;

        private Order _band2OrderMax;

        private Order _band3OrderMin;

        private Order _band3OrderMax;

        private Order _band4OrderMin;

        private Order _band4OrderMax;

        private Order _band5OrderMin;

        private Order _band5OrderMax;

        private Order _band6OrderMin;

        private Order _band6OrderMax;

        private Order _band7OrderMin;

        private Order _band7OrderMax;

        private Order _band8OrderMin;

        private Order _band8OrderMax;

        private string _invalidSpeedOrderFreqCombination;

        private PeakVueFilterEnum _selectedPeakVueFilter;

        private double _peakVueMeasuringRange;

        private string _notFirstOrderUnit;

        private double _notFirstOrderMeasuringRangeMaxMeasurementPP;

        private AccelerationMode _accelerationMode;

        private NotFirstOrderEvalEnum _notFirstOrderEvaluation;

        private double _notFirstOrderMeasuringRange;

        /// <summary>
        /// PeakVue waveform use starts enabled.
        /// </summary>
        private bool _usePeakVueWaveform = true;

        /// <summary>
        /// Band editing is visible for both the band analysis and the energy-in-band analysis.
        /// </summary>
        public bool ShowBands => BandAnalysisActiv || EnergyInBandAnalysisActiv;

        public bool BandAnalysisActiv => SelectedAnalysis == AnalysisEnum.BandAnalysis;

        public bool EnergyInBandAnalysisActiv => SelectedAnalysis == AnalysisEnum.EnergyInBandAnalysis;

        /// <summary>
        /// Outside the band analyses this returns 0 and the maximum returns float.MaxValue, so the
        /// range validators on the band fields stop limiting.
        /// </summary>
        public double BandRangeRangeMin
        {
            get
            {
                return BandAnalysisActiv || EnergyInBandAnalysisActiv ? _bandRangeRangeMin : 0;
            }

            set
            {
                this._bandRangeRangeMin = value;
                RaisePropertyChanged(nameof(BandRangeRangeMin));
            }
        }

        public double BandRangeRangeMax
        {
            get
            {
                return BandAnalysisActiv || EnergyInBandAnalysisActiv ? _bandRangeRangeMax : float.MaxValue;
            }

            set
            {
                this._bandRangeRangeMax = value;
                RaisePropertyChanged(nameof(BandRangeRangeMax));
            }
        }

        /// <summary>
        /// Each band edge is shown and editable only while ShowBands holds, and is validated
        /// against the current band range limits; a band's minimum is not checked against its
        /// maximum here.
        /// </summary>
        [DisplayName("lblBand1Min")]
        [Group("OrderAnalysis")]
        [Order(10)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band1RangeMin
        {
            get => _band1RangeMin;
            set
            {
                _band1RangeMin = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand1Max")]
        [Group("OrderAnalysis")]
        [Order(20)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band1RangeMax
        {
            get => _band1RangeMax;
            set
            {
                _band1RangeMax = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand2Min")]
        [Group("OrderAnalysis")]
        [Order(30)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band2RangeMin
        {
            get => _band2RangeMin;
            set
            {
                _band2RangeMin = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand2Max")]
        [Group("OrderAnalysis")]
        [Order(40)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band2RangeMax
        {
            get => _band2RangeMax;
            set
            {
                _band2RangeMax = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblBand3Min")]
        [Group("OrderAnalysis")]
        [Order(50)]
        [Unit("unit_hertz", "false")]
        [Visible("!ShowBands")]
        [Active("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band3RangeMin
        {
            get => _band3RangeMin;
            set
            {
                _band3RangeMin = value;
                RaisePropertyChanged();
            }
        }

        #endregion
    }
}
