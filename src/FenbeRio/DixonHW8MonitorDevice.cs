/*
 * Hardware-variant monitor card device that keeps all the behaviour of DixonMonitorDevice but
 * reports its own device type and clones into its own class.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;

namespace FenbeRio
{
    public class DixonHW8MonitorDevice : DixonMonitorDevice
    {
        public DixonHW8MonitorDevice()
            : base()
        {
            // Set after the base constructor runs, so it replaces the device type that constructor
            // assigned.
            base.DeviceType = new DixonMonitorCardHW8DeviceType();
        }

        public override IDevice CreateVirtualClone()
        {
            var newInstance = new DixonHW8MonitorDevice { Key = new AtgDeviceKey(this.XmlKey.Modultype, this.XmlKey.Subtype) };

            if (RunningConfigGen != null)
            {
                newInstance.RunningConfigGen = RunningConfigGen.Clone();
            }

            return newInstance;
        }
    }
}
