/*
 * Holds the analysis settings for one measurement channel (1 or 2) and exposes them as bindable
 * properties, which the attributes place in an "OrderAnalysis" configuration group. The
 * constructor stores the channel and sensor input, picks the channel's block addresses and default
 * orders in Init, and then builds a change detector over the editable properties so HasChanges can
 * be raised. SelectedAnalysis is the hub of the class. Switching it to a band mode rebuilds all
 * eight band ranges through CreateBandSteps, and switching it to PeakVue resets the PeakVue
 * measuring range. Events from the sensor input also reset that range unless PeakVue is already
 * selected. Subclasses supply the container read and write logic.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.Dual;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;

namespace CommonProfileModule.Profile
{
    [I18NAttribute("CommonProfileModule")]
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Set once in the constructor. Every channel-dependent path, block address and config
        /// group switches on it, and only 1 and 2 have cases.
        /// </summary>
        protected int _channelNumber;

        /// <summary>
        /// The block addresses below are assigned in InitBlockAddress. They are non-null only for
        /// channel 1 or 2; for any other channel only _ba_BasisInfo is set.
        /// </summary>
        protected BlockAddress _ba_MeasureVibDyn;
        protected BlockAddress _ba_MeasureVibDyn_ValueFftSample;
        protected BlockAddress _ba_BasisInfo;
        protected BlockAddress _ba_Analysis;
        protected BlockAddress _ba_PeakVue;
        protected BlockAddress _ba_DataLogReq;

        /// <summary>
        /// May be null when the parameterless constructor is used. When present, its
        /// RangesAndCoChanged event drives _feeder_RangesAndCoChanged.
        /// </summary>
        protected ISensorInput _feeder;

        /// <summary>
        /// Built in InitChangeDetector. It pushes its result into HasChanges through the
        /// SetHasChanges callback.
        /// </summary>
        protected ChangeDetector<AbstractAnalysisViewModel> _changeDetector;
        private bool _hasChanges;
        public bool HasChanges
        {
            get { return _hasChanges; }
            // The setter is private so that only the change detector callback can set the flag;
            // every set raises a notification, even when the value does not change.
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Filled lazily by ConfigGroups and cached for the life of the object.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;

        public int ChannelNumber
        {
            get { return _channelNumber; }
        }

        /// <summary>
        /// Returns one WendyDavConfigGroup for channel 1 or 2. The only difference between the two
        /// is the label key. Any other channel number gives an empty list.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> ret = new List<ProfileConfigGroup>();
            switch (ChannelNumber)
            {
                case 1:
                    ret.Add(new WendyDavConfigGroup(this, "^OrderAnalysis$", "^OrderAnalysis_O$", "CommonProfileModule", "lblAnalysis1", OverviewColumn.Processing, (ChannelEnum)ChannelNumber, GroupType.Analysis));
                    break;
                case 2:
                    ret.Add(new WendyDavConfigGroup(this, "^OrderAnalysis$", "^OrderAnalysis_O$", "CommonProfileModule", "lblAnalysis2", OverviewColumn.Processing, (ChannelEnum)ChannelNumber, GroupType.Analysis));
                    break;
            }

            return ret;
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The groups are created only on first access. ChannelNumber never changes after
                // construction, so the cached list stays valid.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// The constructor replaces this with its params array. The empty default only matters
        /// before construction finishes.
        /// </summary>
        private AnalysisEnum[] _validAnalysisTypes = new AnalysisEnum[0];

        /// <summary>
        /// Passes no feeder: nothing is subscribed, and the PeakVue maximum reads 0.
        /// </summary>
        public AbstractAnalysisViewModel() : this(1, null) { }

        /// <summary>
        /// Order matters here. The channel must be stored before Init, because InitBlockAddress
        /// switches on it. The change detector is built last, so it starts from the values Init has
        /// already assigned.
        /// </summary>
        public AbstractAnalysisViewModel(int channelNumber, ISensorInput feeder, params AnalysisEnum[] validAnalysisTypes)
        {
            _validAnalysisTypes = validAnalysisTypes;
            _channelNumber = channelNumber;
            _feeder = feeder;
            if (_feeder != null)
            {
                _feeder.RangesAndCoChanged += _feeder_RangesAndCoChanged;
            }

            Init();
            InitChangeDetector();
        }

        /// <summary>
        /// Handles RangesAndCoChanged from the sensor input. It refreshes the PeakVue maximum
        /// first, so that the assignment below reads the new value.
        /// </summary>
        private void _feeder_RangesAndCoChanged()
        {
            RaisePropertyChanged("PeakVueMeasuringRangeMax");
            // after RangesChanged someone might set the PeakVueMeasuringRange to the MaxValue
            // when SelectedAnalysis is already peak vue we should not overwrite changes!
            if (SelectedAnalysis != AnalysisEnum.PeakVueAnalysis)
            {
                PeakVueMeasuringRange = PeakVueMeasuringRangeMax;
            }
            // SelectedAnalysis is re-raised even though it has not changed. This lets bindings
            // such as the ValidAnalysis regex, which depends on the input's unit, be evaluated
            // again.
            RaisePropertyChanged("PeakVueActiv");
            RaisePropertyChanged("SelectedAnalysis");
        }

        /// <summary>
        /// Each Add registers a property by selector. The list covers the analysis choice, the five
        /// order slots, all sixteen band bounds and the two PeakVue options. A new editable
        /// property must be added here too, or editing it will not set HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractAnalysisViewModel>(this);

            _changeDetector.SetHasChanges = x => HasChanges = x;

            _changeDetector.Add(x => x.SelectedAnalysis);

            _changeDetector.Add(x => x.Na);
            _changeDetector.Add(x => x.Nb);
            _changeDetector.Add(x => x.Nc);
            _changeDetector.Add(x => x.Nd);
            _changeDetector.Add(x => x.Ne);

            _changeDetector.Add(x => x.Band1RangeMax);
            _changeDetector.Add(x => x.Band1RangeMin);
            _changeDetector.Add(x => x.Band2RangeMax);
            _changeDetector.Add(x => x.Band2RangeMin);
            _changeDetector.Add(x => x.Band3RangeMax);
            _changeDetector.Add(x => x.Band3RangeMin);
            _changeDetector.Add(x => x.Band4RangeMax);
            _changeDetector.Add(x => x.Band4RangeMin);
            _changeDetector.Add(x => x.Band5RangeMax);
            _changeDetector.Add(x => x.Band5RangeMin);
            _changeDetector.Add(x => x.Band6RangeMax);
            _changeDetector.Add(x => x.Band6RangeMin);
            _changeDetector.Add(x => x.Band7RangeMax);
            _changeDetector.Add(x => x.Band7RangeMin);
            _changeDetector.Add(x => x.Band8RangeMax);
            _changeDetector.Add(x => x.Band8RangeMin);

            _changeDetector.Add(x => x.UsePeakVueWaveform);
            _changeDetector.Add(x => x.SelectedPeakVueFilter);

            // Called after every Add, so the whole property list is covered.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Sets the PeakVue range before the order list and block addresses. None of these steps
        /// raise change tracking, because the detector does not exist yet.
        /// </summary>
        private void Init()
        {
            PeakVueMeasuringRange = PeakVueMeasuringRangeMax;

            InitOrderList();
            InitBlockAddress();
        }

        private List<Order> _orders;

        /// <summary>
        /// Builds the shared list that backs the Orders selection. Index 0 carries the value -1.
        /// Indices 1 to 10 carry 1 to 10.
        /// </summary>
        private void InitOrderList()
        {
            _orders = new List<Order>();
            _orders.Add(new Order("lbl0_5order", -1));
            _orders.Add(new Order("lbl1order", 1));
            _orders.Add(new Order("lbl2order", 2));
            _orders.Add(new Order("lbl3order", 3));
            _orders.Add(new Order("lbl4order", 4));
            _orders.Add(new Order("lbl5order", 5));
            _orders.Add(new Order("lbl6order", 6));
            _orders.Add(new Order("lbl7order", 7));
            _orders.Add(new Order("lbl8order", 8));
            _orders.Add(new Order("lbl9order", 9));
            _orders.Add(new Order("lbl10order", 10));

            // The defaults are taken from the list itself, not from new Order objects, so each
            // selected value is the same instance the selection control offers. Na through Ne
            // start at the entries with values 1 to 5.
            Na = _orders[1];
            Nb = _orders[2];
            Nc = _orders[3];
            Nd = _orders[4];
            Ne = _orders[5];
        }

        /// <summary>
        /// _ba_BasisInfo is the same for both channels. For the others, the second argument follows
        /// the channel number, except for PeakVue, which uses 3 for channel 1 and 4 for channel 2.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(0x0A, 1, 0);

            switch (ChannelNumber)
            {
                case 1:
                    _ba_MeasureVibDyn = new BlockAddress(0x03, 1, 0);
                    _ba_MeasureVibDyn_ValueFftSample = new BlockAddress(0x03, 1, 5);
                    _ba_Analysis = InitAnalysisBlockAddress(1);
                    _ba_PeakVue = new BlockAddress(0x03, 3, 0);
                    _ba_DataLogReq = new BlockAddress(70, 1, 0);
                    break;
                case 2:
                    _ba_MeasureVibDyn = new BlockAddress(0x03, 2, 0);
                    _ba_MeasureVibDyn_ValueFftSample = new BlockAddress(0x03, 2, 5);
                    _ba_Analysis = InitAnalysisBlockAddress(2);
                    _ba_PeakVue = new BlockAddress(0x03, 4, 0);
                    _ba_DataLogReq = new BlockAddress(70, 2, 0);
                    break;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply a different analysis address. The byte parameter hides
        /// the ChannelNumber property inside this method.
        /// </summary>
        protected virtual BlockAddress InitAnalysisBlockAddress(byte ChannelNumber)
        {
            return new BlockAddress(0x05, ChannelNumber, 0);
        }

        public abstract void WriteToContainer(AtgContainer container, AbstractVibrationMeasurementViewModel vibrMeasViewModel = null);

        public abstract void ReadFromContainer(AtgContainer container, AbstractVibrationMeasurementViewModel vibrMeasViewModel = null);

        /// <summary>
        /// Builds a channel-suffixed key, for example "PeakVue.Filter.Ch2" on channel 2. Unlike the
        /// two path properties below, it has no fallback for other channels.
        /// </summary>
        protected string PeakVueFilter
        {
            get { return "PeakVue.Filter.Ch" + ChannelNumber; }
        }

        protected string PeakVueTimeWaveform
        {
            get { return "PeakVue.TimeWaveform.Ch" + ChannelNumber; }
        }

        protected string PeakVueMRange
        {
            get { return "PeakVue.MRange.Ch" + ChannelNumber; }
        }

        /// <summary>
        /// Returns an empty string for any channel other than 1 or 2.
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
        /// These IResetCustomSetting members do nothing. The view model always reports that it has
        /// no custom settings for any group.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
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
        /// These are the bounds that CreateBandSteps spreads across the eight bands. They are
        /// exposed through BandRangeRangeMin and BandRangeRangeMax.
        /// </summary>
        private double _bandRangeRangeMin = 5;
        private double _bandRangeRangeMax = 332;

        /// <summary>
        /// Produces exactly eight (min, max) pairs that divide rangeMin..rangeMax along this fixed
        /// step table. The table repeats roughly tenfold per ten entries.
        /// </summary>
        private List<Tuple<double, double>> CreateBandSteps(double rangeMin, double rangeMax)
        {
            var stepList = new List<double>
            {
                0.1,
                0.125,
                0.16,
                0.2,
                0.25,
                0.315,
                0.4,
                0.5,
                0.63,
                0.8,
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
            // Snaps each bound to its nearest table entry. The comparison is strict, so a tie
            // keeps the later, larger entry.
            var minStep = stepList.Aggregate((x, y) => Math.Abs(x - rangeMin) < Math.Abs(y - rangeMin) ? x : y);
            var maxStep = stepList.Aggregate((x, y) => Math.Abs(x - rangeMax) < Math.Abs(y - rangeMax) ? x : y);

            // The table is already ascending, so the filtered list stays ascending. If rangeMin is
            // above rangeMax, no entry passes and the list is empty.
            var sortedList = stepList.Where(x => x <= maxStep && x >= minStep).ToList();
            // With zero or one entries, the bounds alone form the list. Otherwise the outer
            // entries are replaced by the exact bounds, so the bands start and end on the
            // requested limits even when those are not table values.
            if (sortedList.Count <= 1)
            {
                sortedList = new List<double>() { rangeMin, rangeMax };
            }
            else
            {
                sortedList[0] = rangeMin;
                sortedList[sortedList.Count - 1] = rangeMax;
            }

            var ret = new List<Tuple<double, double>>();
            // Uses at most nine boundary points, which gives at most eight bands. After the step
            // above, the list always has at least two entries, so the divisor below is never zero.
            int tableLength = Math.Min(sortedList.Count, 9);
            var temp = sortedList[0];

            for (int i = 1; i < tableLength; i++)
            {
                // Picks evenly spaced indices, using Math.Round with its default
                // round-half-to-even. For 5..332, the list has 19 entries (5 up to 315, with 315
                // replaced by 332), so the step is 18/8 = 2.25. The indices come out as 2, 4 (from
                // 4.5), 7, 9, 11, 14 (from 13.5), 16 and 18. That gives bands 5-8, 8-12.5,
                // 12.5-25, 25-40, 40-63, 63-125, 125-200 and 200-332.
                var j = sortedList[(int)Math.Round((double)(sortedList.Count - 1) / (tableLength - 1) * i)];
                ret.Add(Tuple.Create(temp, j));

                temp = j;
            }

            // When fewer than nine points exist, the last band is repeated until there are eight,
            // so UpdateBandRanges can always index res[0] to res[7]. The loop above always adds at
            // least one pair, so ret[ret.Count - 1] exists.
            while (ret.Count < 8)
            {
                ret.Add(ret[ret.Count - 1]);
            }

            return ret;
        }

        /// <summary>
        /// These defaults are contiguous 20 Hz bands from 10 to 170. They hold only until a band
        /// mode is first selected, and then UpdateBandRanges overwrites them.
        /// </summary>
        private float _band1RangeMin = 10;
        private float _band1RangeMax = 30;
        private float _band2RangeMin = 30;
        private float _band2RangeMax = 50;
        private float _band3RangeMin = 50;
        private float _band3RangeMax = 70;
        private float _band4RangeMin = 70;
        private float _band4RangeMax = 90;
        private float _band5RangeMin = 90;
        private float _band5RangeMax = 110;
        private float _band6RangeMin = 110;
        private float _band6RangeMax = 130;
        private float _band7RangeMin = 130;
        private float _band7RangeMax = 150;
        private float _band8RangeMin = 150;
        private float _band8RangeMax = 170;

        /// <summary>
        /// Reads the bounds through the properties, not the fields. The properties return 0 and
        /// float.MaxValue unless a band mode is active, so this must run after _selectedAnalysis
        /// holds the band mode.
        /// </summary>
        private void UpdateBandRanges()
        {
            var res = CreateBandSteps(BandRangeRangeMin, BandRangeRangeMax);
            Band1RangeMin = (float)res[0].Item1;
            Band1RangeMax = (float)res[0].Item2;
            Band2RangeMin = (float)res[1].Item1;
            Band2RangeMax = (float)res[1].Item2;
            Band3RangeMin = (float)res[2].Item1;
            Band3RangeMax = (float)res[2].Item2;
            Band4RangeMin = (float)res[3].Item1;
            Band4RangeMax = (float)res[3].Item2;
            Band5RangeMin = (float)res[4].Item1;
            Band5RangeMax = (float)res[4].Item2;
            Band6RangeMin = (float)res[5].Item1;
            Band6RangeMax = (float)res[5].Item2;
            Band7RangeMin = (float)res[6].Item1;
            Band7RangeMax = (float)res[6].Item2;
            Band8RangeMin = (float)res[7].Item1;
            Band8RangeMax = (float)res[7].Item2;
        }

        /// <summary>
        /// Builds the regex used to validate SelectedAnalysis from the integer values of the
        /// allowed types. For example, allowed values 1 and 2 give "^(0|1|2)$". The value 0 is
        /// always accepted, and that is default(AnalysisEnum), the starting value of
        /// _selectedAnalysis.
        /// </summary>
        public string ValidAnalysis
        {
            get
            {
                // PeakVue stays allowed only for the three acceleration unit ids listed. Every
                // other unit drops it from the pattern.
                switch (_feeder.UnitId)
                {
                    case "unit_millimeter_per_second_squared":
                    case "unit_meter_per_second_squared":
                    case "unit_gravity":
                        return "^(0|" + string.Join("|", _validAnalysisTypes.Select(x => (int)x)) + ")$";
                    default:
                        return "^(0|" + string.Join("|", _validAnalysisTypes.Where(x => x != AnalysisEnum.PeakVueAnalysis).Select(x => (int)x)) + ")$";
                }
            }
        }

        [ImportantAttribute(true)]
        [DisplayName("lblSelectedAnalysis")]
        [Description("ttSelectedAnalysis")]
        [GroupAttribute("OrderAnalysis")]
        [ValidValueValidator(TheRegex = "!ValidAnalysis")]
        [OrderAttribute(5)]
        public AnalysisEnum SelectedAnalysis
        {
            get { return _selectedAnalysis; }
            set
            {
                // The field is assigned before UpdateBandRanges runs, so the band bound properties
                // see the band mode as active. Each branch runs only on an actual change, so
                // selecting the current mode again keeps the bands the user edited.
                if (_selectedAnalysis != value && value == AnalysisEnum.BandAnalysis)
                {
                    _selectedAnalysis = value;
                    UpdateBandRanges();
                }
                if (_selectedAnalysis != value && value == AnalysisEnum.EnergyInBandAnalysis)
                {
                    _selectedAnalysis = value;
                    UpdateBandRanges();
                }
                // Entering PeakVue resets its measuring range to the current maximum. The reset
                // happens only on a change, which matches the guard in _feeder_RangesAndCoChanged.
                if (_selectedAnalysis != value && value == AnalysisEnum.PeakVueAnalysis)
                {
                    _selectedAnalysis = value;
                    PeakVueMeasuringRange = PeakVueMeasuringRangeMax;
                }
                // This is reached on every set, including when the value is unchanged, so all the
                // mode flags below are re-notified each time.
                _selectedAnalysis = value;
                RaisePropertyChanged("SelectedAnalysis");
                RaisePropertyChanged("BandAnalysisActiv");
                RaisePropertyChanged("OrderAnalysisActiv");
                RaisePropertyChanged("EnergyInBandAnalysisActiv");
                RaisePropertyChanged("PeakVueActiv");
            }
        }

        public bool OrderAnalysisActiv
        {
            get { return AnalysisEnum.OrderAnalysis == SelectedAnalysis; }
        }

        /// <summary>
        /// Backed by the list from InitOrderList. Na through Ne bind against it by DisplayName,
        /// through their SelectionAttribute.
        /// </summary>
        public IEnumerable<Order> Orders
        {
            get { return _orders; }
        }

        /// <summary>
        /// Na to Ne are shown only while order analysis is selected. Their values are kept when
        /// another mode is chosen.
        /// </summary>
        [DisplayName("lblNaOrder")]
        [Description("ttNaOrder")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(10)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [SelectionAttribute("Orders", "DisplayName")]
        public Order Na
        {
            get { return _na; }
            set
            {
                _na = value;
                RaisePropertyChanged("Na");
            }
        }

        [DisplayName("lblNbOrder")]
        [Description("ttNbOrder")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(40)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [SelectionAttribute("Orders", "DisplayName")]
        public Order Nb
        {
            get { return _nb; }
            set
            {
                _nb = value;
                RaisePropertyChanged("Nb");
            }
        }

        [DisplayName("lblNcOrder")]
        [Description("ttNcOrder")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(70)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [SelectionAttribute("Orders", "DisplayName")]
        public Order Nc
        {
            get { return _nc; }
            set
            {
                _nc = value;
                RaisePropertyChanged("Nc");
            }
        }

        [DisplayName("lblNdOrder")]
        [Description("ttNdOrder")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(100)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [SelectionAttribute("Orders", "DisplayName")]
        public Order Nd
        {
            get { return _nd; }
            set
            {
                _nd = value;
                RaisePropertyChanged("Nd");
            }
        }

        [DisplayName("lblNeOrder")]
        [Description("ttNeOrder")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(130)]
        [VisibleAttribute("!OrderAnalysisActiv")]
        [SelectionAttribute("Orders", "DisplayName")]
        public Order Ne
        {
            get { return _ne; }
            set
            {
                _ne = value;
                RaisePropertyChanged("Ne");
            }
        }

        /// <summary>
        /// Visibility and active state for all the band bounds. It is true in either of the two
        /// band modes.
        /// </summary>
        public bool ShowBands
        {
            get { return BandAnalysisActiv || EnergyInBandAnalysisActiv; }
        }

        public bool BandAnalysisActiv
        {
            get { return AnalysisEnum.BandAnalysis == SelectedAnalysis; }
        }

        public bool EnergyInBandAnalysisActiv
        {
            get { return AnalysisEnum.EnergyInBandAnalysis == SelectedAnalysis; }
        }

        /// <summary>
        /// Returns the stored bound only in a band mode, and 0 otherwise. The band RangeValidators
        /// refer to this property by name, so outside band modes they accept anything from 0 up.
        /// </summary>
        public double BandRangeRangeMin
        {
            get
            {
                if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
                {
                    return _bandRangeRangeMin;
                }
                return 0;
            }
            set
            {
                _bandRangeRangeMin = value;
                RaisePropertyChanged("BandRangeRangeMin");
            }
        }

        /// <summary>
        /// Returns float.MaxValue, widened to double, when no band mode is active. Together with
        /// the 0 lower bound, this leaves the band RangeValidators effectively unbounded.
        /// </summary>
        public double BandRangeRangeMax
        {
            get
            {
                if (BandAnalysisActiv || EnergyInBandAnalysisActiv)
                {
                    return _bandRangeRangeMax;
                }
                return float.MaxValue;
            }
            set
            {
                _bandRangeRangeMax = value;
                RaisePropertyChanged("BandRangeRangeMax");
            }
        }

        /// <summary>
        /// Every band bound is validated against the same overall limits, not against its
        /// neighbours. A band can therefore end up with its min above its max, or overlap another
        /// band.
        /// </summary>
        [DisplayName("lblBand1Min")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(10)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band1RangeMin
        {
            get { return _band1RangeMin; }
            set
            {
                _band1RangeMin = value;
                RaisePropertyChanged("Band1RangeMin");
            }
        }

        [DisplayName("lblBand1Max")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(20)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band1RangeMax
        {
            get { return _band1RangeMax; }
            set
            {
                _band1RangeMax = value;
                RaisePropertyChanged("Band1RangeMax");
            }
        }

        [DisplayName("lblBand2Min")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(30)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band2RangeMin
        {
            get { return _band2RangeMin; }
            set
            {
                _band2RangeMin = value;
                RaisePropertyChanged("Band2RangeMin");
            }
        }

        [DisplayName("lblBand2Max")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(40)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band2RangeMax
        {
            get { return _band2RangeMax; }
            set
            {
                _band2RangeMax = value;
                RaisePropertyChanged("Band2RangeMax");
            }
        }

        [DisplayName("lblBand3Min")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(50)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band3RangeMin
        {
            get { return _band3RangeMin; }
            set
            {
                _band3RangeMin = value;
                RaisePropertyChanged("Band3RangeMin");
            }
        }

        [DisplayName("lblBand3Max")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(60)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band3RangeMax
        {
            get { return _band3RangeMax; }
            set
            {
                _band3RangeMax = value;
                RaisePropertyChanged("Band3RangeMax");
            }
        }

        [DisplayName("lblBand4Min")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(70)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band4RangeMin
        {
            get { return _band4RangeMin; }
            set
            {
                _band4RangeMin = value;
                RaisePropertyChanged("Band4RangeMin");
            }
        }

        [DisplayName("lblBand4Max")]
        [GroupAttribute("OrderAnalysis")]
        [OrderAttribute(80)]
        [UnitAttribute("unit_hertz", "false")]
        [VisibleAttribute("!ShowBands")]
        [ActiveAttribute("!ShowBands")]
        [RangeValidator(Min = "!BandRangeRangeMin", Max = "!BandRangeRangeMax")]
        public float Band4RangeMax
        {
            get { return _band4RangeMax; }
            set
            {
                _band4RangeMax = value;
                RaisePropertyChanged("Band4RangeMax");
            }
        }

        /// <summary>
        /// The PeakVue waveform option starts enabled.
        /// </summary>
        private bool _usePeakVueWaveform = true;
        /// <summary>
        /// Starts at default(AnalysisEnum), which is 0. That is the one value ValidAnalysis always
        /// accepts.
        /// </summary>
        private AnalysisEnum _selectedAnalysis;
        private Order _na;
        private Order _nb;
        private Order _nc;
        private Order _nd;
        private Order _ne;
        private PeakVueFilterEnum _selectedPeakVueFilter;
        private double _peakVueMeasuringRange;
    }
}
