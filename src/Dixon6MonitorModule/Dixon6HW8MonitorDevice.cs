/*
 * Defines the monitor card variant that the HW8 factory creates for hardware version 8 and higher.
 * It inherits all behaviour from Dixon6MonitorDevice and changes only the device type and the
 * concrete type of its clones.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using Dixon6BaseInterface;

namespace Dixon6MonitorModule
{
    public class Dixon6HW8MonitorDevice : Dixon6MonitorDevice
    {
        public Dixon6HW8MonitorDevice()
        {
            DeviceType = new Dixon6MonitorCardHW8DeviceType();
        }

        /// <summary>
        /// Creates a virtual clone for paramconfig
        /// </summary>
        /// <returns>the cloned device</returns>
        public override IDevice CreateVirtualClone()
        {            
            // The clone's key is rebuilt from the module type and subtype in XmlKey rather than
            // copied from Key.
            var clone = new Dixon6HW8MonitorDevice
            {
                Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype)            
            };
      
            // A device with no running configuration gives a clone built from the key alone.
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }            

            return clone;
        }
    }
}
