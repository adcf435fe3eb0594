/*
 * Device object for the Dixon4 monitor card. After the base constructor runs, it sets its own
 * device type and accepts only interface version 1.3.2.0. Its virtual clones carry the result of
 * Clone() on the running config generator.
 */
using CommonDeviceInterfaces.Device;
using FenbeRio;
using Dixon4BaseInterface;

namespace Dixon4MonitorModule
{
    /// <summary>
    /// Device object for Dixon4 monitoring device
    /// </summary>
    public class Dixon4MonitorDevice : DixonMonitorDevice
    {
        public Dixon4MonitorDevice()
            : base()
        {
            // Replaces the device type that the base constructor set; Dixon4HW8MonitorDevice
            // replaces it again in its own constructor.
            DeviceType = new Dixon4MonitorCardDeviceType();
        }

        #region IWendyDevice Members

        /// <summary>
        /// (1.3.2.0)
        /// </summary>
        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return (major == 1) && (minor == 3) && (build == 2) && (revision == 0);
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone's key is built from XmlKey's type and subtype, not copied from Key.
            Dixon4MonitorDevice clone = new Dixon4MonitorDevice { Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }

        #endregion
    }
}
