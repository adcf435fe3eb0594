/*
 * Holds one operating mode of a multi-threshold digital output: an alert threshold, a danger
 * threshold and a hysteresis, with attributes that describe how each field is edited. The
 * constructor order matters. It stores the order number and the parent, listens weakly for the
 * parent's Unit changes and builds a 1-based localized name. It then creates the numeric
 * getter/setters, derives defaults from the parent, and only then snapshots the change detector,
 * so the defaults do not count as edits. Validate combines the alert-below-danger check, the
 * per-field numeric checks and an empty-name check, and sets CheckResultAvailable from the result.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts
{
    [I18N("CommonProfileModule")]
    public class OperatingMode : BindableBase, IOperatingMode
    {
        private readonly Ii18nManager i18nManager;
        /// <summary>
        /// Tracks the two thresholds, the hysteresis and the name against their values at the last
        /// SetOriginals, and reports the outcome through HasChanges.
        /// </summary>
        protected ChangeDetector<OperatingMode> _changeDetector;
        /// <summary>
        /// Null when the parent is not a MultiThresholdDigitalOutputSubpartViewModel. Unit,
        /// FunctionEnabled, RangeMax and RangeMin fall back to defaults in that case.
        /// </summary>
        private MultiThresholdDigitalOutputSubpartViewModel ParentDigitalOutViewModel;

        private bool _hasChanges;
        private byte _orderNo;
        private string _operationModeName;
        private byte _digitalInputState;
        private float _alertAlarmThreshold;
        private AbstractNumericValueGetterSetter _LimitAlertNum;
        private float _dangerAlarmThreshold;
        private AbstractNumericValueGetterSetter _LimitDangerNum;
        private float _hysteresis;
        private AbstractNumericValueGetterSetter _HysteresisNum;
        private bool _visible;
        private bool _checkResultsAvailable;
        private string _unitDisplay = "";

        public OperatingMode(byte _orderNo, AbstractDigitalOutputSubpartViewModel<IScalarMeasurement> _parent)
        {
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            this._orderNo = _orderNo;
            ParentDigitalOutViewModel = _parent as MultiThresholdDigitalOutputSubpartViewModel;
            // PropertyChangedEventManager holds the parent weakly and reacts only to "Unit". The
            // handler re-raises UnitDisplay so bindings fetch the new localized unit name.
            PropertyChangedEventManager.AddHandler(ParentDigitalOutViewModel, ParentDigitalOutViewModel_PropertyChanged, "Unit");

            // OrderNo is zero-based but the name is 1-based. Order 0 becomes "<label> 1".
            _operationModeName = string.Format("{0} {1}",
                i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationMode"] as string,
                OrderNo + 1);

            // Runs in this order so that SetOriginals inside InitChangeDetector records the
            // defaults as the baseline.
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
            _changeDetector = new ChangeDetector<OperatingMode>(this);
            // The detector only reports through this delegate, and the HasChanges setter then
            // raises PropertyChanged.
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.AlertAlarmThreshold);
            _changeDetector.Add(x => x.DangerAlarmThreshold);
            _changeDetector.Add(x => x.Hysteresis);
            _changeDetector.Add(x => x.OperationModeName);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Lets callers make the current values the new baseline, so HasChanges is compared against
        /// them from now on.
        /// </summary>
        public void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        private void SetDefaultValues()
        {
            // Distances from the parent's thresholds up to the top of the range. Each mode moves a
            // fraction of these distances upward.
            double alertDistance = ParentDigitalOutViewModel.RangeMax - ParentDigitalOutViewModel.AlertAlarmThreshold;
            double dangerDistance = ParentDigitalOutViewModel.RangeMax - ParentDigitalOutViewModel.DangerAlarmThreshold;

            // 2 * OrderNo is integer arithmetic, then divided by 10d. Example: parent alert 50,
            // RangeMax 100, OrderNo 2 gives a factor of 0.4, so 50 + 0.4 * 50 = 70. OrderNo 0
            // keeps the parent's value, and OrderNo 5 reaches RangeMax. Math.Round to 0 digits
            // uses round-half-to-even by default, so 62.5 becomes 62.
            AlertAlarmThreshold = (float)Math.Round(ParentDigitalOutViewModel.AlertAlarmThreshold + 2 * OrderNo / 10d * alertDistance, 0);
            DangerAlarmThreshold = (float)Math.Round(ParentDigitalOutViewModel.DangerAlarmThreshold + 2 * OrderNo / 10d * dangerDistance, 0);
            // Hysteresis is copied from the parent without scaling.
            Hysteresis = ParentDigitalOutViewModel.Hysteresis;
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        public byte OrderNo
        {
            get { return _orderNo; }
            set
            {
                _orderNo = value;
                RaisePropertyChanged("OrderNo");
            }
        }

        public string OperationModeName
        {
            get { return _operationModeName; }
            set
            {
                _operationModeName = value;
                RaisePropertyChanged("OperationModeName");
            }
        }

        public byte DigitalInputState
        {
            get { return _digitalInputState; }
            set
            {
                _digitalInputState = value;
                RaisePropertyChanged("DigitalInputState");
            }
        }

        public string UnitDisplay
        {
            // Ignores _unitDisplay and always derives the text from the parent's Unit, so the
            // setter only raises a notification.
            get { return i18nManager.GetUnitName(ParentDigitalOutViewModel?.Unit); }
            set
            {
                _unitDisplay = value;
                RaisePropertyChanged("UnitDisplay");
            }
        }

        private void InitNumericValueGetterSetter()
        {
            var elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            // Each getter/setter is bound to its property through an expression. Validate later
            // calls them to add their own range results.
            LimitAlertNum = elementListCreator.CreateSingleNumericValueGetterSetter<OperatingMode>(this, x => x.AlertAlarmThreshold);
            LimitDangerNum = elementListCreator.CreateSingleNumericValueGetterSetter<OperatingMode>(this, x => x.DangerAlarmThreshold);
            HysteresisNum = elementListCreator.CreateSingleNumericValueGetterSetter<OperatingMode>(this, x => x.Hysteresis);
        }

        public string Unit
        {
            get { return ParentDigitalOutViewModel?.Unit; }
        }

        public bool FunctionEnabled
        {
            get
            {
                if (ParentDigitalOutViewModel == null)
                {
                    return false;
                }
                return ParentDigitalOutViewModel.FunctionEnabled;
            }
        }

        public double RangeMax
        {
            get
            {
                if (ParentDigitalOutViewModel == null)
                {
                    // With no parent, RangeMax and RangeMin fall back to double.MaxValue and
                    // double.MinValue, leaving the threshold range effectively unbounded.
                    return double.MaxValue;
                }
                return ParentDigitalOutViewModel.RangeMax;
            }
        }

        public double RangeMin
        {
            get
            {
                if (ParentDigitalOutViewModel == null)
                {
                    return double.MinValue;
                }
                return ParentDigitalOutViewModel.RangeMin;
            }
        }

        public double HysteresisMin
        {
            get { return 0d; }
        }

        public double HysteresisMax
        {
            get
            {
                // The maximum is the smaller of 20% of the range span and the distance from the
                // alert threshold to the range edge for the current alarm mode. Example: range
                // 0..100, Positive mode, alert 30 gives min(20, 30) = 20; alert 10 gives 10.
                double rangeLimit = Math.Abs(RangeMax - RangeMin) * 0.2;
                double thresholdLimit = 0d;

                // With no parent, or an alarm mode that is neither Positive nor Negative,
                // thresholdLimit stays 0 and the maximum is 0.
                if (ParentDigitalOutViewModel != null)
                {
                    if (ParentDigitalOutViewModel.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                    {
                        thresholdLimit = Math.Abs(RangeMin - AlertAlarmThreshold);
                    }
                    if (ParentDigitalOutViewModel.SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
                    {
                        thresholdLimit = Math.Abs(RangeMax - AlertAlarmThreshold);
                    }
                }

                if (thresholdLimit < rangeLimit)
                {
                    return thresholdLimit;
                }
                return rangeLimit;
            }
        }

        /// <summary>
        /// The attribute strings name this class's RangeMin, RangeMax, Unit and FunctionEnabled
        /// members, so those members must keep their names.
        /// </summary>
        [Important(true)]
        [Group("Output")]
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!FunctionEnabled")]
        public float AlertAlarmThreshold
        {
            get { return _alertAlarmThreshold; }
            set
            {
                _alertAlarmThreshold = value;
                RaisePropertyChanged("AlertAlarmThreshold");
            }
        }

        public AbstractNumericValueGetterSetter LimitAlertNum
        {
            get { return _LimitAlertNum; }
            set { _LimitAlertNum = value; }
        }

        [Important(true)]
        [Group("Output")]
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!FunctionEnabled")]
        public float DangerAlarmThreshold
        {
            get { return _dangerAlarmThreshold; }
            set
            {
                _dangerAlarmThreshold = value;
                RaisePropertyChanged("DangerAlarmThreshold");
            }
        }

        public AbstractNumericValueGetterSetter LimitDangerNum
        {
            get { return _LimitDangerNum; }
            set { _LimitDangerNum = value; }
        }

        /// <summary>
        /// The allowed maximum comes from HysteresisMax, so it moves whenever AlertAlarmThreshold
        /// or the alarm mode changes.
        /// </summary>
        [Group("Output")]
        [DisplayName("lblAlarmHysteresis")]
        [Description("ttHysteresis")]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("!Unit", "false")]
        [Active("!FunctionEnabled")]
        public float Hysteresis
        {
            get { return _hysteresis; }
            set
            {
                _hysteresis = value;
                RaisePropertyChanged("Hysteresis");
            }
        }

        public AbstractNumericValueGetterSetter HysteresisNum
        {
            get { return _HysteresisNum; }
            set { _HysteresisNum = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                RaisePropertyChanged("Visible");
            }
        }

        public ObservableCollection<CheckResult> Validate()
        {
            var results = new ObservableCollection<CheckResult>();

            // Results come out in a fixed order: the range-order result first, then the numeric
            // field results, then the name result.
            CheckResult rangeResult = CheckRanges();
            if (rangeResult != null)
            {
                results.Add(rangeResult);
            }

            // All three validators append to the same collection.
            LimitAlertNum.Validate(results);
            LimitDangerNum.Validate(results);
            HysteresisNum.Validate(results);

            if (string.IsNullOrEmpty(OperationModeName))
            {
                var nameResult = new CheckResult();
                PropertyInfo nameProperty = PropertyHelper.GetProperty<string>(() => OperationModeName);
                nameResult.PropertyInfos.Add(nameProperty);
                // Falls back to an empty message if the resource is missing or is not a string.
                nameResult.Message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationModeNameCantBeEmpty"] as string ?? "";
                results.Add(nameResult);
            }

            // Reflects only this call's results, so it is cleared again once a later Validate
            // finds nothing.
            CheckResultAvailable = results.Count > 0;
            return results;
        }

        public bool CheckResultAvailable
        {
            get { return _checkResultsAvailable; }
            private set
            {
                _checkResultsAvailable = value;
                RaisePropertyChanged("CheckResultAvailable");
            }
        }

        public CheckResult CheckRanges()
        {
            CheckResult result = null;
            // Alert must be strictly below danger. Equal values, such as 70 and 70, also fail.
            if (AlertAlarmThreshold >= DangerAlarmThreshold)
            {
                // Danger goes to the first placeholder of lblMustBeGreaterThan and alert to the
                // second.
                result = GetCheckResult(() => DangerAlarmThreshold, () => AlertAlarmThreshold);
            }
            return result;
        }

        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
        {
            string firstName = PropertyHelper.GetDisplayName<T>(first, "CommonProfileModule");
            string secondName = PropertyHelper.GetDisplayName<T>(second, "CommonProfileModule");

            // PropertyInfos lists the second expression first, so here that is alert, then danger.
            return new CheckResult
            {
                Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "CommonProfileModule"), firstName, secondName),
                PropertyInfos = { PropertyHelper.GetProperty<T>(second), PropertyHelper.GetProperty<T>(first) }
            };
        }

        public override string ToString()
        {
            // Shows the raw zero-based OrderNo next to the 1-based name.
            return string.Format("{0}: {1} (Danger: {2}, Alert: {3}, Hysteresis: {4})",
                OrderNo, OperationModeName, DangerAlarmThreshold, AlertAlarmThreshold, Hysteresis);
        }
    }
}
