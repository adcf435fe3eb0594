/*
 * Identifies a device by module type, subtype and serial number. It supports value equality and
 * hashing over all three fields, XML round-tripping as three attributes, and change notifications
 * for UI binding. Keys built without a serial number get a generated "Virtual-" serial, which
 * IsVirtual recognises.
 */
using CommonDeviceInterfaces.Device;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DravaRia
{
    public class AtgDeviceKey : BindableBase, IDeviceKey, IXmlSerializable
    {
        private byte _modultype;
        public byte Modultype
        {
            get => _modultype;
            private set
            {
                _modultype = value;
                RaisePropertyChanged(nameof(Modultype));
            }
        }

        private byte _subtype;
        public byte Subtype
        {
            get
            {
                return _subtype;
            }
            private set
            {
                _subtype = value;
                RaisePropertyChanged(nameof(Subtype));
            }
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            private set
            {
                _serialNumber = value;
                RaisePropertyChanged(nameof(SerialNumber));
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        public AtgDeviceKey()
        {

        }

        /// <summary>
        /// Assigns the fields directly, so constructing a key raises no property-change
        /// notifications.
        /// </summary>
        public AtgDeviceKey(byte modultype, byte subtype, string serNo)
        {
            _modultype = modultype;
            _subtype = subtype;
            _serialNumber = serNo;
        }

        /// <summary>
        /// Device without serial number
        /// </summary>
        /// <param name="modultype">Modultype</param>
        /// <param name="subtype">Subtype</param>
        public AtgDeviceKey(byte modultype, byte subtype)
        {
            _modultype = modultype;
            _subtype = subtype;
            // "Virtual-" (8 characters) plus a 36-character GUID gives 44 characters. Remove(20)
            // keeps the first 20, which is the prefix followed by the first 12 GUID characters.
            _serialNumber = string.Format("Virtual-{0}", Guid.NewGuid().ToString()).Remove(20);
        }


        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads all three attributes before calling Skip, which moves past the element as
        /// IXmlSerializable requires. A missing Modultype or Subtype attribute, or one outside
        /// 0-255, makes byte.Parse throw after SerialNumber has already been assigned.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            var serialNumber = reader.GetAttribute(nameof(SerialNumber));
            var subtype = reader.GetAttribute(nameof(Subtype));
            var moduleType = reader.GetAttribute(nameof(Modultype));
            reader.Skip();

            // Assigning through the properties raises notifications for each field and for
            // DisplayName.
            this.SerialNumber = serialNumber;
            this.Modultype = byte.Parse(moduleType, CultureInfo.InvariantCulture);
            this.Subtype = byte.Parse(subtype, CultureInfo.InvariantCulture);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(nameof(SerialNumber), SerialNumber);
            writer.WriteAttributeString(nameof(Modultype), Modultype.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(nameof(Subtype), Subtype.ToString(CultureInfo.InvariantCulture));
        }


        public bool IsVirtual
        {
            get
            {
                // The prefix must match the one written by the two-argument constructor. A key
                // whose SerialNumber was never set (the parameterless constructor without ReadXml)
                // throws here.
                return this.SerialNumber.StartsWith("Virtual-", System.StringComparison.Ordinal);
            }
        }
        public string DisplayName
        {
            get
            {
                return _serialNumber;
            }
        }


        public bool Equals(IDeviceKey key)
        {
            AtgDeviceKey other = key as AtgDeviceKey;
            // The serial number comparison is an ordinal, case-sensitive string match. A key of
            // any other IDeviceKey type is never equal.
            return other != null && other._serialNumber == _serialNumber && other._modultype == _modultype && other._subtype == _subtype;
        }

        #endregion

        public override string ToString()
        {
            return "WendyDeviceKey_ModuleType_" + _modultype.ToString() + "_SubType_" + _subtype.ToString() + "_SerNo_" + _serialNumber;
        }

        public override bool Equals(object obj)
        {
            // Objects that are not an IDeviceKey become null, and the typed overload then returns
            // false.
            IDeviceKey other = obj as IDeviceKey;
            return Equals(other);
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, so keys that are equal get equal hash
        /// codes. A null serial number contributes 0 through the default comparer.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -814011005;
            hashCode = hashCode * -1521134295 + Modultype.GetHashCode();
            hashCode = hashCode * -1521134295 + Subtype.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SerialNumber);
            return hashCode;
        }
    }
}
