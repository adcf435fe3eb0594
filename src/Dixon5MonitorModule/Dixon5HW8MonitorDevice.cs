/*
 * Variant of the Dixon5 monitor device for hardware revision 8 and above; it changes only the
 * device type and makes its clones in its own class.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using ObriVex;
using WendyBaseInterface;

namespace Dixon5MonitorModule
{
    public class Dixon5HW8MonitorDevice : Dixon5MonitorDevice
    {
        public Dixon5HW8MonitorDevice()
        {
            DeviceType = new Dixon5MonitorCardHW8DeviceType();
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone gets a fresh key and a copy of the running configuration only when one
            // exists.
            Dixon5HW8MonitorDevice clone = new Dixon5HW8MonitorDevice { Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };

            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }
    }
}
