/*
 * Exposes the component database's default component of each kind, each typed to its kind. It also
 * offers all defaults as one sequence, a version number, the database they belong to, and a lookup
 * of a default for an eddy current sensor type.
 */
using System.Collections.Generic;

using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    public interface IDefaultComponents
    {
        /// <summary>
        /// Default dynamic two wire sensor.
        /// </summary>
        ChameleonSensor8mm DefaultEddyCurrentSensorDynamic { get; }

        /// <summary>
        /// Default dynamic two wire sensor.
        /// </summary>
        EddyCurrentSensor_Cable DefaultEddyCurrentSensorDynamic_Cable { get; }

        /// <summary>
        /// Default static two wire sensor.
        /// </summary>
        ChameleonSensor8mm DefaultEddyCurrentSensorStatic { get; }

        SeismicSensor DefaultSeismicSensor { get; }

        PiezoElectricSensor DefaultPiezoElectricSensor { get; }

        /// <summary>
        /// Typed only as SensorComponent, unlike the other sensor defaults, which have specific
        /// types.
        /// </summary>
        SensorComponent DefaultPiezoElectricPressureSensor { get; }

        /// <summary>
        /// Typed as EZ1000Converter, as is DefaultEZConverter below, yet the two are separate
        /// properties.
        /// </summary>
        EZ1000Converter DefaultConverter { get; }

        EZ1000Converter DefaultEZConverter { get; }

        /// <summary>
        /// Default dynamic ICON converter.
        /// </summary>
        ICONConverter DefaultICONConverterDynamic { get; }

        /// <summary>
        /// Default static ICON converter.
        /// </summary>
        ICONConverter DefaultICONConverterStatic { get; }

        KistlerConverter DefaultKistlerConverter { get; }

        ExProtectionComponent DefaultExProtection { get; }

        LoadResistor DefaultLoadResistor { get; }

        TemperatureSensor DefaultTemperatureSensor { get; }

        CableComponent DefaultExtensionCable { get; }

        MaterialComponent DefaultMaterial { get; }

        StaticPressureSensor DefaultStaticPressureSensor { get; }

        int Version { get; }

        /// <summary>
        /// Settable link to the component database these defaults belong to.
        /// </summary>
        IDatabase ComponentDatabase { get; set; }

        /// <summary>
        /// All default components as one sequence of the common base type.
        /// </summary>
        IEnumerable<BaseComponent> AllDefaultComponents { get; }

        /// <summary>
        /// Picks a default component for sensor type T from a current component, a variant string
        /// and a config version; the constraint limits T to AbstractEZEddyCurrentSensor types.
        /// </summary>
        BaseComponent GetDefaultComponent<T>(BaseComponent component, string variant, ushort cfgVersion)
            where T : AbstractEZEddyCurrentSensor;
    }
}
