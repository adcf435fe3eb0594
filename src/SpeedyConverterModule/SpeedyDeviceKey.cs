/*
 * Identifies a Speedy device by its serial number. Two keys are equal only when both are
 * SpeedyDeviceKey with the same serial. A "Virtual-" prefix marks a virtual device. Setting
 * SerialNumber also notifies DisplayName, because that reads the same field.
 */
using CommonDeviceInterfaces.Device;
using Prism.Mvvm;
using System.Xml.Serialization;

namespace SpeedyConverterModule
{
    /// <summary>
    /// Key that uniquely identifies a device of type "SpeedyDevice"
    /// </summary>
    public class SpeedyDeviceKey : BindableBase, IDeviceKey
    {
        /// <summary>
        /// Leaves the serial null; IsVirtual calls StartsWith on it, so a serial must be set first.
        /// </summary>
        public SpeedyDeviceKey()
        {
        }

        /// <summary>
        /// Stores the serial without raising change notifications.
        /// </summary>
        public SpeedyDeviceKey(string _serialNo)
        {
            _serialNumber = _serialNo;
        }

        private string _serialNumber;

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                RaisePropertyChanged("SerialNumber");
                RaisePropertyChanged("DisplayName");
            }
        }

        #region Implement IDeviceKey

        [XmlIgnore]
        public bool IsVirtual
        {
            get { return (SerialNumber.StartsWith("Virtual-")); }
        }

        [XmlIgnore]
        public string DisplayName
        {
            get { return _serialNumber; }
        }

        public bool Equals(IDeviceKey key)
        {
            SpeedyDeviceKey k = key as SpeedyDeviceKey;
            return (k != null) && k._serialNumber == _serialNumber;
        }

        #endregion

        public override string ToString()
        {
            // Unlike DisplayName, the text form adds a fixed prefix before the serial.
            return "EZ1000_SerialNo_" + _serialNumber;
        }
    }
}
