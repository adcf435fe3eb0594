/*
 * Edits a sensor channel's linearization table. The table is an ordered list of voltage/position
 * points that is loaded from and written back to a device configuration block, validated, charted
 * and summarized for reports. Every constructor runs the four-argument one, which seeds two
 * default points, hooks collection and per-point change events, and starts a 500 ms timer that
 * mirrors the device's live DC voltage into a second two-point collection. Any change to a point
 * recomputes the chart ranges, and voltage edits also re-run validation, whose result sets Invalid
 * flags on the points and the check level of the lazily built config group. Commands add and
 * remove points or fill a point from the live voltage, and HasChanges tracks unsaved edits.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.ComponentModel.Composition;

using CommonDAVFramework.ViewModel;


using log4net;
using System.Linq.Expressions;
using System.Collections.Specialized;
using System.Collections;

using DravaRia;
using DravaRia.AtgCommunication;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonProfileModule.Profile.Linearization;
using CommonProfileModule.Profile;
using GenericUIModule.ViewModels;
using CommonUIInterfaces.UiMessages;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface;
using WendyProfilModule.Groups;
using WendyMonitorModule;
using CommonDAVFramework.Attributes;
using CommonAdministrativeInterface.Reporting;

namespace CommonProfileModule.ProfileZalmevan2.Linearization
{
    [I18NAttribute("CommonProfileModule")]
    public class LinearizationViewModel : BindableBase, IProfilePart
    {
        /// <summary>
        /// Despite the Import attribute, the constructor also resolves this through the service
        /// locator. A failed resolution leaves it null, so every message call below checks for null
        /// first.
        /// </summary>
        [Import]
        private CommonUIInterfaces.UiMessages.IMsgProvider _msgProvider;
        protected Ii18nManager _i18nManager;

        ObservableCollection<LinearizationPoint> checkPoints;

        /// <summary>
        /// Bounds for the range check in CheckLinearizationTable. They are public and mutable, and
        /// AdjustToFeeder overwrites them with the sensor's valid DC range.
        /// </summary>
        public float VoltageLimitLow = -25.0f;
        public float VoltageLimitHigh = 25.0f;

        // Verwalten ob Änderungen in der Profilseite vorhanden sind (nur für Info an den User)
        private ChangeDetector<LinearizationViewModel> _changeDetector;


        private Prism.Events.IEventAggregator _eventAggregator;

        /// <summary>
        /// The table itself. List order matters: validation requires voltages to rise strictly from
        /// index 0 upward, and WriteToContainer writes the entries in this order.
        /// </summary>
        private ObservableCollection<LinearizationPoint> _points = new ObservableCollection<LinearizationPoint>();

        /// <summary>
        /// Point limit used by CanAddPoint when a constructor is not given its own maximum.
        /// </summary>
        public const int DefMaxEntries = 32;
        /// <summary>
        /// The two seeded points. Their voltages of -18 then -2 rise and lie inside the default ±25
        /// V limits, so the initial table passes validation.
        /// </summary>
        public const float DefVoltage1 = -18.0f;
        public const float DefPosition1 = 1.0f;

        public const float DefVoltage2 = -2.0f;
        public const float DefPosition2 = -1.0f;

        public const float MinPosition = -1000.0f;

        /// <summary>
        /// AdjustToFeeder divides the computed half-span by this value.
        /// </summary>
        public const float MaxPosition = 1000.0f;

        private ISensorInput _sensorInput;
        private ChannelEnum _measureChannel;
        #region HasChanges

        private bool _hasChanges = false; 

        #endregion

        /// <summary>Blockadresse</summary>
        private BlockAddress _ba_MeasureDistStat;

        /// <summary>
        /// Goes into the block address, the live-voltage status key and the resource key, and is
        /// fixed after construction.
        /// </summary>
        private int _channelNumber;

        private double _minPositionValue;

        private double _maxPositionValue;

        private double _minVoltageValue;

        private double _maxVoltageValue;


        #region ConfigGoups


        private IEnumerable<ProfileConfigGroup> _configGroups;

        #endregion

        #region Chart


        /// <summary>
        /// On the chart, X is voltage and Y is position. UpdateMinMaxRange replaces these defaults
        /// during construction because two points exist by then.
        /// </summary>
        private double _xRangeMin = 0.0;
        private double _xRangeMax = 100.0;

        private double _xInterval = 5.0;

        private string _xUnitId;

        private double _yRangeMin = -1.0;
        private double _yRangeMax = 1.0;

        /// <summary>
        /// The constructor replaces this with a unit id.
        /// </summary>
        private string _yUnitId = " {} mm";

        private string _yAxisLabel = " {} mm";


        #endregion

        #region Commands

        private DelegateCommand<LinearizationPoint> _addPointCmd;

        private DelegateCommand<LinearizationPoint> _removePointCmd;

        private DelegateCommand<LinearizationPoint> _applyVoltageCmd;

        #endregion
        
        private IConfigurableDevice _editorDeviceContext;

        private AbstractConfigProfile _profile;

        private string _resKeyLinearizationName;


        /// <summary>
        /// ctor - wird für OVerview benötigt (!!)
        /// </summary>
        public LinearizationViewModel(ISensorInput sensorInput) : this (1, ChannelEnum.Channel1, sensorInput, DefMaxEntries)
        {
  
        }

        /// <summary>
        /// Uses DefMaxEntries as the point limit.
        /// </summary>
        public LinearizationViewModel(int channelNumber, ChannelEnum measureChannel, ISensorInput sensorInput) : this(channelNumber, measureChannel, sensorInput, DefMaxEntries)
        {

        }
            
        public LinearizationViewModel(int channelNumber, ChannelEnum measureChannel, ISensorInput sensorInput, int maxNumberOfPoints)
        {
            _sensorInput = sensorInput;
            this._i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            try
            {
                // A failure here is swallowed and leaves _msgProvider null, which every warning
                // path tolerates.
                this._msgProvider   = ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
#pragma warning disable CS0168 // Die Variable ist deklariert, wird aber nie verwendet.
            catch (Exception e)
#pragma warning restore CS0168 // Die Variable ist deklariert, wird aber nie verwendet.
            {
            }
            checkPoints = new ObservableCollection<LinearizationPoint>();

            // Set before any point is added because CanAddPoint compares Points.Count against it.
            _maxNumberOfPoints = maxNumberOfPoints;

            InitCommands();

            _channelNumber = channelNumber;
            _measureChannel = measureChannel;

            // Must run after _channelNumber is assigned, because the block address embeds
            // ChannelNumber and would otherwise use 0.
            Init();

            XUnitId = "unit_volt";

            YUnitId = "unit_millimeter";

            LinearizationPoint p1 = new LinearizationPoint() { LineNumber = 1, Voltage = DefVoltage1, PositionInMm = DefPosition1 };
            LinearizationPoint p2 = new LinearizationPoint() { LineNumber = 2, Voltage = DefVoltage2, PositionInMm = DefPosition2 };

            // The handlers are attached before the defaults are added, so the seeded points also
            // get property hooks and are validated on insertion.
            this.Points.CollectionChanged += Points_CollectionChanged;
            this.Points.CollectionChanged += CheckResults_CollectionChanged;

            this.Points.Add(p1);
            this.Points.Add(p2);

            // The collection handlers do not recompute the ranges, so the two defaults need this
            // explicit call.
            UpdateMinMaxRange();

            InitTimer();   

            // Runs last, after the default points and ranges are in place.
            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<LinearizationViewModel>(this);

            // The detector reports through this callback, which routes into the private HasChanges
            // setter.
            _changeDetector.SetHasChanges = (b) => HasChanges = b;

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Set true by any point property change and set false after ReadFromContainer or through
        /// the change detector's callback. The setter always raises PropertyChanged, even when the
        /// value is unchanged.
        /// </summary>
        public bool HasChanges 
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }
     
        /// <summary>
        /// Keeps the per-point PropertyChanged subscriptions in step with the collection: added
        /// points are hooked and removed ones are unhooked. Afterwards both commands re-evaluate,
        /// because their CanExecute depends on Points.Count.
        /// </summary>
        private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems.Cast<INotifyPropertyChanged>())
                {
                    item.PropertyChanged += OnPointPropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems.Cast<INotifyPropertyChanged>())
                {
                    item.PropertyChanged -= OnPointPropertyChanged;
                }
            }
            AddPointCmd.RaiseCanExecuteChanged();
            RemovePointCmd.RaiseCanExecuteChanged();
        }

        private void Init()
        {
            InitCommands();   
            InitBlockAddress();
        }

        /// <summary>
        /// Replaces the table with the first Noftablesentries entries of the channel's
        /// MeasureStaticExt block. Each Add fires the collection handlers, so every point is hooked
        /// and the table is re-validated after each addition. Loaded points carry no line numbers,
        /// so numbering and ranges are recomputed afterwards. HasChanges is cleared last so that
        /// the loaded state counts as unedited.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            Points.Clear();

            var _measureDist = configContainer.GetBlock<PelraVia.GeneratedCode.MeasureStaticExt>(_ba_MeasureDistStat);

            for (int i = 0; i < _measureDist.Lintable.Noftablesentries; i++)
            {
                LinearizationPoint newPnt = new LinearizationPoint();
                newPnt.Voltage = _measureDist.Lintable._LinEntry[i].Valuevoltage;
                newPnt.PositionInMm = _measureDist.Lintable._LinEntry[i].Valuedisplacement;
                Points.Add(newPnt);             
            }
            DoLineNumbering();
            UpdateMinMaxRange();
            
            HasChanges = false;
        }

        /// <summary>
        /// Writes Points back in list order and stores the count as a byte. Block entries beyond
        /// Points.Count are not touched here. CanAddPoint keeps the count at or below
        /// _maxNumberOfPoints.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            var _measureDist = configContainer.GetBlock<PelraVia.GeneratedCode.MeasureStaticExt>(_ba_MeasureDistStat);

            _measureDist.Lintable.Noftablesentries = (byte)Points.Count;           
            for (int i = 0; i < Points.Count; i++)
            {
                _measureDist.Lintable._LinEntry[i].Valuevoltage = Points[i].Voltage;
                _measureDist.Lintable._LinEntry[i].Valuedisplacement = Points[i].PositionInMm;
            }
        }

        private void InitBlockAddress()
        {
            // The channel number fills the second component of the address.
            _ba_MeasureDistStat = new BlockAddress(3, (byte)this.ChannelNumber, 0);
        }

        public int ChannelNumber
        { 
            get
            {
                return _channelNumber;
            }
        }

        public ObservableCollection<LinearizationPoint> Points
        {
            get
            {
                return _points;
            }
        }

        /// <summary>
        /// Set by UpdateMinMaxRange from the raw PositionInMm values. This setter raises
        /// PropertyChanged only on an actual change, unlike the voltage setters below.
        /// </summary>
        public double MinPositionValue
        { 
            get
            {
                return _minPositionValue;
            }
            set
            {
                if (_minPositionValue != value)
                {
                    _minPositionValue = value;
                    RaisePropertyChanged("MinPositionValue");
                }
            }
        }

        public double MaxPositionValue
        {
            get
            {
                return _maxPositionValue;
            }
            set
            {
                if (_maxPositionValue != value)
                {
                    _maxPositionValue = value;
                    RaisePropertyChanged("MaxPositionValue");
                }
            }
        }

        /// <summary>
        /// Holds the raw voltage extremes before chart widening; the Voltage summary string shows
        /// them.
        /// </summary>
        public double MinVoltageValue
        {
            get
            {
                return _minVoltageValue;
            }
            set
            {
                _minVoltageValue = value;
                RaisePropertyChanged("MinVoltageValue");
            }
        }

        public double MaxVoltageValue
        {
            get
            {
                return _maxVoltageValue;
            }
            set
            {
                _maxVoltageValue = value;
                RaisePropertyChanged("MaxVoltageValue");
            }
        }

        #region ConfigGroups

        /// <summary>
        /// Builds the single editor group. Its title key comes from ResKeyLinearizationName, its
        /// view receives the group context as DataContext, its summary is built over this object
        /// with the pattern ".*" and tagged with MeasureChannel, and its report items come from
        /// GetReportItems.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> groupList = new List<ProfileConfigGroup>();

            groupList.Add(
                new I18nProfileConfigGroup("CommonProfileModule",
                    ResKeyLinearizationName,
                    grpCtx => new LinearizationView() { DataContext = grpCtx },
                    this,
                    new DavGroupSummary(this, ".*")
                        { Column = OverviewColumn.Input, Channel = MeasureChannel, Type = GroupType.LinearisationInput },
                    GetReportItems
                )
            );
            return groupList;
        }

        /// <summary>
        /// Created on first read and cached. CheckLinearizationTable updates group check levels
        /// only once this getter has been read at least once.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        #endregion

        #region Chart

        /// <summary>
        /// Set by UpdateMinMaxRange to the widened voltage span, rounded to multiples of 5.
        /// </summary>
        public double XRangeMin
        {
            get { return _xRangeMin; }
            set
            {
                _xRangeMin = value;
                RaisePropertyChanged("XRangeMin");
            }
        }

        public double XRangeMax
        {
            get { return _xRangeMax; }
            set
            {
                _xRangeMax = value;
                RaisePropertyChanged("XRangeMax");
            }
        }

        /// <summary>
        /// Tick spacing is 5, 10 or 20 depending on the X span, or 0 when the span is 100 or more.
        /// </summary>
        public double XInterval
        {
            get { return _xInterval; }
            set
            {
                _xInterval = value;
                RaisePropertyChanged("XInterval");
            }
        }

        public string XUnitId
        {
            get { return _xUnitId; }
            set
            {
                _xUnitId = value;
                RaisePropertyChanged("XUnitId");
            }
        }

        public double YRangeMin
        {
            get { return _yRangeMin; }
            set
            {
                _yRangeMin = value;
                RaisePropertyChanged("YRangeMin");
            }
        }

        public double YRangeMax
        {
            get
            {
                return _yRangeMax;
            }
            set
            {
                _yRangeMax = value;
                RaisePropertyChanged("YRangeMax");
            }
        }

        public string YUnitId
        {
            get { return _yUnitId; }
            set
            {
                _yUnitId = value;
                RaisePropertyChanged("YUnitId");
            }
        }

        public string YAxisLabel
        {
            get 
            {
                // The label is built from YUnitId's unit name on each read, and the value stored
                // by the setter is not read back.
                return " {} " + _i18nManager.GetUnitName(YUnitId);
            }
            set
            {
                _yAxisLabel = value;
                RaisePropertyChanged("YAxisLabel");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Add and remove depend on Points.Count, which is why Points_CollectionChanged raises
        /// CanExecuteChanged on both after every collection change.
        /// </summary>
        private void InitCommands()
        {
            AddPointCmd = new DelegateCommand<LinearizationPoint>(AddPoint, CanAddPoint);
            
            RemovePointCmd = new DelegateCommand<LinearizationPoint>(RemovePoint, CanRemovePoint);

            ApplyVoltageCmd = new DelegateCommand<LinearizationPoint>(ApplyVoltage, CanApplyVoltage);
        }

        private bool CanAddPoint(LinearizationPoint point)
        {
            return (Points.Count < _maxNumberOfPoints);
        }

        /// <summary>
        /// Inserts a fresh point directly after the given one. If the point is not in the list,
        /// IndexOf returns -1 and the new point goes to index 0. Renumbering follows because the
        /// insert shifts every later point; the collection handler validates the new point with its
        /// initial values.
        /// </summary>
        private void AddPoint(LinearizationPoint point)
        {
            if (!CanAddPoint(point))
            {
                return;
            }
            LinearizationPoint newPnt = new LinearizationPoint();
            int currIdx = this.Points.IndexOf(point);
            this.Points.Insert(currIdx + 1, newPnt);
            DoLineNumbering();
        }
        
        /// <summary>
        /// Every point property change refreshes the ranges and marks the table as changed. Only
        /// voltage edits re-run validation, since voltages are the only values that validation
        /// checks.
        /// </summary>
        private void OnPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateMinMaxRange();        
            if (e.PropertyName == "Voltage")
            {
                CheckLinearizationTable();       
            }

            HasChanges = true;
        }
        private int _maxNumberOfPoints;

        public DelegateCommand<LinearizationPoint> AddPointCmd
        {
            get
            {
                return _addPointCmd;
            }
            private set
            {
                _addPointCmd = value;
                RaisePropertyChanged("AddPointCmd");
            }
        }

        public DelegateCommand<LinearizationPoint> RemovePointCmd
        {
            get
            {
                return _removePointCmd;
            }
            private set
            {
                _removePointCmd = value;
                RaisePropertyChanged("RemovePointCmd");
            }
        }

        /// <summary>
        /// Removes whatever it is given; CanRemovePoint decides whether the command is enabled.
        /// Renumbering keeps LineNumber equal to list position plus one.
        /// </summary>
        private void RemovePoint(LinearizationPoint point)
        {
            this.Points.Remove(point);
            DoLineNumbering();
        }

        /// <summary>
        /// With more than two points any point may go. With two or fewer, the first and last are
        /// protected, so with exactly two points nothing can be removed. A null parameter matches
        /// neither end and is allowed.
        /// </summary>
        private bool CanRemovePoint(LinearizationPoint point)
        {
            if (Points.Count > 2)
                return true;

            if (point != null)
            {
                if (point.Equals(Points.FirstOrDefault<LinearizationPoint>()) || point.Equals(Points.LastOrDefault<LinearizationPoint>()))
                    return false;
            }
            return true;           
        }

        public DelegateCommand<LinearizationPoint> ApplyVoltageCmd
        {
            get
            {
                return _applyVoltageCmd;
            }
            private set
            {
                _applyVoltageCmd = value;
                RaisePropertyChanged("ApplyVoltageCmd");
            }
        }

        /// <summary>
        /// Copies the device's live DC voltage for this channel into the point. Setting Voltage
        /// goes through OnPointPropertyChanged, so range updates, validation and HasChanges follow.
        /// Nothing happens when the context is not a WendyBaseDevice or its root is not a
        /// StatusNodeElement. An offline device, a missing status element or any exception each end
        /// in a warning via _msgProvider, when it exists.
        /// </summary>
        private void ApplyVoltage(LinearizationPoint point)
        {
            try
            {
                WendyBaseDevice currentContext = EditorDeviceContext as WendyBaseDevice;

                if (currentContext != null)
                {

                    if (currentContext.OnlineState != OnlineStateEnum.Online)
                    {
                        if (_msgProvider != null)
                        {
                            string localMessage = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "CommonProfileModule");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", localMessage, ErrorLevelEnum.Warning, 5);
                        }
                        return;
                    }

                    StatusNodeElement rootStatusCtx = currentContext.StatusRoot as StatusNodeElement;

                    if (rootStatusCtx != null)
                    {
                        // The key is channel specific, for example "Helper.VoltageDC.1" for
                        // channel 1; the timer reads the same key.
                        var voltName = "Helper.VoltageDC." + ChannelNumber.ToString();
                        var statusElement = rootStatusCtx[voltName] as NumericStatusValueElement;



                        if (statusElement != null)
                        {
                            point.Voltage = (float)statusElement.Value;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                string localMessage = PropertyHelper.GetLocalizedString("lblErrorReadingVoltage", "CommonProfileModule");
                                _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", localMessage, ErrorLevelEnum.Warning, 5);
                            }
                        }

                    }
                }
            }
            catch 
            {
                if (_msgProvider != null)
                {
                    string localMessage = PropertyHelper.GetLocalizedString("lblErrorReadingVoltage", "CommonProfileModule");
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", localMessage, ErrorLevelEnum.Warning, 5);
                }
            }     
        }

        private bool CanApplyVoltage(LinearizationPoint point)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Needs at least two points; with fewer, every range keeps its previous value. Three
        /// passes follow: raw PositionInMm extremes for the summary, DisplayPosition extremes
        /// widened by MinMaxRange4Chart for the Y axis, and Voltage extremes that are stored raw
        /// and then widened and rounded for the X axis.
        /// </summary>
        public void UpdateMinMaxRange()
        {
            if (Points.Count < 2)
            {
                return;
            }

            double minValX = Points[0].PositionInMm;
            double maxValX = Points[0].PositionInMm;
            double range;

            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].PositionInMm < minValX)
                {
                    minValX = Points[i].PositionInMm;
                }
                if (Points[i].PositionInMm > maxValX)
                {
                    maxValX = Points[i].PositionInMm;
                }
            }

            MinPositionValue = minValX;
            MaxPositionValue = maxValX;

            minValX = Points[0].DisplayPosition;
            maxValX = Points[0].DisplayPosition;

            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].DisplayPosition < minValX)
                {
                    minValX = Points[i].DisplayPosition;
                }
                if (Points[i].DisplayPosition > maxValX)
                {
                    maxValX = Points[i].DisplayPosition;
                }
            }

            MinMaxRange4Chart(ref minValX, ref maxValX);
            
            YRangeMin = minValX;
            
            YRangeMax = maxValX;
            
            minValX = Points[0].Voltage;
            maxValX = Points[0].Voltage;

            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].Voltage < minValX)
                {
                    minValX = Points[i].Voltage;
                }
                if (Points[i].Voltage > maxValX)
                {
                    maxValX = Points[i].Voltage;
                }
            }

            MinVoltageValue = minValX;
            
            MaxVoltageValue = maxValX;

            // These are widened only after the raw values have been stored, so the summary still
            // shows the table's true extremes.
            MinMaxRange4Chart(ref minValX,ref maxValX);
            
            // Worked example with the default voltages -18 and -2. MinMaxRange4Chart gives -19 and
            // -1. Then -19 - 5 = -24, divided by 5 is -4.8, and the cast truncates it toward zero
            // to -4, giving -20. Likewise -1 + 5 = 4, divided by 5 is 0.8, truncated to 0, giving
            // 0.
            minValX -= 5;
            minValX /= 5;
            minValX = ((int)minValX) * 5;

            maxValX += 5;
            maxValX /= 5;
            maxValX = ((int)maxValX) * 5;
           
            XRangeMin = minValX;
            XRangeMax = maxValX;

            // For the example above the span is 20, which is below 25, so XInterval becomes 5.
            range = maxValX - minValX;

            if (range < 25)
            {
                XInterval = 5;
            }
            else
            {
                if (range < 50)
                {
                    XInterval = 10;
                }
                else
                {
                    if (range < 100)
                    {
                        XInterval = 20;
                    }
                    else
                    {
                        XInterval = 0;
                    }
                }
            }            
        }

        /// <summary>
        /// Any add, remove or clear re-validates the whole table.
        /// </summary>
        private void CheckResults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckLinearizationTable();
        }

        /// <summary>
        /// Marks a point Invalid, with a localized ErrorMessage, when its voltage is not strictly
        /// greater than its predecessor's or lies outside VoltageLimitLow..VoltageLimitHigh. The
        /// overall result goes to each config group's CheckLevel if the groups have been built. It
        /// returns null in every case, so the outcome is read from those flags.
        /// </summary>
        public CheckResult CheckLinearizationTable()
        {
            bool error;
            float lowVoltLimit;
            float upperVoltLimit;


            // Together with the order loop, which assigns the flag of every point from index 1 on,
            // this resets each flag when the table has at least two points.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                Points[i].Invalid = false;
            }
            error = false;
            //Prüfung auf aufsteigende Reihenfolge
            for (int i = 0; i < Points.Count- 1; i++)
            {
                // Gleiche werte sollen eigentlich als Fehler gelten
                if (Points[i + 1].Voltage <= Points[i].Voltage)
                {
                    // Arguments are the 0-based indices of the offending point and its
                    // predecessor. For example, voltages -2 then -18 at indices 0 and 1 format
                    // with 1 and 0. Equal voltages fail too.
                    string localMessage = PropertyHelper.GetLocalizedString("lblVoltagesInAscendingOrder", "CommonProfileModule");
                    Points[i+1].ErrorMessage = string.Format(localMessage, i+1, i);
                    Points[i+1].Invalid = true;
                    error = true;
                }
                else
                {                              
                    Points[i + 1].Invalid = false;
                }           
            }

            // Prüfung auf gültigen Bereich
            lowVoltLimit = VoltageLimitLow - 0.00001f; // kleiner Rundungstoleranz
            // With the default limits, 25.0001 V is flagged, while a rounding overshoot smaller
            // than the tolerance still passes.
            upperVoltLimit = VoltageLimitHigh + 0.00001f; // kleiner Rundungstoleranz
            
            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].Voltage < lowVoltLimit|| Points[i].Voltage > upperVoltLimit)
                {
                    string localMessage = PropertyHelper.GetLocalizedString("lblRangeWarningProp", "CommonProfileModule");
                    Points[i].ErrorMessage = string.Format(localMessage, VoltageLimitLow, VoltageLimitHigh, "[V]");
                    Points[i].Invalid = true;
                    error = true;
                }
            }

            if (_configGroups != null)
            {
                // Any single error puts every group into CheckLevel.Error.
                foreach (ProfileConfigGroup group in _configGroups)
                {
                    group.CheckLevel = error ? CheckLevel.Error : CheckLevel.Ok;
                }                
            }

            return null;
        }

        public void DoLineNumbering()
        {
            // Assigns 1-based numbers in list order; callers run it after loads, inserts and
            // removals so numbers match positions.
            int lineNumber = 1;
            foreach (LinearizationPoint p in Points)
            {
                p.LineNumber = lineNumber;
                lineNumber++;
            }
        }

        /// <summary>
        /// Berechnet Wertebereich min / max
        /// </summary>
        protected void MinMaxRange4Chart(ref double MinRange, ref double MaxRange)
        {
            // Picks a step of about 2% of the span, rounded up to the next value in a 1-2-5
            // sequence from 0.01 to 1000, or 2000 above that. Each bound is then snapped to a
            // multiple of the step with two steps of margin. A span of nearly zero counts as 1, so
            // the step never becomes zero.
            double range = Math.Abs(MaxRange - MinRange);
            if (range < 0.00001)
            {
                range = 1;
            }

            double delta = range * 0.02;
            if (delta > 1000)
            {
                delta = 2000;
            }
            else
                if (delta > 500)
            {
                delta = 1000;
            }
            else
                if (delta > 200)
            {
                delta = 500;
            }
            else
                if (delta > 100)
            {
                delta = 200;
            }
            else
                if (delta > 50)
            {
                delta = 100;
            }
            else
                if (delta > 20)
            {
                delta = 50;
            }
            else
                if (delta > 10)
            {
                delta = 20;
            }
            else
                if (delta > 5)
            {
                delta = 10;
            }
            else
                if (delta > 2)
            {
                delta = 5;
            }
            else
                if (delta > 1)
            {
                delta = 2;
            }
            else
                if (delta > 0.5)
            {
                delta = 1;
            }
            else
                if (delta > 0.2)
            {
                delta = 0.5;
            }
            else
                if (delta > 0.1)
            {
                delta = 0.2;
            }
            else
                if (delta > 0.05)
            {
                delta = 0.1;
            }
            else
                if (delta > 0.02)
            {
                delta = 0.05;
            }
            else
                if (delta > 0.01)
            {
                delta = 0.02;
            }
            else
                if (delta > 0)
            {
                delta = 0.01;
            }
            // Example: -18 and -2 give a span of 16, a raw step of 0.32 and a step of 0.5. -18 /
            // 0.5 = -36, minus 2 is -38, giving -19; -2 / 0.5 = -4, plus 2 is -2, giving -1. The
            // int cast truncates toward zero, so the snap direction for non-multiples depends on
            // the sign.
            MinRange = ((int)(MinRange / delta) - 2) * delta;
            MaxRange = ((int)(MaxRange / delta) + 2) * delta;
        }

        /// <summary>
        /// Assigned from outside. ApplyVoltage and the timer act only when this is a
        /// WendyBaseDevice; any other value leaves both without effect.
        /// </summary>
        public IConfigurableDevice EditorDeviceContext
        {
            get { return _editorDeviceContext; }
            set
            {
                _editorDeviceContext = value;
            }
        }

        /// <summary>
        /// Polls the live voltage every 500 ms on the UI thread. The timer is not kept in a field;
        /// it holds this view model only weakly, so a discarded view model is not kept alive by the
        /// dispatcher, and the first tick after it is collected stops the timer.
        /// </summary>
        public void InitTimer()
        {
            DispatcherTimer OriginalMsgTimer = new DispatcherTimer();
            WeakReference<LinearizationViewModel> owner = new WeakReference<LinearizationViewModel>(this);
            OriginalMsgTimer.Tick += (sender, e) =>
            {
                if (owner.TryGetTarget(out LinearizationViewModel viewModel))
                {
                    viewModel.CurrentVoltageDc_Tick(sender, e);
                }
                else
                {
                    OriginalMsgTimer.Stop();
                }
            };
            OriginalMsgTimer.Interval = new TimeSpan(0, 0, 0, 0, 500); // 500 MS
            OriginalMsgTimer.Start();
        }

        /// <summary>
        /// Rebuilds VoltagePoints as two points at the live voltage, with positions -100000 and
        /// 100000, far outside MinPosition..MaxPosition. The rebuild is skipped when the pair
        /// already holds that voltage, so the collection changes only when the reading does. Any
        /// exception empties it, while a missing context, root or status element leaves it as it
        /// was. Unlike ApplyVoltage, the tick does not check the online state.
        /// </summary>
        private void CurrentVoltageDc_Tick(object sender, EventArgs e)
        {
            try
            {
                WendyBaseDevice currentContext = EditorDeviceContext as WendyBaseDevice;

                if (currentContext != null)
                {                
                    StatusNodeElement rootStatusCtx = currentContext.StatusRoot as StatusNodeElement;
                    if (rootStatusCtx != null)
                    {
                        var voltName = "Helper.VoltageDC." + ChannelNumber.ToString();
                        var statusElement = rootStatusCtx[voltName] as NumericStatusValueElement;


                        if (statusElement != null)
                        {
                            float voltage = (float)statusElement.Value;

                            // Anzahl der Werte ist 2 und der erste Voltage Wert nicht verändert, dann Aufruf ignorieren
                            if (VoltagePoints.Count() == 2 && VoltagePoints[0].Voltage == voltage)
                            {
                                return;
                            }

                            VoltagePoints.Clear();
                            LinearizationPoint p1 = new LinearizationPoint() { LineNumber = 1, Voltage = voltage, PositionInMm = -100000 };
                            LinearizationPoint p2 = new LinearizationPoint() { LineNumber = 2, Voltage = voltage, PositionInMm = 100000 };
                            VoltagePoints.Add(p1);
                            VoltagePoints.Add(p2);
                        }
                    }
                }
            }
            catch 
            {
                VoltagePoints.Clear();
            }
        }

        
        /// <summary>
        /// Kept apart from Points and has no change handlers, so live readings never affect
        /// validation, ranges or HasChanges.
        /// </summary>
        private ObservableCollection<LinearizationPoint> _voltagePoints = new ObservableCollection<LinearizationPoint>();

        public ObservableCollection<LinearizationPoint> VoltagePoints
        {
            get
            {
                return _voltagePoints;
            }
        }

        [ImportantAttribute(true)]
        [DisplayName("lblVoltage")]
        public string Voltage
        {
            // Built from the last UpdateMinMaxRange result with up to two decimals, for example
            // "-18 ... -2 V" for the defaults. The empty setter discards writes.
            get { return $"{MinVoltageValue:0.##} ... {MaxVoltageValue:0.##} V"; }
            set { }
        }

        [ImportantAttribute(true)]
        [DisplayName("lblPosition")]
        public string Position
        {
            get 
            {
                // Shows the first and last points' formatted positions, which need not be the
                // table's minimum and maximum.
                string posMin = Points.FirstOrDefault<LinearizationPoint>().PositionGetterSetter.Value;
                string posMax = Points.LastOrDefault<LinearizationPoint>().PositionGetterSetter.Value;

                return $"{posMin} ... {posMax} {_i18nManager.GetUnitName("unit_millimeter")}"; 
            }       
            set
            {

            }
        }

        /// <summary>
        /// Fits the end points to the sensor. The first point gets ValidDCRangeMin as its voltage
        /// and the last gets ValidDCRangeMax, and these also become the validation limits.
        /// Positions become ±distance, where distance is half the DC span times Volt2SIFactor,
        /// divided by MaxPosition. Inner points are untouched. The final validation is needed
        /// because the property-change validation ran before the limits were updated.
        /// </summary>
        public void AdjustToFeeder()
        {       
            LinearizationPoint PointNear = Points.First<LinearizationPoint>();// zwischenzeitlich öffnet das Context Menu und wechselt damit den Focus, daher das erste element sichern
            LinearizationPoint PointFar = Points.Last<LinearizationPoint>();
            double Volt2Mm = _sensorInput.Volt2SIFactor;

            double sensorHighValue = _sensorInput.ValidDCRangeMin;
            double sensorLowValue = _sensorInput.ValidDCRangeMax;

            // Example: a DC range of -10 to 10 with factor 1 gives (10 - (-10)) * 1 / 2 = 10, then
            // 10 / 1000 = 0.01. The first point gets 0.01 and the last gets -0.01.
            float distance = (float)((sensorLowValue - sensorHighValue) * Volt2Mm) / 2; // SensorLowValue(Negativ) - SensorHighValue(Positiv) / 2 = MittelwertMillimeter
            distance /= MaxPosition;

            PointNear.Voltage = (float)sensorHighValue;
            PointFar.Voltage = (float)sensorLowValue;

            VoltageLimitLow = PointNear.Voltage;
            VoltageLimitHigh = PointFar.Voltage;

            PointNear.PositionInMm = distance;
            PointFar.PositionInMm = -distance;

            CheckLinearizationTable();
        }

        public AbstractConfigProfile Profile
        { get { return _profile; } set { _profile = value; } }

        public CommonDeviceInterface.Profile.ChannelEnum MeasureChannel
        {
            get
            {
                return _measureChannel;
            }
        }
    
        #region Reporting
        /// <summary>
        /// Produces one report item per point in LineNumber order. Each item holds voltage and
        /// position text with units and a description made of the localized point label plus the
        /// line number. Group data comes from the first config group, and GroupOrder falls back to
        /// 300 when there is none.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> items = new List<ReportItem>();

            // aufsteigende Reihenfolge der Items
            foreach (var point in Points.OrderBy(p => p.LineNumber)) 
            {
                string value = $"{point.VoltageGetterSetter.Value} {_i18nManager.GetUnitName(XUnitId)} / {point.PositionGetterSetter.Value} {point.PositionGetterSetter.Unit}";
                string key = $"{ _i18nManager.GetResourceDictionary("CommonProfileModule")["lblLinearizationPoint"] as string} {point.LineNumber}";
                items.Add(new ReportItem()
                {
                    Description = key, StringValue = value, Unit = $"{_i18nManager.GetUnitName(XUnitId)} / {_i18nManager.GetUnitName(YUnitId)}",
                    GroupKey = ConfigGroups.FirstOrDefault<ProfileConfigGroup>().DisplayName,
                    Group = ConfigGroups.FirstOrDefault<ProfileConfigGroup>().DisplayName,
                    GroupOrder = ConfigGroups.FirstOrDefault<ProfileConfigGroup>() == null ? 300 : ConfigGroups.FirstOrDefault<ProfileConfigGroup>().UiOrder,
                    PropsOrder = point.LineNumber
                });
            }
          

            return items;
        }
        #endregion  
        
        /// <summary>
        /// Language dependent resource key for Linearization#
        /// </summary>
        public string ResKeyLinearizationName
        {
            get
            {
                // Recomputed on every read: channels 1 and 2 have their own keys, and any other
                // channel number gets the unknown key.
                switch(ChannelNumber)
                {
                    case 1:
                        _resKeyLinearizationName = "lblLinearization1";
                        break;
                    case 2:
                        _resKeyLinearizationName = "lblLinearization2";
                        break;
                    default:
                        _resKeyLinearizationName = "lblLinearizationUnknown";
                        break;
                }

                return _resKeyLinearizationName;
            }
        }
    }
}
