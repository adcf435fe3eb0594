/*
 * Offers one supported device kind, Speedy, to the host through MEF as an IDeviceFactory, and
 * builds virtual Speedy devices for it. CreateDevice and GetDeviceType answer only when the given
 * description equals the single stored description and return null for anything else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;

namespace SpeedyConverterModule
{
    /// <summary>
    /// Creates virtual devices of type "SpeedyDevice" and describes the supported device-types
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    internal class SpeedyDeviceFactory : IDeviceFactory
    {
        /// <summary>
        /// Building this description constructs a SpeedyDeviceType, which needs the service
        /// locator, so the factory cannot be created before that locator is set up.
        /// </summary>
        private DeviceSuportDescription speedyDeviceDescription =
            new DeviceSuportDescription(new SpeedyDeviceType("Speedy", "lblSpeedy", "lblSpeedyLong"), "Speedy", 1, "ico_speedy");

        /// <summary>
        /// Holds only the single Speedy description, added in the constructor.
        /// </summary>
        private List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public SpeedyDeviceFactory()
        {
            _supportedDevices.Add(speedyDeviceDescription);
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get { return _supportedDevices; }
        }

        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            if ( deviceSuportDescription.Equals(speedyDeviceDescription) )
            {
                // The key is "Virtual-" plus a GUID cut to 20 characters, leaving 12 GUID
                // characters and keeping IsVirtual true, e.g. Virtual-3f2a9c1e-7b4.
                return new SpeedyDevice()
                {
                    Key = new SpeedyDeviceKey(string.Format("Virtual-{0}", Guid.NewGuid().ToString()).Remove(20))
                };
            }

            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if ( deviceSuportDescription.Equals(speedyDeviceDescription) )
            {
                return typeof(SpeedyDevice);
            }

            return null;
        }

        public static PelraVia.GeneratedCode.ModuleTypes ModuleTypes = new PelraVia.GeneratedCode.ModuleTypes();
    }
}
