/*
 * Holds one linearization point: a voltage and a position in millimetres that can be bound to a
 * view, each with adjustable min/max bounds. Changing a value or a bound calls Validate. Validate
 * asks the two numeric getter-setters built in the constructor to check their properties and
 * collect the results into a new CheckResults collection. Replacing that collection moves the
 * change handler to the new collection and raises CheckResultsAvailable, which the view can use to
 * show problems. LineNumber feeds the text identifiers, and DisplayPosition turns the millimetre
 * value into a display unit through the i18n manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterface.CommonView;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;


namespace DixonProfileModule.ProfileDixon.Linearization
{
    public class LinearizationPoint : BindableBase, ILinearizationPoint
    {
        protected Ii18nManager _i18nManager;
        private int _lineNumber;
        private double _voltageMax = 25.0;
        private double _voltageMin = -25.0;
        private float _voltage;
        private IElementListCreator _elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
        private string _positionUnit = "unit_millimeter";
        private float _positionInMm;
        private float _positionMax = 1000;
        private float _positionMin = -1000;
        /// <summary>
        /// Starts empty, so CheckResultsAvailable is false until Validate assigns a new collection
        /// through the property setter.
        /// </summary>
        private ObservableCollection<CheckResult> _checkResults = new ObservableCollection<CheckResult>();

        public LinearizationPoint() : base()
        {
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            // Each lambda picks the property its getter-setter reads and validates; Validate
            // dereferences both, so they must be assigned here before any validation runs.
            PositionGetterSetter = elementListCreator.CreateSingleNumericValueGetterSetter<LinearizationPoint>(this, e => e.PositionInMm);
            VoltageGetterSetter = elementListCreator.CreateSingleNumericValueGetterSetter<LinearizationPoint>(this, e => e.Voltage);
 
        }
        public int LineNumber
        {
            get => _lineNumber;
            set
            {
                _lineNumber = value;
                RaisePropertyChanged(nameof(LineNumber));
            }
        }
        public AbstractNumericValueGetterSetter VoltageGetterSetter { get; set; }
        public double VoltageMax
        {
            get => _voltageMax;
            set
            {
                // The equality guard means validation reruns only when the bound really changes,
                // unlike PositionMax and PositionMin, which revalidate on every assignment.
                if (_voltageMax != value)
                {
                    _voltageMax = value;
                    RaisePropertyChanged(nameof(VoltageMax));
                    Validate();
                }
            }
        }
        public double VoltageMin
        {
            get => _voltageMin;
            set
            {
                if (_voltageMin != value)
                {
                    _voltageMin = value;
                    RaisePropertyChanged(nameof(VoltageMin));
                    Validate();
                }
            }
        }
        [RangeValidator(Min = "!VoltageMin", Max = "!VoltageMax")]
        public float Voltage
        {
            get => _voltage;
            set
            {
                if (_voltage != value)
                {
                    _voltage = value;
                    RaisePropertyChanged(nameof(Voltage));
                }
                // Validate sits outside the change check, so assigning the same voltage again
                // still refreshes CheckResults.
                Validate();
            }
        }

        public AbstractNumericValueGetterSetter PositionGetterSetter { get; set; }
        public string PositionUnit
        {
            get => _positionUnit;
            set
            {
                _positionUnit = value;
                RaisePropertyChanged(nameof(PositionUnit));
            }
        }


        [RangeValidator(Min = "!PositionMin", Max = "!PositionMax")]
        [DisplayName("lblPosition")]
        [Unit("!PositionUnit", "false")]
        public float PositionInMm 
        {
            get => _positionInMm;
            set
            {
                if (_positionInMm != value)
                {
                    _positionInMm = value;
                    RaisePropertyChanged(nameof(PositionInMm));
                    // DisplayPosition is computed from _positionInMm and has no setter, so its
                    // change is raised here.
                    RaisePropertyChanged(nameof(DisplayPosition));
                }
                Validate();
            }
        }
        public float PositionMax
        {
            get => _positionMax;
            set
            {
                _positionMax = value;
                RaisePropertyChanged(nameof(PositionMax));
                Validate();
            }
        }
        public float PositionMin
        {
            get => _positionMin;
            set
            {
                _positionMin = value;
                RaisePropertyChanged(nameof(PositionMin));
                Validate();
            }
        }
        public float DisplayPosition
        {
            // Converts the stored millimetre value through the i18n manager, naming
            // "unit_millimeter" as the source unit, and casts the result back to float.
            get => (float)_i18nManager.ConvertValue(Convert.ToSingle(_positionInMm, System.Globalization.CultureInfo.InvariantCulture), "unit_millimeter");
        }
        public ObservableCollection<CheckResult> CheckResults
        {
            get => _checkResults;
            private set
            {
                // Unhooking the previous collection stops replaced collections from raising
                // CheckResultsAvailable; the null checks let the property be set to null.
                if (_checkResults != null)
                {
                    _checkResults.CollectionChanged -= CheckResults_CollectionChanged;
                }
                _checkResults = value;
                if (_checkResults != null)
                {
                    _checkResults.CollectionChanged += CheckResults_CollectionChanged;
                }
                RaisePropertyChanged(nameof(CheckResults));
                RaisePropertyChanged(nameof(CheckResultsAvailable));
            }
        }

        private void CheckResults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(CheckResultsAvailable));
        }

        public bool CheckResultsAvailable => CheckResults.Count > 0;
        public void Validate()
        {
            // A fresh collection is built rather than clearing the old one, so the setter swaps
            // the handler and raises a single CheckResults change; position results come before
            // voltage results.
            var checkResults = new ObservableCollection<CheckResult>();
            PositionGetterSetter.Validate(checkResults);
            VoltageGetterSetter.Validate(checkResults);
            CheckResults = checkResults;
        }

        public string ValuePair
        {
            // Interpolation uses the current culture, so Voltage 1.5 and position 20 give "1.5;
            // 20", or "1,5; 20" where the decimal separator is a comma.
            get => $"{Voltage}; {PositionInMm}";
        }
        public string UniqueIdentifierVoltage
        {
            // LineNumber 3 gives "V.3"; the position identifier below gives "P.3", so the two stay
            // distinct for the same line.
            get => $"V.{LineNumber}";
        }
        public string UniqueIdentifierPosition
        {
            get => $"P.{LineNumber}";
        }
    }
}
