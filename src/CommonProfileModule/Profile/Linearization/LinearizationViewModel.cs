/*
 * Holds an editable table of voltage-to-position support points for one sensor channel, reads it
 * from and writes it to the channel's measurement block in a configuration container, and serves
 * it to a chart view with axis ranges, commands and validation. Every change to the Points
 * collection wires point listeners, reruns the table check and refreshes command availability.
 * Every point property change recomputes the chart ranges and marks the model changed, and voltage
 * changes also rerun the check. The check flags points whose voltages do not rise strictly or that
 * fall outside the voltage limits, and it pushes the overall result onto the lazily created config
 * groups. A half-second dispatcher timer polls the device's DC voltage status for the channel into
 * CurrentVoltageValue, and ApplyVoltage copies that same status into a chosen point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Threading;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;

namespace CommonProfileModule.Profile.Linearization
{
    /// <summary>
    /// Implements IProfilePart for one linearization table; the Points collection is the single
    /// source for the chart, the container block, the report items and the summary strings.
    /// </summary>
    [I18NAttribute("CommonProfileModule")]
    public class LinearizationViewModel : BindableBase, IProfilePart
    {
        /// <summary>
        /// Filled by the MEF import when the model is composed, and also looked up through the
        /// service locator in the constructor; a failed lookup is swallowed, so every use below
        /// checks it for null.
        /// </summary>
        [ImportAttribute]
        private IMsgProvider _msgProvider;

        /// <summary>
        /// Resolved from the service locator without a guard, so construction throws if no i18n
        /// manager is registered; it supplies unit names and the report label.
        /// </summary>
        protected Ii18nManager _i18nManager;
        private ObservableCollection<LinearizationPoint> checkPoints;
        /// <summary>
        /// Created last in the constructor; its callback writes into HasChanges.
        /// </summary>
        private ChangeDetector<LinearizationViewModel> _changeDetector;

        /// <summary>
        /// Capacity used by the two shorter constructors; only CanAddPoint enforces it.
        /// </summary>
        public const int DefMaxEntries = 32;
        /// <summary>
        /// The two default points rise in voltage, from -18 V to -2 V, so the initial table passes
        /// the ascending check, while their positions fall from 1 to -1.
        /// </summary>
        public const float DefVoltage1 = -18.0f;
        public const float DefPosition1 = 1.0f;
        public const float DefVoltage2 = -2.0f;
        public const float DefPosition2 = -1.0f;

        /// <summary>
        /// MaxPosition is the divisor in AdjustToFeeder.
        /// </summary>
        public const float MinPosition = -1000.0f;
        public const float MaxPosition = 1000.0f;

        private ObservableCollection<LinearizationPoint> _points = new ObservableCollection<LinearizationPoint>();

        private ISensorInput _sensorInput;

        private ChannelEnum _measureChannel;

        private bool _hasChanges;

        /// <summary>
        /// Block address of this channel's measurement block, built by InitBlockAddress and used by
        /// both container methods.
        /// </summary>
        private BlockAddress _ba_MeasureDistStat;
        private int _channelNumber;
        private int _maxNumberOfPoints;
        private double _minPositionValue;
        private double _maxPositionValue;
        private double _minVoltageValue;
        private double _maxVoltageValue;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private double _xRangeMin;
        /// <summary>
        /// Axis defaults that apply only until UpdateMinMaxRange overwrites them from the points in
        /// the constructor.
        /// </summary>
        private double _xRangeMax = 100;
        private double _xInterval = 5;
        private string _xUnitId;
        private double _yRangeMin = -1;
        private double _yRangeMax = 1;
        /// <summary>
        /// Replaced by the unit key "unit_millimeter" in the constructor; YAxisLabel resolves this
        /// key to a unit name.
        /// </summary>
        private string _yUnitId = " {} mm";

        private string _yAxisLabel = " {} mm";
        /// <summary>
        /// Um Verfälschungen zu kompensieren wird U durch Eichparabeln auf d linearisiert.
        /// </summary>
        /// <param name="sensorInput">Bezugsobjekt</param>
        public LinearizationViewModel(ISensorInput sensorInput) : this(1, ChannelEnum.Channel1, sensorInput)
        {
        }


        /// <summary>
        /// Um Verfälschungen zu kompensieren wird U durch Eichparabeln auf d linearisiert.
        /// </summary>
        /// <param name="channelNumber">Messkanal des Sensors</param>
        /// <param name="measureChannel">Kanal in den die lineare Interpolierte Position reinkommt (Also Monitor oder Feeder)</param>
        /// <param name="sensorInput">Bezugsobjekt</param>
        public LinearizationViewModel(int channelNumber, ChannelEnum measureChannel, ISensorInput sensorInput) : this(channelNumber, measureChannel, sensorInput, DefMaxEntries)
        {
        }

        /// <summary>
        /// Public and mutable: AdjustToFeeder replaces them with the sensor's valid DC range, and
        /// CheckLinearizationTable reads them on every run.
        /// </summary>
        public float VoltageLimitLow = -25.0f;
        public float VoltageLimitHigh = 25.0f;

        /// <summary>
        /// Diese Methode ist am besten aus abgeleitete klassen aufzurufen, dann kann die maximale Anzahl der Stützstellen an der Leitung, und die Namen ect.
        /// bestimmt werden.
        /// </summary>
        /// <param name="channelNumber">Messkanal des Sensors</param>
        /// <param name="measureChannel">Kanal in den die lineare Interpolierte Position reinkommt (Also Monitor oder Feeder)</param>
        /// <param name="sensorInput">Bezugsobjekt</param>
        /// <param name="maxNumberOfPoints">Maximale Anzahl an Stützstellen die in den Block,Tabelle passen.</param>
        public LinearizationViewModel(int channelNumber, ChannelEnum measureChannel, ISensorInput sensorInput, int maxNumberOfPoints)
        {
            _sensorInput = sensorInput;

            _i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The message provider is optional here; an exception from the lookup leaves
            // _msgProvider as it was, either the MEF import or null.
            try
            {
                _msgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch
            {

            }

            checkPoints = new ObservableCollection<LinearizationPoint>();
            _maxNumberOfPoints = maxNumberOfPoints;

            // Commands must exist before Points.Add below, because CheckResults_CollectionChanged
            // calls RaiseCanExecuteChanged on them for every added point.
            InitCommands();
            _channelNumber = channelNumber;
            _measureChannel = measureChannel;

            // Init builds the block address from _channelNumber, so the channel must be assigned
            // first.
            Init();

            // These are unit keys, not display text; the i18n manager resolves them for the axis
            // label and the report.
            XUnitId = "unit_volt";
            YUnitId = "unit_millimeter";

            // try default values
            LinearizationPoint p1 = new LinearizationPoint()
            {
                LineNumber = 1,
                Voltage = DefVoltage1,
                PositionInMm = DefPosition1
            };

            LinearizationPoint p2 = new LinearizationPoint()
            {
                LineNumber = 2,
                Voltage = DefVoltage2,
                PositionInMm = DefPosition2
            };

            // Both handlers are attached before the defaults are added, so the two default points
            // get point listeners and an initial table check.
            Points.CollectionChanged += Points_CollectionChanged;

            Points.CollectionChanged += CheckResults_CollectionChanged;

            Points.Add(p1);
            Points.Add(p2);

            // With the default voltages -18 and -2 this yields an X axis from -20 to 0 with
            // interval 5, as traced in UpdateMinMaxRange.
            UpdateMinMaxRange();

            InitTimer();
            // Runs last, so the change detector starts from the fully initialised default table.
            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<LinearizationViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Have the proporties been changed?
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            // Private: only the change detector callback, point edits and ReadFromContainer set
            // it, and it notifies even when the value stays the same.
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Beobachte auch die einzelnen Punkte über INotify
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // ObservableCollection.Clear raises a Reset event with both NewItems and OldItems
            // null, so neither branch runs for it.
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems.Cast<INotifyPropertyChanged>())
                {
                    // Each added point is wired so that any of its property changes reaches
                    // OnPointPropertyChanged.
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
        }

        private void Init()
        {
            InitCommands();
            InitBlockAddress();
        }

        /// <summary>
        /// Replaces the table with the block's entries; the number read comes from the block's
        /// entry count, not from _maxNumberOfPoints.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // Clearing and each Add raise CollectionChanged, so the table check and the command
            // refresh run once per point while loading.
            Points.Clear();

            MeasureStatic measuredistStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);
            for (int i = 0; i < measuredistStatic.Lintable.Noftablesentries; i++)
            {
                // Voltage and position are set before Add, so these assignments raise nothing into
                // this model.
                LinearizationPoint point = new LinearizationPoint();
                point.Voltage = measuredistStatic.Lintable._LinEntry[i].Valuevoltage;
                point.PositionInMm = measuredistStatic.Lintable._LinEntry[i].Valuedisplacement;
                Points.Add(point);
            }

            // the standard for reading data is, that point won't be re numbered, because if a point is invalid in the internal data it must stay invalid for reading in the UI
            // therefore we have to do the renumbering after the reading is done.
            DoLineNumbering();

            UpdateMinMaxRange();

            // Renumbering and range updates can reach OnPointPropertyChanged and set HasChanges,
            // so the flag is cleared only after them and a freshly read table counts as unchanged.
            HasChanges = false;
        }

        /// <summary>
        /// Writes the entry count and the first Points.Count entries; entries at higher indexes in
        /// the block keep what they held, and HasChanges is not touched.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            MeasureStatic measuredistStatic = configContainer.GetBlock<MeasureStatic>(_ba_MeasureDistStat);

            measuredistStatic.Lintable.Noftablesentries = (byte)Points.Count; //cast byte to ushort

            for (int i = 0; i < Points.Count; i++)
            {
                measuredistStatic.Lintable._LinEntry[i].Valuevoltage = Points[i].Voltage;
                measuredistStatic.Lintable._LinEntry[i].Valuedisplacement = Points[i].PositionInMm;
            }
        }


        private void InitBlockAddress()
        {
            // The measurement component, the channel number narrowed to a byte and a third part of
            // 0 together identify the block.
            _ba_MeasureDistStat = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, (byte)ChannelNumber, 0);
        }

        public int ChannelNumber
        {
            get { return _channelNumber; }
        }

        /// <summary>
        /// Only a getter exists, so the collection instance and the handlers attached to it stay
        /// the same for the life of the model.
        /// </summary>
        public ObservableCollection<LinearizationPoint> Points
        {
            get { return _points; }
        }

        /// <summary>
        /// der Minimale Eintrag in der Linearisierungstabelle
        /// </summary>
        public double MinPositionValue
        {
            get
            {
                return _minPositionValue;
            }
            set
            {
                // Notifies only on an actual change, unlike the voltage minimum and maximum
                // setters, which always notify.
                if (_minPositionValue != value)
                {
                    _minPositionValue = value;
                    RaisePropertyChanged("MinPositionValue");
                }
            }
        }

        /// <summary>
        /// der Maximale Eintrag in der linearisisierungstabeöe
        /// </summary>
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
        /// der minimale Spannungswert in der Linearisisierungstabelle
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

        /// <summary>
        /// der maximale Spannungswert in der Linearisierungstabelle
        /// </summary>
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

        /// <summary>
        /// Erstellt die ConfigGroups in denen diese View angezeigt werden soll.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // A single group: its view is created with this model as DataContext, and its summary
            // places it in the input column for MeasureChannel.
            List<ProfileConfigGroup> list = new List<ProfileConfigGroup>();

            list.Add(
                new I18nProfileConfigGroup(
                    "CommonProfileModule",
                    ResKeyLinearizationName,
                    x => new LinearizationView() { DataContext = x },
                    this,
                    new DavGroupSummary(this, ".*")
                    {
                        Column = OverviewColumn.Input,
                        Channel = MeasureChannel,
                        Type = GroupType.LinearisationInput
                    },
                    GetReportItems));
            return list;
        }

        /// <summary>
        /// Liefert die ConfigGroups in denen diese View angezeigt werden soll.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            // Built once on first access; ResKeyLinearizationName is read at that moment, and
            // CheckLinearizationTable sets check levels only after this has happened.
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }

                return _configGroups;
            }
        }

        /// <summary>
        /// Der minimale Spannungswert der angezeigt werden soll
        /// </summary>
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

        /// <summary>
        /// der maximale Spannungswert der angezeigt werden soll
        /// </summary>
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

        /// <summary>
        /// Intervall der Horizontalen "Gitternetzlinien"
        /// </summary>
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

        /// <summary>
        /// Die Einheit der X-Achse
        /// </summary>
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

        /// <summary>
        /// Der min Wert in mm der angezeigt werden soll
        /// </summary>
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

        /// <summary>
        /// der Maximal wert in mm der angezeigt werden soll
        /// </summary>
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

        /// <summary>
        /// Die Einheit der Y-Achse
        /// </summary>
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
            }
        }

        public string YAxisLabel
        {
            get
            {
                // Derived from YUnitId on every read, not from _yAxisLabel.
                return " {} " + _i18nManager.GetUnitName(YUnitId);
            }
            set
            {
                _yAxisLabel = value;
                RaisePropertyChanged("YAxisLabel");
            }
        }

        #region Commands
        private void InitCommands()
        {
            // Each command receives the row's point as its parameter;
            // CheckResults_CollectionChanged refreshes their can-execute state whenever the
            // collection changes.
            AddPointCmd = new DelegateCommand<LinearizationPoint>(AddPoint, CanAddPoint);
            RemovePointCmd = new DelegateCommand<LinearizationPoint>(RemovePoint, CanRemovePoint);
            ApplyVoltageCmd = new DelegateCommand<LinearizationPoint>(ApplyVoltage, CanApplyVoltage);
        }
        private bool CanAddPoint(LinearizationPoint point)
        {
            // The parameter is ignored; with the default capacity of 32, adding is enabled up to
            // 31 points and turns off at 32.
            return Points.Count < _maxNumberOfPoints;
        }

        /// <summary>
        /// Fügt einen Neuen Punkt nach dem angegebene Punkt hinzu --> wird in die Liste geschrieben
        /// </summary>
        /// <param name="point"></param>
        private void AddPoint(LinearizationPoint point)
        {
            LinearizationPoint newpoint = new LinearizationPoint();

            // IndexOf returns -1 for a null or unknown point, in which case the new point is
            // inserted at the start of the list.
            int index = Points.IndexOf(point);

            // Insert raises CollectionChanged, which wires the new point and rechecks the table
            // before the explicit steps below.
            Points.Insert(index + 1, newpoint);

            RaisePropertyChanged("Points");

            CheckLinearizationTable();
            // Numbering runs after insertion, so the new row and every row after it get
            // consecutive numbers starting at 1.
            DoLineNumbering();
        }

        /// <summary>
        /// Es wurde ein Punkt eines Punktes in der Liste geändert --> Points Liste muss aktualisiert werden!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every point property change recomputes all chart ranges and marks the model changed,
            // whichever property it was.
            UpdateMinMaxRange();

            // Only a voltage change can break the ascending order or the voltage limits, so only
            // it reruns the check; notifications the check itself triggers arrive here under other
            // property names and do not re-enter the check.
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
        /// Um einen Punkt hunzuzufügen
        /// </summary>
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

        /// <summary>
        /// um einen Punkt zu entfernen
        /// </summary>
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
        /// Punkt in der Tabelle löschen! 
        /// </summary>
        /// <param name="point"></param>
        private void RemovePoint(LinearizationPoint point)
        {
            // Remove raises CollectionChanged, which unhooks the point and rechecks; renumbering
            // then closes the gap, so rows 1, 2, 3, 4 become 1, 2, 3 after row 2 is removed.
            Points.Remove(point);

            DoLineNumbering();
            CheckLinearizationTable();

            RaisePropertyChanged("Points");
        }

        /// <summary>
        /// mindestens zwei Einträge müssen existieren
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool CanRemovePoint(LinearizationPoint point)
        {
            // ob ausreichend viele Punkte vorhanden sind
            if (Points.Count > 2)
            {
                // kann auf jeden Fall entfernt werden!
                return true;
            }
            else
            {
                // With two or fewer points, a null parameter or a point other than the first or
                // last is allowed; with exactly two points both are first or last, so removal is
                // refused.
                if (point != null)
                {
                    // nur der erste und der letzte Punkt können nicht entfernt werden
                    if (point.Equals(Points.FirstOrDefault()) || point.Equals(Points.LastOrDefault()))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Command um die Spannung aus dem System in den Profil-Punkt zu übernehmen
        /// </summary>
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
        /// Übernimmt die DC Spannung in den Profilpunkt
        /// </summary>
        /// <param name="point"></param>
        private void ApplyVoltage(LinearizationPoint point)
        {
            try
            {
                // Only a device of this base type is read; any other device or a null
                // EditorDeviceContext makes the command do nothing and show no message.
                WendyBaseInterface.WendyBaseDevice dev = EditorDeviceContext as WendyBaseInterface.WendyBaseDevice;
                if (dev != null)
                {
                    // An offline device only shows a localized error and leaves the point
                    // unchanged.
                    if (dev.OnlineState != OnlineStateEnum.Online)
                    {
                        if (_msgProvider != null)
                        {
                            string msg = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "CommonProfileModule");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);

                        }

                        return;
                    }

                    GenericUIModule.ViewModels.StatusNodeElement statusRoot = dev.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
                    if (statusRoot != null)
                    {
                        // The status key is built from the channel number, so channel 1 reads
                        // "Helper.VoltageDC.1"; the timer polls the same key.
                        NumericStatusValueElement statusValue = statusRoot["Helper.VoltageDC." + ChannelNumber] as NumericStatusValueElement;
                        if (statusValue != null)
                        {
                            // Setting Voltage goes through OnPointPropertyChanged, which updates
                            // the ranges and rechecks the table.
                            point.Voltage = (float)statusValue.Value;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                string msg = PropertyHelper.GetLocalizedString("lblErrorReadingVoltage", "CommonProfileModule");
                                _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);
                            }

                        }
                    }

                }
            }
            catch
            {
                // Any exception during the read, including one from a null point, ends here and
                // shows the reading error if a provider exists.
                if (_msgProvider != null)
                {
                    string msg = PropertyHelper.GetLocalizedString("lblErrorReadingVoltage", "CommonProfileModule");

                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, ErrorLevelEnum.Error, 5);
                }
            }

        }

        /// <summary>
        /// gibt zurück, ob der aktuelle aus dem System gelesenen Spannungswert übernommen werden kann.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool CanApplyVoltage(LinearizationPoint point)
        {
            // Always enabled; whether a reading is available is decided inside ApplyVoltage.
            return true;
        }


        #endregion

        #region Update Min Max
        /// <summary>
        /// With fewer than two points, every range keeps its previous value.
        /// </summary>
        public void UpdateMinMaxRange()
        {
            // at least two points should be there
            if (Points.Count < 2)
                return;

            // calc range of the position
            double MinPosition = Points[0].PositionInMm;
            // These locals hide the class constants MinPosition and MaxPosition inside this
            // method.
            double MaxPosition = Points[0].PositionInMm;
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].PositionInMm < MinPosition)
                    MinPosition = Points[i].PositionInMm;
                if (Points[i].PositionInMm > MaxPosition)
                    MaxPosition = Points[i].PositionInMm;
            }
            // The raw extremes of PositionInMm feed the summary properties, while the Y axis below
            // uses DisplayPosition instead.
            MinPositionValue = MinPosition;
            MaxPositionValue = MaxPosition;

            MinPosition = Points[0].DisplayPosition;
            MaxPosition = Points[0].DisplayPosition;
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].DisplayPosition < MinPosition)
                    MinPosition = Points[i].DisplayPosition;
                if (Points[i].DisplayPosition > MaxPosition)
                    MaxPosition = Points[i].DisplayPosition;
            }
            // The Y axis is padded and snapped to a step by MinMaxRange4Chart, with no further
            // rounding.
            MinMaxRange4Chart(ref MinPosition, ref MaxPosition);
            YRangeMin = MinPosition;
            YRangeMax = MaxPosition;

            // calc range of the voltage
            double MinVoltage = Points[0].Voltage;
            double MaxVoltage = Points[0].Voltage;
            for (int i = 1; i < Points.Count; i++)
            {
                if (Points[i].Voltage < MinVoltage)
                    MinVoltage = Points[i].Voltage;
                if (Points[i].Voltage > MaxVoltage)
                    MaxVoltage = Points[i].Voltage;
            }
            // Raw voltage extremes are stored before padding, so the Voltage summary shows the
            // table's actual values.
            MinVoltageValue = MinVoltage;
            MaxVoltageValue = MaxVoltage;
            // With the default voltages -18 and -2, MinMaxRange4Chart picks step 0.5 and returns
            // -19 and -1.
            MinMaxRange4Chart(ref MinVoltage, ref MaxVoltage);
            // The minimum moves down by 5 and is cut to a multiple of 5; the int cast truncates
            // toward zero, so -19 becomes -24, then -4.8, then -4, and finally -20.
            MinVoltage -= 5;
            MinVoltage /= 5;
            MinVoltage = (int)MinVoltage * 5;
            // The maximum works the same way: -1 becomes 4, then 0.8, which truncates to 0, so the
            // X axis spans -20 to 0.
            MaxVoltage += 5;
            MaxVoltage /= 5;
            MaxVoltage = (int)MaxVoltage * 5;
            XRangeMin = MinVoltage;
            XRangeMax = MaxVoltage;
            double xrange;
            xrange = MaxVoltage - MinVoltage;
            // A span of 20 V is below 25 and gives grid interval 5; spans of 100 V or more set the
            // interval to 0.
            if (xrange < 25.0)
                XInterval = 5;
            else if (xrange < 50.0)
                XInterval = 10;
            else if (xrange < 100.0)
                XInterval = 20;
            else
                XInterval = 0;
        }
        #endregion

        #region Check
        /// <summary>
        /// Runs after every collection change, including each Add while loading, so add and remove
        /// availability always follows the current count.
        /// </summary>
        private void CheckResults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckLinearizationTable();
            AddPointCmd.RaiseCanExecuteChanged();
            RemovePointCmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns null on every path; callers see the outcome through each point's Invalid and
        /// ErrorMessage and through the config groups' CheckLevel.
        /// </summary>
        public CheckResult CheckLinearizationTable()
        {
            // Prüfungsergebnis acu false setzen!
            bool bResult = false;
            // This first pass resets every point except the last; the ordering pass below resets
            // or flags indexes 1 to the end.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                //alle Punkte erstmal als valid markieren
                Points[i].Invalid = false;

            }

            // aufsteigende Reihenfolge der Messspannungswerte
            for (int i = 0; i < Points.Count - 1; i++)
            {
                // Each point must be strictly higher than its predecessor, so equal voltages are a
                // violation; for voltages -18, -2, -5 the point at index 2 is flagged, and the
                // message receives the zero-based indexes 2 and 1.
                if (Points[i + 1].Voltage <= Points[i].Voltage)
                {
                    // Nachbesserung for TranslationSupport durch StringFormat
                    string msg = PropertyHelper.GetLocalizedString("lblVoltagesInAscendingOrder", "CommonProfileModule");
                    string errorMessage = string.Format(msg, (i + 1), i);

                    Points[i + 1].ErrorMessage = errorMessage;
                    Points[i + 1].Invalid = true;
                    bResult = true;
                }
                else
                {
                    Points[i + 1].Invalid = false;
                }
            }


            // Überprüfung ob die anzulegnden Spannungen in dem erlaubten Bereich liegen

            float voltageLimitLow = VoltageLimitLow - 0.00001f; //Berücksichtigung von Rundungsfehlern
            // For example, with the default limit 25 a stored 25.000005 passes while 25.0001 is
            // flagged. This pass only sets Invalid and never clears it, so a point that fails both
            // passes keeps the range message, because that message is written last.
            float voltageLimitHigh = VoltageLimitHigh + 0.00001f; //Berücksichtigung von Rundungsfehlern
            for (int i = 0; i < Points.Count; i++)
            {
                // alle Spannungswerte müssen zwischen low & high liegen - sonst als Invalid kennzeichnen
                if (Points[i].Voltage < voltageLimitLow || (Points[i].Voltage > voltageLimitHigh))
                {
                    string msg = PropertyHelper.GetLocalizedString("lblRangeWarningProp", "CommonProfileModule");

                    //Nachbesserung für TranslationSupport durch StringFormat
                    string errorMessage = string.Format(msg, VoltageLimitLow, VoltageLimitHigh, "[V]");

                    Points[i].ErrorMessage = errorMessage;
                    Points[i].Invalid = true;
                    bResult = true;
                }
            }

            if (_configGroups != null)
            {
                foreach (ProfileConfigGroup group in _configGroups)
                {
                    // Any flagged point makes every group report Error; if the groups do not exist
                    // yet, no level is set.
                    group.CheckLevel = bResult ? CheckLevel.Error : CheckLevel.Ok;
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Nummeriert die Punkt in der Liste neu. 
        /// </summary>
        /// <returns></returns>
        public void DoLineNumbering()
        {
            // Numbers follow list order from 1, whatever the earlier values or validity were.
            int number = 1;

            foreach (LinearizationPoint point in Points)
            {
                point.LineNumber = number;
                number++;
            }
        }

        /// <summary>
        /// Damit bei Chart X,Y Norm-Range die exakten Wert, und nicht die gerundeten angezeigt werden.
        /// </summary>
        /// <param name="MinRange"></param>
        /// <param name="MaxRange"></param>
        /// <returns></returns>
        protected void MinMaxRange4Chart(ref double MinRange, ref double MaxRange)
        {
            // Division by 0 - no range
            double delta = Math.Abs(MaxRange - MinRange);
            // A zero or near-zero span is treated as 1, so a single repeated value still gets a
            // usable step.
            if (delta < 0.00001)
                delta = 1;

            // Two percent of the span is rounded up to the next step in a 1-2-5 series from 0.01
            // to 1000, and anything above 1000 uses 2000.
            delta *= 0.02;
            if (delta > 1000)
                delta = 2000;
            else if (delta > 500)
                delta = 1000;
            else if (delta > 200)
                delta = 500;
            else if (delta > 100)
                delta = 200;
            else if (delta > 50)
                delta = 100;
            else if (delta > 20)
                delta = 50;
            else if (delta > 10)
                delta = 20;
            else if (delta > 5)
                delta = 10;
            else if (delta > 2)
                delta = 5;
            else if (delta > 1)
                delta = 2;
            else if (delta > 0.5)
                delta = 1;
            else if (delta > 0.2)
                delta = 0.5;
            else if (delta > 0.1)
                delta = 0.2;
            else if (delta > 0.05)
                delta = 0.1;
            else if (delta > 0.02)
                delta = 0.05;
            else if (delta > 0.01)
                delta = 0.02;
            else if (delta > 0)
                delta = 0.01;

            // Both ends are truncated to a multiple of the step and then pushed two steps outward;
            // for 0 to 100 the step is 2, which gives -4 and 104.
            MinRange = ((int)(MinRange / delta) - 2) * delta;
            MaxRange = ((int)(MaxRange / delta) + 2) * delta;
        }

        /// <summary>
        /// current device
        /// </summary>
        public IConfigurableDevice EditorDeviceContext
        {
            get { return _editorDeviceContext; }
            set
            {
                // Setting it raises no property change; the timer and ApplyVoltage read it afresh
                // on each use.
                _editorDeviceContext = value;
            }
        }

        /// <summary>
        /// Initialisiert den Timer für das Zyklische Auslesen des Spannungswerts
        /// </summary>
        public void InitTimer()
        {
            // The timer is not stored. It holds this view model only weakly, so a discarded view
            // model is not kept alive by the dispatcher, and the first tick after it is collected
            // stops the timer.
            DispatcherTimer timer = new DispatcherTimer();
            WeakReference<LinearizationViewModel> owner = new WeakReference<LinearizationViewModel>(this);

            timer.Tick += (sender, e) =>
            {
                if (owner.TryGetTarget(out LinearizationViewModel viewModel))
                {
                    viewModel.CurrentVoltageDc_Tick(sender, e);
                }
                else
                {
                    timer.Stop();
                }
            };
            // The interval is 500 ms, and the DispatcherTimer ticks on the dispatcher of the
            // thread that runs the constructor.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            timer.Start();
        }

        private void CurrentVoltageDc_Tick(object sender, EventArgs e)
        {
            try
            {
                WendyBaseInterface.WendyBaseDevice dev = EditorDeviceContext as WendyBaseInterface.WendyBaseDevice;
                if (dev != null)
                {
                    GenericUIModule.ViewModels.StatusNodeElement statusRoot = dev.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
                    if (statusRoot != null)
                    {
                        NumericStatusValueElement statusValue = statusRoot["Helper.VoltageDC." + ChannelNumber] as NumericStatusValueElement;
                        if (statusValue != null)
                        {
                            var newValue = (float)statusValue.Value;
                            // When CompareAlmostEqual reports the reading equal to the stored
                            // value within 0.001, the stored value is left as it is.
                            if (CommonDeviceInterface.FloatHelper.CompareAlmostEqual((float)CurrentVoltageValue, newValue, 0.001f))
                            {
                                return;
                            }
                            CurrentVoltageValue = newValue;
                        }
                    }
                }
            }
            catch
            {
                // Any failure during the read leaves NaN as the current value.
                CurrentVoltageValue = double.NaN;
            }
        }
        /// <summary>
        /// A plain auto-property that raises no change notification and starts at 0.
        /// </summary>
        public double CurrentVoltageValue { get; set; }

        /// <summary>
        /// Minimale und Maximale Spannung, die in der Tabelle vorkommt.
        /// </summary>
        [Important(true)]
        [DisplayName("lblVoltage")]
        public string Voltage
        {
            get
            {
                // Formats the stored extremes with up to two decimals, for example "-18 ... -2 V"
                // for the default table; the setter ignores its value.
                return string.Format("{0:0.##} ... {1:0.##} {2}", MinVoltageValue, MaxVoltageValue, "V");
            }
            set
            {
            }
        }

        /// <summary>
        /// Position des ersten und des letzten Punkts (umgerechnet in mm) in der Tabelle
        /// </summary>
        [Important(true)]
        [DisplayName("lblPosition")]
        public string Position
        {
            get
            {
                // Uses the first and last rows in list order, not the smallest and largest
                // positions.
                string min = Points.FirstOrDefault().PositionGetterSetter.Value;
                string max = Points.LastOrDefault().PositionGetterSetter.Value;

                return string.Format("{0} ... {1} {2}", min, max, _i18nManager.GetUnitName("unit_millimeter"));
            }
            set
            {
            }
        }

        /// <summary>
        /// Setzt den ersten und den letzten Punkt auf den gültigen DC-Spannungsbereich des Sensors,
        /// übernimmt diesen als Spannungsgrenzen und berechnet die zugehörigen Positionen.
        /// </summary>
        public void AdjustToFeeder()
        {
            // Needs a non-empty table, because First and Last throw on an empty collection.
            LinearizationPoint point1 = Points.First();
            LinearizationPoint point2 = Points.Last();

            double volt2SIFactor = _sensorInput.Volt2SIFactor;
            double validRangeMin = _sensorInput.ValidDCRangeMin;
            double validRangeMax = _sensorInput.ValidDCRangeMax;

            // Half the valid DC span times the conversion factor, divided by the constant
            // MaxPosition of 1000; a range of -10 to 10 with factor 1 gives 0.01.
            float limit = ((float)((validRangeMax - validRangeMin) * volt2SIFactor) / 2) / MaxPosition;

            // Each voltage assignment already triggers a check against the old limits, so the
            // explicit check at the end reruns it with the new limits.
            point1.Voltage = (float)validRangeMin;
            point2.Voltage = (float)validRangeMax;
            VoltageLimitLow = point1.Voltage;
            VoltageLimitHigh = point2.Voltage;
            // The first point gets the positive position and the last the negative one, matching
            // the falling positions of the default table.
            point1.PositionInMm = limit;
            point2.PositionInMm = -limit;

            CheckLinearizationTable();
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

        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        /// <summary>
        /// Liefert die Punkte der Linearisierungstabelle für den Report
        /// </summary>
        private List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> items = new List<ReportItem>();

            // Rows are ordered by LineNumber, so the report follows the numbering from the last
            // DoLineNumbering.
            foreach (LinearizationPoint point in Points.OrderBy(p => p.LineNumber))
            {
                // The value reads as voltage text with its unit name, then position text with the
                // position's own unit.
                string value = string.Format("{0} {1} / {2} {3}", point.VoltageGetterSetter.Value, _i18nManager.GetUnitName(XUnitId), point.PositionGetterSetter.Value, point.PositionGetterSetter.Unit);

                string description = string.Format("{0} {1}", _i18nManager.GetResourceDictionary("CommonProfileModule")["lblLinearizationPoint"] as string, point.LineNumber);

                // Every item is filed under the first config group's display name, and reading
                // ConfigGroups creates the groups if they do not exist yet.
                items.Add(new ReportItem
                {
                    Description = description,
                    StringValue = value,
                    Unit = string.Format("{0} / {1}", _i18nManager.GetUnitName(XUnitId), _i18nManager.GetUnitName(YUnitId)),
                    GroupKey = ConfigGroups.FirstOrDefault().DisplayName,
                    Group = ConfigGroups.FirstOrDefault().DisplayName,
                    GroupOrder = ConfigGroups.FirstOrDefault() == null ? 300 : ConfigGroups.FirstOrDefault().UiOrder,
                    PropsOrder = point.LineNumber
                });
            }
            return items;
        }

        public string ResKeyLinearizationName
        {
            get
            {
                // Recomputed on every read; channels other than 1 and 2 fall back to the unknown
                // label key.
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

        private DelegateCommand<LinearizationPoint> _addPointCmd;
        private DelegateCommand<LinearizationPoint> _removePointCmd;
        private DelegateCommand<LinearizationPoint> _applyVoltageCmd;
        private IConfigurableDevice _editorDeviceContext;
        private AbstractConfigProfile _profile;
        private string _resKeyLinearizationName;
    }
}
