/*
 * Describes a voltage-input sensor component whose settings are exposed through attributes that
 * order, localize, show, enable and validate each property. Choosing a CoarseVoltageRange drives
 * the rest: it resets MinVoltage and MaxVoltage to preset defaults, picks the validation band
 * those two must stay inside, and picks which SupplyType values the pattern in ValidSupplyTypes
 * accepts. SupplyType in turn decides, through string-valued helper properties, whether
 * SupplyVoltage or SupplyCurrent is shown. A cross-check reports when MaxVoltage is below
 * MinVoltage, and a shared, sorted list of measurement unit pairs is built on first use.
 */
namespace CommonDeviceInterface.ComponentsDatabase
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using CommonUIInterface.I18n;
    using System.Xml.Serialization;
    using System.Linq.Expressions;

    public class VoltageInputComponent : AbstractVoltageInputComponent
    {
        /// <summary>
        /// Has no initializer, so it starts at the enum's default value and UpdateDefaults is not
        /// run for it; the constructor instead sets the 2 V to 20 V limits directly, matching the
        /// default branch.
        /// </summary>
        private CoarseVoltageRangeEnum _coarseVoltageRange;

        /// <summary>
        /// Starts at -23.25, the upper bound of SupplyVoltage's -26 to -23.25 validation range.
        /// </summary>
        private float supplyVoltage = -23.25f;
        /// <summary>
        /// Starts at 0.05, the lower bound of SupplyCurrent's 0.05 to 8 validation range.
        /// </summary>
        private float supplyCurrent = 0.05f;
        private SupplyType _supplyType;

        private float _minVoltage;
        private float _maxVoltage;

        /// <summary>
        /// Static, so one sorted unit list is shared by every instance once AvailableMeasureUnits
        /// has built it.
        /// </summary>
        private static List<UnitMapper> _availableMeasureUnits;

        /// <summary>
        /// MinRange and MaxRange are inherited; the voltage limits 2 and 20 equal the values
        /// UpdateDefaults gives the default range.
        /// </summary>
        public VoltageInputComponent()
        {
            this.MinRange = 0;
            this.MaxRange = 20000;
            this.MinVoltage = 2;
            this.MaxVoltage = 20;
        }

        /// <summary>
        /// Runs the base copy first, then copies the two full-range voltage limits through their
        /// setters, which raise change notifications.
        /// </summary>
        protected VoltageInputComponent(VoltageInputComponent anotherSensor) : base(anotherSensor)
        {
            this.MinVoltage = anotherSensor.MinVoltage;
            this.MaxVoltage = anotherSensor.MaxVoltage;
        }

        public override object Clone()
        {
            // The copy gets a fresh Guid so it is a separate component from its source.
            return new VoltageInputComponent(this) { ID = Guid.NewGuid() };
        }

        [Order(130)]
        [ActiveAttribute("!IsActive")]
        [DisplayName("lblInputVoltageRange")]
        [Description("lblInputVoltageRange")]
        public virtual CoarseVoltageRangeEnum CoarseVoltageRange 
        { 
            get => _coarseVoltageRange;
            // Every assignment, even of the same value, resets MinVoltage and MaxVoltage through
            // UpdateDefaults. Code that sets the range and the limits together must therefore set
            // the range first, or its limits are overwritten.
            set
            {
                this._coarseVoltageRange = value;
                this.RaisePropertyChanged(nameof(CoarseVoltageRange));
                UpdateDefaults();
            }
        }

        /// <summary>
        /// Maps each range to limits inside its validation band. -20..-2 falls within -30.5..0.5,
        /// -11..11 falls within -15.5..15.5, and 2..20 falls within -0.5..30.5 for _0To30Volt and
        /// any unlisted value.
        /// </summary>
        private void UpdateDefaults()
        {
            switch (this.CoarseVoltageRange)
            {
#pragma warning disable SA1025 // Replace 'case _minus30To0Volt' with '_minus30To0Volt'
                case CoarseVoltageRangeEnum._minus30To0Volt:
#pragma warning restore SA1025 // Replace 'case _minus30To0Volt' with '_minus30To0Volt'
                    this.MinVoltage = -20;
                    this.MaxVoltage = -2;
                    break;

#pragma warning disable SA1025 // Replace 'case _minus15To15Volt' with '_minus15To15Volt'
                case CoarseVoltageRangeEnum._minus15To15Volt:
#pragma warning restore SA1025 // Replace 'case _minus15To15Volt' with '_minus15To15Volt'
                    this.MinVoltage = -11;
                    this.MaxVoltage = 11;
                    break;

                case CoarseVoltageRangeEnum._0To30Volt:
                default:
                    this.MinVoltage = 2;
                    this.MaxVoltage = 20;
                    break;
            }
        }

        /// <summary>
        /// SupplyType's validator refers to this property by name as "!ValidSupplyTypes", so
        /// renaming it means updating that string.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public string ValidSupplyTypes
        {
            get
            {
                // Each allowed SupplyType is written as its numeric value via Convert.ToByte
                // inside one bracketed class anchored by ^ and $, so the whole tested text must be
                // a single character from that class. An unlisted range allows only
                // Disabled_Supply.
                switch (CoarseVoltageRange)
                {
                    case CoarseVoltageRangeEnum._0To30Volt:
                        return $"^[{Convert.ToByte(SupplyType.Disabled_Supply)}{Convert.ToByte(SupplyType.Negativ_Supply_Voltage)}{Convert.ToByte(SupplyType.PlusMinus15_Supply_Voltage)}]$";

                    case CoarseVoltageRangeEnum._minus30To0Volt:
                        return $"^[{Convert.ToByte(SupplyType.Disabled_Supply)}{Convert.ToByte(SupplyType.Positve_Supply_Voltage)}]$";

                    case CoarseVoltageRangeEnum._minus15To15Volt:
                        return $"^[{Convert.ToByte(SupplyType.Disabled_Supply)}{Convert.ToByte(SupplyType.Supply_Current)}{Convert.ToByte(SupplyType.PlusMinus15_Supply_Voltage)}]$";

                    default:
                        return $"^[{Convert.ToByte(SupplyType.Disabled_Supply)}]$";
                }
            }
        }

        [Order(140)]
        [ActiveAttribute("!IsActive")]
        [DisplayName("lblSupplyType")]
        [Description("lblSupplyType")]
        [ValidValueValidator(TheRegex = "!ValidSupplyTypes")]
        public SupplyType SupplyType
        {
            get
            {                
                return _supplyType;
            }
            set
            {
                // No check happens here; the allowed values are enforced by the validator pattern
                // from ValidSupplyTypes, which depends on the current CoarseVoltageRange.
                _supplyType = value;
                this.RaisePropertyChanged(nameof(SupplyType));
            }
        }

        /// <summary>
        /// Returns the text "true" or "false" rather than a bool, for the Visible attribute on
        /// SupplyVoltage; only Negativ_Supply_Voltage yields "true".
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public string SupplyVoltageVisible
        {
            get
            {
                switch (this.SupplyType)
                {
                    case SupplyType.Negativ_Supply_Voltage:
                        return "true";

                    case SupplyType.PlusMinus15_Supply_Voltage:
                        return "false";

                    case SupplyType.Positve_Supply_Voltage:
                        return "false";

                    case SupplyType.Disabled_Supply:
                        return "false";

                    case SupplyType.Supply_Current:
                        return "false";

                    default:
                        return "false";
                }
            }
        }

        [Order(150)]
        [Visible("!SupplyVoltageVisible")]
        [DisplayName("lblSupplyVoltage")]
        [Description("lblSupplyVoltage")]
        [RangeValidator(Max = "-23.25", Min = "-26")]
        [UnitAttribute("unit_volt", "false")]
        public float SupplyVoltage 
        { 
            get
            {
                return supplyVoltage;
            }
            set 
            {
                supplyVoltage = value;
                this.RaisePropertyChanged(nameof(SupplyVoltage));
            } 
        }

        /// <summary>
        /// Only Supply_Current yields "true" here, so SupplyVoltage and SupplyCurrent are never
        /// shown at the same time.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public string SupplyCurrentVisible
        {
            get
            {
                switch (this.SupplyType)
                {
                    case SupplyType.Negativ_Supply_Voltage:
                        return "false";

                    case SupplyType.PlusMinus15_Supply_Voltage:
                        return "false";

                    case SupplyType.Positve_Supply_Voltage:
                        return "false";

                    case SupplyType.Disabled_Supply:
                        return "false";

                    case SupplyType.Supply_Current:
                        return "true";

                    default:
                        return "false";
                }
            }
        }

        [Order(160)]
        [Visible("!SupplyCurrentVisible")]
        [Description("lblSupplyCurrent")]
        [DisplayName("lblSupplyCurrent")]
        [RangeValidator(Max = "8", Min = "0.05")]
        [DecimalPlaces("2")]
        [UnitAttribute("unit_milliampere", "false")]
        public float SupplyCurrent 
        {
            get
            {
                return supplyCurrent;
            }
            set 
            {
                supplyCurrent = value;
                this.RaisePropertyChanged(nameof(SupplyCurrent));
            } 
        }

        /// <summary>
        /// Validation bounds for MinVoltage and MaxVoltage. Each band is the nominal range widened
        /// by 0.5 V on both ends, e.g. _minus15To15Volt gives -15.5 to 15.5.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public float VoltageRangeMin
        {
            get
            {
                switch (this.CoarseVoltageRange)
                {
                    case CoarseVoltageRangeEnum._minus15To15Volt:
                        return -15.5f;
                    case CoarseVoltageRangeEnum._minus30To0Volt:
                        return -30.5f;
                    case CoarseVoltageRangeEnum._0To30Volt:
                    default:
                        return -0.5f;
                }
            }
        }

        /// <summary>
        /// Upper counterpart of VoltageRangeMin; _minus30To0Volt tops out at 0.5 and the default
        /// case at 30.5.
        /// </summary>
        [Visible(false)]
        [XmlIgnore]
        public float VoltageRangeMax
        {
            get
            {
                switch (this.CoarseVoltageRange)
                {
                    case CoarseVoltageRangeEnum._minus15To15Volt:
                        return 15.5f;
                    case CoarseVoltageRangeEnum._minus30To0Volt:
                        return 0.5f;
                    case CoarseVoltageRangeEnum._0To30Volt:
                    default:
                        return 30.5f;
                }
            }
        }

        /// <summary>
        /// Both limits are validated only against the range band; their order relative to each
        /// other is checked separately by CheckMaxVoltageGTMinVoltage.
        /// </summary>
        [Order(170)]
        [ActiveAttribute("!IsActive")]
        [DisplayName("lblSignalFullRangeMin")]
        [Description("lblSignalFullRangeMin")]
        [UnitAttribute("unit_volt", "false")]
        [RangeValidator(Min = "!VoltageRangeMin", Max = "!VoltageRangeMax")]
        public virtual float MinVoltage
        {
            get
            {
                return this._minVoltage;
            }
            set
            {
                this._minVoltage = value;
                this.RaisePropertyChanged(nameof(MinVoltage));
            }
        }

        [Order(180)]
        [ActiveAttribute("!IsActive")]
        [DisplayName("lblSignalFullRangeMax")]
        [Description("lblSignalFullRangeMax")]
        [UnitAttribute("unit_volt", "false")]
        [RangeValidator(Min = "!VoltageRangeMin", Max = "!VoltageRangeMax")]
        public virtual float MaxVoltage
        {
            get
            {
                return this._maxVoltage;
            }
            set
            {
                this._maxVoltage = value;
                this.RaisePropertyChanged(nameof(MaxVoltage));
            }
        }

        /// <summary>
        /// Returns null when the limits are in order, including when they are equal. Only
        /// MaxVoltage strictly below MinVoltage, e.g. min 5 and max 3, yields a result.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckMaxVoltageGTMinVoltage()
        {
            CheckResult checkResult = null;
            if (this.MaxVoltage < this.MinVoltage)
            {
                // The module key selects where display names and the message template are looked
                // up, and both properties are attached so the result points at the pair.
                string moduleID = ModuleKey;
                var propName1 = PropertyHelper.GetDisplayName(() => this.MaxVoltage, moduleID);
                var propName2 = PropertyHelper.GetDisplayName(() => this.MinVoltage, moduleID);
                checkResult = new CheckResult();
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", moduleID), propName1, propName2);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.MaxVoltage));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.MinVoltage));

                return checkResult;
            }

            return checkResult;
        }

        [XmlIgnore]
        public override IEnumerable<UnitMapper> AvailableMeasureUnits
        {
            get
            {
                // Built on the first read while null and then reused. The sort is by
                // DisplayMeasureUnit, so the order of the list in GetUnitMapper does not affect
                // what callers see.
                if (_availableMeasureUnits == null)
                {
                    _availableMeasureUnits = GetUnitMapper();
                    _availableMeasureUnits = _availableMeasureUnits.OrderBy(x => x.DisplayMeasureUnit).ToList();
                }

                return _availableMeasureUnits;
            }
        }

        /// <summary>
        /// Creates a new list on each call; each entry pairs a millivolt-per-unit key with the key
        /// of the unit itself.
        /// </summary>
        protected List<UnitMapper> GetUnitMapper()
        {
            return new List<UnitMapper>()
            {
               new UnitMapper("unit_mV_per_ampere", "unit_ampere"),
                               new UnitMapper("unit_mV_per_Bar", "unit_Bar"),
                               new UnitMapper("unit_mV_per_coulomb", "unit_coulomb"),
                               new UnitMapper("unit_mV_per_farad", "unit_farad"),
                               new UnitMapper("unit_mV_per_g", "unit_gravity"),
                               new UnitMapper("unit_mV_per_gramm", "unit_gramm"),
                               new UnitMapper("unit_mV_per_gravity_squared_per_hertz", "unit_gravity_squared_per_hertz"),
                               new UnitMapper("unit_mV_per_henry", "unit_henry"),
                               new UnitMapper("unit_mV_per_joule", "unit_joule"),
                               new UnitMapper("unit_mV_per_kPa", "unit_kPa"),
                               new UnitMapper("unit_mV_per_lumen", "unit_lumen"),
                               new UnitMapper("unit_mV_per_lux", "unit_lux"),
                               new UnitMapper("unit_mV_per_mBar", "unit_mBar"),
                               new UnitMapper("unit_mV_per_meter", "unit_meter"),
                               new UnitMapper("unit_mV_per_meter_per_second", "unit_meter_per_second"),
                               new UnitMapper("unit_mV_per_meter_per_second_squared", "unit_meter_per_second_squared"),
                               new UnitMapper("unit_mV_per_microampere", "unit_microampere"),
                               new UnitMapper("unit_mV_per_microampere_per_g", "unit_microampere_per_g"),
                               new UnitMapper("unit_mV_per_micrometer", "unit_micrometer"),
                               new UnitMapper("unit_mV_per_micrometer_per_second", "unit_micrometer_per_second"),
                               new UnitMapper("unit_mV_per_micrometer_squared_per_hertz", "unit_micrometer_squared_per_hertz"),
                               new UnitMapper("unit_mV_per_milliampere", "unit_milliampere"),
                               new UnitMapper("unit_mV_per_millimeter", "unit_millimeter"),
                               new UnitMapper("unit_mV_per_mm_per_second_squared", "unit_millimeter_per_second_squared"),
                               new UnitMapper("unit_mV_per_millimeter_squared_per_second", "unit_millimeter_squared_per_second"),
                               new UnitMapper("unit_mV_per_millivolt", "unit_millivolt"),
                               new UnitMapper("unit_mV_per_mm_per_second", "unit_millimeter_per_second"),
                               new UnitMapper("unit_mV_per_newton", "unit_newton"),
                               new UnitMapper("unit_mV_per_ohm", "unit_ohm"),
                               new UnitMapper("unit_mV_per_pascal", "unit_pascal"),
                               new UnitMapper("unit_mV_per_pC_per_Bar", "unit_pC_per_Bar"),
                               new UnitMapper("unit_mV_per_V", "unit_volt"),
                               new UnitMapper("unit_mV_per_watt", "unit_watt"),            
            };
        }
    }
}
