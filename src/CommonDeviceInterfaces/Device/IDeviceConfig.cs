namespace CommonDeviceInterfaces.Device
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Describes a basic configuration for an device it self
    /// </summary>
    public interface IDeviceConfig : IXmlSerializable
    {
        /// <summary>
        /// Gets or sets the date of the last configuration changes.
        /// </summary>
        DateTime LastChangeDate { get; set; }

        /// <summary>
        /// Gets or sets the name of the persion who has done the last configuration changes.
        /// </summary>
        string LastChangeBy { get; set; }

        /// <summary>
        /// Webs to web config compare
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        bool ContentEquals(IDeviceConfig config);

        /// <summary>
        /// Clones this instance.
        /// </summary>
        IDeviceConfig Clone();

        /// <summary>
        /// Gets a value indicating whether this instance is unconfigured.
        /// </summary>
        bool IsUnconfigured { get; }

        /// <summary>
        /// Gets a value indicating whether this instance needs maintenance.
        /// </summary>
        bool NeedsMaintenance { get; }
    }
}
