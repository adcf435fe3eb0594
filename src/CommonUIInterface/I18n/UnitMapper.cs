/*
 * Builds display strings for a measure unit and a sensitivity unit from their resource keys, using
 * an i18n manager resolved through the service locator. The measure-unit text is computed lazily
 * and cached. Each UnitChangedEvent recomputes it and raises PropertyChanged so bound views
 * update. The key properties are plain settable properties, while the display properties are
 * excluded from XML serialization.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Events;
using Prism.Mvvm;
using System.Linq;
using System.Xml.Serialization;

namespace CommonUIInterface.I18n
{
    [System.Serializable]
    public class UnitMapper : BindableBase
    {
        private IEventAggregator _eventAggregator;
        private SubscriptionToken subscriptionToken;

        /// <summary>
        /// This is resolved at field initialization, so the service locator must already be
        /// configured before any instance is built, including through the parameterless
        /// constructor.
        /// </summary>
        protected Ii18nManager _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        private string _displayMeasureUnit;

        /// <summary>
        /// Leaves the keys null and does not subscribe to UnitChangedEvent, so an instance built
        /// this way never refreshes its cached text.
        /// </summary>
        private UnitMapper() { }

        public UnitMapper(string sensitivityUnitKey, string measureUnitKey)
        {
            SensitivityUnitKey = sensitivityUnitKey;
            MeasureUnitKey = measureUnitKey;

            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // The token is kept so that the finalizer can dispose of the subscription.
            subscriptionToken = _eventAggregator.GetEvent<UnitChangedEvent>().Subscribe(OnUnitChanged);
        }

        /// <summary>
        /// Ignores the payload and recomputes the text from the i18n manager's current state. The
        /// private setter then raises PropertyChanged.
        /// </summary>
        private void OnUnitChanged(string unit)
        {
            DisplayMeasureUnit = GetDisplayMeasureUnit();
        }

        ~UnitMapper()
        {
            subscriptionToken?.Dispose();
        }

        [XmlIgnore]
        public string DisplayMeasureUnit
        {
            get
            {
                // Null means the text has not been computed yet. Because GetDisplayMeasureUnit
                // returns null for a unit id of 0, that case is recomputed on every read.
                if (_displayMeasureUnit == null)
                {
                    _displayMeasureUnit = GetDisplayMeasureUnit();
                }
                return _displayMeasureUnit;
            }

            private set
            {
                _displayMeasureUnit = value;
                RaisePropertyChanged(nameof(DisplayMeasureUnit));
            }
        }

        private string GetDisplayMeasureUnit()
        {
            ushort measureUnitId = _i18nManager.GetUnitId(MeasureUnitKey);

            // An id of 0 means the key maps to no unit, so the display text is null.
            if (measureUnitId == 0)
                return null;

            // First throws if no Unit in the unit dictionary has this id.
            var measureUnit = _i18nManager.GetUnitResourceDictionary().GetAll<Unit>().First(u => u.Id == measureUnitId);
            // Under the "si" unit system the base unit's name and description are shown. Under any
            // other unit system the first alternative unit is used.
            if(_i18nManager.CurrentUnit == "si")
            {
                return GetUnitDesciption(measureUnit);
            }
            else
            {
                // When AlternativeUnits is null or empty the unit's own description is shown.
                if((measureUnit.AlternativeUnits?.Count ?? 0) == 0)
                {
                    return GetUnitDesciption(measureUnit);
                }
                else
                {
                    // For these pressure and acceleration keys, the alternative name is followed
                    // by the base description in parentheses. For example, alternative name A with
                    // base text "kPa D" gives "A (kPa D)".
                    if(MeasureUnitKey == "unit_kPa" || MeasureUnitKey == "unit_Bar" || MeasureUnitKey == "unit_mBar" ||
                       MeasureUnitKey == "unit_millimeter_per_second_squared" || MeasureUnitKey == "unit_meter_per_second_squared")
                    {
                        return $"{measureUnit.AlternativeUnits.First().Name} ({GetUnitDesciption(measureUnit)})";
                    }
                    else
                    {
                        return measureUnit.AlternativeUnits.First().Name;
                    }
                }
            }
        }

        private string GetUnitDesciption(Unit unit)
        {
            // The localized text is looked up by DescriptionId in the GLOBAL shared dictionary and
            // appended after the name with a space between them.
            if (!string.IsNullOrEmpty(unit.DescriptionId))
            {
                return $"{unit.Name} {_i18nManager.GetResourceDictionary(SharedDictionaries.GLOBAL)[unit.DescriptionId]}";
            }
            else
            {
                return unit.Name;
            }
        }

        [XmlIgnore]
        public string DisplaySensitivityUnit
        {
            get
            {
                // This value is not cached and raises no change notification. Each read asks the
                // i18n manager again.
                return _i18nManager.GetUnitName(SensitivityUnitKey);
            }
        }

        public string MeasureUnitKey { get; set; }

        public string SensitivityUnitKey { get; set; }
    }
}
