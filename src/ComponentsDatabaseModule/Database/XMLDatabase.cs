/*
 * Holds the components database as one list of BaseComponent objects for XML serialization. The
 * XmlElement attributes on the ComponentsList property map each XML element name to one concrete
 * component subclass. XmlSerializer then writes and reads the list as flat, repeated elements
 * named by type, with no wrapper element. The element's name picks the subclass it becomes when
 * read back.
 */
using System.Collections.Generic;

using CommonDeviceInterface.ComponentsDatabase;

using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.Database
{
    /// <summary>
    /// Root object handed to XmlSerializer. Its only member is the list property, so a stored
    /// document is just the sequence of component elements.
    /// </summary>
    public class XMLDatabase
    {
        /// <summary>
        /// Initialized so that a new instance starts with an empty list instead of null, and a
        /// document with no component elements reads back as an empty list. The element names on
        /// the property below are the on-disk format, so renaming one, such as "EZ1000Converterr",
        /// stops existing files from mapping to that type. XmlSerializer refuses to serialize a
        /// BaseComponent subclass that has no attribute there.
        /// </summary>
        private List<BaseComponent> componentsList = new List<BaseComponent>();
        
        //该特性做为xml序列化使用
        [System.Xml.Serialization.XmlElement(elementName: "EddyCurrent", type: typeof(EddyCurrentSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "ChameleonSensor5mm", type: typeof(ChameleonSensor5mm))]
        [System.Xml.Serialization.XmlElement(elementName: "ChameleonSensor8mm", type: typeof(ChameleonSensor8mm))]
        [System.Xml.Serialization.XmlElement(elementName: "BentlyEddyCurrentSensor", type: typeof(BentlyEddyCurrentSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "EZ1000Sensor", type: typeof(EZ1000Sensor))]
        [System.Xml.Serialization.XmlElement(elementName: "EZ1000Converterr", type: typeof(CommonDeviceInterface.ComponentsDatabase.EZ1000Converter))]
        
        [System.Xml.Serialization.XmlElement(elementName: "Seismic", type: typeof(SeismicSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "Inductive", type: typeof(InductiveSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "LowFreqSeismic", type: typeof(LowFreqSeismicSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "Ivp", type: typeof(IvpSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "Hall", type: typeof(HallSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "Piezo", type: typeof(PiezoElectricSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "ConverterComponent", type: typeof(ConverterComponent))]
        [System.Xml.Serialization.XmlElement(elementName: "ExProtectionComponent", type: typeof(ExProtectionComponent))]
        
        [System.Xml.Serialization.XmlElement(elementName: "ThermoCouple", type: typeof(ThermocoupleSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "RTD", type: typeof(RTDSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "U0_1VoltageProcessInput", type: typeof(U0_1VoltageProcessInput))]
        [System.Xml.Serialization.XmlElement(elementName: "U0_10VoltageProcessInput", type: typeof(U0_10VoltageProcessInput))]
        [System.Xml.Serialization.XmlElement(elementName: "I4_20CurrentProcessInput", type: typeof(I4_20CurrentProcessInput))]
        [System.Xml.Serialization.XmlElement(elementName: "I0_20CurrentProcessInput", type: typeof(I0_20CurrentProcessInput))]
        [System.Xml.Serialization.XmlElement(elementName: "TemperatureSensorOff", type: typeof(TemperatureSensorOff))]
        [System.Xml.Serialization.XmlElement(elementName: "LoadResistor", type: typeof(LoadResistor))]
        [System.Xml.Serialization.XmlElement(elementName: "ICONConverter", type: typeof(ICONConverter))]
        [System.Xml.Serialization.XmlElement(elementName: "LVDT", type: typeof(LVDTSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "LowFreqElectrodynamicSensor", type: typeof(LowFreqElectrodynamicSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "VoltageDrivenPiezoElectricSensor", type: typeof(VoltageDrivenPiezoElectricSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "CableComponent", type: typeof(CableComponent))]
        [System.Xml.Serialization.XmlElement(elementName: "MaterialComponent", type: typeof(MaterialComponent))]
        [System.Xml.Serialization.XmlElement(elementName: "PiezoElectricICPSensor", type: typeof(PiezoElectricICPSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "VoltageInputComponent", type: typeof(VoltageInputComponent))]
        [System.Xml.Serialization.XmlElement(elementName: "MagneticPickupSensor", type: typeof(MagneticPickupSensor))]
        [System.Xml.Serialization.XmlElement(elementName: "StaticPressureSensor", type: typeof(StaticPressureSensor))]
        
        public List<BaseComponent> ComponentsList
        {
            get { return this.componentsList; }
            // Replaces the whole list without a null check, so assigning null makes the getter
            // return null.
            set { this.componentsList = value; }
        }
    }
}
