/*
 * Represents one row of the linearization table: a voltage and a position in millimetres, plus the
 * validation state that the owning view model writes into it. Each property raises change
 * notifications, so the view model's per-point hook can recompute ranges and re-check the table.
 * Numeric getter-setters bound to the voltage and position supply the formatted values and units
 * for display and reports.
 */
namespace GenericUIModule.Views
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Collections.ObjectModel;
    using CommonDAVFramework.ViewModel;
    using Prism.Mvvm;
    using CommonUIInterfaces.I18n;
    using CommonServiceLocator;
    using CommonUIInterface.CommonView;
    using CommonDAVFramework.Helper;
    using Attributes = CommonDAVFramework.Attributes;

    public class LinearizationPoint : BindableBase, ILinearizationPoint
    {
        protected Ii18nManager _i18nManager;

        private int _lineNumber;

        /// <summary>
        /// Attributes
        /// </summary>
        private IElementListCreator _elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
        private AbstractNumericValueGetterSetter _VoltageGetterSetter;
        private float _voltage;
        private AbstractNumericValueGetterSetter _PositionGetterSetter;
        private float _positionInMm;
        private int _maxDecPlaces = 3;
        private ObservableCollection<LinearizationPoint> _invalidPoint;
        private bool _invalid;
        private CheckResult _checkResult;
        private string _errorMessage;

        /// <summary>
        /// Resolves the i18n manager and builds getter-setters bound by expression to PositionInMm
        /// and Voltage; the view model reads their Value and Unit for the Position summary and the
        /// report rows.
        /// </summary>
        public LinearizationPoint()
		{
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _invalidPoint = new ObservableCollection<LinearizationPoint>();
            var elCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
            PositionGetterSetter = elCreator.CreateSingleNumericValueGetterSetter(this, x => x.PositionInMm);
            VoltageGetterSetter = elCreator.CreateSingleNumericValueGetterSetter(this, x => x.Voltage);
        }
        /// <summary>
        /// Runs the default constructor first and then overrides the voltage's decimal places,
        /// which default to 3.
        /// </summary>
        public LinearizationPoint(int _maxDecimalPlaces) : this()
        {
            _maxDecPlaces = _maxDecimalPlaces;
        }

        #region Properties
        /// <summary>
        /// Exposed as a string because the DecimalPlaces attribute on Voltage refers to this
        /// property by name.
        /// </summary>
        public string MaxDecimalPlaces
        {
            get { return _maxDecPlaces.ToString(); }
        }

        public int LineNumber
        {
            get
            {
                return _lineNumber;
            }
            set
            {
                _lineNumber = value;
                RaisePropertyChanged("LineNumber");
            }
        }

        public AbstractNumericValueGetterSetter VoltageGetterSetter
        {
            get { return _VoltageGetterSetter; }
            set { _VoltageGetterSetter = value; }
        }
        [Attributes.DecimalPlaces("!MaxDecimalPlaces")]
        public float Voltage
        {
            get
            {
                return _voltage;
            }
            set
            {
                _voltage = value;
                RaisePropertyChanged("Voltage");
            }
        }

        public AbstractNumericValueGetterSetter PositionGetterSetter
        {
            get { return _PositionGetterSetter; }
            set { _PositionGetterSetter = value; }
        }
        [Attributes.RangeValidator(Min="-1000", Max="1000")]
        [DisplayName("lblPosition")]
        [Attributes.Unit("unit_millimeter", "false")]
        public float PositionInMm
        {
            get
            {
                return _positionInMm;
            }
            // The equality guard avoids redundant notifications; DisplayPosition is raised as well
            // because it is derived from this value.
            set
            {
                if (_positionInMm != value)
                {
                    _positionInMm = value;
                    RaisePropertyChanged("PositionInMm");
                    RaisePropertyChanged("DisplayPosition");
                }
            }
        }
        public float DisplayPosition
        {
            // The millimetre value passed through the i18n manager's unit conversion; the view
            // model uses it for the Y axis range.
            get { return (float)_i18nManager.ConvertValue(Convert.ToSingle(_positionInMm, CultureInfo.InvariantCulture), "unit_millimeter"); }
        }

        public ObservableCollection<LinearizationPoint> InvalidPoint
        {
            get { return _invalidPoint; }
            protected set
            {
                _invalidPoint = value;
                RaisePropertyChanged("InvalidPoint");
            }
        }

        public bool Invalid
        {
            get { return _invalid; }
            // InvalidPoint holds only this point while it is invalid and is empty otherwise.
            // InvalidPoint and its notification change only when the flag flips, whereas Invalid
            // is raised on every assignment.
            set
            {
                if (_invalid != value)
                {
                    _invalid = value;
                    _invalidPoint.Clear();
                    if (_invalid)
                        _invalidPoint.Add(this);

                    RaisePropertyChanged("InvalidPoint");
                }

                RaisePropertyChanged("Invalid");
            }
        }       

        public CheckResult CheckPoints2
        {
            get { return _checkResult; }
            set
            {
                _checkResult = value;
                RaisePropertyChanged("CheckPoints2");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Formats with the current culture, for example "-18; 1" for the first default point.
        /// </summary>
        public string ValuePair
        {
            get { return ($"{Voltage.ToString()}; {PositionInMm.ToString()}"); }
        }
        #endregion Properties
    }
}
