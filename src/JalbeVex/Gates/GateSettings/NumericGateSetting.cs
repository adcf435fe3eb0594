/*
 * Numeric gate setting with a value, a range and decimal places. The value getter-setter comes
 * from the element list creator and is bound to Value. Every change to Value, RangeMin or RangeMax
 * runs validation again and sets HasError from the getter-setter's ValueIsValid. The range
 * defaults to 0 to 65535, and the default value is a ushort, so it starts inside that range.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace JalbeVex.Gates.GateSettings
{
    public class NumericGateSetting : AbstractGateSetting
    {
        private uint _decimalPlaces;
        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public uint DecimalPlaces
        {
            get => _decimalPlaces;
            set
            {
                _decimalPlaces = value;
            }
        }
        private double _rangeMax = ushort.MaxValue;
        private double _rangeMin;
        private double _value;
        private AbstractNumericValueGetterSetter _valueGetterSetter;

        public NumericGateSetting(string nameId, string moduleKey, ushort defaultValue = 0, uint decimalPlaces = 0) : base(nameId, moduleKey)
        {
            IElementListCreator elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            // Must run before Value is assigned, because the Value setter calls validation through
            // this getter-setter.
            _valueGetterSetter = elementListCreator.CreateSingleNumericValueGetterSetter(this, x => x.Value);
            DecimalPlaces = decimalPlaces;
            Value = defaultValue;
        }

        /// <summary>
        /// Validate writes into a list that is thrown away; only ValueIsValid, read afterwards,
        /// decides HasError.
        /// </summary>
        private void ValueGetterSetter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ObservableCollection<CommonDAVFramework.Helper.CheckResult> result = new();
            ValueGetterSetter.Validate(result);
            HasError = !ValueGetterSetter.ValueIsValid;
        }

        public double RangeMin
        {
            get { return _rangeMin; }
            set
            {
                _rangeMin = value;
                RaisePropertyChanged(nameof(RangeMin));
                ValueGetterSetter_PropertyChanged(null, null);
            }
        }

        public double RangeMax
        {
            get { return _rangeMax; }
            set
            {
                _rangeMax = value;
                RaisePropertyChanged(nameof(RangeMax));
                ValueGetterSetter_PropertyChanged(null, null);
            }
        }

        /// <summary>
        /// The attributes name RangeMax, RangeMin, Name and DecimalPlaces through nameof with a "!"
        /// prefix. Range checks and display therefore follow these properties, which is why
        /// changing the range above runs validation again.
        /// </summary>
        [RangeValidator(Max = "!" + nameof(RangeMax), Min = "!" + nameof(RangeMin))]
        [DisplayName("!" + nameof(Name))]
        [DecimalPlaces("!" + nameof(DecimalPlaces))]
        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
                ValueGetterSetter_PropertyChanged(null, null);
            }
        }

        public AbstractNumericValueGetterSetter ValueGetterSetter { get => _valueGetterSetter; }
    }
}
