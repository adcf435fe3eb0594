using CommonDeviceInterfaces.Device;
using Dixon4BaseInterface;

namespace Dixon4MonitorModule
{
    /// <summary>
    /// Device object for Dixon4 HW 8 monitoring device
    /// </summary>
    public class Dixon4HW8MonitorDevice : Dixon4MonitorDevice
    {
        /// <summary>
        /// The base constructor sets the plain Dixon4 device type first; this constructor then
        /// replaces it with the HW8 type.
        /// </summary>
        public Dixon4HW8MonitorDevice()
            : base()
        {
            DeviceType = new Dixon4MonitorCardHW8DeviceType();
        }

        #region IDevice Members

        /// <summary>
        /// Overridden so that the clone is an HW8 device and keeps the HW8 device type.
        /// </summary>
        public override IDevice CreateVirtualClone()
        {
            Dixon4HW8MonitorDevice clone = new Dixon4HW8MonitorDevice { Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }
        #endregion
    }
}
