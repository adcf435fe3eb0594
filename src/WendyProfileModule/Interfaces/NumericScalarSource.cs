/*
 * Numeric scalar source that adds a value range, an optional display range, a value data source,
 * scale and offset, and alarm and gauge modes. The display range falls back to the value range
 * while its own fields are NaN. Views can therefore read DisplayRangeMin and DisplayRangeMax
 * without checking whether a separate display range was set.
 */
using BsonParser;
using CommonUIInterfaces.I18n;

namespace WendyProfileModule.Interfaces
{
    public class NumericScalarSource : AbstractScalarSource
    {
        private double _rangeMin;
        private double _rangeMax;
        /// <summary>
        /// NaN marks an unset display bound; the getters below replace it with the value range.
        /// </summary>
        private double _displayRangeMin = double.NaN;
        private double _displayRangeMax = double.NaN;
        private BlockDataSource _valueSource;
        /// <summary>
        /// Scale starts at 1 and Offset at 0, while both range bounds start at 0.
        /// </summary>
        private double _scale = 1;
        private double _offset;
        /// <summary>
        /// Not initialised, so the mode starts as Positive, the enum's first member.
        /// </summary>
        private AlarmingMode _alarmMode;
        /// <summary>
        /// Set explicitly to Single, because the enum's zero value is Unknown and an uninitialised
        /// field would start there.
        /// </summary>
        private LinGaugeWidgetMode _linGaugeWidgetMode = LinGaugeWidgetMode.Single;

        public NumericScalarSource(string name, string moduleId, string displayNameStringId) : base(name, moduleId, displayNameStringId)
        {
        }

        public NumericScalarSource(string name) : base(name)
        {
        }

        public enum AlarmingMode
        {
            Positive, //Unteres Limit wird initialisiert und ein Alarm entsteht wenn der Messwert das Limit unterschreitet.
            Negative, //Oberes Limit wird initialisiert und ein Alarm entsteht wenn der Messwert das Limit überschreitet.
            Dual //Unteres und oberes Limit werden initialisiert.
        }

        public enum LinGaugeWidgetMode
        {
            Unknown = 0,
            Single,
            Dual
        }

        public virtual double RangeMin
        {
            get
            {
                return _rangeMin;
            }
            set
            {
                _rangeMin = value;
                RaisePropertyChanged();
            }
        }

        public virtual double RangeMax
        {
            get
            {
                return _rangeMax;
            }
            set
            {
                _rangeMax = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// is (NaN) NaN, the displayRange has to equal the special range
        /// </summary>
        public virtual double DisplayRangeMin
        {
            get
            {
                // For example, with RangeMin 0 and no display minimum this returns 0. After
                // DisplayRangeMin = -5 it returns -5, and assigning NaN restores the fallback to
                // RangeMin.
                if (double.IsNaN(_displayRangeMin))
                {
                    return RangeMin;
                }
                return _displayRangeMin;
            }
            set
            {
                _displayRangeMin = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// is (NaN) NaN, the displayRange has to equal the special range
        /// </summary>
        public virtual double DisplayRangeMax
        {
            get
            {
                // Same fallback for the upper bound: with RangeMax 100 and nothing else set, this
                // returns 100. The fallback is read live, so changing RangeMax also changes this
                // result while the fallback applies.
                if (double.IsNaN(_displayRangeMax))
                {
                    return RangeMax;
                }
                return _displayRangeMax;
            }
            set
            {
                _displayRangeMax = value;
                RaisePropertyChanged();
            }
        }

        public BlockDataSource ValueSource
        {
            get
            {
                return _valueSource;
            }
            set
            {
                _valueSource = value;
                RaisePropertyChanged();
            }
        }

        public virtual double Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                _scale = value;
                RaisePropertyChanged();
            }
        }

        public virtual double Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                RaisePropertyChanged();
            }
        }

        public AlarmingMode CurrentAlarmMode
        {
            get
            {
                return _alarmMode;
            }
            // Unlike the range and value setters, this setter and CurrentLinGaugeWidgetMode's
            // raise no PropertyChanged.
            set
            {
                _alarmMode = value;
            }
        }

        public LinGaugeWidgetMode CurrentLinGaugeWidgetMode
        {
            get
            {
                return _linGaugeWidgetMode;
            }
            set
            {
                _linGaugeWidgetMode = value;
            }
        }
    }
}
