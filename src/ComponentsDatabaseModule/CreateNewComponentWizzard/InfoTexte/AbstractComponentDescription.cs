/*
 * Supplies localized description texts for each kind of sensor component in the new-component
 * wizard. The base class passes eleven resource ids, each paired with one of its string
 * properties, to the i18n manager, and each property setter raises change notification. The
 * generic subclass fixes the module id and decides by exact runtime type whether a description
 * applies to a component. Each concrete class is exported under the base type and only supplies
 * its resource ids. SelectSensorTypeStep asks the service locator for all instances of the base
 * type and shows the first one whose BelongsTo accepts the selected sensor.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard.InfoTexte
{
    /// <summary>
    /// Instances get their texts through the i18n registrations made in the constructor. BelongsTo
    /// is how callers pick the description that matches a component.
    /// </summary>
    public abstract class AbstractComponentDescription : BindableBase
    {
        /// <summary>
        /// Protected so subclasses can reach the same manager that received the registrations.
        /// </summary>
        protected Ii18nManager _i18nManager;

        private string _infoText;
        private string _supplyPlus;
        private string _supplyMinus;
        private string _cOk;
        private string _other;
        private string _sensitivityUnits;
        private string _MeasuringUnits;
        private string _sensitivityUnits2;
        private string _MeasuringUnits2;
        private string _sensitivityUnitsDesc;
        private string _MeasuringUnitsDesc;

        /// <summary>
        /// Decides whether this description applies to the given component. The generic subclass
        /// compares exact types, and an override may use a broader rule.
        /// </summary>
        public abstract bool BelongsTo(BaseComponent component);

        /// <summary>
        /// Each id is paired with exactly one property in the registrations below, so the order of
        /// the arguments decides which text lands in which property. Subclasses pass null or an
        /// empty string for slots they do not use.
        /// </summary>
        public AbstractComponentDescription(string moduleId, string infoTextId, string supplyPlusId,
            string supplyMinusId, string cOkId, string otherId, string sensitivityUnitsId, string measuringUnitsId,
            string sensitivityUnits2Id, string measuringUnits2Id, string sensitivityUnitsDescId,
            string measuringUnitsDescId)
        {
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Each registration passes this instance, the module id, one resource id and a
            // selector naming the property it belongs to. The explicit type argument makes every
            // selector refer to the base class properties.
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, infoTextId,
                x => x.InfoText);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, supplyPlusId,
                x => x.SupplyPlus);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, supplyMinusId,
                x => x.SupplyMinus);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, cOkId, x => x.COk);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, otherId, x => x.Other);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, sensitivityUnitsId,
                x => x.SensitivityUnits);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, measuringUnitsId,
                x => x.MeasuringUnits);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, sensitivityUnits2Id,
                x => x.SensitivityUnits2);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, measuringUnits2Id,
                x => x.MeasuringUnits2);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, sensitivityUnitsDescId,
                x => x.SensitivityUnitsDesc);
            _i18nManager.RegisterPropertyUpdate<AbstractComponentDescription>(this, moduleId, measuringUnitsDescId,
                x => x.MeasuringUnitsDesc);
        }

        public string InfoText
        {
            get { return _infoText; }
            // Unlike the other texts, InfoText can only be set from this class or a subclass.
            protected set
            {
                _infoText = value;
                RaisePropertyChanged("InfoText");
            }
        }

        public string SupplyPlus
        {
            get { return _supplyPlus; }
            set
            {
                _supplyPlus = value;
                RaisePropertyChanged("SupplyPlus");
            }
        }

        public string SupplyMinus
        {
            get { return _supplyMinus; }
            set
            {
                _supplyMinus = value;
                RaisePropertyChanged("SupplyMinus");
            }
        }

        public string COk
        {
            get { return _cOk; }
            set
            {
                _cOk = value;
                RaisePropertyChanged("COk");
            }
        }

        public string Other
        {
            get { return _other; }
            set
            {
                _other = value;
                RaisePropertyChanged("Other");
            }
        }

        /// <summary>
        /// The Sensitivity and Measuring pairs hold unit texts. Subclasses with a second unit pair
        /// fill SensitivityUnits2 and MeasuringUnits2, and only VoltageInputDescription fills the
        /// two Desc properties.
        /// </summary>
        public string SensitivityUnits
        {
            get { return _sensitivityUnits; }
            set
            {
                _sensitivityUnits = value;
                RaisePropertyChanged("SensitivityUnits");
            }
        }

        public string MeasuringUnits
        {
            get { return _MeasuringUnits; }
            set
            {
                _MeasuringUnits = value;
                RaisePropertyChanged("MeasuringUnits");
            }
        }

        public string SensitivityUnits2
        {
            get { return _sensitivityUnits2; }
            set
            {
                _sensitivityUnits2 = value;
                RaisePropertyChanged("SensitivityUnits2");
            }
        }

        public string MeasuringUnits2
        {
            get { return _MeasuringUnits2; }
            set
            {
                _MeasuringUnits2 = value;
                RaisePropertyChanged("MeasuringUnits2");
            }
        }

        public string SensitivityUnitsDesc
        {
            get { return _sensitivityUnitsDesc; }
            set
            {
                _sensitivityUnitsDesc = value;
                RaisePropertyChanged("SensitivityUnitsDesc");
            }
        }

        public string MeasuringUnitsDesc
        {
            get { return _MeasuringUnitsDesc; }
            set
            {
                _MeasuringUnitsDesc = value;
                RaisePropertyChanged("MeasuringUnitsDesc");
            }
        }
    }

    /// <summary>
    /// Ties a description to one concrete component type T and always uses
    /// "ComponentsDatabaseModule" as the module id for the resource lookups.
    /// </summary>
    public abstract class AbstractComponentDescription<T> : AbstractComponentDescription where T : BaseComponent
    {
        /// <summary>
        /// Same parameter order as the base constructor, without the module id.
        /// </summary>
        public AbstractComponentDescription(string infoTextId, string supplyPlusId, string supplyMinusId, string cOkId,
            string otherId, string sensitivityUnitsId, string measuringUnitsId, string sensitivityUnits2Id,
            string measuringUnits2Id, string sensitivityUnitsDescId, string measuringUnitsDescId) :
            base("ComponentsDatabaseModule", infoTextId, supplyPlusId, supplyMinusId, cOkId, otherId,
                sensitivityUnitsId, measuringUnitsId, sensitivityUnits2Id, measuringUnits2Id, sensitivityUnitsDescId,
                measuringUnitsDescId)
        {
        }

        /// <summary>
        /// A null component gives a null type, which never equals typeof(T), so the result is
        /// false. An instance of a subclass of T also gives false.
        /// </summary>
        public override bool BelongsTo(BaseComponent component)
        {
            // Da es hier um konkrete Zuordnung geht, bei der nicht von einer Subklasse auf die Ableitung geschlossen
            // werden soll, wird hier auf Type-Equalität geprüft.
            return component?.GetType() == typeof(T); 
        }
    }

    /// <summary>
    /// Exported under the base type so a request for all AbstractComponentDescription instances can
    /// include it alongside the other descriptions.
    /// </summary>
    [Export(typeof(AbstractComponentDescription))]
    public class EddyCurrentDescription : AbstractComponentDescription<EddyCurrentSensor>
    {
        /// <summary>
        /// No second unit pair and no Desc texts: those four slots are null.
        /// </summary>
        public EddyCurrentDescription() :
            base("msgDescriptionEddyCurrent", "lblSensDescr_EddyCurrent_Supply+", "lblSensDescr_EddyCurrent_Supply-",
                "lblSensDescr_EddyCurrent_COK", "lblSensDescr_EddyCurrent_Other",
                "unit_millivolts_per_micrometer", "unit_micrometer", null, null, null, null)
        {
        }
    }

    /// <summary>
    /// Uses the same resource ids as EddyCurrentDescription. It differs only in how it decides
    /// which components it covers.
    /// </summary>
    [Export(typeof(AbstractComponentDescription))]
    public class EddyCurrentEZDescription : AbstractComponentDescription<AbstractEddyCurrentSensor>
    {
        public EddyCurrentEZDescription() :
            base("msgDescriptionEddyCurrent", "lblSensDescr_EddyCurrent_Supply+", "lblSensDescr_EddyCurrent_Supply-",
                "lblSensDescr_EddyCurrent_COK", "lblSensDescr_EddyCurrent_Other",
                "unit_millivolts_per_micrometer", "unit_micrometer", null, null, null, null)
        {
        }

        /// <summary>
        /// Replaces the exact type test with an interface test, so any component implementing
        /// IEZEddyCurrentSensor matches, including subclasses and types unrelated to
        /// AbstractEddyCurrentSensor.
        /// </summary>
        public override bool BelongsTo(BaseComponent component)
        {
            return component is IEZEddyCurrentSensor;
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class InductiveSensorDescription : AbstractComponentDescription<InductiveSensor>
    {
        /// <summary>
        /// The second unit pair is given as empty strings rather than null, and the Desc slots stay
        /// null.
        /// </summary>
        public InductiveSensorDescription() :
            base("msgDescriptionInductiveSensor", "lblSensDescr_InductiveSensor_Supply+",
                "lblSensDescr_InductiveSensor_Supply-",
                "lblSensDescr_InductiveSensor_COK", "lblSensDescr_InductiveSensor_Other",
                "unit_mV_per_V", "unit_millimeter", "", "", null, null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class LVDTSensorDescription : AbstractComponentDescription<LVDTSensor>
    {
        public LVDTSensorDescription() :
            base("msgDescriptionLVDTSensor", "lblSensDescr_LVDTSensor_Supply+",
                "lblSensDescr_LVDTSensor_Supply-",
                "lblSensDescr_LVDTSensor_COK", "lblSensDescr_LVDTSensor_Other",
                "unit_mV_per_V", "unit_millimeter", "", "", null, null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class PiezoElectricSensorDescription : AbstractComponentDescription<PiezoElectricSensor>
    {
        /// <summary>
        /// Fills the second unit pair with "unit_mV_per_g" and "unit_gravity" next to the velocity
        /// units in the first pair, giving two sensitivity and measuring unit texts.
        /// </summary>
        public PiezoElectricSensorDescription() :
            base("msgDescriptionPiezoElectricSensor", "lblSensDescr_PiezoElectric_Supply+",
                "lblSensDescr_PiezoElectric_Supply-",
                "lblSensDescr_PiezoElectric_COK", "lblSensDescr_PiezoElectric_Other",
                "unit_mV_per_mm_per_second", "unit_millimeter_per_second", "unit_mV_per_g", "unit_gravity", null,
                null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class VoltageDrivenPiezoElectricSensorDescription : AbstractComponentDescription<VoltageDrivenPiezoElectricSensor>
    {
        public VoltageDrivenPiezoElectricSensorDescription() :
            base("msgDescriptionVoltageDrivenPiezoElectricSensor", "lblSensDescr_VoltageDrivenPiezoElectric_Supply+",
                "lblSensDescr_VoltageDrivenPiezoElectric_Supply-",
                "lblSensDescr_VoltageDrivenPiezoElectric_COK", "lblSensDescr_VoltageDrivenPiezoElectric_Other",
                "unit_mV_per_mm_per_second", "unit_millimeter_per_second", "unit_mV_per_g", "unit_gravity", null,
                null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class HallSensorDescription : AbstractComponentDescription<HallSensor>
    {
        /// <summary>
        /// Both unit slots use "unit_none".
        /// </summary>
        public HallSensorDescription() :
            base("msgDescriptionHallSensor", "lblSensDescr_Hall_Supply+", "lblSensDescr_Hall_Supply-",
                "lblSensDescr_Hall_COK", "lblSensDescr_Hall_Other",
                "unit_none", "unit_none", "", "", null, null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class SeismicSensorDescription : AbstractComponentDescription<SeismicSensor>
    {
        public SeismicSensorDescription() :
            base("msgDescriptionSeismicSensor", "lblSensDescr_Seismic_Supply+", "lblSensDescr_Seismic_Supply-",
                "lblSensDescr_Seismic_COK", "lblSensDescr_Seismic_Other",
                "unit_mV_per_mm_per_second", "unit_millimeter_per_second", "", "", null, null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class LowFreqSeismicSensorDescription : AbstractComponentDescription<LowFreqSeismicSensor>
    {
        /// <summary>
        /// Like the piezo electric descriptions, this one fills both unit pairs.
        /// </summary>
        public LowFreqSeismicSensorDescription() :
            base("msgDescriptionLowFreqSeismicSensor", "lblSensDescr_LowFreqSeismic_Supply+",
                "lblSensDescr_LowFreqSeismic_Supply-",
                "lblSensDescr_LowFreqSeismic_COK", "lblSensDescr_LowFreqSeismic_Other",
                "unit_mV_per_mm_per_second", "unit_millimeter_per_second", "unit_mV_per_g", "unit_gravity", null,
                null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class PiezoElectricICPSensorDescription : AbstractComponentDescription<PiezoElectricICPSensor>
    {
        /// <summary>
        /// Shares its unit ids "unit_mV_per_mBar" and "unit_mBar" with
        /// StaticPressureSensorDescription.
        /// </summary>
        public PiezoElectricICPSensorDescription() :
            base("msgDescriptionPiezoElectricICPSensor", "lblSensDescr_PiezoElectricICP_Supply+",
                "lblSensDescr_PiezoElectricICP_Supply-",
                "lblSensDescr_PiezoElectricICP_COK", "lblSensDescr_PiezoElectricICP_Other",
                "unit_mV_per_mBar", "unit_mBar", "", "", null, null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class VoltageInputDescription : AbstractComponentDescription<VoltageInputComponent>
    {
        /// <summary>
        /// The three supply and COK slots and the measuring description share "lblConfigurable".
        /// Other and both unit pairs get empty strings. This is the only description that passes
        /// ids for the Desc slots, using "lblUserDefinedSensitivityDesc" for the sensitivity one.
        /// </summary>
        public VoltageInputDescription() :
            base("msgDescriptionVoltageInput", "lblConfigurable", "lblConfigurable", "lblConfigurable", "", "", "",
                "", "", "lblUserDefinedSensitivityDesc", "lblConfigurable")
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class StaticPressureSensorDescription : AbstractComponentDescription<StaticPressureSensor>
    {
        public StaticPressureSensorDescription() :
            base("msgDescriptionStaticPressureSensor", "lblSensDescr_StaticPressure_Supply+",
                "lblSensDescr_StaticPressure_Supply-",
                "lblSensDescr_StaticPressure_COK", "lblSensDescr_StaticPressure_Other",
                "unit_mV_per_mBar", "unit_mBar", "", "", null, null)
        {
        }
    }

    [Export(typeof(AbstractComponentDescription))]
    public class LowFreqElectrodynamicSensorDescription : AbstractComponentDescription<LowFreqElectrodynamicSensor>
    {
        /// <summary>
        /// Only the first unit pair is set. The second pair is empty, and the Desc slots are null.
        /// </summary>
        public LowFreqElectrodynamicSensorDescription()
            : base("msgDescriptionLowFreqElectrodynamicSensor", "lblSensDescr_LowFreqElectrodynamic_Supply+",
                "lblSensDescr_LowFreqElectrodynamic_Supply-", "lblSensDescr_LowFreqElectrodynamic_COK",
                "lblSensDescr_LowFreqElectrodynamic_Other", "unit_mV_per_mm_per_second", "unit_millimeter_per_second",
                "", "", null, null)
        {
        }
    }
}
