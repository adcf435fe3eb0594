using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Editor for a numeric property (float, double, int, uint, short, ushort, byte). The text shows
    /// the value in the user's unit system; the model keeps it in the unit of its UnitAttribute.
    /// Validate rejects text that is no number with the allowed decimal places and a value outside
    /// the RangeValidatorAttribute's Min..Max.
    /// </summary>
    public class NumericValueGetterSetter : AbstractNumericValueGetterSetter
    {
        #region private Member

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private PropertyInfo pInfo = null;
        private object model;

        private Ii18nManager _i18nManager = null;
        private IEventAggregator _eventAggregator = null;

        private Func<object, string> getUnit = null;
        private Func<object, string> getIsRelativ = null;
        private Func<object, string> getRangeMin = null;
        private Func<object, string> getRangeMax = null;
        private Func<object, string> getDecimalPlaces = null;

        /// <summary>
        /// Text that could not be taken as a number; it stays shown until a valid number is entered.
        /// </summary>
        private string _invalidInput = null;
        private bool _valueIsValid = true;

        #endregion

        public NumericValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
        {
            this.pInfo = pInfo;
            // Read-only comes from ReadOnlyAttribute (default false) and is forced on when the
            // property has no setter.
            IsReadOnly = this.pInfo.GetAttributeValue<ReadOnlyAttribute, bool>(x => x.IsReadOnly, false);
            if (!pInfo.CanWrite)
            {
                IsReadOnly = true;
            }

            _i18nManager = i18nManager;
            // Failures while wiring the culture and unit events are swallowed; the editor then
            // works without them.
            try
            {
                _eventAggregator = eventAggregator;
                _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
                _eventAggregator.GetEvent<UnitChangedEvent>().Subscribe(OnUnitChanged);
            }
            catch
            {
            }

            // Every attribute string may name a model member ("!Name"), so the bounds, the unit and
            // the decimal places can follow the model's state.
            Type modelType = this.pInfo.DeclaringType;
            string attrValueString = pInfo.GetAttributeValue<UnitAttribute, string>(x => x.Unit, "");
            getUnit = MagicMark.HandleMagicMark(modelType, attrValueString, attrValueString);
            attrValueString = pInfo.GetAttributeValue<UnitAttribute, string>(x => x.IsRelativ, "false");
            getIsRelativ = MagicMark.HandleMagicMark(modelType, attrValueString, attrValueString);

            RangeValidatorAttribute rangeValidatorAttribute = pInfo.GetCustomAttribute<RangeValidatorAttribute>();
            if (rangeValidatorAttribute != null)
            {
                getRangeMin = MagicMark.HandleMagicMark(modelType, rangeValidatorAttribute.Min, rangeValidatorAttribute.Min);
                getRangeMax = MagicMark.HandleMagicMark(modelType, rangeValidatorAttribute.Max, rangeValidatorAttribute.Max);
            }

            // Integer types take no decimal places; the others take those of DecimalPlacesAttribute,
            // whose default is 3.
            string defaultDecimalPlaces = IsIntegerType(pInfo.PropertyType) ? "0" : new DecimalPlacesAttribute().DecimalPlaces;
            attrValueString = pInfo.GetAttributeValue<DecimalPlacesAttribute, string>(x => x.DecimalPlaces, defaultDecimalPlaces);
            getDecimalPlaces = MagicMark.HandleMagicMark(modelType, attrValueString, attrValueString);
        }

        #region Event Handling

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (pInfo != null && model != null && e.PropertyName == pInfo.Name)
            {
                RaisePropertyChanged("Value");
                RaisePropertyChanged("HiddenValue");
            }

            LocalizeMetadata();
        }
        #endregion

        #region protected methods

        protected virtual void UpdateModelDependingValue()
        {
        }

        protected virtual void LocalizeMetadata()
        {
        }

        #endregion

        private void OnCurrentCultureChanged(string currentCulture)
        {
            LocalizeMetadata();
            RaisePropertyChanged("Value");
        }

        private void OnUnitChanged(string unit)
        {
            RaisePropertyChanged("Value");
        }

        #region private methods

        private static bool IsIntegerType(Type type)
        {
            return type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort) || type == typeof(byte);
        }

        private int DecimalPlaces
        {
            get
            {
                int decimalPlaces;
                return int.TryParse(getDecimalPlaces(model), NumberStyles.Integer, CultureInfo.InvariantCulture, out decimalPlaces) ? decimalPlaces : 0;
            }
        }

        private bool IsRelativ => "true".Equals(getIsRelativ(model), StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Model unit to the user's unit system; unchanged without a unit or an i18n manager.
        /// </summary>
        private double ToDisplayValue(double value)
        {
            string unitKey = getUnit(model);
            if (_i18nManager == null || string.IsNullOrEmpty(unitKey))
            {
                return value;
            }

            return Convert.ToDouble(IsRelativ ? _i18nManager.ConvertValueRelativ(value, unitKey) : _i18nManager.ConvertValue(value, unitKey));
        }

        private double ToModelValue(double value)
        {
            string unitKey = getUnit(model);
            if (_i18nManager == null || string.IsNullOrEmpty(unitKey))
            {
                return value;
            }

            return Convert.ToDouble(IsRelativ ? _i18nManager.ConvertValueBackRelativ(value, unitKey) : _i18nManager.ConvertValueBack(value, unitKey));
        }

        /// <summary>
        /// The allowed range in the user's unit system, as the value list shows it.
        /// </summary>
        private string RangeText(double min, double max)
        {
            return String.Format("{0:0.###} ... {1:0.###} {2}", ToDisplayValue(min), ToDisplayValue(max), Unit);
        }

        private void AttachModel(INotifyPropertyChanged notifyingModel)
        {
            PropertyChangedEventManager.AddHandler(notifyingModel, ModelPropertyChanged, string.Empty);
        }

        private void DetachModel(INotifyPropertyChanged notifyingModel)
        {
            PropertyChangedEventManager.RemoveHandler(notifyingModel, ModelPropertyChanged, string.Empty);
        }

        #endregion

        #region IValueGetterSetter

        public override object Model
        {
            get
            {
                return model;
            }
            set
            {
                // Unhook the previous model through the weak event manager before switching, so
                // old models stop updating this editor.
                if (model != null && model is INotifyPropertyChanged)
                {
                    DetachModel(model as INotifyPropertyChanged);
                }

                model = value;
                _invalidInput = null;

                if (model is INotifyPropertyChanged)
                {
                    AttachModel(model as INotifyPropertyChanged);
                }

                UpdateModelDependingValue();

                RaisePropertyChanged("Model");

                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// The value as text in the current culture, rounded to the allowed decimal places. Text
        /// that is no such number is kept (and reported by Validate) without touching the model.
        /// </summary>
        public override string Value
        {
            get
            {
                if (_invalidInput != null)
                {
                    return _invalidInput;
                }

                if (model != null && pInfo != null)
                {
                    return Math.Round(ToDisplayValue(HiddenValue), DecimalPlaces).ToString(CultureInfo.CurrentCulture);
                }

                return "";
            }

            set
            {
                if (model == null || pInfo == null)
                {
                    return;
                }

                string input = NumberFormatChecker.ReplaceDecimalSeparator(value);
                double number;
                if (NumberFormatChecker.CheckNumberFormat(input, DecimalPlaces) &&
                    double.TryParse(input, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    try
                    {
                        _invalidInput = null;
                        HiddenValue = ToModelValue(number);
                        return;
                    }
                    catch (Exception exp)
                    {
                        // e.g. 300 for a byte: the model keeps its value.
                        Log.Debug(exp.Message);
                    }
                }

                _invalidInput = value ?? "";
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// The model's value as double, in the model's unit.
        /// </summary>
        public override double HiddenValue
        {
            get
            {
                if (model != null && pInfo != null)
                {
                    return Convert.ToDouble(pInfo.GetValue(model), CultureInfo.InvariantCulture);
                }

                return 0;
            }

            set
            {
                if (model != null && pInfo != null)
                {
                    // Integer properties get the nearest whole number; a value the type cannot
                    // hold throws OverflowException.
                    object converted = IsIntegerType(pInfo.PropertyType)
                        ? Convert.ChangeType(Math.Round(value), pInfo.PropertyType, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(value, pInfo.PropertyType, CultureInfo.InvariantCulture);
                    pInfo.SetValue(model, converted);
                    RaisePropertyChanged("Value");
                    RaisePropertyChanged("HiddenValue");
                }
            }
        }

        public override bool ValueIsValid
        {
            get => _valueIsValid;
            protected set => SetProperty(ref _valueIsValid, value, nameof(ValueIsValid));
        }

        /// <summary>
        /// Adds a result when the entered text is no number, or when the value lies outside the
        /// range; the bounds are parsed with the invariant culture, as in the attribute strings.
        /// </summary>
        public override void Validate(ObservableCollection<CheckResult> checkResults)
        {
            if (model == null || pInfo == null)
            {
                return;
            }

            CheckResult checkResult = null;
            double min = double.NegativeInfinity;
            double max = double.PositiveInfinity;
            if (getRangeMin != null && getRangeMax != null)
            {
                min = Convert.ToDouble(getRangeMin(model), CultureInfo.InvariantCulture);
                max = Convert.ToDouble(getRangeMax(model), CultureInfo.InvariantCulture);
            }

            if (_invalidInput != null)
            {
                checkResult = new CheckResult();
                checkResult.Message = getRangeMin != null && getRangeMax != null
                    ? String.Format("{0}: {1}", _invalidInput, RangeText(min, max))
                    : _invalidInput;
            }
            else
            {
                double value = HiddenValue;
                if (value < min || value > max)
                {
                    checkResult = new CheckResult();
                    checkResult.Message = RangeText(min, max);
                }
            }

            if (checkResult != null)
            {
                checkResult.PropertyInfos.Add(pInfo);
                checkResults.Add(checkResult);
                ValueIsValid = false;
            }
            else
            {
                ValueIsValid = true;
            }
        }

        public override void ClearValidation()
        {
            ValueIsValid = true;
        }

        #endregion
    }
}
