/*
 * Holds the editable linearization table of one measuring channel as an ordered list of
 * voltage/position points and exposes it to a view with add, remove and apply-voltage commands.
 * Points are loaded from or written to a LinTable, or reset from the sensor input by
 * AdjustToFeeder. Collection changes and point property changes go through handlers that attach to
 * new points, recompute the chart axes in UpdateMinMaxRange, rerun ValidateLinearizationTable and
 * set HasChanges. A dispatcher timer polls the device status for the live DC voltage.
 * CreateConfigGroups wraps this view model in one profile config group that also supplies report
 * items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DixonBaseInterface.Interfaces;
using GenericUIModule.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;

namespace DixonProfileModule.ProfileDixon.Linearization
{
    /// <summary>
    /// The sensor input supplies voltage ranges, units and the volt-to-position factor.
    /// EditorDeviceContext supplies live status values and is only needed by ApplyVoltage and the
    /// timer.
    /// </summary>
    [I18NAttribute("DixonProfileModule")]
    public class LinearizationViewModel : BindableBase, IProfilePart
    {
        /// <summary>
        /// The list behind Points. The constructor attaches its CollectionChanged handlers to this
        /// instance, so replacing the list would detach them.
        /// </summary>
        private ObservableCollection<LinearizationPoint> _points = new ObservableCollection<LinearizationPoint>();
        private ObservableCollection<LinearizationPoint> checkPoints;
        /// <summary>
        /// The message service is looked up on first use, so the locator is only queried when a
        /// message is actually shown.
        /// </summary>
        private Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(delegate
        {
            return ServiceLocator.Current.GetInstance<IMsgProvider>();
        });
        /// <summary>
        /// Resolved while the instance is constructed, so the service locator must already be
        /// configured at that point.
        /// </summary>
        protected Ii18nManager _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        private ChangeDetector<LinearizationViewModel> _changeDetector;

        /// <summary>
        /// Default cap on the number of points. The shorter constructors pass the same value as the
        /// literal 32.
        /// </summary>
        public const int DefMaxEntries = 32;

        /// <summary>
        /// Voltage and position of the first default point. The constructor repeats these values as
        /// literals rather than reading the constants.
        /// </summary>
        public const float DefVoltage1 = -18f;

        public const float DefPosition1 = 1f;

        public const float DefVoltage2 = -2f;

        public const float DefPosition2 = -1f;

        /// <summary>
        /// Position bounds that UpdatePositionRange uses for every sensor type other than a voltage
        /// input.
        /// </summary>
        public const float MinPosition = -1000f;

        public const float MaxPosition = 1000f;

        private ISensorInput _sensorInput;

        private ChannelEnum _measureChannel;

        private bool _hasChanges;

        /// <summary>
        /// Built from the channel number in InitBlockAddress.
        /// </summary>
        private BlockAddress _ba_MeasureDistStat;

        private int _channelNumber;

        private int _maxNumberOfPoints;

        private double _minPositionValue;

        private double _maxPositionValue;

        private double _minVoltageValue;

        private double _maxVoltageValue;

        /// <summary>
        /// The X axis starts at 0 to 100 with step 5 until UpdateMinMaxRange replaces these values.
        /// </summary>
        private double _xRangeMin;

        private double _xRangeMax = 100.0;

        private double _xInterval = 5.0;

        private string _xUnitId;

        private double _yRangeMin = -1.0;

        private double _yRangeMax = 1.0;

        /// <summary>
        /// Initial Y unit text. The constructor replaces it with the sensor's unit id.
        /// </summary>
        private string _yUnitId = " {} mm";

        private string _yAxisLabel = " {} mm";

        private string _resKeyLinearizationName;

        private CommonDeviceInterfaces.Device.IConfigurableDevice _editorDeviceContext;

        private AbstractConfigProfile _profile;

        private IEnumerable<ProfileConfigGroup> _configGroups;

        private DelegateCommand<LinearizationPoint> _addPointCmd;

        private DelegateCommand<LinearizationPoint> _removePointCmd;

        private DelegateCommand<LinearizationPoint> _applyVoltageCmd;

        /// <summary>
        /// Raised only when MinPositionValue or MaxPositionValue actually takes a different value.
        /// </summary>
        public event Action PointPositionChanged;

        /// <summary>
        /// Uses channel number 1, Channel1 and a cap of 32 points.
        /// </summary>
        public LinearizationViewModel(ISensorInput sensorInput)
            : this(1, ChannelEnum.Channel1, sensorInput, 32)
        {
        }

        public LinearizationViewModel(int channelNumber, ChannelEnum measureChannel, ISensorInput sensorInput)
            : this(channelNumber, measureChannel, sensorInput, 32)
        {
        }

        /// <summary>
        /// The main constructor. It builds the default two-point table and starts polling; the
        /// order of the steps below matters.
        /// </summary>
        public LinearizationViewModel(int channelNumber, ChannelEnum measureChannel, ISensorInput sensorInput, int maxNumberOfPoints)
        {
            _sensorInput = sensorInput;
            // A change of DcMin or DcMax on the sensor rebuilds the position bounds of every
            // point. The subscription is never removed.
            _sensorInput.PropertyChanged += SensorInput_PropertyChanged;
            checkPoints = new ObservableCollection<LinearizationPoint>();
            _maxNumberOfPoints = maxNumberOfPoints;
            InitCommands();
            _channelNumber = channelNumber;
            _measureChannel = measureChannel;
            Init();
            XUnitId = "unit_volt";
            YUnitId = _sensorInput.UnitId;
            LinearizationPoint firstPoint = new LinearizationPoint
            {
                LineNumber = 1,
                Voltage = -18f,
                PositionInMm = 1f
            };
            LinearizationPoint secondPoint = new LinearizationPoint
            {
                LineNumber = 2,
                Voltage = -2f,
                PositionInMm = -1f
            };
            // Both handlers are attached before the default points are added. This way each
            // default point gets OnPointPropertyChanged and the table is validated as the points
            // arrive.
            Points.CollectionChanged += Points_CollectionChanged;
            Points.CollectionChanged += CheckResults_CollectionChanged;
            Points.Add(firstPoint);
            Points.Add(secondPoint);
            // Computes the initial axis ranges from the default points, -18 to -2 V and positions
            // 1 to -1.
            UpdateMinMaxRange();
            InitTimer();
            // The change detector is created last, so its originals are the finished default table
            // and not an intermediate state.
            InitChangeDetector();
        }

        /// <summary>
        /// Only DcMin and DcMax matter here; any other sensor property change is ignored.
        /// </summary>
        private void SensorInput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            if (propertyName == "DcMin" || propertyName == "DcMax")
            {
                UpdatePositionRange();
            }
        }

        /// <summary>
        /// Writes the same position bounds onto every point. For a voltage input the bounds are
        /// 1.25 times half the measuring range on each side. Example: a DC range of -18 to -2 V
        /// with factor 0.25 in millimeters gives a range of 4, a half range of 2 and bounds of -2.5
        /// to 2.5. Other sensor types keep the fixed ±1000.
        /// </summary>
        private void UpdatePositionRange()
        {
            float positionMin = -1000f;
            float positionMax = 1000f;
            if (_sensorInput.SelectedSensorType == typeof(VoltageInputComponent))
            {
                float halfRange = (float)GetMeasuringRange() / 2f;
                positionMin = (0f - halfRange) * 1.25f;
                positionMax = halfRange * 1.25f;
            }
            foreach (LinearizationPoint item in Points)
            {
                item.PositionMin = positionMin;
                item.PositionMax = positionMax;
            }
        }

        private void InitChangeDetector()
        {
            // The detector reports through SetHasChanges. SetOriginals is called only after the
            // callback is wired up.
            _changeDetector = new ChangeDetector<LinearizationViewModel>(this);
            _changeDetector.SetHasChanges = delegate (bool x)
            {
                HasChanges = x;
            };
            _changeDetector.SetOriginals();
        }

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
        /// Hooks OnPointPropertyChanged onto added points and unhooks it from removed ones. This
        /// keeps every point in the list reporting its edits. The axes are then recomputed for any
        /// change.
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
            UpdateMinMaxRange();
        }

        #region Init

        /// <summary>
        /// Builds the commands and the block address, which depends on the channel number.
        /// </summary>
        private void Init()
        {
            InitCommands();
            InitBlockAddress();
        }

        /// <summary>
        /// Replaces all points with the first Noftablesentries entries of the table. Voltage bounds
        /// come from the tolerance-widened range, not the plain DC range.
        /// </summary>
        public void ReadFromLintable(LinTable lintable)
        {
            Points.Clear();
            double allowedVoltageMin = GetAllowedVoltageMin();
            double allowedVoltageMax = GetAllowedVoltageMax();
            for (int i = 0; i < lintable.Noftablesentries; i++)
            {
                LinearizationPoint linearizationPoint = new LinearizationPoint();
                linearizationPoint.Voltage = lintable._LinEntry[i].Valuevoltage;
                linearizationPoint.PositionInMm = lintable._LinEntry[i].Valuedisplacement;
                linearizationPoint.PositionUnit = _sensorInput.UnitId;
                linearizationPoint.VoltageMin = allowedVoltageMin;
                linearizationPoint.VoltageMax = allowedVoltageMax;
                Points.Add(linearizationPoint);
            }
            // Bounds, line numbers and axes are refreshed only after every entry is in the list.
            UpdatePositionRange();
            DoLineNumbering();
            UpdateMinMaxRange();
            // Loading raises point property changes that set HasChanges to true. It is reset here
            // so a freshly read table counts as unchanged.
            HasChanges = false;
        }

        /// <summary>
        /// Writes the entry count and then the voltage/position pairs in list order. The count
        /// passes through a byte cast, so only its low 8 bits survive; the default cap of 32 stays
        /// well below that.
        /// </summary>
        public void WriteToLintable(LinTable lintable)
        {
            lintable.Noftablesentries = (ushort)(byte)Points.Count;
            for (int i = 0; i < Points.Count; i++)
            {
                lintable._LinEntry[i].Valuevoltage = Points[i].Voltage;
                lintable._LinEntry[i].Valuedisplacement = Points[i].PositionInMm;
            }
        }

        private void InitBlockAddress()
        {
            // The channel number is cast to a byte for the address.
            _ba_MeasureDistStat = new BlockAddress(3, (byte)ChannelNumber, 0);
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

        public double MinPositionValue
        {
            get
            {
                return _minPositionValue;
            }
            set
            {
                // The equality check keeps PointPositionChanged from firing when a recompute
                // yields the same value.
                if (_minPositionValue != value)
                {
                    _minPositionValue = value;
                    RaisePropertyChanged("MinPositionValue");
                    PointPositionChanged?.Invoke();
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
                    PointPositionChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Holds the raw smallest point voltage, before any chart widening. The Voltage summary
        /// text uses it.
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
        #endregion Init

        #region ConfigGroups

        /// <summary>
        /// Builds a single config group. Its view is a LinearizationView bound to this instance,
        /// its title comes from ResKeyLinearizationName, and its report items come from
        /// GetReportItems.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();
            string moduleName = "DixonProfileModule";
            string resourceKey = ResKeyLinearizationName;
            Func<object, FrameworkElement> viewFactory = (object x) => new LinearizationView
            {
                DataContext = x
            };
            LinearizationViewModel viewModel = this;
            DavGroupSummary davGroupSummary = new DavGroupSummary(this, ".*");
            davGroupSummary.Column = OverviewColumn.Processing;
            davGroupSummary.Channel = MeasureChannel;
            davGroupSummary.Type = GroupType.LinearisationInput;
            list.Add(new I18nProfileConfigGroup(moduleName, resourceKey, viewFactory, viewModel, davGroupSummary, GetReportItems, null));
            return list;
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Created once and cached. OnPointPropertyChanged only pushes check levels after
                // this getter has run.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        #endregion

        public double XRangeMin
        {
            get
            {
                return _xRangeMin;
            }
            set
            {
                _xRangeMin = value;
                RaisePropertyChanged("XRangeMin");
            }
        }

        public double XRangeMax
        {
            get
            {
                return _xRangeMax;
            }
            set
            {
                _xRangeMax = value;
                RaisePropertyChanged("XRangeMax");
            }
        }

        public double XInterval
        {
            get
            {
                return _xInterval;
            }
            set
            {
                _xInterval = value;
                RaisePropertyChanged("XInterval");
            }
        }

        public string XUnitId
        {
            get
            {
                return _xUnitId;
            }
            set
            {
                _xUnitId = value;
                RaisePropertyChanged("XUnitId");
            }
        }

        public double YRangeMin
        {
            get
            {
                return _yRangeMin;
            }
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
            get
            {
                return _yUnitId;
            }
            set
            {
                _yUnitId = value;
                RaisePropertyChanged("YUnitId");
                RaisePropertyChanged("YAxisLabel");
            }
        }

        /// <summary>
        /// The getter always builds the label from YUnitId. For this reason the YUnitId setter also
        /// raises YAxisLabel.
        /// </summary>
        public string YAxisLabel
        {
            get
            {
                return " {} " + _i18nManager.GetUnitName(YUnitId);
            }
            set
            {
                _yAxisLabel = value;
                RaisePropertyChanged("YAxisLabel");
            }
        }

        /// <summary>
        /// Each command takes the point of the row it is invoked on as its parameter.
        /// </summary>
        private void InitCommands()
        {
            AddPointCmd = new DelegateCommand<LinearizationPoint>(AddPoint, CanAddPoint);
            RemovePointCmd = new DelegateCommand<LinearizationPoint>(RemovePoint, CanRemovePoint);
            ApplyVoltageCmd = new DelegateCommand<LinearizationPoint>(ApplyVoltage, CanApplyVoltage);
        }

        /// <summary>
        /// Adding is allowed only while the list holds fewer points than the cap given to the
        /// constructor.
        /// </summary>
        private bool CanAddPoint(LinearizationPoint point)
        {
            return Points.Count < _maxNumberOfPoints;
        }

        /// <summary>
        /// Inserts a blank point directly after the given one. The new point's voltage bounds come
        /// from the plain valid DC range. It is then validated and renumbered, and both commands
        /// are told to re-evaluate against the new count.
        /// </summary>
        private void AddPoint(LinearizationPoint point)
        {
            LinearizationPoint linearizationPoint = new LinearizationPoint();
            // If the point is null or not in the list, IndexOf returns -1 and the new point goes
            // in at index 0.
            int index = Points.IndexOf(point);
            linearizationPoint.VoltageMin = _sensorInput.ValidDCRangeMin;
            linearizationPoint.VoltageMax = _sensorInput.ValidDCRangeMax;
            linearizationPoint.PositionUnit = _sensorInput.UnitId;
            Points.Insert(index + 1, linearizationPoint);
            RaisePropertyChanged("Points");
            UpdatePositionRange();
            ValidateLinearizationTable();
            DoLineNumbering();
            AddPointCmd.RaiseCanExecuteChanged();
            RemovePointCmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Every property change on a point recomputes the axes and marks the table as changed. A
        /// change of Voltage also rechecks the ascending order.
        /// </summary>
        private void OnPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateMinMaxRange();
            if (e.PropertyName == "Voltage")
            {
                ValidateLinearizationTable();
                RaisePropertyChanged("Points");
            }
            else if (e.PropertyName == "DisplayPosition")
            {
                RaisePropertyChanged("Points");
            }
            else if (e.PropertyName == "CheckResultsAvailable" && _configGroups != null)
            {
                // The group shows Error if at least one point has check results, and Ok otherwise.
                CheckLevel checkLevel = (Points.Any((LinearizationPoint x) => x.CheckResultsAvailable) ? CheckLevel.Error : CheckLevel.Ok);
                foreach (ProfileConfigGroup configGroup in _configGroups)
                {
                    configGroup.CheckLevel = checkLevel;
                }
            }
            HasChanges = true;
        }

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
        /// Removes the point, revalidates the remaining order, renumbers the lines and refreshes
        /// both command states.
        /// </summary>
        private void RemovePoint(LinearizationPoint point)
        {
            Points.Remove(point);
            ValidateLinearizationTable();
            RaisePropertyChanged("Points");
            DoLineNumbering();
            AddPointCmd.RaiseCanExecuteChanged();
            RemovePointCmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With more than two points, any point may be removed. With two or fewer, the first and
        /// last points are refused, while a null parameter or any other point is allowed.
        /// </summary>
        private bool CanRemovePoint(LinearizationPoint point)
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
        /// Copies the device's current DC voltage for this channel into the given point. This works
        /// only when the editor context is a WendyBaseDevice; otherwise nothing happens. An offline
        /// device, a missing status value or an exception each show an error message instead.
        /// </summary>
        private void ApplyVoltage(LinearizationPoint point)
        {
            try
            {
                if (EditorDeviceContext is WendyBaseInterface.WendyBaseDevice wendyBaseDevice)
                {
                    if (wendyBaseDevice.OnlineState != CommonDeviceInterface.Device.OnlineStateEnum.Online)
                    {
                        if (_msgProvider.Value != null)
                        {
                            string localizedString = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "DixonProfileModule");
                            _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", localizedString, ErrorLevelEnum.Error, 5.0);
                        }
                    }
                    else if (wendyBaseDevice.StatusRoot is StatusNodeElement statusNodeElement)
                    {
                        // The status entry is looked up by the key "Helper.VoltageDC." followed by
                        // the channel number, for example "Helper.VoltageDC.2".
                        if (statusNodeElement["Helper.VoltageDC." + ChannelNumber] is NumericStatusValueElement numericStatusValueElement)
                        {
                            point.Voltage = (float)numericStatusValueElement.Value;
                        }
                        else if (_msgProvider.Value != null)
                        {
                            string localizedString2 = PropertyHelper.GetLocalizedString("lblErrorReadingVoltage", "DixonProfileModule");
                            _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", localizedString2, ErrorLevelEnum.Error, 5.0);
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the status lookup or the point update ends here and is
                // reported as a read error.
                if (_msgProvider != null)
                {
                    string localizedString3 = PropertyHelper.GetLocalizedString("lblErrorReadingVoltage", "DixonProfileModule");
                    _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", localizedString3, ErrorLevelEnum.Error, 5.0);
                }
            }
        }

        /// <summary>
        /// Always enabled; the device and online checks happen inside ApplyVoltage.
        /// </summary>
        private bool CanApplyVoltage(LinearizationPoint point)
        {
            return true;
        }

        /// <summary>
        /// Derives three ranges from the points. The raw position min/max become MinPositionValue
        /// and MaxPositionValue. The DisplayPosition min/max, widened for the chart, become the Y
        /// axis. The voltage min/max give MinVoltageValue and MaxVoltageValue and, widened and
        /// snapped to multiples of 5, the X axis.
        /// </summary>
        public void UpdateMinMaxRange()
        {
            // With fewer than two points, every range keeps its previous value.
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
            for (int j = 1; j < Points.Count; j++)
            {
                if (Points[j].DisplayPosition < min)
                {
                    min = Points[j].DisplayPosition;
                }
                if (Points[j].DisplayPosition > max)
                {
                    max = Points[j].DisplayPosition;
                }
            }
            // Widens the display range to step multiples plus two steps of margin on each side
            // before it becomes the Y axis.
            MinMaxRange4Chart(ref min, ref max);
            YRangeMin = min;
            YRangeMax = max;
            min = Points[0].Voltage;
            max = Points[0].Voltage;
            for (int k = 1; k < Points.Count; k++)
            {
                if (Points[k].Voltage < min)
                {
                    min = Points[k].Voltage;
                }
                if (Points[k].Voltage > max)
                {
                    max = Points[k].Voltage;
                }
            }
            // The voltage values are stored before widening, so the summary shows the real table
            // limits.
            MinVoltageValue = min;
            MaxVoltageValue = max;
            MinMaxRange4Chart(ref min, ref max);
            // The widened range is pushed out by 5 and truncated to a multiple of 5. Truncation
            // goes toward zero. Example: voltages -18 and -2 widen to -19 and -1. The minimum
            // becomes -24, then -4.8, then -4, giving -20. The maximum becomes 4, then 0.8, then
            // 0. The X axis therefore runs from -20 to 0.
            min -= 5.0;
            min /= 5.0;
            min = (int)min * 5;
            max += 5.0;
            max /= 5.0;
            max = (int)max * 5;
            XRangeMin = min;
            XRangeMax = max;
            // A span below 25 gets steps of 5, below 50 steps of 10 and below 100 steps of 20. A
            // span of 100 or more sets the interval to 0. The example span of 20 gets steps of 5.
            double span = max - min;
            if (span < 25.0)
            {
                XInterval = 5.0;
            }
            else if (span < 50.0)
            {
                XInterval = 10.0;
            }
            else if (span < 100.0)
            {
                XInterval = 20.0;
            }
            else
            {
                XInterval = 0.0;
            }
        }

        /// <summary>
        /// Revalidates after every add, remove or reset of points, including the two default points
        /// in the constructor.
        /// </summary>
        private void CheckResults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ValidateLinearizationTable();
        }

        /// <summary>
        /// First runs each point's own Validate. Then every adjacent pair is compared, and a pair
        /// whose second voltage is not strictly greater than the first gets one shared error result
        /// added to both points. Example: -18, -2, -2 flags the pair at the second and third
        /// points; equal voltages also count as an error.
        /// </summary>
        public void ValidateLinearizationTable()
        {
            foreach (LinearizationPoint point in Points)
            {
                point.Validate();
            }
            for (int i = 0; i < Points.Count - 1; i++)
            {
                LinearizationPoint currentPoint = Points[i];
                LinearizationPoint nextPoint = Points[i + 1];
                // Both voltage properties go into the result, so the view can mark both cells.
                if (nextPoint.Voltage <= currentPoint.Voltage)
                {
                    string localizedString = string.Format(PropertyHelper.GetLocalizedString("lblVoltagesInAscendingOrder", "DixonProfileModule"));
                    CheckResult checkResult = new CheckResult
                    {
                        Message = localizedString,
                        Level = CheckLevel.Error
                    };
                    checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => currentPoint.Voltage));
                    checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => nextPoint.Voltage));
                    currentPoint.CheckResults.Add(checkResult);
                    nextPoint.CheckResults.Add(checkResult);
                }
            }
        }

        /// <summary>
        /// Renumbers the points 1, 2, 3 and so on in list order. It is called after every insert,
        /// removal and load, so LineNumber always matches the position in the list.
        /// </summary>
        public void DoLineNumbering()
        {
            int lineNumber = 1;
            foreach (LinearizationPoint point in Points)
            {
                point.LineNumber = lineNumber;
                lineNumber++;
            }
        }

        /// <summary>
        /// Widens a range for chart display. The step is 2% of the span, raised to the next value
        /// on a 1-2-5 ladder between 0.01 and 2000. Both ends are truncated toward zero to a
        /// multiple of the step, then moved out by two steps. Example: -18 to -2 has a span of 16
        /// and a raw step of 0.32, which becomes 0.5. This gives -36 → -38 → -19 and -4 → -2 → -1.
        /// </summary>
        protected void MinMaxRange4Chart(ref double MinRange, ref double MaxRange)
        {
            double span = Math.Abs(MaxRange - MinRange);
            // A span of zero, or nearly zero, is treated as 1. This way equal values still produce
            // a visible range of a few steps.
            if (span < 1E-05)
            {
                span = 1.0;
            }
            // The span is at least 1E-05 here, so the raw step is always positive and every input
            // lands on one of the ladder values.
            double step = span * 0.02;
            if (step > 1000.0)
            {
                step = 2000.0;
            }
            else if (step > 500.0)
            {
                step = 1000.0;
            }
            else if (step > 200.0)
            {
                step = 500.0;
            }
            else if (step > 100.0)
            {
                step = 200.0;
            }
            else if (step > 50.0)
            {
                step = 100.0;
            }
            else if (step > 20.0)
            {
                step = 50.0;
            }
            else if (step > 10.0)
            {
                step = 20.0;
            }
            else if (step > 5.0)
            {
                step = 10.0;
            }
            else if (step > 2.0)
            {
                step = 5.0;
            }
            else if (step > 1.0)
            {
                step = 2.0;
            }
            else if (step > 0.5)
            {
                step = 1.0;
            }
            else if (step > 0.2)
            {
                step = 0.5;
            }
            else if (step > 0.1)
            {
                step = 0.2;
            }
            else if (step > 0.05)
            {
                step = 0.1;
            }
            else if (step > 0.02)
            {
                step = 0.05;
            }
            else if (step > 0.01)
            {
                step = 0.02;
            }
            else if (step > 0.0)
            {
                step = 0.01;
            }
            // The int cast truncates toward zero, which rounds negative ends up and positive ends
            // down before the two-step margin is applied.
            MinRange = ((int)(MinRange / step) - 2) * step;
            MaxRange = ((int)(MaxRange / step) + 2) * step;
        }

        public CommonDeviceInterfaces.Device.IConfigurableDevice EditorDeviceContext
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
        /// Called once from the constructor, so each view model runs its own timer.
        /// </summary>
        public void InitTimer()
        {
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            // The tick handler reaches this instance through a weak reference; the timer itself is
            // kept only by its closure and the dispatcher.
            WeakReference<LinearizationViewModel> owner = new WeakReference<LinearizationViewModel>(this);
            dispatcherTimer.Tick += (sender, e) =>
            {
                if (owner.TryGetTarget(out LinearizationViewModel viewModel))
                {
                    viewModel.CurrentVoltageDc_Tick(sender, e);
                }
                else
                {
                    dispatcherTimer.Stop();
                }
            };
            // Polls the live DC voltage every 500 ms. The value is only replaced when it moves by
            // more than 0.001 V. Any exception while reading it yields NaN. The timer holds this
            // view model only weakly, so a discarded view model is not kept alive by the
            // dispatcher, and the first tick after it is collected stops the timer.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            dispatcherTimer.Start();
        }

        /// <summary>
        /// Reads the same status entry as ApplyVoltage. If the context is not a WendyBaseDevice, or
        /// the node or value is missing, the stored value is left unchanged.
        /// </summary>
        private void CurrentVoltageDc_Tick(object sender, EventArgs e)
        {
            try
            {
                if (EditorDeviceContext is WendyBaseInterface.WendyBaseDevice wendyBaseDevice && 
                    wendyBaseDevice.StatusRoot is StatusNodeElement statusNodeElement && 
                    statusNodeElement["Helper.VoltageDC." + ChannelNumber] is NumericStatusValueElement numericStatusValueElement)
                {
                    float voltage = (float)numericStatusValueElement.Value;
                    // CurrentVoltageValue starts at 0, so a first reading within 0.001 V of zero
                    // does not replace it.
                    if (FloatHelper.CompareAlmostEqual((float)CurrentVoltageValue, voltage, 0.001f))
                    {
                        return;
                    }
                    CurrentVoltageValue = voltage;
                }
            }
            catch
            {
                CurrentVoltageValue = double.NaN;
            }
        }

        public double CurrentVoltageValue { get; set; }

        /// <summary>
        /// Summary text built from the raw voltage range. Example: -18 and -2 give "-18 ... -2 V".
        /// The empty setter leaves the text fully derived.
        /// </summary>
        [ImportantAttribute(true)]
        [DisplayName("lblVoltage")]
        public string Voltage
        {
            get
            {
                return string.Format("{0:0.##} ... {1:0.##} {2}", MinVoltageValue, MaxVoltageValue, "V");
            }                      
            set
            {
            }
        }

        /// <summary>
        /// Shows the formatted positions of the first and last points, followed by the millimeter
        /// unit name.
        /// </summary>
        [ImportantAttribute(true)]
        [DisplayName("lblPosition")]
        public string Position
        {
            get
            {
                string firstPosition = Points.FirstOrDefault().PositionGetterSetter.Value;
                string lastPosition = Points.LastOrDefault().PositionGetterSetter.Value;
                return $"{firstPosition} ... {lastPosition} {_i18nManager.GetUnitName("unit_millimeter")}";
            }
            set
            {
            }
        }

        /// <summary>
        /// Measuring range = (ValidDCRangeMax - ValidDCRangeMin) × Volt2SIFactor. For the
        /// micrometer unit this is divided by 1000. Example: a range of 16 V with a factor of 500
        /// in micrometers gives 8000 / 1000 = 8.
        /// </summary>
        private double GetMeasuringRange()
        {
            double volt2SIFactor = _sensorInput.Volt2SIFactor;
            double validDCRangeMin = _sensorInput.ValidDCRangeMin;
            double validDCRangeMax = _sensorInput.ValidDCRangeMax;
            double measuringRange = (validDCRangeMax - validDCRangeMin) * volt2SIFactor;
            // Any unit other than these two keeps the unscaled product computed above.
            switch (_sensorInput.UnitId)
            {
                case "unit_micrometer":
                    measuringRange = (validDCRangeMax - validDCRangeMin) * volt2SIFactor / 1000.0;
                    break;
                case "unit_millimeter":
                    measuringRange = (validDCRangeMax - validDCRangeMin) * volt2SIFactor;
                    break;
            }
            return measuringRange;
        }

        /// <summary>
        /// Resets the table to the sensor input. The unit is copied to the axis and to every point.
        /// The first and last voltages become the valid DC range ends, and all points get the
        /// tolerance-widened voltage bounds. The first and last positions become plus and minus
        /// half the measuring range. Points in between keep their values.
        /// </summary>
        public void AdjustToFeeder()
        {
            YUnitId = _sensorInput.UnitId;
            foreach (LinearizationPoint point in Points)
            {
                point.PositionUnit = _sensorInput.UnitId;
            }
            // First() and Last() require a non-empty list; with a single point, both names refer
            // to the same point.
            LinearizationPoint firstPoint = Points.First();
            LinearizationPoint lastPoint = Points.Last();
            firstPoint.Voltage = (float)_sensorInput.ValidDCRangeMin;
            lastPoint.Voltage = (float)_sensorInput.ValidDCRangeMax;
            double allowedVoltageMin = GetAllowedVoltageMin();
            double allowedVoltageMax = GetAllowedVoltageMax();
            foreach (LinearizationPoint point in Points)
            {
                point.VoltageMin = allowedVoltageMin;
                point.VoltageMax = allowedVoltageMax;
            }
            // Example: a measuring range of 4 puts the first point at 2 and the last at -2, so
            // position falls as voltage rises.
            float halfRange = (float)GetMeasuringRange() / 2f;
            firstPoint.PositionInMm = halfRange;
            lastPoint.PositionInMm = 0f - halfRange;
            ValidateLinearizationTable();
        }

        /// <summary>
        /// When the sensor input has linearization tolerances and they are not switched off, the
        /// tolerance is subtracted, the result floored to 0.1 V and clamped to the absolute
        /// minimum. Example: -18 with tolerance 0.35 becomes -18.35, then -18.4. Otherwise the
        /// plain ValidDCRangeMin is used.
        /// </summary>
        private double GetAllowedVoltageMin()
        {
            if (_sensorInput is ISensorInputLinVoltageTolerance { UseLinVoltageTolerances: not false } sensorInputLinVoltageTolerance)
            {
                return Math.Max(Math.Floor((_sensorInput.ValidDCRangeMin - sensorInputLinVoltageTolerance.ValidVoltageLinTolerance) * 10.0) / 10.0, sensorInputLinVoltageTolerance.AbsoluteMinVoltageRange);
            }
            return _sensorInput.ValidDCRangeMin;
        }

        /// <summary>
        /// This mirrors the minimum: the tolerance is added, the result rounded up to 0.1 V and
        /// clamped to the absolute maximum. Example: -2 with tolerance 0.35 becomes -1.65, then
        /// -1.6.
        /// </summary>
        private double GetAllowedVoltageMax()
        {
            if (_sensorInput is ISensorInputLinVoltageTolerance { UseLinVoltageTolerances: not false } sensorInputLinVoltageTolerance)
            {
                return Math.Min(Math.Ceiling((_sensorInput.ValidDCRangeMax + sensorInputLinVoltageTolerance.ValidVoltageLinTolerance) * 10.0) / 10.0, sensorInputLinVoltageTolerance.AbsoluteMaxVoltageRange);
            }
            return _sensorInput.ValidDCRangeMax;
        }

        public AbstractConfigProfile Profile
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

        /// <summary>
        /// Builds one report line per point, ordered by line number. Each line shows "voltage unit
        /// / position unit" and sorts within the group by line number. The group comes from the
        /// first config group; 300 is the order used when there is no group.
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> list = new List<ReportItem>();
            foreach (LinearizationPoint item in from p in Points
                                                orderby p.LineNumber
                                                select p)
            {
                string stringValue = $"{item.VoltageGetterSetter.Value} {_i18nManager.GetUnitName(XUnitId)} / {item.PositionGetterSetter.Value} {item.PositionGetterSetter.Unit}";
                string description = $"{_i18nManager.GetResourceDictionary("DixonProfileModule")["lblLinearizationPoint"] as string} {item.LineNumber}";
                list.Add(new ReportItem
                {
                    Description = description,
                    StringValue = stringValue,
                    Unit = string.Format("{0} / {1}", _i18nManager.GetUnitName(XUnitId), _i18nManager.GetUnitName(YUnitId)),
                    GroupKey = ConfigGroups.FirstOrDefault().DisplayName,
                    Group = ConfigGroups.FirstOrDefault().DisplayName,
                    GroupOrder = ((ConfigGroups.FirstOrDefault() == null) ? 300 : ConfigGroups.FirstOrDefault().UiOrder),
                    PropsOrder = item.LineNumber
                });
            }
            return list;
        }

        /// <summary>
        /// Channels 1 and 2 get their own resource key; any other channel number gets the unknown
        /// key. The key is recomputed on every read.
        /// </summary>
        public string ResKeyLinearizationName
        {
            get
            {
                switch (ChannelNumber)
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
