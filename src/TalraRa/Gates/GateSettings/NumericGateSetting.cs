/*
 * Numeric gate setting whose Value is checked against a window from RangeMin to RangeMax. Setting
 * Value or either bound reruns validation through a value getter-setter obtained from the element
 * list creator, and the result becomes HasError. DecimalPlaces is stored without notification or
 * revalidation.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
namespace TalraRa.Gates.GateSettings
{
    public class NumericGateSetting : AbstractGateSetting
    {
        public uint DecimalPlaces
        {
            get
            {
                return _decimalPlaces;
            }

            set
            {
                _decimalPlaces = value;
            }
        }
        /// <summary>
        /// Field initializers run before the constructor, so the default window is 0 to 65535.
        /// </summary>
        private double _rangeMax = (double)(UInt16.MaxValue);
        public NumericGateSetting(
            String nameId,
            String moduleKey,
            UInt16 defaultValue = 0,
            uint decimalPlaces = 0)
            : base(nameId, moduleKey)
        {
            // The getter-setter must exist before Value is assigned, because the Value setter
            // validates through it and would dereference null otherwise.
            IElementListCreator listCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            _valueGetterSetter = listCreator.CreateSingleNumericValueGetterSetter(this, x => x.Value);
            DecimalPlaces = decimalPlaces;
            // defaultValue is a UInt16, so defaults set at construction are whole numbers from 0
            // to 65535.
            Value = defaultValue;
        }

        private void ValueGetterSetter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Validation messages go into a throwaway collection; only ValueIsValid is kept,
            // inverted into HasError.
            ObservableCollection<CheckResult> tmp = new ObservableCollection<CheckResult>();
            this.ValueGetterSetter.Validate(tmp);
            this.HasError = !ValueGetterSetter.ValueIsValid;
        }

        private uint _decimalPlaces;
        private double _rangeMin;

        public double RangeMin
        {
            get
            {
                return _rangeMin;
            }
            set
            {
                _rangeMin = value;
                RaisePropertyChanged();
                ValueGetterSetter_PropertyChanged(null, null);
            }
        }



        public double RangeMax
        {
            get
            {
                return _rangeMax;
            }
            set
            {
                _rangeMax = value;
                RaisePropertyChanged();
                ValueGetterSetter_PropertyChanged(null, null);
            }
        }


        /// <summary>
        /// These attribute strings carry the property names RangeMin, RangeMax, Name and
        /// DecimalPlaces, so renaming those properties needs matching strings.
        /// </summary>
        [RangeValidator(Min = ("!RangeMin"), Max = ("!RangeMax"))]
        [System.ComponentModel.DisplayName("!Name")]
        [DecimalPlaces("!DecimalPlaces")]
        public double Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
                RaisePropertyChanged();
                ValueGetterSetter_PropertyChanged(null, null);
            }
        }

        private double _value;

        private AbstractNumericValueGetterSetter _valueGetterSetter;
        public AbstractNumericValueGetterSetter ValueGetterSetter
        {
            get
            {
                return _valueGetterSetter;
            }
        }
    }
}
