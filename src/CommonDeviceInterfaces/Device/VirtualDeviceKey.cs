namespace CommonDeviceInterfaces.Device
{
    using System;

    /// <summary>
    /// Key of a device that is not identified by the hardware, e.g. a rack, a system or a folder;
    /// it is identified by a GUID that is kept when the key is written to XML.
    /// </summary>
    public class VirtualDeviceKey : IDeviceKey
    {
        /// <summary>
        /// Gets or sets the identifier; a new key gets a new one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Gets or sets a value indicating whether this instance is virtual.
        /// </summary>
        public bool IsVirtual { get; set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// Keys are equal when their identifiers are.
        /// </summary>
        public bool Equals(IDeviceKey key)
        {
            return key is VirtualDeviceKey virtualKey && virtualKey.Id == Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IDeviceKey);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return "VirtualDeviceKey_" + Id.ToString();
        }
    }
}
