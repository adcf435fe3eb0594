/*
 * Holds the editable voltage-to-position linearization table for one measurement channel and keeps
 * its chart axes, validation state and change flag in step with it. Each point added to the
 * collection gets a property-changed hook, and each edit recomputes the position, chart and
 * voltage ranges, re-checks the table when a voltage changes, and marks the model as changed. The
 * add and remove commands insert or drop a point, re-validate the table, renumber the lines and
 * refresh command availability, up to the point limit given to the constructor. Subclasses supply
 * the config groups that receive the check level, the apply-voltage action and the timer tick
 * handler. Report items are built from the points in line-number order.
 */
namespace GenericUIModule.Views
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows.Threading;
    using System.Linq.Expressions;
    using Prism.Mvvm;
    using Prism.Commands;
    using CommonServiceLocator;
    using CommonAdministrativeInterface.Reporting;
    using CommonDeviceInterface.Profile;
    using CommonDeviceInterfaces.Device;
    using CommonDAVFramework.Helper;
    using CommonDAVFramework.ViewModel;
    using CommonDAVFramework.Attributes;
    using CommonUIInterfaces.I18n;
    using CommonUIInterfaces.UiMessages;
    using IResourceDictionary = System.Collections.IDictionary;

    public abstract class AbstractLinearizationViewModel : BindableBase, IProfilePart
    {
        #region Constants
        public const int DefMaxEntries = 32;
        public const float DefVoltage1 = -18;
        public const float DefPosition1 = 1;
        public const float DefVoltage2 = -2;
        public const float DefPosition2 = -1;
        /// <summary>
        /// Same bounds as the RangeValidator on LinearizationPoint.PositionInMm.
        /// </summary>
        public const float MinPosition = -1000.0f;
        public const float MaxPosition = 1000.0f;
        #endregion

        #region Locals
        [Import]
        protected IMsgProvider _msgProvider;
        protected Ii18nManager _i18nManager;
        private ObservableCollection<LinearizationPoint> checkPoints;
        private ChangeDetector<AbstractLinearizationViewModel> _changeDetector;
        private ChannelEnum _measureChannel;
        private String _moduleKey;
        /// <summary>
        /// Allowed voltage band for each point; CheckLinearizationTable flags values outside it,
        /// with a tolerance of 0.00001 at each end.
        /// </summary>
        public float VoltageLimitLow = -25;
        public float VoltageLimitHigh = 25;
        #endregion Locals

        #region Attributes
        private string _resKeyLinearizationName;
        private ObservableCollection<LinearizationPoint> _points = new ObservableCollection<LinearizationPoint>();
        private double _xRangeMax = 100;
        private double _xInterval = 5;
        private double _yRangeMin = -1;
        private double _yRangeMax = 1;
        /// <summary>
        /// The constructor replaces the unit id with "unit_millimeter", and the YAxisLabel getter
        /// builds its text from YUnitId instead of this field.
        /// </summary>
        private string _yUnitId = " {} mm";
        private string _yAxisLabel = " {} mm";
        private DispatcherTimer voltageLinealTimer;
        private Boolean _hasChanges;
        protected Int32 _channelNumber;
        protected Int32 _maxNumberOfPoints;
        /// <summary>
        /// The position and voltage bounds are recomputed from the points by UpdateMinMaxRange.
        /// </summary>
        protected double _minPositionValue;
        protected double _maxPositionValue;
        protected double _minVoltageValue;
        protected double _maxVoltageValue;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private double _xRangeMin;
        private string _xUnitId;
        protected abstract IEnumerable<ProfileConfigGroup> CreateConfigGroups();
        private DelegateCommand<LinearizationPoint> _addPointCmd;
        private DelegateCommand<LinearizationPoint> _removePointCmd;
        private DelegateCommand<LinearizationPoint> _applyVoltageCmd;
        private IConfigurableDevice _editorDeviceContext;
        private Double _currentVoltageValue;
        private Boolean _voltageReadOnly = false;
        private Boolean _positionReadOnly = false;
        private AbstractConfigProfile _profile;
        public String ModuleKey
        {
            get { return _moduleKey; }
            set
            {
                _moduleKey = value;
                RaisePropertyChanged("ModuleKey");
            }
        }

        #endregion

		#region Constructor

        /// <summary>
        /// The order of steps matters. The commands exist before any point is added. Both
        /// collection handlers are attached before InitPoints, so the two default points get their
        /// property hooks and a table check. The ranges are computed from those points, and the
        /// change detector is set up last, after points, ranges and the timer are in place.
        /// </summary>
        public AbstractLinearizationViewModel(Int32 channelNumber, ChannelEnum measureChannel, Int32 maxNumberOfPoints)  
        {
            // Resource dictionary key for each localized string lookup in this class.
            ModuleKey = "SharedDictionaries_Gobal";
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            try
            {
                //If msgprovider is not imported, the messagebox will not apear
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch
            {
            }
           
            checkPoints = new ObservableCollection<LinearizationPoint>();
            _maxNumberOfPoints = maxNumberOfPoints;
            _channelNumber = channelNumber;
            _measureChannel = measureChannel;

            Init();

            // Unit ids are resolved to display names through the i18n manager for the axis label,
            // the Position summary and the report rows.
            XUnitId = "unit_volt";
            YUnitId = "unit_millimeter";

            Points.CollectionChanged += Points_CollectionChanged;
            Points.CollectionChanged += CheckResults_CollectionChanged;

            InitPoints();

            UpdateMinMaxRange();
            InitTimer();
            InitChangeDetector();
        }

        /// <summary>
        /// Virtual so a subclass can seed a different table. Because the collection handlers are
        /// already attached, each Add hooks the point and re-runs the table check.
        /// </summary>
        public virtual void InitPoints()
        {
            var point1 = new LinearizationPoint()
            {
                LineNumber = 1,
                Voltage = DefVoltage1,
                PositionInMm = DefPosition1
            };
            var point2 = new LinearizationPoint()
            {
                LineNumber = 2,
                Voltage = DefVoltage2,
                PositionInMm = DefPosition2
            };

            Points.Add(point1);
            Points.Add(point2);
        }

        /// <summary>
        /// Called once from the constructor; a second call would create another running timer,
        /// because the existing one is not stopped here.
        /// </summary>
        public void InitTimer()
        {
            voltageLinealTimer = new DispatcherTimer();
            WeakReference<AbstractLinearizationViewModel> owner = new WeakReference<AbstractLinearizationViewModel>(this);
            // The subclass tick handler polls every 500 ms. The timer holds this instance only
            // weakly, so a discarded view model is not kept alive by the dispatcher, and the first
            // tick after it is collected stops the timer.
            voltageLinealTimer.Tick += (sender, e) =>
            {
                if (owner.TryGetTarget(out AbstractLinearizationViewModel viewModel))
                {
                    viewModel.CurrentVoltageDc_Tick(sender, e);
                }
                else
                {
                    ((DispatcherTimer)sender).Stop();
                }
            };
            voltageLinealTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            voltageLinealTimer.Start();
        }

        /// <summary>
        /// Stops the timer and drops the reference; the null check makes repeated calls harmless.
        /// </summary>
        private void StopTimer()
        {
            if (voltageLinealTimer != null)
            {
                voltageLinealTimer.Stop();
                voltageLinealTimer.Tick -= CurrentVoltageDc_Tick;
                voltageLinealTimer = null;
            }
        }

        /// <summary>
        /// The detector reports through SetHasChanges, so its result lands in HasChanges and raises
        /// the same notification as a direct point edit.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractLinearizationViewModel>(this);
            _changeDetector.SetHasChanges = x => { HasChanges = x; };
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// OnPointPropertyChanged sets this to true on any point edit; the change detector also
        /// sets it through its callback.
        /// </summary>
        public virtual bool HasChanges
        {
            get { return _hasChanges; }
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Added points get OnPointPropertyChanged attached and removed ones get it detached, so a
        /// dropped point no longer updates the ranges or the change flag.
        /// </summary>
        private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                    item.PropertyChanged += OnPointPropertyChanged;
            }
            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                    item.PropertyChanged -= OnPointPropertyChanged;
            }
        }

        /// <summary>
        /// Virtual hook that runs from the constructor before any point exists; overrides should
        /// call the base so that the three commands get created.
        /// </summary>
        protected virtual void Init()
        {
            InitCommands();
        }
        #endregion

        #region Properties
        public Int32 ChannelNumber { get { return _channelNumber; } }

        /// <summary>
        /// The collection instance is fixed for the object's lifetime, so the handlers attached in
        /// the constructor stay attached to the live table.
        /// </summary>
        public ObservableCollection<LinearizationPoint> Points {  get { return _points; } }

        public double MinPositionValue
        {
            get
            { return _minPositionValue; }
            set
            {
                // Notifies only on a real change, unlike the voltage bounds, which notify on every
                // assignment.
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
            { return _maxPositionValue; }
            set
            {
                if (_maxPositionValue != value)
                {
                    _maxPositionValue = value;
                    RaisePropertyChanged("MaxPositionValue");
                }
            }
        }

        public double MinVoltageValue
        {
            get
            { return _minVoltageValue; }
            set
            {
                _minVoltageValue = value;
                RaisePropertyChanged("MinVoltageValue");
            }
        }

        public double MaxVoltageValue
        {
            get
            { return _maxVoltageValue; }
            set
            {
                _maxVoltageValue = value;
                RaisePropertyChanged("MaxVoltageValue");
            }
        }

        /// <summary>
        /// Created on first access through the subclass factory and then cached; if the factory
        /// returns null, it is called again on every access. The first table check during base
        /// construction already reads this, so CreateConfigGroups runs before the subclass
        /// constructor body.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                    _configGroups = CreateConfigGroups();
                return _configGroups;
            }
        }

        public virtual double XRangeMin
        {
            get { return _xRangeMin; }
            set
            {
                _xRangeMin = value;
                RaisePropertyChanged("XRangeMin");
            }
        }

        public virtual double XRangeMax
        {
            get { return _xRangeMax; }
            set
            {
                _xRangeMax = value;
                RaisePropertyChanged("XRangeMax");
            }
        }

        public virtual double XInterval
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

        public virtual double YRangeMin
        {
            get { return _yRangeMin; }
            set
            {
                _yRangeMin = value;
                RaisePropertyChanged("YRangeMin");
            }
        }

        public virtual double YRangeMax
        {
            get { return _yRangeMax; }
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

        /// <summary>
        /// The getter always returns " {} " followed by the localized name of YUnitId; the setter
        /// only raises the notification.
        /// </summary>
        public virtual string YAxisLabel
        {
            get { return " {} " + _i18nManager.GetUnitName(YUnitId); }
            set
            {
                _yAxisLabel = value;
                RaisePropertyChanged("YAxisLabel");
            }
        }


        #endregion

		#region Commands

        /// <summary>
        /// Each command takes the row's point as its parameter; availability is queried again after
        /// each add and remove.
        /// </summary>
        protected virtual void InitCommands()
        {
            AddPointCmd = new DelegateCommand<LinearizationPoint>(AddPoint, CanAddPoint);
            RemovePointCmd = new DelegateCommand<LinearizationPoint>(RemovePoint, CanRemovePoint);
            ApplyVoltageCmd = new DelegateCommand<LinearizationPoint>(ApplyVoltage, CanApplyVoltage);
        }

        /// <summary>
        /// Adding stays possible while the table has fewer points than the limit passed to the
        /// constructor.
        /// </summary>
        private Boolean CanAddPoint(LinearizationPoint point)
        {
            return Points.Count < _maxNumberOfPoints;
        }

        /// <summary>
        /// The new point starts at 0 V and 0 mm and goes directly below the given row. A null or
        /// unknown row gives index -1, so the new point is inserted at the top. For example,
        /// inserting between the default -18 V and -2 V rows gives 0 V, so the check flags the -2 V
        /// row below it as not ascending.
        /// </summary>
        private void AddPoint(LinearizationPoint point)
        {
            var newPoint = new LinearizationPoint();
            var index = Points.IndexOf(point);
            Points.Insert(index + 1, newPoint);
            RaisePropertyChanged("Points");
            CheckLinearizationTable();
            DoLineNumbering();
            AddPointCmd.RaiseCanExecuteChanged();
            RemovePointCmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Every point edit recomputes all ranges and sets HasChanges, and only voltage edits
        /// re-validate the table. A position edit arrives twice, first as PositionInMm and then as
        /// DisplayPosition, and only the second raises Points.
        /// </summary>
        private void OnPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateMinMaxRange();
            if (e.PropertyName == "Voltage")
            {
                CheckLinearizationTable();
                RaisePropertyChanged("Points");
            }
            else if (e.PropertyName == "DisplayPosition")
            {
                RaisePropertyChanged("Points");
            }
            HasChanges = true;
        }

        /// <summary>
        /// The private setters are used only by InitCommands; each assignment raises a notification
        /// so that bindings pick up the new command.
        /// </summary>
        public DelegateCommand<LinearizationPoint> AddPointCmd
        {
            get { return _addPointCmd; }
            private set
            {
                _addPointCmd = value;
                RaisePropertyChanged("AddPointCmd");
            }
        }

        public DelegateCommand<LinearizationPoint> RemovePointCmd
        {
            get { return _removePointCmd; }
            private set
            {
                _removePointCmd = value;
                RaisePropertyChanged("RemovePointCmd");
            }
        }

        private void RemovePoint(LinearizationPoint point)
        {
            Points.Remove(point);
            RaisePropertyChanged("Points");
            CheckLinearizationTable();
            DoLineNumbering();
            AddPointCmd.RaiseCanExecuteChanged();
            RemovePointCmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With more than two points, any row can be removed. Otherwise the first and last rows are
        /// refused, which keeps the two-point minimum, while a null parameter is allowed.
        /// </summary>
        public virtual bool CanRemovePoint(LinearizationPoint point)
        {
            if (Points.Count > 2)
            {
                return true;
            }

            if (point != null && (point.Equals(Points.FirstOrDefault()) || point.Equals(Points.LastOrDefault())))
            {
                return false;
            }

            return true;
        }

        public DelegateCommand<LinearizationPoint> ApplyVoltageCmd
        {
            get { return _applyVoltageCmd; }
            private set
            {
                _applyVoltageCmd = value;
                RaisePropertyChanged("ApplyVoltageCmd");
            }
        }

        /// <summary>
        /// Subclass action behind each row's apply-voltage command; CanApplyVoltage allows it for
        /// every point unless a subclass overrides it.
        /// </summary>
        protected abstract void ApplyVoltage(LinearizationPoint point);

        protected virtual bool CanApplyVoltage(LinearizationPoint point)
        {
            return true;
        }
        #endregion

		#region Private Methods
        /// <summary>
        /// Needs at least two points; with fewer, all ranges keep their previous values. Three
        /// passes find the extremes of PositionInMm, DisplayPosition and Voltage. The first sets
        /// the position bounds, the second is widened by MinMaxRange4Chart for the Y axis, and the
        /// third sets the voltage bounds before being widened for the X axis.
        /// </summary>
        public void UpdateMinMaxRange()
        {
            if (Points.Count < 2)
            {
                return;
            }
            double min = Points[0].PositionInMm;
            double max = Points[0].PositionInMm;
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].PositionInMm < min)
                {
                    min = Points[i].PositionInMm;
                }
                if (Points[i].PositionInMm > max)
                {
                    max = Points[i].PositionInMm;
                }
            }
            MinPositionValue = min;
            MaxPositionValue = max;

            min = Points[0].DisplayPosition;
            max = Points[0].DisplayPosition;
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].DisplayPosition < min)
                {
                    min = Points[i].DisplayPosition;
                }
                if (Points[i].DisplayPosition > max)
                {
                    max = Points[i].DisplayPosition;
                }
            }
            MinMaxRange4Chart(ref min, ref max);
            YRangeMin = min;
            YRangeMax = max;


            min = Points[0].Voltage;
            max = Points[0].Voltage;
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].Voltage < min)
                {
                    min = Points[i].Voltage;
                }
                if (Points[i].Voltage > max)
                {
                    max = Points[i].Voltage;
                }
            }

            MinVoltageValue = min;
            MaxVoltageValue = max;            

            // Worked example with the default voltages -18 and -2. The chart step is 0.5, giving
            // -19 and -1. Subtracting and adding 5 gives -24 and 4, and dividing by 5, truncating
            // toward zero and multiplying back gives -20 and 0. Because the cast truncates toward
            // zero, a negative minimum is rounded up, not down.
            MinMaxRange4Chart(ref min, ref max);
            min = min - 5;
            min /= 5;
            min = ((int)min) * 5;
            max = max + 5;
            max /= 5;
            max = ((int)max) * 5;
            XRangeMin = min;
            XRangeMax = max;
            // Tick spacing by axis span: under 25 gives 5, under 50 gives 10, under 100 gives 20,
            // and 100 or more sets 0. The example span of 20 gives 5.
            var range = max - min;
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
                        XInterval = 0;;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every add, remove, move or reset of Points, after Points_CollectionChanged
        /// because it was attached second.
        /// </summary>
        private void CheckResults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckLinearizationTable();
        }

        /// <summary>
        /// A point is marked invalid when its voltage is not strictly greater than the previous
        /// row's or lies outside VoltageLimitLow..VoltageLimitHigh. Every config group is then set
        /// to Error if any point failed and to Ok otherwise.
        /// </summary>
        public CheckResult CheckLinearizationTable()
        {
            CheckResult returnChecks = null;
            for (int i = 0; i < Points.Count - 1; i++)
            {
                Points[i].Invalid = false;
            }
            bool returnvalue = false;

            // This pass also clears Invalid on rows that pass, so it has to run before the range
            // pass; in the reverse order it would erase the range errors. The message receives the
            // zero-based indices i+1 and i.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Points[i + 1].Voltage <= Points[i].Voltage)
                {
                    string errorMessage = string.Format(PropertyHelper.GetLocalizedString("lblVoltagesInAscendingOrder", ModuleKey), i + 1, i);
                    Points[i + 1].ErrorMessage = errorMessage;
                    Points[i + 1].Invalid = true;
                    returnvalue = true;
                }
                else
                {
                    Points[i + 1].Invalid = false;
                }
            }

            // The tolerance keeps a value stored exactly at a limit, such as 25, from being
            // flagged. A point that fails both checks ends up with the range message, because that
            // message is written last.
            float min = VoltageLimitLow-0.00001f;
            float max = VoltageLimitHigh+0.00001f;

            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].Voltage < min || Points[i].Voltage > max)
                {
                    string errorMessage = string.Format(PropertyHelper.GetLocalizedString("lblRangeWarningProp", ModuleKey), VoltageLimitLow, VoltageLimitHigh, "[V]");
                    Points[i].ErrorMessage = errorMessage;
                    Points[i].Invalid = true;
                    returnvalue = true;
                }
            }

            if (ConfigGroups != null)
            {
                foreach (var group in ConfigGroups)
                {
                    group.CheckLevel = returnvalue ? CheckLevel.Error : CheckLevel.Ok;
                }
            }
            return returnChecks;
        }

        /// <summary>
        /// Numbers the rows 1, 2, 3 and so on in collection order, so after an insert or removal
        /// the line numbers match the positions again.
        /// </summary>
        public void DoLineNumbering()
        {
            int line = 1;
            foreach (var point in Points)
            {
                point.LineNumber = line;
                line++;
            }
        }

        /// <summary>
        /// Widens a min/max pair for a chart axis. The step is 2 % of the span, snapped to a value
        /// in a 1-2-5 series, and each bound is moved two steps outward from its truncated step
        /// multiple. A span under 0.00001 is treated as 1. Example: 0 and 100 give a step of 2, so
        /// the bounds become -4 and 104. Because (int) truncates toward zero, the base multiple for
        /// a negative value lies nearer zero.
        /// </summary>
        private void MinMaxRange4Chart(ref double MinRange, ref double MaxRange)
        {
            var range = Math.Abs(MaxRange - MinRange);
            if (range < 0.00001)
            {
                range = 1;
            }

            double step = range * 0.02;

            if (step > 1000)
                step = 2000;
            else if (step > 500)
                step = 1000;
            else if (step > 200)
                step = 500;
            else if (step > 100)
                step = 200;
            else if (step > 50)
                step = 100;
            else if (step > 20)
                step = 50;
            else if (step > 10)
                step = 20;
            else if (step > 5)
                step = 10;
            else if (step > 2)
                step = 5;
            else if (step > 1)
                step = 2;
            else if (step > 0.5)
                step = 1;
            else if (step > 0.2)
                step = 0.5;
            else if (step > 0.1)
                step = 0.2;
            else if (step > 0.05)
                step = 0.1;
            else if (step > 0.02)
                step = 0.05;
            else if (step > 0.01)
                step = 0.02;
            else if (step > 0)
                step = 0.01;

            // round to lower, upper full step
            MinRange = ((int)(MinRange / step) - 2) * step;
            MaxRange = ((int)(MaxRange / step) + 2) * step;
        }

        /// <summary>
        /// Subclass poll handler; the protected setter of CurrentVoltageValue lets it store a
        /// reading.
        /// </summary>
        protected abstract void CurrentVoltageDc_Tick(object sender, EventArgs e);

        #endregion Private Methods

        public IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return _editorDeviceContext;
            }
            set
            {
                _editorDeviceContext = value;
            }
        }

        /// <summary>
        /// Set only by this class or subclasses, and raises no change notification.
        /// </summary>
        public double CurrentVoltageValue
        {
            get { return _currentVoltageValue; }
            protected set
            {
                _currentVoltageValue = value;
            }
        }

        /// <summary>
        /// Display-only summary of the voltage bounds, for example "-18 ... -2 V" for the default
        /// table; assignments are discarded.
        /// </summary>
        [Important(true)]
        [DisplayName("lblVoltage")]
        public string Voltage
        {
            get
            {
                return string.Format("{0:0.##} ... {1:0.##} {2}", MinVoltageValue, MaxVoltageValue, "V");
            }
            set {}
        }

        public virtual Boolean VoltageReadOnly
        {
            get { return _voltageReadOnly; }
            set
            {
                _voltageReadOnly = value;
                RaisePropertyChanged("VoltageReadOnly");
            }
        }

        /// <summary>
        /// Shows the positions of the first and last rows in table order, not the minimum and
        /// maximum, using the getter-setters' values and the localized millimetre unit name.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPosition")]
        public string Position
        {
            get
            {
                var min = Points.FirstOrDefault().PositionGetterSetter.Value;
                var max = Points.LastOrDefault().PositionGetterSetter.Value;
                return string.Format("{0} ... {1} {2}", min, max, _i18nManager.GetUnitName("unit_millimeter"));
            }
            set { }
        }

        public virtual Boolean PositionReadOnly
        {
            get { return _positionReadOnly; }
            set
            {
                _positionReadOnly = value;
                RaisePropertyChanged("PositionReadOnly");
            }
        }

        #region IProfilePart implementing

        public virtual AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }

            set
            {
                _profile = value;
            }
        }

        public ChannelEnum MeasureChannel { get { return _measureChannel; } }

        #endregion IProfilePart implementing

        #region Report items
        /// <summary>
        /// One report row per point, in line-number order. With the default table, the first value
        /// reads "-18 &lt;volt unit&gt; / 1 &lt;position unit&gt;". Group and group key come from
        /// the first config group, and GroupOrder falls back to 300 when there is no group.
        /// </summary>
        public List<ReportItem> GetReportItems(int hierarchie)
        {
            var res = new List<ReportItem>();

            foreach (var point in Points.OrderBy(p => p.LineNumber))
            {
                String stringValue = String.Format(
                    "{0:0.###} {1} / {2:0.###} {3}",
                    point.VoltageGetterSetter.Value, 
                    _i18nManager.GetUnitName( XUnitId ), 
                    point.PositionGetterSetter.Value, 
                    point.PositionGetterSetter.Unit);
                string description = string.Format("{0} {1}", _i18nManager.GetResourceDictionary(ModuleKey)["lblLinearizationPoint"] as string, point.LineNumber);
                var item = new ReportItem()
                {
                    Description = description,
                    StringValue = stringValue,
                    Unit = string.Format( "{0} / {1}", _i18nManager.GetUnitName( XUnitId ), _i18nManager.GetUnitName( YUnitId ) ),
                    GroupKey = ConfigGroups.FirstOrDefault().DisplayName,
                    Group = ConfigGroups.FirstOrDefault().DisplayName,
                    GroupOrder = ConfigGroups.FirstOrDefault()==null? 300 : ConfigGroups.FirstOrDefault().UiOrder,
                    PropsOrder = point.LineNumber
                };
                res.Add(item);
            }

            return res;
        }
        #endregion Report items


        /// <summary>
        /// Channels 1 and 2 map to their own resource keys, and any other number gets the unknown
        /// key; the field is rewritten on each read.
        /// </summary>
        public virtual String ResKeyLinearizationName
        {
            get
            {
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
