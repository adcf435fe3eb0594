/*
 * One operating mode of a multi-threshold digital output: a zero-based order number, alert and
 * danger thresholds and a hysteresis, with the unit, enabled flag and range taken from the parent
 * view model. The constructor resolves the i18n manager and forwards the parent's Unit changes as
 * UnitDisplay changes. It then builds the localized name, creates the numeric getter/setters,
 * fills default thresholds derived from the parent, and only after that starts the change
 * detector. Because of that order, the defaults become the baseline and HasChanges starts false.
 * Validate checks that alert is below danger, then runs the numeric validators, but only while the
 * mode is Visible, and records whether anything was found.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using System.Linq.Expressions;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonDAVFramework.Attributes;
using System.ComponentModel;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    [I18N("DixonProfileModule")] 
    public class OperatingMode : BindableBase, IOperatingMode
    {
        readonly Ii18nManager i18nManager;
       
        /// <summary>
        /// Tracks the alert, danger and hysteresis values against their originals and pushes the
        /// result into HasChanges.
        /// </summary>
        protected ChangeDetector<OperatingMode> _changeDetector;

        /// <summary>
        /// SetDefaultValues reads this without a null check, so construction needs a non-null
        /// parent; the null checks in the parent-property getters give fallback values.
        /// </summary>
        private MultiThresholdDigitalOutputSubpartViewModel ParentDigitalOutViewModel;

        private bool _hasChanges;

        private byte _orderNo;

        private string _operationModeName;

        private byte _digitalInputState;

        private string _unitDisplay = "";

        private float _alertAlarmThreshold;

        private float _dangerAlarmThreshold;

        private float _hysteresis;

        private bool _visible;

        private bool _checkResultsAvailable;

        public OperatingMode(byte _orderNo, MultiThresholdDigitalOutputSubpartViewModel _parent)
        {

            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The parameters shadow the fields of the same name, hence the explicit this.
            this._orderNo = _orderNo;
            this.ParentDigitalOutViewModel = _parent;
            // Only the parent's Unit property is observed; every such change is reported as a
            // UnitDisplay change so the displayed unit name refreshes.
            PropertyChangedEventManager.AddHandler(ParentDigitalOutViewModel, ParentDigitalOutViewModel_PropertyChanged, "Unit");

            // The localized label is followed by OrderNo + 1, so order 0 reads as mode 1.
            _operationModeName = $"{i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationMode"] as string} {OrderNo + 1}";

            // The getter/setters are created before the defaults are set, and the change detector
            // only after them, so SetOriginals captures the computed defaults.
            InitNumericValueGetterSetter();
            SetDefaultValues();
            InitChangeDetector();
        }

        private void ParentDigitalOutViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("UnitDisplay");
        }

        protected void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<OperatingMode>(this)
            {
                SetHasChanges = (x) => { HasChanges = x; }
            };

            _changeDetector.Add(x => x.AlertAlarmThreshold);
            _changeDetector.Add(x => x.DangerAlarmThreshold);
            _changeDetector.Add(x => x.Hysteresis);

            // Snapshots the current values as originals; the public SetOriginals below does the
            // same after a load or save.
            _changeDetector.SetOriginals();
        }

        public void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        #region INotifyProperty

        /// <summary>
        /// Moves each threshold from the parent's value toward RangeMax by 20% per order step,
        /// rounded to a whole number with Math.Round's default to-even midpoint rule. Example:
        /// RangeMax 100, parent alert 60, danger 80, OrderNo 2 gives factor 0.4, alert 60 + 0.4 ×
        /// 40 = 76 and danger 80 + 0.4 × 20 = 88. Order 0 keeps the parent values. Hysteresis is
        /// copied from the parent.
        /// </summary>
        private void SetDefaultValues()
        {
            double range = ParentDigitalOutViewModel.RangeMax - ParentDigitalOutViewModel.PosAlertAlarmThreshold;
            double dangerAlarmRange = ParentDigitalOutViewModel.RangeMax - ParentDigitalOutViewModel.PosDangerAlarmThreshold;

            float alertAlarmThreshold = (float)Math.Round(ParentDigitalOutViewModel.PosAlertAlarmThreshold + ((2 * OrderNo) / 10d) * range, 0);

            // Alert is capped at RangeMax - 1; with the example range, OrderNo 5 would give 100
            // and is cut to 99.
            if (alertAlarmThreshold >= ParentDigitalOutViewModel.RangeMax - 1)
            {
                alertAlarmThreshold = (float)ParentDigitalOutViewModel.RangeMax - 1;
            }
            AlertAlarmThreshold = alertAlarmThreshold;
            
            float dangerAlarmThreshold = (float)Math.Round(ParentDigitalOutViewModel.PosDangerAlarmThreshold + ((2 * OrderNo) / 10d) * dangerAlarmRange, 0);
            // Only exact equality is corrected, e.g. alert 99 and danger 99 make danger 100; a
            // danger below alert is left as computed, and danger is not capped at RangeMax.
            if (AlertAlarmThreshold == dangerAlarmThreshold)
            {
                dangerAlarmThreshold += 1;
            }
            DangerAlarmThreshold = dangerAlarmThreshold;
            
            Hysteresis = ParentDigitalOutViewModel.Hysteresis;
        }
        #endregion
        #region data model

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public byte OrderNo
        {
            get
            {
                return _orderNo;
            }
            set
            {
                _orderNo = value;
                RaisePropertyChanged("OrderNo");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public byte OrderNoDisplay
        {
            get
            {
                // Read-only, one-based counterpart of OrderNo; it raises no change notification of
                // its own.
                return (byte) (_orderNo + 1);
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public string OperationModeName
        {
            get
            {
                return _operationModeName;
            }
            // Both names are raised because OperationModeNameToDisplay is derived from this field.
            set
            {
                _operationModeName = value;
                RaisePropertyChanged("OperationModeName");
                RaisePropertyChanged("OperationModeNameToDisplay");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public string OperationModeNameToDisplay
        {
            // Order 0 is marked as the default mode with a fixed suffix.
            get { return _operationModeName + (_orderNo == 0 ? " (default)" : ""); }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public byte DigitalInputState
        {
            get
            {
                return _digitalInputState;
            }
            set
            {
                _digitalInputState = value;
                RaisePropertyChanged("DigitalInputState");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public string UnitDisplay
        {
            get
            {
                // Resolves the unit name from the parent's current Unit on every read.
                return i18nManager.GetUnitName(ParentDigitalOutViewModel?.Unit);
            }
            set
            {
                _unitDisplay = value;
                RaisePropertyChanged("UnitDisplay");
            }
        }

        #region parent properties

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public string Unit
        {
            get
            {
                return ParentDigitalOutViewModel?.Unit;
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public bool FunctionEnabled
        {
            get
            {
                // Without a parent the fields count as inactive, since the Active attributes below
                // point at this property.
                if (ParentDigitalOutViewModel == null) return false;
                return ParentDigitalOutViewModel.FunctionEnabled;
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public double RangeMax
        {
            get
            {
                // The null-parent fallbacks of double.MaxValue and double.MinValue leave the range
                // validator effectively unbounded.
                if (ParentDigitalOutViewModel == null) return double.MaxValue;
                return ParentDigitalOutViewModel.RangeMax;
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public double RangeMin
        {
            get
            {
                if (ParentDigitalOutViewModel == null) return double.MinValue;
                return ParentDigitalOutViewModel.RangeMin;
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public double HysteresisMin
        {
            get { return 0; }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public double HysteresisMax
        {
            // Allows at most 20% of the full range, capped further by the gap between the alert
            // threshold and the range end on the alarming side. Example: range 0–100 gives a cap
            // of 20; in Positive mode, alert 90 leaves a gap of 10, so the maximum is 10, while
            // alert 50 leaves 50, so it is 20. Without a parent, or in any other alarm mode, the
            // gap stays 0 and the maximum is 0.
            get {
                double range = Math.Abs(RangeMax - RangeMin) * 0.2;
                double distanceToAlert = 0;

                if (ParentDigitalOutViewModel != null)
                {
                    if (ParentDigitalOutViewModel.SelectedSource.CurrentAlarmMode == WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative)
                    {
                        distanceToAlert = Math.Abs(RangeMin - AlertAlarmThreshold);
                    }
                    if (ParentDigitalOutViewModel.SelectedSource.CurrentAlarmMode == WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Positive)
                    {
                        distanceToAlert = Math.Abs(RangeMax - AlertAlarmThreshold);
                    }
                }
                //if the range (20% of all) is smaller than distance to alert threshold, use range value
                return distanceToAlert < range  ? distanceToAlert : range;
            }
        }

        #endregion parent properties

        #region DAV

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        [Important(true)]
        [Group("Output")]
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false"), Active("!FunctionEnabled")]
        public float AlertAlarmThreshold
        {
            // The attributes bind validation, unit and active state to this class's properties by
            // the names after the "!".
            get
            {
                return _alertAlarmThreshold;
            }
            // Every set raises PropertyChanged, which the change detector observes for HasChanges.
            set
            {
                _alertAlarmThreshold = value;
                RaisePropertyChanged("AlertAlarmThreshold");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public AbstractNumericValueGetterSetter LimitAlertNum
        {
            // Assigned in InitNumericValueGetterSetter during construction; Validate calls it
            // directly.
            get; set;
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        [Important(true)]
        [Group("Output")]
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false"), Active("!FunctionEnabled")]
        public float DangerAlarmThreshold
        {
            get
            {
                return _dangerAlarmThreshold;
            }
            set
            {
                _dangerAlarmThreshold = value;
                RaisePropertyChanged("DangerAlarmThreshold");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public AbstractNumericValueGetterSetter LimitDangerNum
        {
            get; set;
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        [Group("Output")]
        [DisplayName("lblAlarmHysteresis")]
        [Description("ttHysteresis")]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("!Unit", "false"), Active("!FunctionEnabled")]
        public float Hysteresis
        {
            get
            {
                return _hysteresis;
            }
            set
            {
                _hysteresis = value;
                RaisePropertyChanged("Hysteresis");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public AbstractNumericValueGetterSetter HysteresisNum
        {
            get; set;
        }

        /// <summary>
        /// Controls whether Validate checks anything; a hidden mode yields no results and clears
        /// CheckResultAvailable.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                RaisePropertyChanged("Visible");
            }
        }

        #endregion DAV

        #endregion

        #region validation

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public ObservableCollection<CheckResult> Validate()
        {
            // A fresh collection is returned on each call, so earlier results are not carried
            // over.
            var checkResults = new ObservableCollection<CheckResult>();
            if (Visible)
            {
                // Equal values also fail, e.g. alert 80 and danger 80 add one "must be greater"
                // result before the per-field checks append theirs.
                if (AlertAlarmThreshold >= DangerAlarmThreshold)
                {
                    checkResults.Add(GetCheckResult(() => DangerAlarmThreshold, () => AlertAlarmThreshold));
                }

                LimitAlertNum.Validate(checkResults);
                LimitDangerNum.Validate(checkResults);
                HysteresisNum.Validate(checkResults);
            }

            // Recomputed on every call, so it reflects only the latest validation.
            CheckResultAvailable = checkResults.Count > 0;
            return checkResults;
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        public bool CheckResultAvailable
        {
            get
            {
                return _checkResultsAvailable;
            }
            private set
            {
                _checkResultsAvailable = value;
                RaisePropertyChanged("CheckResultAvailable");
            }
        }

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
        {
            // The message is the localized lblMustBeGreaterThan text with the first property's
            // display name, then the second's. PropertyInfos lists the second property before the
            // first, so for the call above alert comes before danger.
            var firstName = PropertyHelper.GetDisplayName(first, "DixonProfileModule");
            var secondName = PropertyHelper.GetDisplayName(second, "DixonProfileModule");
            return new CheckResult
            {
                Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "DixonProfileModule"), firstName, secondName),
                PropertyInfos =
                {
                    PropertyHelper.GetProperty(second),
                    PropertyHelper.GetProperty(first)
                },
            };
        }

        #endregion validation

        public override string ToString()
        {
            // Shows the zero-based OrderNo, unlike the one-based number in the name.
            return $"{OrderNo}: {OperationModeName} (Danger: {DangerAlarmThreshold}, Alert: {AlertAlarmThreshold}, Hysteresis: {Hysteresis})";
        }

        #region Private Members

        /// <summary>
        ///     <version>1.0.0</version>
        /// </summary>
        private void InitNumericValueGetterSetter()
        {
            // The three getter/setters are bound by expression to the threshold and hysteresis
            // properties, and Validate uses them.
            var elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            LimitAlertNum = elementListCreator.CreateSingleNumericValueGetterSetter(this, x => x.AlertAlarmThreshold);
            LimitDangerNum = elementListCreator.CreateSingleNumericValueGetterSetter(this, x => x.DangerAlarmThreshold);
            HysteresisNum = elementListCreator.CreateSingleNumericValueGetterSetter(this, x => x.Hysteresis);
        }
        #endregion

    }
}
