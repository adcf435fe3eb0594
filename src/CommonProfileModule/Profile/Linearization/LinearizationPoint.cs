/*
 * Holds one point of a linearization table, pairing a voltage with a position in millimetres, and
 * raises change notifications so a view can bind to it. The constructor resolves services from the
 * service locator and builds numeric getter/setter wrappers that read and write this instance's
 * Voltage and PositionInMm. Setting Invalid rebuilds InvalidPoint so that it holds either this
 * point alone or nothing. DisplayPosition is derived from the stored millimetre value through the
 * i18n manager each time it is read.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterface.CommonView;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace CommonProfileModule.Profile.Linearization {
    public class LinearizationPoint : BindableBase, ILinearizationPoint 
    {
        

        #region Property

        /// <summary>
        /// Declared nullable but dereferenced with ! in DisplayPosition, so that getter depends on
        /// the constructor having resolved it.
        /// </summary>
        protected Ii18nManager? _i18nManager;
        private int _lineNumber;
        private AbstractNumericValueGetterSetter _VoltageGetterSetter;
      
        private float _voltage;
        private AbstractNumericValueGetterSetter _PositionGetterSetter;
      
        private float _positionInMm;
        private ObservableCollection<LinearizationPoint> _invalidPoint;
        private bool _invalid;
        private CheckResult _checkResult;
        private string _errorMessage;
        private IElementListCreator _elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
        #endregion

        public LinearizationPoint()
        {
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _invalidPoint = new ObservableCollection<LinearizationPoint>();
           var listCreator = ServiceLocator.Current.GetInstance<IElementListCreator>(); 
            // The expression selectors tell each wrapper which property of this instance it reads
            // and writes.
            PositionGetterSetter = listCreator.CreateSingleNumericValueGetterSetter<LinearizationPoint>(this, x => x.PositionInMm);
            VoltageGetterSetter = listCreator.CreateSingleNumericValueGetterSetter<LinearizationPoint>(this, x => x.Voltage);
        }
       

        public int LineNumber
        {
            get { return _lineNumber; }
            set
            {
                _lineNumber = value;
                RaisePropertyChanged();
            }
        }

        public AbstractNumericValueGetterSetter VoltageGetterSetter
        {
            get { return _VoltageGetterSetter; }
            set { _VoltageGetterSetter = value; }
        }
     
        public float Voltage
        {
            get { return _voltage; }
            set
            {
                _voltage = value;
                RaisePropertyChanged();
            }
        }

        public AbstractNumericValueGetterSetter PositionGetterSetter
        {
            get { return _PositionGetterSetter; }
            set { _PositionGetterSetter = value; }
        }

        [RangeValidator(Min = "-1000", Max = "1000")]
        [DisplayName("lblPosition")]
        [Unit("unit_millimeter", "false")]
        public float PositionInMm
        {
            get { return _positionInMm; }
            set
            {
                // An unchanged value raises nothing; a real change also notifies DisplayPosition,
                // because that value is computed from this one.
                if (_positionInMm != value)
                {
                    _positionInMm = value;
                    RaisePropertyChanged();
                    RaisePropertyChanged(nameof(DisplayPosition));
                }
            }
        }
        public float DisplayPosition
        {
            get
            {
                // There is no backing field, so bindings refresh only through the DisplayPosition
                // notification raised in the PositionInMm setter.
                return (float)_i18nManager!.ConvertValue(Convert.ToSingle(_positionInMm, CultureInfo.InvariantCulture), "unit_millimeter");
            }
        }
        public ObservableCollection<LinearizationPoint> InvalidPoint
        {
            get { return _invalidPoint; }
            protected set
            {
                _invalidPoint = value;
                RaisePropertyChanged();
            }
        }

        public bool Invalid
        {
            get { return _invalid; }
            set
            {
                // The collection is rebuilt only on a real change: Clear followed by an optional
                // Add keeps at most one entry, and that entry is this point.
                if (_invalid != value)
                {
                    _invalid = value;
                    _invalidPoint.Clear();
                    if (_invalid)
                    {
                        _invalidPoint.Add(this);
                    }
                    RaisePropertyChanged(nameof(InvalidPoint));
                }
                // This notification for Invalid fires on every assignment, even when the value is
                // unchanged, unlike the InvalidPoint notification above.
                RaisePropertyChanged();
            }
        }

        public CheckResult CheckPoints2
        {
            get { return _checkResult; }
            set
            {
                _checkResult = value;
                RaisePropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// For example, Voltage 2.5 and PositionInMm 10 give "2.5; 10"; ToString uses the current
        /// culture, so the decimal separator can differ between cultures.
        /// </summary>
        public string ValuePair => Voltage.ToString() + "; " + PositionInMm.ToString();
    }
}
