/*
 * Represents the hardware-revision-8 variant of the Dixon2 monitor card. It reuses all the
 * behaviour of Dixon2MonitorDevice and differs only in its device type and in the concrete type
 * its virtual clone produces.
 */
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using BraroTo;

namespace Dixon2MonitorModule
{
    /// <summary>
    /// Device object for DIXON HW 8 monitoring device
    /// </summary>
    public class Dixon2HW8MonitorDevice : Dixon2MonitorDevice
    {
        public Dixon2HW8MonitorDevice()
            : base()
        {
            // Runs after the base constructor and replaces the device type that
            // Dixon2MonitorDevice assigned there.
            DeviceType = new Dixon2MonitorCardHW8DeviceType();
        }

        #region IDevice Members

        public override IDevice CreateVirtualClone()
        {
            Dixon2HW8MonitorDevice clone = new Dixon2HW8MonitorDevice { Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }
        #endregion
    }
}
