/*
 * Holds the editable settings of one numbered digital output: the measured value that drives it,
 * the switching function that evaluates it, two limits, a hysteresis and a circuit mode, plus a
 * companion COK object. The constructor builds the candidate data sources from the feeder
 * measurements, narrows the function list to those matching the selected source's type, applies
 * defaults and then records them as the unchanged baseline. Changing the selected source
 * recomputes value ranges, unit and available functions, and feeder property notifications keep
 * these in step. WriteToContainer stores the selection in the status metadata and output block of
 * a config container; ReadFromContainer restores it, throws ProfileConstandException on mismatches
 * unless ProfileHelper.checkInactive() returns true, and resets the change baseline.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using GalveTo.Profile;

namespace LanviVia.Profile
{
    /// <summary>
    /// Bindable view model for one digital output channel; every setter raises PropertyChanged so
    /// bound views and the change detector see edits, and several setters also raise dependent
    /// properties such as tooltips and MaxHysteresis.
    /// </summary>
    public class DigitalOutDataObject : BindableBase
    {


        #region fields

        // config paths
		protected const string SELECTED_DATA_SCR_PATH_NEW = "Config.TempProc.DO{0}.DScr.C";
		/// <summary>
		/// Like the data-source path above, a format string filled with ChannelNo, so channel 2
		/// gives "Config.TempProc.DO2.Fct.C"; both keys are written by WriteToContainer and read
		/// back by ReadFromContainer.
		/// </summary>
		protected const string SELECTED_FCT_PATH_NEW = "Config.TempProc.DO{0}.Fct.C";

        /// <summary>
        /// Resolved in a field initializer, which runs before the constructor body, so the Header
        /// and OutputType lookups can use it.
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

		// config container stuff
        protected IScalarMeasurement[] feederMeasurement;
        /// <summary>
        /// Block of this channel's digital output, indexed by ChannelNo; the other two addresses
        /// use index 1.
        /// </summary>
        private BlockAddress _ba_digital_out;
        private BlockAddress _ba_basisInfo;
        private BlockAddress _ba_systemState;

        #region fields UI properties
        /// <summary>
        /// Created last in the constructor, so it is null while the constructor's own defaults are
        /// being set.
        /// </summary>
        protected ChangeDetector<DigitalOutDataObject> _changeDetector;
        private bool _hasChanges;

        // data source
        private Tuple<IScalarMeasurement, AbstractScalarSource> _selectedDataSource;

        // function
        protected List<AbstractFunction> _stdFunctions = new List<AbstractFunction>();
        private AbstractFunction _selectedFunction;

        // validation event
        private bool _checkResultsAvailable;

        // numerics
        private string _header;

        /// <summary>
        /// Limit value bound to the tree view both directly and through LimitANum.
        /// </summary>
        private double _InnerLimitA;
        private AbstractNumericValueGetterSetter _LimitANum;

        private double _InnerLimitB;
        private AbstractNumericValueGetterSetter _LimitBNum;

        private double _InnerHysteresis;
        private AbstractNumericValueGetterSetter _HysteresisNum;

        /// <summary>
        /// Selected entry of AvailableCircuitMode; WriteToContainer and ReadFromContainer read its
        /// EnumEntry, so it must be non-null there.
        /// </summary>
        private CircuitModeI18NWrapper _selectedcircuitMode;
        private DigitalOutCOKObject _cokObject;
        private bool _cOK_OutSelected;

        private double _minRangeA;
        private double _maxRangeA;
        private double _minRangeB;
        private double _maxRangeB;
        private string _scalarSourceUnit;
        /// <summary>
        /// Output number; used in the block address, the metadata paths, the header text and as
        /// SrcInfo of the selected function.
        /// </summary>
        public byte ChannelNo { get; private set; }

        // ResultBlock
        public BlockAddress ResultBlock { get; protected set; }
		
        // DataSource
        private readonly ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> _availableDataSources =
            new ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>>();

        // Function
        private ObservableCollection<AbstractFunction> _availableFunctions = new ObservableCollection<AbstractFunction>();

        // CircuitMode
        private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();
        #endregion

        #endregion

        #region ctors

        /// <summary>
        /// Logger named after the declaring type, resolved through reflection once per class.
        /// </summary>
        private static readonly ILog Log =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The order of the steps matters: the numeric getter-setters must exist before
        /// SetDefaultValues writes through them, the data sources before the COK object that
        /// receives them, the COK object before InitStdFunctions passes it to a function, and the
        /// change detector last so the defaults become its baseline.
        /// </summary>
        public DigitalOutDataObject(byte _channelNo, IScalarMeasurement[] feeder)
        {
            ChannelNo = _channelNo;

            feederMeasurement = feeder;

            // An empty feeder array would leave no data source to select, so construction fails
            // with ArgumentException after logging.
            if (feederMeasurement.Length < 1)
            {
                Log.Error("There should be at least one feeder!");
                throw new ArgumentException("There should be at least one feeder!");
            }

            foreach (var item in feederMeasurement)
            {
                // Weak subscription with an empty property name, so item_PropertyChanged receives
                // every property change of each feeder.
                PropertyChangedEventManager.AddHandler(item, item_PropertyChanged, "");
            }

            // UI
            Header = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblDout_X"] as string, ChannelNo);

            // Block addresses only depend on ChannelNo and are needed later by WriteToContainer
            // and ReadFromContainer.
            InitBlockAddrs();
            InitNumericValueGetterSetter();

            SetDefaultValues();
          
            InitDataSources();
            // The COK object takes the already filled AvailableDataSources collection, so it is
            // created after InitDataSources; its HasChanges notifications are forwarded by
            // COKObject_PropertyChanged.
            if (COKObject == null)
            {
                COKObject = new DigitalOutCOKObject(ChannelNo, AvailableDataSources);
                COK_OutSelected = false;
                PropertyChangedEventManager.AddHandler(COKObject, COKObject_PropertyChanged, "");
            }

            InitStdFunctions();
            UpdateAvailableFunctions();

            // Selecting the default source here runs the SelectedDataSource setter, which fills
            // AvailableFunctions from the now complete _stdFunctions list.
            SetProfileDefaults();
            
            InitChangeDetector();
        }

        /// <summary>
        /// Picks the source belonging to this channel's own input subchannel, matched by ChannelNo;
        /// without one the output defaults to the off source and the function with FuncId 0.
        /// </summary>
        private void SetProfileDefaults()
        {
            if ((from t in AvailableDataSources where t.Item1 is TempProcInputSubCh && ((TempProcInputSubCh) t.Item1).ChannelNo == ChannelNo select t).FirstOrDefault() == null)
            {
                // FirstOrDefault leaves the source null if no ScalarMeasurementOff entry exists;
                // CheckSelectedSource would then report it.
                SelectedDataSource = AvailableDataSources.Where(t => t.Item1 is ScalarMeasurementOff).FirstOrDefault();

                SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);

            }
            else
            {
                // Only the source is set here; its setter chooses the function through
                // UpdateAvailableFunctions.
                SelectedDataSource =(from t in AvailableDataSources where t.Item1 is TempProcInputSubCh && ((TempProcInputSubCh)t.Item1).ChannelNo == ChannelNo select t).FirstOrDefault();
            }
        }

        /// <summary>
        /// Re-raises the COK object's HasChanges so views bound to this object's HasChanges, which
        /// includes the COK state, refresh too.
        /// </summary>
        private void COKObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasChanges"))
            {
                RaisePropertyChanged("HasChanges"); 
            }
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DigitalOutDataObject>(this);
            // The detector reports the combined change state through this callback, which updates
            // the private flag and raises HasChanges.
            _changeDetector.SetHasChanges = x => { HasChanges = x; };

            // Each registered property is compared against the value captured by SetOriginals; COK
            // settings are tracked separately through COKObject.HasChanges.
            _changeDetector.Add(x => x.SelectedDataSource);
            _changeDetector.Add(x => x.SelectedFunction);
            _changeDetector.Add(x => x.InnerLimitA);
            _changeDetector.Add(x => x.InnerLimitB);
            _changeDetector.Add(x => x.InnerHysteresis);
            _changeDetector.Add(x => x.SelectedCircuitMode);

            // Captures the current defaults as the baseline; ReadFromContainer calls this again
            // after loading so freshly loaded values count as unchanged.
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            // True if either this object's tracked properties or the COK object report changes.
            get { return _hasChanges  || COKObject.HasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Keeps the source list and the limit ranges in step with feeder measurements that change
        /// after construction.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // update if the sources are affected
            if (e.PropertyName.Equals("ScalarSources"))
            {
                // Rebuilding keeps the current selection only if an equal pair still exists;
                // otherwise the selection becomes null.
                InitDataSources();
            }

            if (SelectedDataSource != null)
            {
                // Only changes on the measurement of the selected pair affect ranges and unit; the
                // cast assumes that measurement is a TempProcInputSubCh.
                if (((IScalarMeasurement)sender).Equals(SelectedDataSource.Item1))
                {
                    if (e.PropertyName.Equals("StartProcessValue"))
                    {
                        // A new process start value becomes the lower bound of both limits;
                        // InnerLimitA and InnerLimitB are re-raised so their range validation is
                        // re-evaluated.
                        MinRangeA = ((TempProcInputSubCh) sender).StartProcessValue;
                        MinRangeB = ((TempProcInputSubCh)sender).StartProcessValue;
                        RaisePropertyChanged("InnerLimitA");
                        RaisePropertyChanged("InnerLimitB");
                    }
                    if (e.PropertyName.Equals("EndProcessValue"))
                    {
                        MaxRangeA = ((TempProcInputSubCh)sender).EndProcessValue;
                        MaxRangeB = ((TempProcInputSubCh)sender).EndProcessValue;
                        RaisePropertyChanged("InnerLimitA");
                        RaisePropertyChanged("InnerLimitB");
                    }
                    if (e.PropertyName.Equals("ProcessUnit"))
                    {
                        // Changing the unit re-raises the limits so their displayed unit and range
                        // validation update.
                        ScalarSourceUnit = ((TempProcInputSubCh)sender).ProcessUnit.UnitKey;
                        RaisePropertyChanged("InnerLimitA");
                        RaisePropertyChanged("InnerLimitB");
                    }
                }
            }
        }

        /// <summary>
        /// The standard functions with all adjustments except the limit settings
        /// </summary>
        void InitStdFunctions()
        {
            // Clearing first makes the list hold exactly one instance of each function type.
            _stdFunctions.Clear();
            
            _stdFunctions.Add(new Functions.FunctionOff());
            
            _stdFunctions.Add(new Functions.FunctionGreaterThan());
            _stdFunctions.Add(new Functions.FunctionGreaterThanLatch());

            _stdFunctions.Add(new Functions.FunctionLessThan());
            _stdFunctions.Add(new Functions.FunctionLessThanLatch());

            _stdFunctions.Add(new Functions.FunctionWindow());
            _stdFunctions.Add(new Functions.FunctionWindowLatch());

            _stdFunctions.Add(new Functions.FunctionWorkNormal());
            _stdFunctions.Add(new Functions.FunctionWorkInverse());

            // The COK function receives the COK object, so it must exist before this call.
            _stdFunctions.Add(new Functions.FunctionCOKWorkNormal(COKObject));
        }

        /// <summary>
        /// Rebuilds AvailableFunctions from _stdFunctions according to the type of the selected
        /// scalar source, then keeps or replaces SelectedFunction; with no selected source nothing
        /// changes.
        /// </summary>
        private void UpdateAvailableFunctions()
        {
            if (SelectedDataSource != null)
            {
                // Captured before Clear because the rebuilt list is checked for this same instance
                // afterwards.
                var oldFkt = SelectedFunction;

                // the available functions are altered but since the selected function is a ref, it would be changed as well
                // therefore, need a temp stadlone copy of the selected function
                AvailableFunctions.Clear();
                if (SelectedDataSource.Item2 is OffScalarSource)
                {
                    // An off source only offers the function with FuncId 0.
                    AvailableFunctions.Add(_stdFunctions.FirstOrDefault(f => f.FuncId == 0));
                }
                else
                {
                    // The type checks are independent ifs, so a source matching several types
                    // collects the functions of each.
                    if (SelectedDataSource.Item2 is NumericScalarSource)
                    {
                        foreach (var item in _stdFunctions.Where(x => x is AbstractNumericFunction))
                        {
                            AvailableFunctions.Add(item);  
                        }
                    }
                    if (SelectedDataSource.Item2 is BinaryScalarSource)
                    {
                        foreach (var item in _stdFunctions.Where(x => x is AbstractBinaryFunction))
                        {
                            AvailableFunctions.Add(item);
                        }
                    }
                    // A COK source only offers FunctionCOKWorkNormal, the instance built with this
                    // object's COK object.
                    if (SelectedDataSource.Item2 is COKScalarSource)
                    {
                        foreach (var item in _stdFunctions.Where(x => x is Functions.FunctionCOKWorkNormal))
                        {
                            AvailableFunctions.Add(item);
                        }
                    }
                }

                if (oldFkt != null)
                {
                    // The previous function survives only if its instance is in the new list;
                    // otherwise the first function other than FuncId 0 is taken.
                    if (!AvailableFunctions.Contains(oldFkt))
                    {
                        SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId != 0);
                    }
                    else
                    {
                        SelectedFunction = oldFkt;
                    }
                }
                else
                {
                    SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId != 0);
                }

                // If the list has only the off function, for example for an off source, the
                // non-zero lookup returns null and the off function is selected.
                if (SelectedFunction == null)   //In case of no subchannel available.
                {
                    SelectedFunction = AvailableFunctions.FirstOrDefault(f => f.FuncId == 0);
                }
            }
        }

         private void UpdateCOKVisibility()
         {
             if (SelectedDataSource != null)
             {
                // Shows the COK settings only when the selected measurement is a
                // ChannelOKScalarMeasurement; a null source leaves the flag as it was.
                COK_OutSelected = SelectedDataSource.Item1 is ChannelOKScalarMeasurement;
             }
         }

        /// <summary>
        /// Flattens every feeder's ScalarSources into (measurement, source) pairs, for example two
        /// feeders with three and two sources give five entries.
        /// </summary>
        private void InitDataSources()
        {
            // Tuple equality compares both items, so the old selection is recognised in the
            // rebuilt list although the tuples are new objects.
            var oldSelection = SelectedDataSource;

            AvailableDataSources.Clear();
            foreach (var item in feederMeasurement.SelectMany(x => x.ScalarSources.Select(y => Tuple.Create(x, y))))
            {
                AvailableDataSources.Add(item);
            }
            
            // Assigning the selection, even to the same pair, reruns the setter and recomputes
            // ranges, unit and functions.
            if (oldSelection != null && AvailableDataSources.Contains(oldSelection))
            {
                SelectedDataSource = oldSelection;
            }
            else
            {
                SelectedDataSource = null;
            }
        }

        private void SetDefaultValues()
        {
            // Defaults are written as text through the getter-setters bound to InnerLimitA,
            // InnerLimitB and InnerHysteresis.
            LimitANum.Value = "250";
            LimitBNum.Value = "350";
            HysteresisNum.Value = "5";

            // CLOSED is added first, and FirstOrDefault below selects it.
            AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.CLOSED, "LanviVia"));
            AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.OPEN, "LanviVia"));
            // The first mode, CLOSED, is the default.
            SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault();
        }

        private void InitBlockAddrs()
        {
            _ba_systemState = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
            _ba_basisInfo = new BlockAddress(BlockAddress.COMPONENT_METADATA, 1, (short)0);
            // Only the digital output block depends on the channel; the system state and metadata
            // blocks are shared at index 1.
            _ba_digital_out = new BlockAddress(BlockAddress.COMPONENT_DIGITAL_OUTPUT, ChannelNo, (short)0x00);
        }

        private void InitNumericValueGetterSetter()
        {
            // Each getter-setter is bound to one double property by expression, so edits through
            // it land in that property.
            var eListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            LimitANum = eListCreator.CreateSingleNumericValueGetterSetter<DigitalOutDataObject>(this, x => x.InnerLimitA);
            LimitBNum = eListCreator.CreateSingleNumericValueGetterSetter<DigitalOutDataObject>(this, x => x.InnerLimitB);
            HysteresisNum = eListCreator.CreateSingleNumericValueGetterSetter<DigitalOutDataObject>(this, x => x.InnerHysteresis);
        }

        #endregion

        #region DataSource

        public ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> AvailableDataSources
        {
            get { return _availableDataSources; }
        }

        /// <summary>
        /// The Group, Description and DisplayName attributes place this property in the
        /// "DigitalOut" group of the tree view.
        /// </summary>
        [Group("DigitalOut")]
        [Description("lblDataSource")]
        [DisplayName("lblDataSource")]
        public Tuple<IScalarMeasurement, AbstractScalarSource> SelectedDataSource
        {
            get
            {
                return _selectedDataSource;
            }
            set
            {
                // The field is set first because GetMinRange, GetMaxRange and GetScalarSourceUnit
                // read the new pair.
                _selectedDataSource = value;
                MinRangeA = GetMinRange(_selectedDataSource);
                MaxRangeA = GetMaxRange(_selectedDataSource);
                MinRangeB = GetMinRange(_selectedDataSource);
                MaxRangeB = GetMaxRange(_selectedDataSource);
                ScalarSourceUnit = GetScalarSourceUnit(_selectedDataSource);
                RaisePropertyChanged("SelectedDataSource");
                // Functions are filtered after the ranges are updated, then COK visibility is set
                // from the new measurement.
                UpdateAvailableFunctions();
                UpdateCOKVisibility();
            }
        }
        #endregion

        #region Function
        public ObservableCollection<AbstractFunction> AvailableFunctions
        {
            get { return _availableFunctions; }
            private set
            {
                _availableFunctions = value;
                RaisePropertyChanged("AvailableFunctions");
            }
        }

        /// <summary>
        /// The Selection attribute offers AvailableFunctions in the tree view, showing each entry's
        /// DisplayName.
        /// </summary>
        [Group("DigitalOut")]
        [Selection("AvailableFunctions", "DisplayName")]
        public AbstractFunction SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                _selectedFunction = value;
                RaisePropertyChanged("SelectedFunction");
                if (_selectedFunction != null)
                {
                    // The shared function instance is stamped with this channel, for example "3"
                    // for channel 3.
                    _selectedFunction.SrcInfo = ChannelNo.ToString();
                }
                
            }
        }

        #endregion

        #region validation

        /// <summary>
        /// Collects the range problem from CheckRanges and the numeric checks of only those values
        /// the selected function uses.
        /// </summary>
        public ObservableCollection<CheckResult> Validate()
        {
            var results = new ObservableCollection<CheckResult>();

            // check range
            var result = CheckRanges();
            if (result != null) results.Add(result);

            if (SelectedFunction != null && SelectedFunction.LimitA_Active) LimitANum.Validate(results);
            if (SelectedFunction != null && SelectedFunction.LimitB_Active) LimitBNum.Validate(results);
            if (SelectedFunction != null && SelectedFunction.Hysteresis_Active) HysteresisNum.Validate(results);

            // Raises CheckResultAvailable so the view can show whether any problem was found.
            CheckResultAvailable = results.Count > 0;
            return results;
        }

        public bool CheckResultAvailable
        {
            get { return _checkResultsAvailable; }
            set
            {
                _checkResultsAvailable = value;
                RaisePropertyChanged("CheckResultAvailable");
            }
        }
        #endregion

        #region heading

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged("Header");
            }
        }
        #endregion

        #region LimitA
        /// <summary>
        /// Bounds are read by name from MinRangeA and MaxRangeA, and the input is only active when
        /// the selected function uses limit A.
        /// </summary>
        [RangeValidator(Min = "!MinRangeA", Max = "!MaxRangeA")]
        [Unit("!ScalarSourceUnit", "false")]
        [Description("!TooltipLimitA")]
        [DisplayName("lblLimitA")]
        [Active("!LimitAActive")]
        public double InnerLimitA
        {
            get { return _InnerLimitA; }
            set
            {
                _InnerLimitA = value;
                RaisePropertyChanged("InnerLimitA");
                // TooltipHyst is raised because its maximum depends on the limits for window and
                // threshold functions.
                RaisePropertyChanged("TooltipHyst");
            }
        }

        /// <summary>
        /// For enum settings in the dav treeview.
        /// </summary>
        public AbstractNumericValueGetterSetter LimitANum
        {
            get { return _LimitANum; }
            set
            {
                _LimitANum = value;
            }
        }


        public string TooltipLimitA
        {
            // For example MinRangeA 0, MaxRangeA 1000 and a unit name of °C give "0 - 1000 °C".
            get { return string.Format("{0} - {1} {2}", MinRangeA, MaxRangeA, UnitDescription); }
        }
        #endregion

        #region LimitB
        [RangeValidator(Min = "!MinRangeB", Max = "!MaxRangeB")]
        [Unit("!ScalarSourceUnit", "false")]
        [Description("!TooltipLimitB")]
        [DisplayName("lblLimitB")]
        [Active("!LimitBActive")]
        public double InnerLimitB
        {
            get { return _InnerLimitB; }
            set
            {
                _InnerLimitB = value;
                RaisePropertyChanged("InnerLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }
        /// <summary>
        /// For enum settings in the dav treeview.
        /// </summary>
        public AbstractNumericValueGetterSetter LimitBNum
        {
            get { return _LimitBNum; }
            set
            {
                _LimitBNum = value;
            }
        }

        public string TooltipLimitB
        {
            get { return string.Format("{0} - {1} {2}", MinRangeB, MaxRangeB, UnitDescription); }
        }
        #endregion

        #region Hysteresis
        /// <summary>
        /// The hysteresis range runs from 0 up to MaxHysteresis, which depends on the selected
        /// function and the limits.
        /// </summary>
        [RangeValidator(Min = "0", Max = "!MaxHysteresis")]
        [Unit("!ScalarSourceUnit", "true")]
        [Description("!TooltipHyst")]
        [DisplayName("lblHysteresis")]
        [Active("!HysteresisActive")]
        public double InnerHysteresis
        {
            get { return _InnerHysteresis; }
            set
            {
                _InnerHysteresis = value;
                RaisePropertyChanged("InnerHysteresis");
            }
        }

        /// <summary>
        /// For enum settings in the dav treeview.
        /// </summary>
        public AbstractNumericValueGetterSetter HysteresisNum
        {
            get { return _HysteresisNum; }
            set
            {
                _HysteresisNum = value;
            }
        }

        public string TooltipHyst
        {
            // The lower bound is always 0, matching the RangeValidator above.
            get { return string.Format("{0} - {1} {2}", 0, MaxHysteresis, UnitDescription); }
        }
        #endregion

        #region BOOL available data sources


        /// <summary>
        /// Virtual so derived outputs can report a different type label; this one returns the
        /// localized "lblHardware" text.
        /// </summary>
        public virtual string OutputType
        {
            get { return i18nManager.GetResourceDictionary("LanviVia")["lblHardware"] as string; }
        }
        #endregion

        #region CircuitMode

        [Group("DigitalOut")]
        [Selection("AvailableCircuitMode", "EnumDisplayName")]
        public virtual CircuitModeI18NWrapper SelectedCircuitMode
        {
            get
            {
                return _selectedcircuitMode;
            }
            set
            {
                _selectedcircuitMode = value;
                RaisePropertyChanged("SelectedCircuitMode");
            }
        }

        /// <summary>
        /// Virtual so derived outputs can hide the circuit mode selector; here it is always
        /// visible.
        /// </summary>
        public virtual Visibility CircuitModeVisible
        {
            get { return Visibility.Visible; }
        }

        public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitMode
        {
            get { return _availableCircuitMode; }
            private set
            {
                _availableCircuitMode = value;
                RaisePropertyChanged("AvailableCircuitMode");
            }
        }


        #endregion

        #region COK-Out
        public DigitalOutCOKObject COKObject
        {
            get
            {
                return _cokObject;
            }
            set
            {
                _cokObject = value;
                RaisePropertyChanged("COKObject");
            }
        }

        public bool COK_OutSelected
        {
            get { return _cOK_OutSelected; }
            set
            {
                _cOK_OutSelected = value;
                RaisePropertyChanged("COK_OutSelected");
            }
        }

        #endregion

        #region Additional parameters for the tree view
        public string Group
        {
            // Returned as a pattern anchored at both ends, so only the exact group "DigitalOut"
            // matches.
            get { return "^DigitalOut$"; }
        }
        #endregion

        #region Range

        /// <summary>
        /// Lower bound of limit A; its setter also refreshes MaxHysteresis and the tooltips that
        /// show it.
        /// </summary>
        public double MinRangeA
        {
            get
            {
                return _minRangeA;
            }
            private set
            {
                _minRangeA = value;
                RaisePropertyChanged("MinRangeA");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitA");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        public double MaxRangeA
        {
            get
            {
                return _maxRangeA;
            }
            private set
            {
                _maxRangeA = value;
                RaisePropertyChanged("MaxRangeA");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitA");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        public double MinRangeB
        {
            get
            {
                return _minRangeB;
            }
            private set
            {
                _minRangeB = value;
                RaisePropertyChanged("MinRangeB");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        public double MaxRangeB
        {
            get
            {
                return _maxRangeB;
            }
            private set
            {
                _maxRangeB = value;
                RaisePropertyChanged("MaxRangeB");
                RaisePropertyChanged("MaxHysteresis");
                RaisePropertyChanged("TooltipLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        /// <summary>
        /// Returns 0 for a null pair, because the is test fails on null, and for measurements that
        /// are not TempProcInputSubCh.
        /// </summary>
        double GetMinRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t is Tuple<IScalarMeasurement, AbstractScalarSource> && t.Item1 is TempProcInputSubCh)
            {
                TempProcInputSubCh ch = (TempProcInputSubCh)t.Item1;
                // TC_TC, TC_RTD and RTD inputs use the numeric source's own range, PROCESS uses
                // the configured process start value, and OFF or any other type gives 0.
                switch ((InputType)ch.Inputtype)
                {
                    case InputType.TC_TC:
                    case InputType.TC_RTD:
                    case InputType.RTD:
                        return ((NumericScalarSource)t.Item2).RangeMin;

                    case InputType.PROCESS:
                        return ch.StartProcessValue;

                    case InputType.OFF:
                    default:
                        return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Mirror of GetMinRange for the upper bound: source RangeMax or the process end value,
        /// otherwise 0.
        /// </summary>
        double GetMaxRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t is Tuple<IScalarMeasurement, AbstractScalarSource> && t.Item1 is TempProcInputSubCh)
            {
                TempProcInputSubCh ch = (TempProcInputSubCh)t.Item1;
                switch ((InputType)ch.Inputtype)
                {
                    case InputType.TC_TC:
                    case InputType.TC_RTD:
                    case InputType.RTD:
                        return ((NumericScalarSource)t.Item2).RangeMax;
                    case InputType.PROCESS:
                        return ch.EndProcessValue;

                    case InputType.OFF:
                    default:
                        return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Derived from the function and limits, for example with range 0 to 1000, LimitA 250 and
        /// LimitB 350: greater-than gives 349, less-than 749 and window 99.
        /// </summary>
        public double MaxHysteresis
        {
            get
            {
                // The is tests also match types derived from these function classes.
                if (SelectedFunction is Functions.FunctionGreaterThan)
                {
                    // Greater-than measures from the lower range bound up to limit B, minus 1, for
                    // example 350 − 0 − 1 = 349.
                    return Math.Round(Math.Abs(InnerLimitB - MinRangeB - 1), 3);
                }

                if (SelectedFunction is Functions.FunctionLessThan)
                {
                    return Math.Round(Math.Abs(MaxRangeA - InnerLimitA - 1), 3);
                }

                if (SelectedFunction is Functions.FunctionWindow)
                {
                    // Window keeps the hysteresis inside the gap between both limits, for example
                    // 350 − 250 − 1 = 99.
                    return Math.Round(Math.Abs(InnerLimitB - InnerLimitA - 1), 3);
                }
                // in the other cases, hysteresis is not used.
                return Math.Round(Math.Abs((MaxRangeB - MinRangeB) * 0.2), 3);
            }
        }

        #endregion

        /// <summary>
        /// Unit key of the selected source; its setter refreshes the unit description and all three
        /// tooltips.
        /// </summary>
        public string ScalarSourceUnit
        {
            get { return _scalarSourceUnit; }
            private set
            {
                _scalarSourceUnit = value;
                RaisePropertyChanged("ScalarSourceUnit");
                RaisePropertyChanged("UnitDescription");
                RaisePropertyChanged("TooltipLimitA");
                RaisePropertyChanged("TooltipLimitB");
                RaisePropertyChanged("TooltipHyst");
            }
        }

        string GetScalarSourceUnit(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            // A null selection maps to the "unit_none" key instead of failing on Item2.
            if (t == null) return "unit_none";
            return t.Item2.UnitId;
        }

        public string UnitDescription
        {
            // Localized name of the unit key, used in all three tooltips.
            get { return i18nManager.GetUnitName(ScalarSourceUnit); }
        }

        /// <summary>
        /// Drives the Active attribute of InnerLimitA; false while no function is selected.
        /// </summary>
        public bool LimitAActive
        {
            get
            {
                return (SelectedFunction != null) && (SelectedFunction.LimitA_Active);
            }
        }

        public bool LimitBActive
        {
            get
            {
                return (SelectedFunction != null) && (SelectedFunction.LimitB_Active);
            }
        }

        public bool HysteresisActive
        {
            get
            {
                return (SelectedFunction != null) && (SelectedFunction.Hysteresis_Active);
            }
        }

        #region range checks
        /// <summary>
        /// Returns only one result: a missing source stops further checks, and among the range
        /// checks a later failing check replaces an earlier one.
        /// </summary>
        public CheckResult CheckRanges()
        {
            CheckResult result = CheckSelectedSource();

            if (result == null)
            {
                if (SelectedFunction != null)
                {
                    // A range with equal or reversed bounds, such as 0 to 0 for an OFF input, is
                    // reported when limit A is in use.
                    if (SelectedFunction.LimitA_Active && MinRangeA >= MaxRangeA)
                    {
                        result = GetCheckResult(() => MaxRangeA, () => MinRangeA);
                    }

                    if (SelectedFunction.LimitB_Active && MinRangeB >= MaxRangeB)
                    {
                        result = GetCheckResult(() => MaxRangeB, () => MinRangeB);
                    }

                    // With both limits active, for example A 350 and B 250, the message says limit
                    // B must be greater than limit A.
                    if (SelectedFunction.LimitA_Active && SelectedFunction.LimitB_Active && InnerLimitB <= InnerLimitA)
                    {
                        result = GetCheckResult(() => InnerLimitB, () => InnerLimitA);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a "must be greater than" message from the localized display names of both
        /// properties and marks both of them.
        /// </summary>
        CheckResult GetCheckResult<T>(System.Linq.Expressions.Expression<Func<T>> first, System.Linq.Expressions.Expression<Func<T>> second)
        {
            var firstDisplayedName = PropertyHelper.GetDisplayName(first, "LanviVia");
            var secondDisplayedName = PropertyHelper.GetDisplayName(second, "LanviVia");
            
            return new CheckResult()
            {
                Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "LanviVia"), firstDisplayedName, secondDisplayedName),
                PropertyInfos = { PropertyHelper.GetProperty(second), PropertyHelper.GetProperty(first) }
            };
        }

        public CheckResult CheckSelectedSource()
        {
            CheckResult result = null;
            // Reports a missing source with the localized "must be selected" message attached to
            // SelectedDataSource.
            if (SelectedDataSource == null)
            {
                result = new CheckResult();
                var displayName = PropertyHelper.GetDisplayName(() => SelectedDataSource, "LanviVia");
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "LanviVia"), displayName);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedDataSource));
            }
            return result;
        }
        #endregion

        #region get/set profile

        /// <summary>
        /// Requires a selected source, function and circuit mode, since all three are dereferenced;
        /// Validate reports a missing source beforehand.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer, bool limitSuppression)
        {
            DigitalOut digitalOut = configContainer.GetBlock<DigitalOut>(_ba_digital_out);

            BsonDocument bdocument = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
            // The source address is stored as an unsigned integer and the function by its FuncId
            // so ReadFromContainer can find both again.
            bdocument.SetElement(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), SelectedDataSource.Item2.Source.ToUInt());
            bdocument.SetElement(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), SelectedFunction.FuncId);
            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, bdocument);

            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("write: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", ((IMeasurement)SelectedDataSource.Item1).DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            BlockAddress result;
            // The function writes its own block from the limits and hysteresis and returns that
            // block's address in result.
            SelectedFunction.WriteToContainer(configContainer, ChannelNo, ChannelNo, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression,
                InnerLimitA, InnerLimitB, InnerHysteresis, 0f, out result);

            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("result after Write: : {0}", result));
            }

            // Bypass stays enabled unless the COK output is selected and its object says bypass
            // does not affect channel OK.
            SetDigitalOut(digitalOut, result, SelectedCircuitMode.EnumEntry, (!COK_OutSelected || (COK_OutSelected && COKObject.BypassAffectsChannelOk)));

            // Exposed so other code can see which block this output's data source points to after
            // writing.
            ResultBlock = result;

            // Runs after the metadata from above was saved, since it reads the document again from
            // the container.
            WriteStatusMetaDataToContainer(configContainer);
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="configContainer"></param>
        protected virtual void WriteStatusMetaDataToContainer(AtgContainer configContainer)
        {
            BsonDocument bdocument = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

            // The channel number comes first, followed by any parameters the source's name
            // settings supply.
            List<string> paramsList = new List<string> { ChannelNo.ToString() };
            paramsList.AddRange(GetAdditionalDOutParams(SelectedDataSource.Item1));

            var infoEntries = new List<Tuple<int, string, List<string>>>();
            infoEntries.Add(
                new Tuple<int, string, List<string>>(
                    ChannelNo,
                    GetDOutKey(SelectedDataSource.Item1),
                    paramsList));

            // One info entry per output: channel, text key and parameters, written under the
            // system state block.
            StatusHelper.WriteStatusMetaDataToContainer(bdocument, _ba_systemState, infoEntries);
            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, bdocument);
        }

        /// <summary>
        /// after setting new measured value source, should use this key into resource.j
        /// </summary>
        /// <param name="selectedDataSource"></param>
        /// <returns></returns>
        string GetDOutKey(object selectedDataSource)
        {
            // no source, off
            if (SelectedFunction is Functions.FunctionOff)
            {
                // The off function takes precedence over any key the source defines.
                return "lblDout_X_Off";
            }
            // source with own special key
            if (selectedDataSource is IDigitalOutNameSettings)
            {
                // Sources implementing IDigitalOutNameSettings supply their own resource key.
                return ((IDigitalOutNameSettings)selectedDataSource).I18NKey;
            }
            // standard key
            return "";
        }

        /// <summary>
        /// only parameters, if source with resource has parameters
        /// </summary>
        /// <returns>The additional d out parameters.</returns>
        List<string> GetAdditionalDOutParams(object selectedDataSource)
        {
            // no source, off
            if (SelectedFunction is Functions.FunctionOff)
            {
                return new List<string>();
            }
            // source with own special key
            if (selectedDataSource is IDigitalOutNameSettings)
            {
                // Parameters are turned into strings for the status metadata.
                return ((IDigitalOutNameSettings)selectedDataSource).ParamsList.Select(p => p.ToString()).ToList();
            }
            // standard key
            return new List<string>();
        }

        /// <summary>
        /// Sets every field CheckDigitalOut later compares, so both must stay in step.
        /// </summary>
        protected static void SetDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, bool bypassAffectsChannelOk = true)
        {
            digitalOut.Datasource = dataSource;
            digitalOut.Circuitmode = circuitMode;
            digitalOut.Enablebypass = bypassAffectsChannelOk;
            // The bypass function address is shared with TempProcDigitalInViewModel.
            digitalOut.Bypassfct = TempProcDigitalInViewModel._ba_FunctionBypass;
            // Inverted output is always disabled; CheckDigitalOut rejects a block with it enabled.
            digitalOut.Enableinvertout = false;
        }

        /// <summary>
        /// Restores source, function, limits and circuit mode from the container, then verifies the
        /// output block against them.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer, bool limitSuppression)
        {
            DigitalOut digitalOut = configContainer.GetBlock<DigitalOut>(_ba_digital_out);
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);

            BsonDocument bdocument = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

            uint dataScrAddrAsUInt = default(uint);
            // A missing key falls back to 0, which then only matches a source whose address
            // converts to 0.
            dataScrAddrAsUInt = bdocument.GetElementValueOrFallback<uint>(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo), 0);
            //check
            if (!AvailableDataSources.Any(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt))
            {
                // An unknown address throws unless checkInactive() returns true, in which case the
                // first source is used.
                if (!WendyProfileModule.ProfileHelper.checkInactive())
                    throw new ProfileConstandException(string.Format(SELECTED_DATA_SCR_PATH_NEW, ChannelNo));
                SelectedDataSource =  AvailableDataSources.First();
            }
            else
            {
                // Setting the source first matters: its setter rebuilds AvailableFunctions, and
                // the stored function id is looked up in that filtered list.
                SelectedDataSource = AvailableDataSources.First(x => x.Item2.Source.ToUInt() == dataScrAddrAsUInt);
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("read: SelectedDataSource: Item1 (ScalarMeasurement): {0}, Item2 (ScalarSource): {1}, {2}", ((IMeasurement)SelectedDataSource.Item1).DisplayName, SelectedDataSource.Item2.DisplayName, SelectedDataSource.Item2.Source));
            }

            ushort fctId = 0;
            fctId = bdocument.GetElementValueOrFallback<ushort>(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo), 0);
            // Same rule as for the source: an unknown id throws unless checks are inactive, then
            // the first available function is taken.
            if (!AvailableFunctions.Any(x => x.FuncId == fctId))
            {
                if (!WendyProfileModule.ProfileHelper.checkInactive())
                    throw new ProfileConstandException(string.Format(SELECTED_FCT_PATH_NEW, ChannelNo));
                SelectedFunction = AvailableFunctions.First();
            }
            else
            {
                SelectedFunction = AvailableFunctions.First(x => x.FuncId == fctId);
            }

            double limitA;
            double limitB;
            double hyst;
            float delay;
            BlockAddress result;

            // The selected function reads its own block and returns limits, hysteresis, a delay
            // that is not applied here, and its block address.
            SelectedFunction.ReadFromContainer(configContainer, ChannelNo, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, out limitA,
                out limitB, out hyst, out delay, out result);

            InnerLimitA = limitA;
            InnerLimitB = limitB;
            InnerHysteresis = hyst;

            // The circuit mode is matched by its enum value against the two offered modes.
            SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == digitalOut.Circuitmode);


            bool cokOutAffectedFromDigitalOuts;

            // Profiles whose metadata reports version "0.4" expect the same bypass rule as
            // WriteToContainer; any other or missing version expects the COK object's value alone.
            if (bi.GetValueOrFallback<string>("Profile.Version", "Failed") == "0.4") {   
                cokOutAffectedFromDigitalOuts = (!COK_OutSelected || (COK_OutSelected && COKObject.BypassAffectsChannelOk));
            }
            else
            {
                cokOutAffectedFromDigitalOuts = COKObject.BypassAffectsChannelOk;
            }
            // Compares the output block with the values just restored, throwing on the first
            // mismatch.
            CheckDigitalOut(digitalOut, result, SelectedCircuitMode.EnumEntry, cokOutAffectedFromDigitalOuts);

            ResultBlock = result;

            // Loaded values become the new baseline, so HasChanges is false right after reading.
            _changeDetector.SetOriginals();
        }

        protected static void CheckDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, bool bypassAffectsChannelOk)
        {

            // With checks inactive, any block content is accepted.
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                // do nothing
                return;
            }
            DigitalOut d = digitalOut;
            // Each mismatch throws with the name of the differing field, in the order the fields
            // are checked.
            if (d.Datasource != dataSource)
            {
                throw new ProfileConstandException("DigitalOut.Datasource");
            }

            if (d.Circuitmode != circuitMode)
            {
                throw new ProfileConstandException("DigitalOut.Circuitmode");
            }

            if (d.Enablebypass != bypassAffectsChannelOk)
            {
                throw new ProfileConstandException("DigitalOut.Enablebypass");
            }

            if (d.Bypassfct != TempProcDigitalInViewModel._ba_FunctionBypass)
            {
                throw new ProfileConstandException("DigitalOut.Bypassfct");
            }

            // SetDigitalOut always writes false here, so a set flag means the block does not
            // match.
            if (d.Enableinvertout)
            {
                throw new ProfileConstandException("DigitalOut.Enableinvertout");
            }
        }

        #endregion
    }
}
